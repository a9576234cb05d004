/*
 * Plays a clock rewind effect at its parent's origin, then destroys itself and runs an optional
 * callback. The clock pops in while both sprites fade in, the needle spins one full turn, and
 * after a short pause both fade out as the clock bursts larger.
 */
using System;
using UnityEngine;
using DG.Tweening;

namespace ProjectBB {
public class RewindEffect : MonoBehaviour {
	//===============================================================================
	//	Public - Refs In Prefab
	//===============================================================================
	public SpriteRenderer clockImage;
	public SpriteRenderer needleImage;
	
	//===============================================================================
	//	Private - Var
	//===============================================================================
	private Action effectCallback;
	private Sequence showAni;

	//===============================================================================
	//	Show Game Effect
	//===============================================================================
	public static RewindEffect Create(GameObject parent = null, Action _effectCallback = null) {
		GameObject obj = Instantiate(Resources.Load("Prefabs/PlayScene/Effect/RewindEffect")) as GameObject;
		RewindEffect effect = obj.GetComponent<RewindEffect>();
		effect.ShowEffect(parent, _effectCallback);
		return effect;
	}

	private void ShowEffect(GameObject parent, Action _effectCallback) {
		if (parent != null) {
			transform.SetParent(parent.transform);
		}
		transform.localPosition = Vector3.zero;

		effectCallback = _effectCallback;
		Easy.SetAlpha(clockImage, 0f);
		clockImage.transform.localScale = Vector3.zero;
		Easy.SetAlpha(needleImage, 0f);

		if (showAni != null)
			showAni.Kill();

		// Timeline: from 0 to 0.3 s the clock scales to 1 and both sprites fade in over the first
		// 0.09 s; from 0.3 to 0.55 s the needle turns 360 degrees; 0.55 to 0.65 s is the pause;
		// from 0.65 s both fade out over 0.25 s, ending at 0.9 s.
		float showTime			= 0.3f;
		float needleRotateTime	= 0.25f;
		float waitTime			= 0.1f;
		float clearTime			= 0.25f;
		showAni = DOTween.Sequence();
		showAni.Append(clockImage.transform.DOScale(1f, showTime).SetEase(Ease.InOutElastic));
		showAni.Insert(0f, clockImage.DOFade(1f, showTime*0.3f));
		showAni.Insert(0f, needleImage.DOFade(1f, showTime*0.3f));
		// The blendable LocalAxisAdd tween adds a full turn to the needle's current rotation, so
		// the needle ends where it started.
		showAni.Append(needleImage.transform.DOBlendableLocalRotateBy(new Vector3(0f, 0f, 360f), needleRotateTime, RotateMode.LocalAxisAdd));
		showAni.AppendInterval(waitTime);
		showAni.Append(clockImage.DOFade(0f, clearTime).SetEase(Ease.Linear));
		// The insert time is the end of the pause, 0.65 s, so the needle fade and the quick 0.1 s
		// scale to 5 start together with the appended clock fade.
		showAni.Insert(showTime + needleRotateTime + waitTime, needleImage.DOFade(0f, clearTime).SetEase(Ease.Linear));
		showAni.Insert(showTime + needleRotateTime + waitTime, clockImage.transform.DOScale(5f, 0.1f).SetEase(Ease.OutElastic));
		showAni.AppendCallback(() => {
			// Unity destroys the object at the end of the frame, so the callback below still runs.
			Destroy(gameObject);
			if (effectCallback != null)
				effectCallback();
		});
		
	}
}
}
