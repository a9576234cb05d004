/*
 * Shows an expanding ring at a local position that destroys itself when done. Create instantiates
 * the prefab, and ShowEffect starts the ring at a tenth of unit scale and grows it to BASE_SCALE,
 * 2.5, over 0.5 s with an elastic ease. Once the growth ends, the optional callback runs and the
 * object is destroyed.
 */
using System;
using UnityEngine;
using DG.Tweening;

namespace ProjectBB {
public class RingExplodeEffect : MonoBehaviour {
	//===============================================================================
	//	Public - Const
	//===============================================================================
	public const float	BASE_SCALE = 2.5f;

	//===============================================================================
	//	Public - Refs In Prefab
	//===============================================================================
	public SpriteRenderer image;

	//===============================================================================
	//	Private - Var
	//===============================================================================
	private Sequence		showAni;
	private Action			effectCallback;
	
	//===============================================================================
	//	Show Game Effect
	//===============================================================================
	public static RingExplodeEffect Create(Vector3 localPos, GameObject parent = null, Action _effectCallback = null) {
		GameObject obj = Instantiate(Resources.Load("Prefabs/PlayScene/Effect/RingExplodeEffect")) as GameObject;
		RingExplodeEffect effect = obj.GetComponent<RingExplodeEffect>();
		effect.ShowEffect(localPos, parent, _effectCallback);
		return effect;
	}

	private void ShowEffect(Vector3 localPos, GameObject parent, Action _effectCallback=null) {
		if (parent != null) {
			transform.SetParent(parent.transform);
		}
		transform.localPosition = localPos;
		// The prefab's own scale is overwritten, so the ring runs from 0.1 to 2.5 whatever scale
		// the prefab sets.
		transform.localScale = Vector3.one * 0.1f;
		effectCallback = _effectCallback;

		if (showAni != null)
			showAni.Kill();

		showAni = DOTween.Sequence();
		// OutElastic overshoots before settling, so the ring briefly grows past 2.5.
		showAni.Append(transform.DOScale(Vector3.one * BASE_SCALE, 0.5f).SetEase(Ease.OutElastic));
		// The callback runs before Destroy, so it can still reach the ring's object.
		showAni.AppendCallback(() => {
			if(effectCallback != null)
				effectCallback();
			Destroy(gameObject);
		});
	}
}
}
