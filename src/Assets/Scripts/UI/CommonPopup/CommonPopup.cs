/*
 * Create instantiates the prefab, moves its panel, sets the text and pause flag, and fades the
 * popup in. AddButton fills the next unused prefab button, re-spaces every filled one and returns
 * the popup so calls can chain. A tap plays the button sound; when closePopup holds, the popup's
 * close callback runs before the button's own callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectBB
{
	// Message popup with up to 3 buttons (AddButton); a button closes the popup, then runs its callback
	public class CommonPopup : BasePopup
	{
		public const float BUTTON_GAP_X = 220f;

		public GameObject panel;
		public Text messageText;
		public Button[] buttonList;
		public Text[] buttonTextList;

		private int buttonCount = 0;

		private CommonPopup() { }

		public static CommonPopup Create(Vector3 localPos, string message, Action closeCallback = null, bool isForPause = false)
		{
			GameObject popupObject = Instantiate(Resources.Load("Prefabs/Common/CommonPopup")) as GameObject;
			CommonPopup newPopup = popupObject.GetComponent<CommonPopup>();
			newPopup.panel.transform.localPosition = localPos;
			newPopup.messageText.text = message;
			newPopup.isForPause = isForPause;
			newPopup.SetCloseCallback(closeCallback);
			newPopup.ShowPopup();
			return newPopup;
		}

		public CommonPopup AddButton(string label, Action callback, bool closePopup = true)
		{
			Button button = buttonList[buttonCount];
			buttonTextList[buttonCount].text = label;
			button.gameObject.SetActive(true);
			button.onClick.AddListener(() => OnTapButton(callback, closePopup));
			++buttonCount;

			// Centre the buttons in a row
			for (int i = 0; i < buttonCount; ++i)
			{
				// With three buttons, x is -220, 0 and 220; with two, it is -110 and 110.
				Easy.SetLocalPositionX(buttonList[i].gameObject, (i - (buttonCount - 1) * 0.5f) * BUTTON_GAP_X);
			}

			return this;
		}

		private void OnTapButton(Action callback, bool closePopup)
		{
			SoundManager._PlaySE(ACIndex.SE_BUTTON);

			if (closePopup)
			{
				ClosePopup();
			}

			if (callback != null)
			{
				callback();
			}
		}
	}
}
