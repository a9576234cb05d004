/*
 * Wraps a UI slider and shows whether it is held by enlarging its handle and toggling an optional
 * outline. Start records the handle's prefab scale, and SetTapped scales from that base, so
 * SetTapped calls made before Start use Vector3.one.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectBB {
public class ControlBar : MonoBehaviour {
	//===============================================================================
	//	Public - Values of Component
	//===============================================================================
	public Slider	slider;
	public Outline	barOutLine;
	public Image	handleImage;

	//===============================================================================
	//	Private - Var
	//===============================================================================
	private Vector3 baseHandleScale = Vector3.one;
	private bool isTapped = false;

	//===============================================================================
	//	Private - Getter
	//===============================================================================
	public bool IsTapped() {
		return isTapped;
	}

	//===============================================================================
	//	Unity
	//===============================================================================
	public void Start() {
		baseHandleScale = handleImage.transform.localScale;

		// The outline is optional in the prefab, so every access checks for null.
		if (barOutLine != null)
			barOutLine.enabled = false;
	}

	//===============================================================================
	//	Functions
	//===============================================================================
	public void SetSliderValue(float value) {
		slider.value = value;
	}
	public float GetSliderValue() {
		return slider.value;
	}

	public void SetTapped(bool newValue) {
		// Ignoring repeated values skips redundant writes to scale and outline.
		if (isTapped == newValue)
			return;

		isTapped = newValue;

		if (isTapped) {
			// Tap
			handleImage.transform.localScale = baseHandleScale * 1.4f;
			if (barOutLine != null)
				barOutLine.enabled = true;
		}
		else {
			// Not Tap
			handleImage.transform.localScale = baseHandleScale;
			if (barOutLine != null)
				barOutLine.enabled = false;
		}
	}
}
}
