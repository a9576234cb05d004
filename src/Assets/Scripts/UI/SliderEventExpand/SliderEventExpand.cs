/*
 * Adds pointer events to a Slider. Pressing it turns off raycasts on the registered buttons and
 * fires tap; releasing it or leaving it turns them back on, and a release also fires endDrag with
 * the slider's current value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace ProjectBB
{
	[Serializable]
	public class SliderEndDragEvent : UnityEvent<float>
	{
	}

	[Serializable]
	public class SliderTapEvent : UnityEvent
	{
	}

	[Serializable]
	public class SliderExitEvent : UnityEvent
	{
	}

	[RequireComponent(typeof(Slider))]
	public class SliderEventExpand : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IPointerExitHandler
	{
		public SliderEndDragEvent endDrag;
		public SliderTapEvent tap;
		public SliderExitEvent exit;

		private List<Button> hideButtonList = new List<Button>();

		/// <summary>
		/// Read fresh on each access; RequireComponent keeps a Slider on the same object.
		/// </summary>
		private float SliderValue { get { return GetComponent<Slider>().value; } }

		public void AddToHideButtonList(Button target)
		{
			hideButtonList.Add(target);
		}

		public void OnPointerUp(PointerEventData data)
		{
			foreach (Button itor in hideButtonList)
			{
				// Turned back on for both pointer up and pointer exit, so the buttons become
				// tappable again whichever ends the press first.
				itor.targetGraphic.raycastTarget = true;
			}

			if (endDrag != null)
			{
				endDrag.Invoke(SliderValue);
			}
		}

		public void OnPointerDown(PointerEventData data)
		{
			foreach (Button itor in hideButtonList)
			{
				itor.targetGraphic.raycastTarget = false;
			}

			if (tap != null)
			{
				tap.Invoke();
			}
		}

		public void OnPointerExit(PointerEventData data)
		{
			foreach (Button itor in hideButtonList)
			{
				itor.targetGraphic.raycastTarget = true;
			}

			if (exit != null)
			{
				exit.Invoke();
			}
		}
	}
}
