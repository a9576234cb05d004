/*
 * A tween drives the bar toward its target scale. While it runs, GetGaugeValue reads the value
 * back from the bar's current width. StopAni keeps that in-between value as the new current value.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace ProjectBB
{
	// Gauge: barImage's x scale is value / max (the bar's pivot on its left edge)
	public class GaugeBar : MonoBehaviour
	{
		public Image barImage;

		protected float maxValue = 1f;
		protected float curValue = 0f;

		private Tweener gaugeAni;

		public void InitGauge(float value, float max)
		{
			maxValue = max;
			SetValue(value);
		}

		public float GetGaugeValue()
		{
			if (gaugeAni != null)
			{
				return barImage.transform.localScale.x * maxValue;
			}
			return curValue;
		}

		public void SetValue(float newValue, bool isAni = false, float aniDuration = 1, Action callback = null)
		{
			KillGaugeAni();

			curValue = Mathf.Clamp(newValue, 0f, maxValue);
			// A max of 0 gives an empty bar instead of a division by zero. For example, value 30
			// of max 120 gives x scale 0.25.
			Vector3 barScale = new Vector3(maxValue > 0f ? curValue / maxValue : 0f, 1f, 1f);

			if (!isAni || aniDuration <= 0f)
			{
				barImage.transform.localScale = barScale;
				if (callback != null)
				{
					callback();
				}
				return;
			}

			gaugeAni = barImage.transform.DOScale(barScale, aniDuration).OnComplete(() =>
			{
				gaugeAni = null;
				if (callback != null)
				{
					callback();
				}
			});
		}

		public virtual void StopAni()
		{
			if (gaugeAni != null)
			{
				// This must run before KillGaugeAni, because GetGaugeValue reads the live width
				// only while gaugeAni is still set.
				curValue = GetGaugeValue();
			}
			KillGaugeAni();
		}

		private void KillGaugeAni()
		{
			if (gaugeAni != null)
			{
				gaugeAni.Kill();
			}
			gaugeAni = null;
		}
	}
}
