/*
 * Main-scene button showing the daily mission state with a countdown. SetButtonState fetches the
 * remaining time for a state and sets the title, clear mark and interactivity. Update then counts
 * that time down each frame, redraws the message through SetMessageText, and asks mainScene to
 * re-check the mission once the time runs out.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectBB
{
	public class DailyMissionButton : MonoBehaviour
	{
		public Text titleText;
		public Text messageText;
		public Image clearImage;
		public Button button;
		public MainScene mainScene;

		private enDailyMissionState curState;
		/// <summary>
		/// Seconds left; set by SetButtonState and lowered only in Update.
		/// </summary>
		private double remainTimeSecond = 0;

		public void Update()
		{
			// In NO_MISSION the countdown stays frozen.
			if (curState == enDailyMissionState.NO_MISSION) return;

			remainTimeSecond -= Time.deltaTime;

			if (remainTimeSecond >= 0)
			{
				SetMessageText(curState, remainTimeSecond);
			}
			else
			{
				// Once the time is negative, the text stays at zero and CheckDailyMission is
				// called every frame until SetButtonState sets a new countdown.
				SetMessageText(curState, 0);
				mainScene.CheckDailyMission();
			}
		}

		public void SetButtonState(enDailyMissionState _curState)
		{
			titleText.text = TableManager.GetText("DailyMissionButtonTitle");
			TimeSpan remainTime = DataManager.GetInstance().CalculateDailyMissionRemainTime(_curState);
			curState = _curState;
			remainTimeSecond = remainTime.TotalSeconds;
			SetMessageText(curState, remainTimeSecond);

			// NO_MISSION leaves the title colour as it was, while the cleared states dim it to 15%
			// alpha.
			switch (curState)
			{
				case enDailyMissionState.NO_MISSION:
					clearImage.gameObject.SetActive(false);
					button.interactable = false;
					break;

				case enDailyMissionState.MISSION_CLEARED:
				case enDailyMissionState.NEED_NEW_MISSION:
					clearImage.gameObject.SetActive(true);
					button.interactable = false;
					titleText.color = new Color(1, 1, 1, 0.15f);
					break;

				case enDailyMissionState.MISSION_DOING:
					clearImage.gameObject.SetActive(false);
					button.interactable = true;
					titleText.color = Color.white;
					break;
			}
		}

		public void SetMessageText(enDailyMissionState curState, double remainTimeSecond)
		{
			// Only the Hours component is shown, so whole days drop out: 90061 seconds (1 day,
			// 1:01:01) displays 01:01:01. The int cast truncates the milliseconds.
			System.TimeSpan remainTime = new System.TimeSpan(0, 0, 0, 0, (int)(remainTimeSecond * 1000));
			string remainTimeText = string.Format("{0:00}:{1:00}:{2:00}", remainTime.Hours, remainTime.Minutes, remainTime.Seconds);

			switch (curState)
			{
				case enDailyMissionState.NO_MISSION:
					messageText.text = TableManager.GetText("DailyMissionButtonNoMission");
					break;

				case enDailyMissionState.MISSION_CLEARED:
				case enDailyMissionState.NEED_NEW_MISSION:
					messageText.text = string.Format(TableManager.GetText("DailyMissionButtonNextAppear"), remainTimeText);
					break;

				case enDailyMissionState.MISSION_DOING:
					messageText.text = string.Format(TableManager.GetText("DailyMissionButtonRemainTime"), remainTimeText);
					break;
			}
		}
	}
}
