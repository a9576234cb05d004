/*
 * Spawns a boost icon under the given canvas at its origin. The icon blinks twice with four 0.25s
 * fades on its CanvasGroup, one second in all, and then destroys itself, so callers never clean it
 * up.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace ProjectBB {
public class BoostIcon : MonoBehaviour {
	//===============================================================================
	//	Public - Refs In Prefab
	//===============================================================================
	public CanvasGroup canvasGroup;

	//===============================================================================
	//	Create, Init
	//===============================================================================
	private BoostIcon() { }
	public static BoostIcon Create(Canvas parent = null) {
		GameObject obj = Instantiate(Resources.Load("Prefabs/PlayScene/UI/BoostIcon")) as GameObject;
		BoostIcon icon = obj.GetComponent<BoostIcon>();

		icon.Init(Vector3.zero, parent);
		return icon;
	}
	private void Init(Vector3 localPos, Canvas parent) {
		if (parent != null) {
			transform.SetParent(parent.transform);
		}
		// Scale is reset to one after reparenting, because the canvas scale would otherwise change
		// it.
		transform.localScale = Vector3.one;
		transform.localPosition = localPos;

		// The icon starts invisible, so the first fade shows it from nothing.
		Easy.SetAlpha(canvasGroup, 0f);
		Sequence ani = DOTween.Sequence();
		ani.Append(canvasGroup.DOFade(1f, 0.25f));
		ani.Append(canvasGroup.DOFade(0f, 0.25f));
		ani.Append(canvasGroup.DOFade(1f, 0.25f));
		ani.Append(canvasGroup.DOFade(0f, 0.25f));
		ani.AppendCallback(() => {
			DestroyImmediate(gameObject);
		});
	}
}
}
