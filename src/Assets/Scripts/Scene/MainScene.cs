/*
 * Runs the stage-select lobby. On Start it loads or initializes save data when running in the
 * editor. It then lays out a snaking grid of stage positions with arrows inside the scroll
 * content, and attaches pooled StageSlot objects only to a window of stages around the scroll
 * position. Popups due on entry (login bonus, unclaimed daily mission reward) are queued as
 * MainSceneEvent objects and shown one at a time, each calling ProcessEvent again when it ends.
 * Buttons either store the chosen mode and stage in DataManager and switch to PlayScene, or open
 * shop, option and mission popups, keeping each popup reference so a repeat tap opens nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
using DG.Tweening;

namespace ProjectBB
{
    public class MainScene : SceneManager
    {
		/// <summary>
		/// Width and height of one grid cell; slot centers sit half a gap inside their cell, and
		/// arrows are placed midway between neighbouring centers.
		/// </summary>
		public static Vector2 SLOT_GAP = new Vector2(144f, 160f);
		public static int STAGE_ROW_SIZE = 5; // 한줄에 스테이지가 몇 개 생길지
		public const float CHECKDURATION_FOR_ADBUTTON = 10f;
		/// <summary>
		/// Used in two ways: slots start being attached this many stages before the latest opened
		/// stage, and SetStageSlotObject covers twice this many stages past its start (61 stages
		/// counting both ends).
		/// </summary>
		public const int STAGESLOT_AMOUNT_IN_SCREEN = 30;

        [Space(30)]
        public GameObject scrollViewContent;
		public Image rubyDPPos;
		public StarDisplay starDP;
		public Button adButton;
        public DailyMissionButton dailyMissionButton;
        /// <summary>
        /// Hidden by ProcessEvent once the event queue is empty.
        /// </summary>
        public GameObject tapBlocker;


		[Space(30)]
        //임시 버튼들
        public Button openAllButton;
        public Button addRubyButton;
        public Button getAllBallButton;

		/// <summary>
		/// Ruby counter created in Start at the rubyDPPos anchor; RefreshRuby and the ad reward
		/// callback update it.
		/// </summary>
		private RubyDP rubyDP;
		/// <summary>
		/// Index i holds stage i+1; rebuilt on each MakeStageSlots call with one entry per stage in
		/// the table.
		/// </summary>
		private List<StageSlotInfo> stageSlotInfoList;
        private StageSlotPool stageSlotPool;

		/// <summary>
		/// Cached by GetInstance; the first call searches the loaded scene for a MainScene object.
		/// </summary>
		private static MainScene __instance = null;
		public static MainScene GetInstance()
		{
			if (__instance == null)
			{
				__instance = FindObjectOfType(typeof(MainScene)) as MainScene;
			}
			return __instance;
		}
        /// <summary>
        /// FIFO queue of entry popups, filled by CheckEvent and drained by ProcessEvent.
        /// </summary>
        private List<MainSceneEvent> eventList = new List<MainSceneEvent>();


        /// <summary>
        /// While this reference is set, the shop and ball buttons return without opening another
        /// shop.
        /// </summary>
        private ShopMenu shopMenu;
        private OptionMenu optionMenu;
		private LoginBonusPopup loginBonusPopup;
        private DailyMissionPopup dailyMissionPopup;
        private DailyMissionRewardPopup dailyMissionRewardPopup;

        private float durationForADCheck;

		/// <summary>
		/// Stage numbers are 1-based, so stage 1 is at list index 0; a number outside 1 to the
		/// stage count throws from the list indexer.
		/// </summary>
		public StageSlotInfo GetStageSlotInfo(int stageNumber)
		{
			return stageSlotInfoList[stageNumber - 1];
		}
		public LoginBonusPopup GetLoginBonusPopup()
		{
			return loginBonusPopup;
		}
		public void SetLoginBonusPopup(LoginBonusPopup popup)
		{
			this.loginBonusPopup = popup;
		}
        public DailyMissionRewardPopup GetDailyMissionRewardPopup()
        {
            return dailyMissionRewardPopup;
        }
        public void SetDailyMissionRewardPopup(DailyMissionRewardPopup popup)
        {
            this.dailyMissionRewardPopup = popup;
        }
		public override void Awake()
		{
			Application.targetFrameRate = GameDefine.NORMAL_TARGET_FPS;
			base.Awake();
			SoundManager.GetInstance().LoadAllClips();
            this.durationForADCheck = CHECKDURATION_FOR_ADBUTTON;

            // The three temporary buttons are hidden on every Awake.
            this.openAllButton.gameObject.SetActive(false);
            this.addRubyButton.gameObject.SetActive(false);
            this.getAllBallButton.gameObject.SetActive(false);
        }
		public override void Start()
		{
            Time.timeScale = 1f;
			base.Start();
			// When the scene is started directly in the editor, no save may have been loaded yet,
			// so load it and fall back to fresh data if loading fails.
			if (Easy.IsUnityEditor() && !DataManager.GetInstance().IsSavedFileLoaded())
			{
				if (!DataManager.GetInstance().LoadSaveData())
                {
					DataManager.GetInstance().Initiate();
                }
			}
            // Called before MakeStageSlots, which reads the opened-stage count and per-stage
            // stars.
            DataManager.GetInstance().CheckAndOpenNextStage(false);
			// The image only serves as the anchor object passed to RubyDP.Create, so it is hidden.
			this.rubyDPPos.enabled = false;
			this.rubyDP = RubyDP.Create(Vector3.zero, this.rubyDPPos.gameObject, true);
			this.RefreshRuby();
			this.starDP.SetAmount();
            this.MakeStageSlots();

            // GetInt returns 0 for a missing key, so the first-entry analytics fire once, and the
            // stored 1 suppresses them on later launches.
            if (PlayerPrefs.GetInt("EnterLobby") == 0)
            {
                PlayerPrefs.SetInt("EnterLobby", 1);
                HelperManager.Instance.LogEvent("EnterLobby"
                                              , "homeCount", DataManager.GetInstance().GetPlayStage());
                HelperManager.Instance.AppsFlyerLogEvent("first_loading", "");
            }

            if(HelperManager.Instance.IsEnterLobbyFirst())
            {
                HelperManager.Instance.SetEnterLobbyFirst(false);
                
                HelperManager.Instance.LogEvent("Lobby_in"
                                              );
            }

            HelperManager.Instance.HideBannerAdsTop();
            HelperManager.Instance.HideBannerAdsTop2();

            // Events must be queued by CheckEvent before ProcessEvent starts draining them; with
            // nothing queued, ProcessEvent just hides the tap blocker.
            this.CheckEvent();
            this.ProcessEvent();
		}

        public void Update()
        {
            durationForADCheck -= Time.deltaTime;

            if(durationForADCheck < 0f)
            {
				durationForADCheck = CHECKDURATION_FOR_ADBUTTON;
            }
        }

        /// <summary>
        /// Login bonus is queued before the mission reward, so its popup shows first.
        /// </summary>
        public void CheckEvent()
        {
            this.CheckLoginBonus();

            this.CheckDailyMission();   
        }

		/// <summary>
		/// Shows one queued event at a time: the event is removed before it runs and receives this
		/// method as its end callback, so the next popup opens only after the current one finishes.
		/// </summary>
		public void ProcessEvent()
		{
            if (this.eventList.Count == 0)
            {
                this.tapBlocker.gameObject.SetActive(false);
                return;
            }

			MainSceneEvent _event = this.eventList[0];
			this.eventList.RemoveAt(0);
			_event.ProcessEvent(this.ProcessEvent);
		}

        public void CheckLoginBonus()
        {
			if (!DataManager.GetInstance().CanGetLoginBonus())
			{
				return;
			}
            this.eventList.Add(MainSceneEvent.Create(enMainSceneEventType.GET_LOGIN_BONUS));
        }
        /// <summary>
        /// Shows the mission button unless there is no mission, queues the reward popup for a
        /// cleared mission whose reward is unclaimed, and creates a new mission when one is needed.
        /// </summary>
        public void CheckDailyMission()
        {
            enDailyMissionState missionState = DataManager.GetInstance().CheckDailyMissionState();
            if (missionState == enDailyMissionState.NO_MISSION)
            {
                this.dailyMissionButton.gameObject.SetActive(false);                
            }
            else
            {
                this.dailyMissionButton.gameObject.SetActive(true);                
            }


            if (missionState == enDailyMissionState.MISSION_CLEARED)
            {
                if(DataManager.GetInstance().GetDailyMissionData().rewardGained == false)
                {
                    this.eventList.Add(MainSceneEvent.Create(enMainSceneEventType.GET_DAILY_MISSION_REWARD));
                }
            }
            else if (missionState == enDailyMissionState.NEED_NEW_MISSION)
            {
                DataManager.GetInstance().MakeNewDailyMission(true);
                // Re-read so SetButtonState receives the new mission's state instead of
                // NEED_NEW_MISSION.
                missionState = DataManager.GetInstance().CheckDailyMissionState();
            }

            this.dailyMissionButton.SetButtonState(missionState);
        }

		/// <summary>
		/// The chosen mode and stage live in DataManager across the scene change.
		/// </summary>
		public void StartStage(int stageNumber)
		{
			DataManager.GetInstance().SetPlayStage(enGameMode.STAGE_MODE, stageNumber);
			this.ChangeScene("PlayScene");
		}


        public void Start100BallMode()
        {
            SoundManager._PlaySE(ACIndex.SE_BUTTON);
            // Random.Range with int bounds excludes the upper bound, so the stage is 1 to 10.
            DataManager.GetInstance().SetPlayStage(enGameMode.BALL100_MODE,
                                                   UnityEngine.Random.Range(1,11));  

            HelperManager.Instance.LogEvent("100b_start"
                                          );


            this.ChangeScene("PlayScene");
        }

        public void StartClassicMode()
        {
            SoundManager._PlaySE(ACIndex.SE_BUTTON);
            DataManager.GetInstance().SetPlayStage(enGameMode.CLASSIC_MODE, 1);

            this.ChangeScene("PlayScene");
        }

        public void StartDailyMissionStage(int stageNumber)
        {
            DataManager.GetInstance().SetPlayStage(enGameMode.DAILYMISSION_MODE, stageNumber);
			Debug.Log(stageNumber);
            this.ChangeScene("PlayScene");
        }
		/// <summary>
		/// Builds a position record and arrow for every stage, then attaches pooled slot objects
		/// near the latest opened stage; rowCount is the ceiling of stageAmount / STAGE_ROW_SIZE,
		/// e.g. 42 stages give 8 full rows plus 1 = 9.
		/// </summary>
		public void MakeStageSlots()
        {
			int stageAmount = TableManager.GetStageAmount();
			int rowCount = stageAmount / STAGE_ROW_SIZE; //행의 개수
			if (stageAmount % STAGE_ROW_SIZE > 0)
            {
				rowCount++;
            }

            //위치에 맞도록 scrollView의 contentsize를 조절해준다
			RectTransform contentsRect = this.scrollViewContent.GetComponent<RectTransform>();
			Vector2 contentSize = contentsRect.sizeDelta;
            // Height is rows times 160 but never below 863; 9 rows give 1440.
            contentSize.y = (rowCount * SLOT_GAP.y > 863f) ? rowCount * SLOT_GAP.y : 863f;
			contentsRect.sizeDelta = contentSize;


            this.stageSlotInfoList = new List<StageSlotInfo>();
			// Creates the fixed set of pooled slot objects under the content.
			this.stageSlotPool = new StageSlotPool(scrollViewContent);

			Vector3 slotPos;
			Vector3 prevSlotPos = Vector3.zero;
			Vector2Int slotPosIndex;
			Vector2Int prevSlotPosIndex = Vector2Int.zero;


            for (int stageNumber = 1; stageNumber <= stageAmount; stageNumber++)
			{
                slotPosIndex = this.GetSlotPosIndex(stageNumber);              
				// Passing rowCount avoids recounting rows from the table for each stage.
				slotPos = this.GetSlotPosition(slotPosIndex, rowCount);

				StageSlotInfo slotInfo = new StageSlotInfo(stageNumber, slotPos);		
				this.stageSlotInfoList.Add(slotInfo);
                // Each stage after the first gets one arrow from the previous stage.
                if (stageNumber > 1)
                {
                    //화살표 생성
                    GameObject arrow = Instantiate(Resources.Load("Prefabs/MainScene/StageArrow")) as GameObject;
                    arrow.transform.SetParent(this.scrollViewContent.transform);
                    // A stage that starts a row sits directly above the previous stage, because
                    // the snake layout keeps the column at row changes (stage 5 at column 4 of row
                    // 0, stage 6 at column 4 of row 1); so the arrow goes halfway up and is turned
                    // 90 degrees.
                    if((stageNumber - 1) % STAGE_ROW_SIZE == 0)
                    {//줄바꿈의 경우, 회전 각을 준다.
                        float arrowPosY = ((slotPos.y - prevSlotPos.y) * 0.5f) + prevSlotPos.y;
                        arrow.transform.localPosition = new Vector3(slotPos.x, arrowPosY, slotPos.z);
                        arrow.transform.localScale = Vector3.one;
                        arrow.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
                    }
                    else
                    {
						// Within a row the arrow sits halfway between the two slots; on odd rows
						// the column index falls, so scaling x by -1 flips the arrow to point
						// left.
						float arrowPosX = ((slotPos.x - prevSlotPos.x) * 0.5f) + prevSlotPos.x;
						arrow.transform.localPosition = new Vector3(arrowPosX, slotPos.y, slotPos.z);
                        arrow.transform.localScale = (slotPosIndex.x < prevSlotPosIndex.x) ? new Vector3(-1f, 1f, 1f) : Vector3.one;
					}
                }


				prevSlotPos = slotPos;
				prevSlotPosIndex = slotPosIndex;

            }


            // Scroll first, then attach slots starting 30 stages before the latest opened one;
            // SetStageSlotObject raises a start below 1 to 1.
            SetScrollForLatestStage();


            int startStage = DataManager.GetInstance().GetOpenedTotalStageNumber() - STAGESLOT_AMOUNT_IN_SCREEN;
            SetStageSlotObject(startStage);
        }

        /// <summary>
        /// Keeps slot objects on stages startStage through startStage + 60, clamped to 1 and the
        /// stage count. Stages from the previous range that fall outside return their slots to the
        /// pool, and stages inside without a slot take one. For example, moving from 1–61 to
        /// 136–196 returns 61 slots and then takes 61, well within the pool of 90.
        /// </summary>
        public void SetStageSlotObject(int startStage)
        {
            if (startStage < 1) startStage = 1;
            int endStage = startStage + STAGESLOT_AMOUNT_IN_SCREEN * 2;
            if (endStage > TableManager.GetStageAmount())
                endStage = TableManager.GetStageAmount(); 

            //이전에 사용하던 슬롯은 회수한다
            IntRange objUseStageRange = this.stageSlotPool.GetObjUseStageRange();
            // A start of 0 is the pool's initial range and means no slots were assigned yet.
            if (objUseStageRange.start != 0)
            {
                var objToDelStageList = new List<int>();
                // Collects the stages below the new start and above the new end; stages in the
                // overlap keep their slots.
                for (int stage = objUseStageRange.start; stage < startStage; stage++)
                {
                    objToDelStageList.Add(stage);
                }
                for (int stage = endStage + 1; stage <= objUseStageRange.end; stage++)
                {
                    objToDelStageList.Add(stage);
                }

                foreach (var stage in objToDelStageList)
                {
                    var stageInfo = this.GetStageSlotInfo(stage);
                    if (stageInfo.GetSlotObject() == null) continue;

                    this.stageSlotPool.ReturnStageSlot(stageInfo.GetSlotObject());
                    stageInfo.SetSlotObject(null);
                }
            }

            //슬롯 오브젝트 사용
            for (int stage = startStage; stage <= endStage; stage++)
            {
                var stageInfo = this.GetStageSlotInfo(stage);
                if (stageInfo.GetSlotObject() != null) continue; 

                StageSlot slot = this.stageSlotPool.GetStageSlot();
				slot.SetStageData(stage, stageInfo.GetSlotPos());
                
                stageInfo.SetSlotObject(slot); 
            }            

            // Recorded so the next call knows which stages may still hold slots.
            this.stageSlotPool.GetObjUseStageRange().SetRange(startStage, endStage);
        }

        /// <summary>
        /// Uses the full-table row count, so it returns the same position MakeStageSlots stored for
        /// that stage.
        /// </summary>
        public Vector3 GetSlotPosition(int stageNumber)
        {
            return this.GetSlotPosition(this.GetSlotPosIndex(stageNumber));
        }
        
        public Vector3 GetSlotPosition(Vector2Int slotIndex)
        {
            int rowCount = TableManager.GetStageAmount() / STAGE_ROW_SIZE; //행의 개수
            if (TableManager.GetStageAmount() % STAGE_ROW_SIZE > 0)
            {
                rowCount++;
            }

            return this.GetSlotPosition(slotIndex, rowCount);
        }

        /// <summary>
        /// Places a slot at the center of its cell, then shifts by half the grid size so the grid
        /// is centered on the content's origin. Index (0,0) with 9 rows gives x = 72 − 360 = −288
        /// and y = 80 − 720 = −640, and y grows with the row.
        /// </summary>
        public Vector3 GetSlotPosition(Vector2Int slotIndex, int rowCount)
        {
            Vector3 slotPos = Vector3.zero;
            slotPos.x = slotIndex.x * SLOT_GAP.x + SLOT_GAP.x * 0.5f;
            slotPos.y = slotIndex.y * SLOT_GAP.y + SLOT_GAP.y * 0.5f;

            RectTransform contentsRect = this.scrollViewContent.GetComponent<RectTransform>();
            slotPos.x -= SLOT_GAP.x * STAGE_ROW_SIZE * 0.5f;
            slotPos.y -= SLOT_GAP.y * rowCount * 0.5f;
            return slotPos;
        }
		/// <summary>
		/// Maps a 1-based stage to a grid cell in snake order: even rows fill left to right, odd
		/// rows right to left. Stage 7 gives row (7−1)/5 = 1 and column 1, reversed on the odd row
		/// to 5−1−1 = 3.
		/// </summary>
		public Vector2Int GetSlotPosIndex(int stageNumber)
        {
			Vector2Int slotPosIndex = Vector2Int.zero;
			slotPosIndex.y = (stageNumber - 1) / STAGE_ROW_SIZE; //몫
			slotPosIndex.x = (stageNumber - 1) % STAGE_ROW_SIZE; //나머지
			if (slotPosIndex.y % 2 == 1)
			{
                slotPosIndex.x = (STAGE_ROW_SIZE - 1) - slotPosIndex.x;
			}
            return slotPosIndex;
        }

        /// <summary>
        /// 현재 열려있는 스테이지로 위치를 잡아준다.
        /// </summary>
        public void SetScrollForLatestStage()
        {
			// With fewer stages than one screen's worth, the scroll position is left as it is.
			if (this.stageSlotInfoList.Count < STAGESLOT_AMOUNT_IN_SCREEN)
			{
                return;
			}
			int openedTotalStage = DataManager.GetInstance().GetOpenedTotalStageNumber();
			// Uses the slot of the stage just before the latest opened one.
			Vector3 slotPos = this.GetSlotPosition(openedTotalStage - 1); //getposition param: 1~
			float scrollHeight = this.scrollViewContent.transform.parent.gameObject.GetComponent<RectTransform>().sizeDelta.y;
            // Negating slotPos.y moves that slot toward the viewport; half the viewport height,
            // half a gap and 15 units further adjust where it lands.
            float scrollY = (slotPos.y * -1f) + (scrollHeight * -0.5f) + (SLOT_GAP.y * 0.5f) - 15f;
			Easy.SetLocalPositionY(this.scrollViewContent.gameObject, scrollY);
        }

        public void OnScrollViewValueChanged(Vector2 pos)
        {
			// Turns the 0–1 vertical scroll value into a start stage in steps of 5. With 300
			// stages and pos.y 0.5, 270 / 5 × 0.5 = 27, times 5 is 135, so stages 135–195 get
			// slots. At pos.y 0 the start is 0, which SetStageSlotObject raises to 1.
			int startStage = (int)((TableManager.GetStageAmount() - MainScene.STAGESLOT_AMOUNT_IN_SCREEN) / 5f * pos.y) * 5;

            this.SetStageSlotObject(startStage);

        }

        public void OnShopButton()
        {
            if(this.shopMenu != null)
            { 
                return;
            }
            SoundManager._PlaySE(ACIndex.SE_BUTTON);
            // The ruby and ball buttons open the same shop on different pages.
            this.shopMenu = ShopMenu.Create(enShopPage.RUBY_PAGE);
            HelperManager.Instance.LogEvent("Open_Shop"
                                          ,"select", 1);
        }                
        public void OnBallButton()
        {
            if(this.shopMenu != null)
            { 
                return;
            }
            SoundManager._PlaySE(ACIndex.SE_BUTTON);
            this.shopMenu = ShopMenu.Create(enShopPage.BALL_PAGE);
            HelperManager.Instance.LogEvent("Open_Shop"
                                          ,"select", 1);
		}
        /// <summary>
        /// Opens the developer's store page: the iOS one on iOS, otherwise the Android one.
        /// </summary>
        public void OnMoreGameButton()
        {
            SoundManager._PlaySE(ACIndex.SE_BUTTON);
            string webAddr;

            if(Easy.GetOSType() == Easy.enOSType.IOS)
            {
                webAddr = "https://itunes.apple.com/us/developer/sample-studio/id0000000000";
            }
            else
            {
                webAddr = "https://play.google.com/store/apps/dev?id=0000000000000000000";
            }

            Application.OpenURL(webAddr);
        }
        public void OnOptionButton()
        {
            if(this.optionMenu != null)
            { 
                return;
            }
            SoundManager._PlaySE(ACIndex.SE_BUTTON);
            this.optionMenu = OptionMenu.Create();
        }

		/// <summary>
		/// Disables the button at once to stop repeat taps. It is re-enabled when ads are
		/// unavailable or the rewarded ad reports failure, and stays disabled after a successful
		/// reward of 10 rubies, the amount MainSceneAdButton shows.
		/// </summary>
		public void OnAdButton()
		{
			SoundManager._PlaySE(ACIndex.SE_BUTTON);
			this.adButton.interactable = false;

			HelperManager.Instance.LogEvent("Click_AD_Rewards",
                                            "select", 1);
            HelperManager.Instance.AppsFlyerLogEvent("Click_AD_Rewards", "");

			if (TORREREN_AppHelper.Instance.isVideoAdsAble)
			{
                TORREREN_AppHelper.Instance.ShowRewardedAds((bool _result) => 
				{
					if (_result)
					{
						DataManager.GetInstance().GetAdReward(enRewardType.RUBY, 
                                                             10);
						// The counter is updated here, inside the ad callback, after the reward is
						// added.
						this.rubyDP.SetAmount(DataManager.GetInstance().GetRuby());

                        HelperManager.Instance.LogEvent("Click_AD_Complete",
                                                        "select", 1);
                        HelperManager.Instance.AppsFlyerLogEvent("Click_AD_Complete", "");

                        HelperManager.Instance.AddViewADCount();
					}
                    else
                    {
                        this.adButton.interactable = true;
                    }
				});
			}
			else
			{
                this.adButton.interactable = true;
			}
		}

        public void OpenAllStages()
        {
            SoundManager._PlaySE(ACIndex.SE_BUTTON);
        }

        public void AddRuby()
        {
            SoundManager._PlaySE(ACIndex.SE_BUTTON);
        }

        public void GetAllBall()
        {
            SoundManager._PlaySE(ACIndex.SE_BUTTON);
        }

		public void RefreshRuby()
		{
			this.rubyDP.SetAmount(DataManager.GetInstance().GetRuby());
		}

        public void OnTapDailyMission()
        {
            if(this.dailyMissionPopup != null)
            {
                return;
            }
            this.dailyMissionPopup = DailyMissionPopup.Create();
        }


    }

}
