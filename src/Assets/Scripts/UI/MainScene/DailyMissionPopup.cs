/*
 * Popup listing today's daily mission rewards and stages with a countdown. Create instantiates the
 * prefab. Init then builds one reward slot per reward and one numbered mission slot per stage
 * under hidden placeholder images, and fills the texts. Update lowers the remaining time each
 * frame, redraws it, and disables all mission buttons once it reaches zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectBB
{
	public class DailyMissionPopup : BasePopup
	{
		public Text rewardTitle;
		public Text remainTimeTitle;
		public Text remainTimeText;
		public Text missionTitle;
		public Text message;

		public Button closeButton;

		public Image rewardPos;
		public Image missionButtonPos;

		private double remainTimeSecond = 0;

		private List<DailyMissionRewardSlot> rewardSlotList = new List<DailyMissionRewardSlot>();
		private List<DailyMissionSlot> missionSlotList = new List<DailyMissionSlot>();

		/// <summary>
		/// Private, so instances come only from Create, which instantiates the prefab.
		/// </summary>
		private DailyMissionPopup() { }

		#region Create

		public static DailyMissionPopup Create()
		{
			GameObject newObject = Instantiate(Resources.Load("Prefabs/MainScene/DailyMissionPopup")) as GameObject;
			DailyMissionPopup popup = newObject.GetComponent<DailyMissionPopup>();

			popup.Init();
			popup.ShowPopup();

			return popup;
		}

		private void Init()
		{
			// The placeholder images serve only as parents for the slots, so they are hidden.
			rewardPos.enabled = false;
			missionButtonPos.enabled = false;

			DailyMissionData data = DataManager.GetInstance().GetDailyMissionData();

			// With no data, the popup keeps empty lists, the prefab's texts and a zero countdown.
			if (data == null)
				return;

			// Create RewardSlot
			foreach (Reward reward in data.rewardList)
			{
				DailyMissionRewardSlot rewardSlot = DailyMissionRewardSlot.Create(reward, rewardPos.gameObject);
				rewardSlotList.Add(rewardSlot);
			}

			// Create MissionSlot
			int missionIndex = 1;
			foreach (DailyMissionStageInfo stageInfo in data.stageInfoList)
			{
				DailyMissionSlot missionSlot = DailyMissionSlot.Create(stageInfo, missionIndex++, missionButtonPos.gameObject);
				missionSlotList.Add(missionSlot);
			}

			rewardTitle.text = TableManager.GetText("DailyMissionPopupRewardTitle");
			remainTimeTitle.text = TableManager.GetText("DailyMissionPopupRemainTime");
			missionTitle.text = TableManager.GetText("DailyMissionPopupMissionTitle");
			message.text = TableManager.GetText("DailyMissionPopupMessage");

			TimeSpan remainTime = DataManager.GetInstance().CalculateDailyMissionRemainTime();
			remainTimeSecond = remainTime.TotalSeconds;
			SetRemainTime();
		}

		#endregion


		#region Update Per Frame

		public void SetRemainTime()
		{
			// Negative time is clamped so the text shows 00:00:00. As in the button, only Hours is
			// shown, so whole days drop out.
			double showingRemainTimeSecond = remainTimeSecond > 0 ? remainTimeSecond * 1000 : 0;

			System.TimeSpan remainTime = new System.TimeSpan(0, 0, 0, 0, (int)showingRemainTimeSecond);
			remainTimeText.text = string.Format("{0:00}:{1:00}:{2:00}",
				remainTime.Hours,
				remainTime.Minutes,
				remainTime.Seconds);
		}

		public void Update()
		{
			remainTimeSecond -= Time.deltaTime;
			SetRemainTime();

			// Runs every frame after expiry, disabling the buttons again so no slot can be tapped
			// once time is up.
			if (remainTimeSecond <= 0)
			{
				foreach (DailyMissionSlot missionSlot in missionSlotList)
				{
					missionSlot.DisableButton();
				}
			}
		}

		#endregion
	}
}
