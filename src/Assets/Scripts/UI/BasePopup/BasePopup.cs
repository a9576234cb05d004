using System;
using UnityEngine;
using DG.Tweening;

namespace ProjectBB
{
	// Base of the popups: shows (a CanvasGroup on the root fades in), closes (destroyed, then closeCallback)
	public class BasePopup : MonoBehaviour
	{
		public const float POPUP_FADE_DURATION = 0.2f;

		public bool isForPause = false;		// opened while Time.timeScale is 0: animates in unscaled time

		protected Action closeCallback;

		private bool isClosed = false;

		public void SetCloseCallback(Action callback)
		{
			closeCallback = callback;
		}

		public virtual void ShowPopup()
		{
			gameObject.SetActive(true);

			CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
			if (canvasGroup != null)
			{
				canvasGroup.alpha = 0f;
				canvasGroup.DOFade(1f, POPUP_FADE_DURATION).SetUpdate(isForPause);
			}
		}

		/// <summary>
		/// isClosed makes later calls no-ops, so closeCallback runs at most once.
		/// </summary>
		public virtual void ClosePopup()
		{
			if (isClosed)
			{
				return;
			}
			isClosed = true;

			// Destroy takes effect at frame end, so closeCallback still runs with this object
			// alive.
			Destroy(gameObject);

			if (closeCallback != null)
			{
				closeCallback();
			}
		}
	}
}
