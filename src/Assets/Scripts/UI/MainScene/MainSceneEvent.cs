/*
 * Describes one queued lobby popup and opens it. ProcessEvent dispatches on the type to open the
 * login bonus or daily mission reward popup and stores the popup on MainScene. The popup gets a
 * callback that refreshes the ruby counter and then calls the given end callback, so MainScene's
 * queue moves on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ProjectBB
{
    public class MainSceneEvent
    {
        public enMainSceneEventType type;
        public List<object> argList = new List<object>();
		/// <summary>
		/// Copies any extra arguments into argList in order; with none, the list stays empty.
		/// </summary>
		public static MainSceneEvent Create(enMainSceneEventType _type, params object[] args)
        {
            MainSceneEvent _event = new MainSceneEvent();
            _event.type = _type;
            _event.argList.Clear();
            foreach (object arg in args)
            {
                _event.argList.Add(arg);
            }
            return _event;
        }

        public void ProcessEvent(Action endCallback)
        {
            switch (this.type)
            {
                case enMainSceneEventType.GET_LOGIN_BONUS:
                    this.GetLoginBonus(endCallback);
                    break;
                case enMainSceneEventType.GET_DAILY_MISSION_REWARD:
                    this.GetDailyMissionReward(endCallback);
                    break;
            }

        }

        public void GetLoginBonus(Action endCallback)
        {
            // If that popup is already open, go straight to the end callback so the queue does not
            // stall.
            if (MainScene.GetInstance().GetLoginBonusPopup() != null)
            {
                endCallback();
                return;
            }
            Action newEndCallback = () => 
            {
                MainScene.GetInstance().RefreshRuby();
                endCallback();
            };			
			MainScene.GetInstance().SetLoginBonusPopup(LoginBonusPopup.Create(newEndCallback));
        }

        public void GetDailyMissionReward(Action endCallback)
        {
            if (MainScene.GetInstance().GetDailyMissionRewardPopup() != null)
            {
                endCallback();
                return;
            }
            Action newEndCallback = () => 
            {
                MainScene.GetInstance().RefreshRuby();
                endCallback();
            };
            MainScene.GetInstance().SetDailyMissionRewardPopup(DailyMissionRewardPopup.Create(newEndCallback));
        }

    }
}
