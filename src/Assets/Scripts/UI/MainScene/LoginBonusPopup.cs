/*
 * Popup for the daily login bonus. Init works out today's bonus day from the last gained index,
 * creates a slot for each table row in the fixed slot positions, and pulses today's slot.
 * OnCollectButton plays that slot's gain animation, then grants its reward, records the time and
 * index, saves and closes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectBB
{
	public class LoginBonusPopup : BasePopup
	{
		public Image[] slotPos;
		public Button collectButton;
		public Text collectButtonText;

		private List<LoginBonusSlot> slotList = new List<LoginBonusSlot>();

		private LoginBonusSlot targetSlot;
		private int curBonusDayIndex;
		private bool isClosing = false;

		private LoginBonusPopup() { }

		#region Create

		public static LoginBonusPopup Create(System.Action closeCallback)
		{
			GameObject newObject = Instantiate(Resources.Load("Prefabs/MainScene/LoginBonusPopup")) as GameObject;
			LoginBonusPopup popup = newObject.GetComponent<LoginBonusPopup>();

			popup.Init();
			popup.closeCallback = closeCallback;
			popup.ShowPopup();

			return popup;
		}

		private void Init()
		{
			int gainedBonusIndex = DataManager.GetInstance().GetGainedLoginBonusIndex();
			// Wraps around the table: with 7 rows, gained index 3 gives day 4 and gained index 7
			// gives day 1. An empty table divides by zero.
			curBonusDayIndex = gainedBonusIndex % TableManager.GetLoginBonusTable().Count + 1;

			foreach (Image slotImage in slotPos)
			{
				slotImage.enabled = false;
			}

			int slotIndex = 0;
			foreach (LoginBonusTableData data in TableManager.GetLoginBonusTable())
			{
				LoginBonusSlot newSlot = LoginBonusSlot.Create(data, slotPos[slotIndex].gameObject, curBonusDayIndex);
				slotList.Add(newSlot);

				if (data.day == curBonusDayIndex)
				{
					targetSlot = newSlot;
				}

				++slotIndex;

				// Rows beyond the number of slot positions are not shown.
				if (slotIndex >= slotPos.Length)
					break;
			}

			collectButtonText.text = TableManager.GetText("LoginBonusCollect");

			// Start Target Animation
			if (targetSlot != null)
			{
				// If no row matches today's day, no slot pulses, and collecting just closes the
				// popup.
				targetSlot.StartCurrentSlotAnimation();
			}
		}

		#endregion

		public void OnCollectButton()
		{
			if (isClosing) return;

			collectButton.interactable = false;
			isClosing = true;

			SoundManager._PlaySE(ACIndex.SE_BUTTON);

			if (targetSlot == null)
			{
				ClosePopup();
				return;
			}

			targetSlot.StartGainAnimation(() =>
			{
				LoginBonusTableData bonusData = TableManager.GetInstance().GetLoginBonusTableWithDayIndex(curBonusDayIndex);
				// The popup closes whether or not the row is found, but the reward, time and index
				// are recorded only when it is.
				if (bonusData != null)
				{
					DataManager.GetInstance().GetReward(enRewardFrom.LOGINBONUS_REWARD, bonusData.reward, false);
					DataManager.GetInstance().SetLoginBonusGainedTime(System.DateTime.Now);
					DataManager.GetInstance().SetGainedLoginBonusIndex(curBonusDayIndex);

					DataManager.GetInstance().SaveSaveData();
				}

				ClosePopup();
			});
		}
	}
}
