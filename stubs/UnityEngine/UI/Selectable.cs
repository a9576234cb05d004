// Stand-in for Unity's UnityEngine.UI controls (ProjectBB's stubs): Selectable, Button, Toggle, ToggleGroup, Slider.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		bool m_Interactable = true;
		Graphic m_TargetGraphic;

		public bool interactable
		{
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}

		// Unset, it is the object's own Graphic, as the editor assigns it when the control is added.
		public Graphic targetGraphic
		{
			get { return m_TargetGraphic != null ? m_TargetGraphic : GetComponent<Graphic>(); }
			set { m_TargetGraphic = value; }
		}

		// Own flag and every enabled CanvasGroup above it (up to one that ignores its parents).
		public virtual bool IsInteractable()
		{
			if (!m_Interactable)
				return false;
			for (Transform t = transform; t != null; t = t.parent)
			{
				CanvasGroup g = t.GetComponent<CanvasGroup>();
				if (g == null || !g.enabled)
					continue;
				if (!g.interactable)
					return false;
				if (g.ignoreParentGroups)
					break;
			}
			return true;
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
				return;
			onClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		bool m_IsOn;
		/// <summary>
		/// Kept but never shown or hidden here; Unity fades this graphic in and out with isOn.
		/// </summary>
		public Graphic graphic;
		public ToggleGroup group;
		public ToggleEvent onValueChanged = new ToggleEvent();

		public bool isOn
		{
			get { return m_IsOn; }
			set { Set(value, true); }
		}

		public void SetIsOnWithoutNotify(bool value)
		{
			Set(value, false);
		}

		void Set(bool value, bool sendCallback)
		{
			if (m_IsOn == value)
				return;
			m_IsOn = value;
			if (group != null && group.IsActive() && IsActive())
			{
				if (m_IsOn || (!group.AnyTogglesOn() && !group.allowSwitchOff))
				{
					m_IsOn = true;
					group.NotifyToggleOn(this, sendCallback);
				}
			}
			if (sendCallback)
				onValueChanged.Invoke(m_IsOn);
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
				return;
			isOn = !isOn;
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		public bool allowSwitchOff;

		public bool AnyTogglesOn()
		{
			foreach (Toggle t in FindObjectsOfType<Toggle>(false))
				if (t.group == this && t.isOn)
					return true;
			return false;
		}

		public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
		{
			foreach (Toggle t in FindObjectsOfType<Toggle>(false))
			{
				if (t == toggle || t.group != this)
					continue;
				if (sendCallback)
					t.isOn = false;
				else
					t.SetIsOnWithoutNotify(false);
			}
		}
	}

	/// <summary>
	/// No pointer or drag handling and no fill or handle visuals, unlike Unity's Slider.
	/// </summary>
	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float>
		{
		}

		float m_Value;
		/// <summary>
		/// Plain fields: changing minValue, maxValue or wholeNumbers does not re-clamp the current
		/// value, where Unity's setters do and fire onValueChanged.
		/// </summary>
		public float minValue;
		public float maxValue = 1f;
		public bool wholeNumbers;
		public SliderEvent onValueChanged = new SliderEvent();

		public float value
		{
			get { return m_Value; }
			set { Set(value, true); }
		}

		public float normalizedValue
		{
			get { return Mathf.Approximately(minValue, maxValue) ? 0f : Mathf.InverseLerp(minValue, maxValue, m_Value); }
			set { this.value = Mathf.Lerp(minValue, maxValue, value); }
		}

		public void SetValueWithoutNotify(float input)
		{
			Set(input, false);
		}

		void Set(float input, bool sendCallback)
		{
			float v = Mathf.Clamp(input, Mathf.Min(minValue, maxValue), Mathf.Max(minValue, maxValue));
			if (wholeNumbers)
				v = Mathf.Round(v);
			if (m_Value == v)
				return;
			m_Value = v;
			if (sendCallback)
				onValueChanged.Invoke(v);
		}
	}
}
