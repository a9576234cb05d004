/*
 * Plays a short pop-and-burst effect and then removes itself. Create instantiates the prefab, and
 * ShowEffect runs a DOTween sequence. Over 0.5 s the object grows from zero to its prefab scale
 * with an elastic ease, fading in during the first 0.15 s. Over the next 0.15 s it fades out while
 * scaling to three times that base. At 0.65 s the optional callback runs, then the object is
 * destroyed.
 */
using System;
using UnityEngine;
using DG.Tweening;

namespace ProjectBB {
public class BombEffect : MonoBehaviour {
	//===============================================================================
	//	Public - Refs In Prefab
	//===============================================================================
	public SpriteRenderer spriteRenderer;
	
	//===============================================================================
	//	Private - Var
	//===============================================================================
	private Action effectCallback;
	private Sequence showAni;

	//===============================================================================
	//	Show Game Effect
	//===============================================================================
	public static BombEffect Create(Vector3 localPos, GameObject parent = null, Action _effectCallback = null) {
		GameObject obj = Instantiate(Resources.Load("Prefabs/PlayScene/Effect/BombEffect")) as GameObject;
		BombEffect effect = obj.GetComponent<BombEffect>();
		effect.ShowEffect(localPos, parent, _effectCallback);
		return effect;
	}

	private void ShowEffect(Vector3 localPos, GameObject parent, Action _effectCallback) {
		if (parent != null) {
			transform.SetParent(parent.transform);
		}
		transform.localPosition = localPos;

		effectCallback = _effectCallback;
		// The prefab scale is read before zeroing so the sequence can grow back to it.
		Vector3 baseScale = transform.localScale;
		transform.localScale = Vector3.zero;
		Easy.SetAlpha(spriteRenderer, 0f);

		if (showAni != null)
			showAni.Kill();

		showAni = DOTween.Sequence();
		showAni.Append(transform.DOScale(baseScale, 0.5f).SetEase(Ease.OutElastic));
		showAni.Join(spriteRenderer.DOFade(1f, 0.15f).SetEase(Ease.OutSine));
		showAni.Append(spriteRenderer.DOFade(0f, 0.15f).SetEase(Ease.InSine));
		showAni.Join(transform.DOScale(baseScale * 3, 0.15f));
		showAni.AppendCallback(() => {
			if (effectCallback != null)
				effectCallback();
			Destroy(gameObject);
		});
	}
}
}
