/*
 * Popup that shows the daily mission rewards and grants them on collect. Init creates one reward
 * slot per reward. OnTapCollect plays each slot's gain animation in random order, staggered by 0.2
 * seconds, and only the last slot's callback grants the rewards, saves and closes the popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectBB
{
	public class DailyMissionRewardPopup : BasePopup
	{
		public Button collectButton;
		public Image rewardPos;

		private bool isClosing = false;

		private List<DailyMissionRewardSlot> rewardSlotList = new List<DailyMissionRewardSlot>();

		private DailyMissionRewardPopup() { }

		#region Create

		public static DailyMissionRewardPopup Create(System.Action closeCallback)
		{
			GameObject newObject = Instantiate(Resources.Load("Prefabs/MainScene/DailyMissionRewardPopup")) as GameObject;
			DailyMissionRewardPopup popup = newObject.GetComponent<DailyMissionRewardPopup>();

			popup.Init();
			popup.SetCloseCallback(closeCallback);
			popup.ShowPopup();

			return popup;
		}

		private void Init()
		{
			rewardPos.enabled = false;

			DailyMissionData data = DataManager.GetInstance().GetDailyMissionData();

			foreach (Reward reward in data.rewardList)
			{
				DailyMissionRewardSlot rewardSlot = DailyMissionRewardSlot.Create(reward, rewardPos.gameObject);
				rewardSlotList.Add(rewardSlot);
			}
		}

		#endregion

		public void OnTapCollect()
		{
			// Guards against repeated taps while the animations play.
			if (isClosing) return;

			collectButton.interactable = false;
			isClosing = true;

			SoundManager._PlaySE(ACIndex.SE_BUTTON);

			List<int> orderList = Easy.MakeRandomOrderList(rewardSlotList.Count);
			int index = 0;
			foreach (int slotIndex in orderList)
			{
				DailyMissionRewardSlot slot = rewardSlotList[slotIndex];

				// All gain animations last equally long, so the slot started last finishes last
				// and carries the callback; with three slots the delays are 0, 0.2 and 0.4. With
				// no slots nothing runs, and the popup stays open with its button disabled.
				if (index < orderList.Count - 1)
				{
					slot.StartGainAnimation(index * 0.2f, null);
				}
				else
				{
					slot.StartGainAnimation(index * 0.2f, () =>
					{
						// Gain Rewards
						DataManager.GetInstance().GetDailyMissionRewards(false);
						DataManager.GetInstance().SaveSaveData();
						ClosePopup();
					});
				}

				++index;
			}
		}
	}
}
