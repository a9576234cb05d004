using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace ProjectBB
{
	// Full screen black image over the scene; fades in unscaled time (works while the game is paused)
	public class FadeCanvas : MonoBehaviour
	{
		public Image fadeImage;

		private Tweener fadeAni;

		private FadeCanvas() { }

		public void FadeIn(Action callback, float duration)
		{
			Fade(0f, callback, duration);
		}

		public void FadeOut(Action callback, float duration)
		{
			Fade(1f, callback, duration);
		}

		private void Fade(float alpha, Action callback, float duration)
		{
			// Killing the running tween keeps its OnComplete from firing after a newer fade
			// starts.
			if (fadeAni != null)
			{
				fadeAni.Kill();
			}

			fadeImage.gameObject.SetActive(true);
			fadeAni = fadeImage.DOFade(alpha, duration).SetUpdate(true).OnComplete(() =>
			{
				fadeAni = null;
				// The image stays active once opaque, so it keeps covering the scene; it is hidden
				// once fully clear.
				fadeImage.gameObject.SetActive(alpha > 0f);

				if (callback != null)
				{
					callback();
				}
			});
		}
	}
}
