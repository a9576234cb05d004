/*
 * Runs one play session of a ball-shooting, block-breaking game as a state machine, hosted by a
 * scene-manager component. Each nested state class keeps a reference to the scene and hands its
 * enter work to the scene's Enter* methods, while Update and FixedUpdate drive the machine. A
 * session starts in PREVIEW after the fade-in, then cycles AIM, SHOOT, MOVEDOWN and back to AIM,
 * and ends in STAGECLEAR, GAMEOVER or STAGEFAIL. Items and rewind detour through USEITEM, which
 * waits for an effect callback before resuming. Score, its per-aim backup, the fired-ball list,
 * the current and next shooter, the combo counter and the turn counter are shared across all
 * states.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectBB
{
    /// <summary>
    /// Scene-level singleton reached through GetInstance. It owns the play state machine, the
    /// per-mode UI references and the player's shooters, and it exposes the input handlers that the
    /// UI controls call.
    /// </summary>
    public class PlayScene : SceneManager
    {
        /// <summary>
        /// First state of a session, set by Start once the fade-in completes. It shows an intro
        /// popup, and that popup's callback moves the machine to AIM.
        /// </summary>
        public class PREVIEWState : BaseState<enState>
        {
            private PlayScene owner;

            public PREVIEWState(PlayScene _owner)
            {
                owner = _owner;
                state = enState.PREVIEW;

                // The stage-start sound plays when this object is built, which happens inside the
                // fade-in callback just before the machine takes it as its initial state.
                SoundManager._PlaySE(ACIndex.SE_STAGESTART);
            }

            public override void EnterState()
            {
                // Stage and daily-mission modes show a preview popup built from the stage table,
                // and 100-ball and classic modes show a plain start popup. Both callbacks create a
                // fresh AIMState. A mode matching neither case shows nothing and leaves the
                // machine in PREVIEW.
                switch (owner.gameMode)
                {
                    case enGameMode.STAGE_MODE:
                    case enGameMode.DAILYMISSION_MODE:
                        PreviewPopup.Create(owner.stageData, () =>
                        {
                            owner.FSM.ChangeState(new AIMState(owner));
                        });
                        break;
                    case enGameMode.BALL100_MODE:
                    case enGameMode.CLASSIC_MODE:
                        StartPopup.Create(() =>
                        {
                            owner.FSM.ChangeState(new AIMState(owner));
                        });
                        break;
                }
            }

            public override void UpdateState()
            {

            }

            public override void ExitState()
            {
                // Only stage mode moves the star gauge to the current score on leaving the
                // preview, with the gauge's default animation setting.
                if (owner.gameMode == enGameMode.STAGE_MODE)
                {
                    owner.starGauge.SetBarPos(owner.score);
                }
            }
        }

        /// <summary>
        /// Aiming phase. EnterAIM does the setup, each frame hands aiming to the current shooter,
        /// and a warning frame owned by this state may exist for the phase.
        /// </summary>
        public class AIMState : BaseState<enState>
        {
            private PlayScene owner;
            private WarningFrame warningFrame;

            public AIMState(PlayScene _owner)
            {
                owner = _owner;
                state = enState.AIM;
            }

            public override void EnterState()
            {
                owner.EnterAIM();
            }

            public override void UpdateState()
            {
                owner.shooter.UpdateAim();
            }

            public override void ExitState()
            {
				// DestroyImmediate removes the frame within this call, so it is gone before the
				// next state's EnterState runs.
				if (warningFrame != null)
				{
					DestroyImmediate(warningFrame.gameObject);
				}

                // Any tutorial overlay created on entering AIM is removed whichever state comes
                // next.
                owner.DeleteTutorialObj();
            }

            /// <summary>
            /// EnterAIM reaches this method by casting the machine's current state class to
            /// AIMState, so it works only while this state is the one the machine reports as
            /// current.
            /// </summary>
            public void MakeWarningFrame()
            {
				warningFrame = WarningFrame.Create(Vector3.zero, owner.playField.gameObject);
			}
        }

        /// <summary>
        /// Item phase entered with an extra ChangeState argument holding the item type. It starts
        /// the item effect, then waits until the effect's completion callback sets checkStateEnd
        /// and the field settles before leaving.
        /// </summary>
        public class USEITEMState : BaseState<enState>
        {
            private PlayScene owner;
            private enItemType itemType;
            private bool checkStateEnd = false;

            public void SetCheckStateEnd(bool value)
            {
                checkStateEnd = value;
            }

            public USEITEMState(PlayScene _owner)
            {
                owner = _owner;
                state = enState.USEITEM;
            }

            public override void EnterState()
            {
                // argList[0] is the extra argument passed to ChangeState. OnUseItemButton and
                // OnRewindButton both pass an enItemType here.
                itemType = (enItemType)owner.FSM.argList[0];
                owner.UseItem(itemType);
                
                // Resetting the combo makes blocks broken by the item score from 1 ×
                // SCORE_PER_BLOCK upward in OnBreakBlock.
                owner.blockBreakCount = 0;
            }

            public override void UpdateState()
            {
                // Until an Affect* method sets the flag, the state waits even if the field has
                // already settled.
                if (checkStateEnd == false)
                {
                    return;
                }

                // After an item the machine goes straight to AIM, or to STAGECLEAR if the field is
                // empty. MOVEDOWN is skipped, so turnCount does not advance and rows do not drop.
                if (owner.playField.IsAllObjectUpdated())
                {
                    if (owner.playField.IsAllBlockDestroyed())
                    {
                        owner.FSM.ChangeState(new STAGECLEARState(owner));
                    }
                    else
                    {
                        owner.FSM.ChangeState(new AIMState(owner));
                    }
                }
            }

            public override void ExitState()
            {
                // Block colors are restored on leaving the item phase.
                owner.playField.ResetAllBlockColor();
            }
        }

		/// <summary>
		/// Firing phase. FixedUpdate releases the balls one at a time, and this state times the
		/// speed boosts and decides when the shot is over.
		/// </summary>
		public class SHOOTState : BaseState<enState>
		{
			private PlayScene owner;
			/// <summary>
			/// Accumulated in fixed steps by PlayScene.FixedUpdate and reset to zero each time a
			/// ball is released there.
			/// </summary>
			public float curShootDelay = 0.0f;

            /// <summary>
            /// Number of boosts applied during this shot. GetBoostCount and GetFinalBallSpeed read
            /// it, so balls fired later in the shot get the boosted speed.
            /// </summary>
            public int boostCount = 0;
            public float boostDelay = 0;

			public float GetCurShootDelay() { return curShootDelay; }
			public void ResetCurShootDelay() { curShootDelay = 0.0f; }
			public void AddCurShootDelay(float addValue) { curShootDelay += addValue; }

            public SHOOTState(PlayScene _owner)
			{
				owner = _owner;
				state = enState.SHOOT;
			}

			public override void EnterState()
			{
				curShootDelay = 0.0f;
                boostCount = 0;
                boostDelay = 0;

                // Resetting the combo here means the first block broken in a shot adds 1 ×
                // SCORE_PER_BLOCK. EnterSHOOT also fires the first ball at once.
                owner.blockBreakCount = 0;
				owner.EnterSHOOT();
            }

			public override void UpdateState()
			{
                // Boost timeline from BOOST_TIME {5, 3}: the first boost comes after 5 s of the
                // shot and the second 3 s later, at 8 s. After that boostCount equals the array
                // length and no more boosts occur. The timer uses Time.deltaTime, so it stops
                // while timeScale is 0.
                if (boostCount < BOOST_TIME.Length)
                {
                    boostDelay += Time.deltaTime;
                    if (boostDelay >= BOOST_TIME[boostCount])
                    {
                        BoostIcon.Create(owner.playUI);
                        foreach (Ball ball in owner.shootBallList)
                        {
                            ball.BoostBall();
                        }
                        boostCount++;
                        boostDelay = 0.0f;
                    }
                }

				// When the shot ends, stage and daily modes clear the stage if no blocks are left
				// and otherwise drop the rows. 100-ball mode always ends after its single shot,
				// and classic mode always drops the rows.
				if (CheckGoToNextState() == true)
				{
					switch (owner.gameMode)
					{
						case enGameMode.STAGE_MODE:
						case enGameMode.DAILYMISSION_MODE:
							if (owner.IsStageClear())
							{
								owner.FSM.ChangeState(new STAGECLEARState(owner));
							}
							else
							{
								owner.FSM.ChangeState(new MOVEDOWNState(owner));
							}
							break;
						case enGameMode.BALL100_MODE:
							owner.FSM.ChangeState(new STAGECLEARState(owner));
							break;
						case enGameMode.CLASSIC_MODE:
							owner.FSM.ChangeState(new MOVEDOWNState(owner));
							break;
					}
                }
			}

			public override void ExitState()
			{
			}

			/// <summary>
			/// The field must have finished updating first. In the SHOOT shooter state, the shot
			/// ends once the shooter holds no balls and no fired ball is still flying. In RETURN,
			/// as set by OnForceReturnBalls, only the flying check applies. Any other shooter state
			/// keeps the shot going.
			/// </summary>
			public bool CheckGoToNextState()
			{
				if (owner.playField.IsAllObjectUpdated() == false)
				{
					return false;
				}

				switch (owner.shooter.GetCurState())
				{
					case Shooter.enState.SHOOT:
						if (owner.shooter.GetBallAmount() == 0)
						{
							if (owner.CheckAllBallsStopped())
							{
								return true;
							}
						}
						break;
					case Shooter.enState.RETURN:
						if (owner.CheckAllBallsStopped())
						{
							return true;
						}

						break;
				}

				return false;
			}
		}

		/// <summary>
		/// Row-drop phase. EnterMOVEDOWN deletes queued items and lowers the field, and the update
		/// waits for the field to settle before choosing between game over and the next turn.
		/// </summary>
		public class MOVEDOWNState : BaseState<enState>
		{
			private PlayScene owner;
            private bool checkStateEnd = false;

            public MOVEDOWNState(PlayScene _owner)
			{
				owner = _owner;
				state = enState.MOVEDOWN;
			}

			public override void EnterState()
			{
                // The flag is set on entry, so the state moves on as soon as the field reports
                // that all objects are updated.
                checkStateEnd = true;
				owner.EnterMOVEDOWN();
			}


			public override void UpdateState()
			{
                if (checkStateEnd == false)
                {
                    return;
                }

                if (owner.playField.IsAllObjectUpdated())
				{
					if (owner.IsGameOver())
					{
						owner.FSM.ChangeState(new GAMEOVERState(owner));
					}
					else
					{
                        // Classic mode scores one point per row drop the player survives, rather
                        // than per block, matching OnBreakBlock, which skips classic mode.
                        if (owner.gameMode == enGameMode.CLASSIC_MODE)
                        {
                            owner.AddScore(1);
                        }

						// The turn counter advances only here. It feeds the first-turn tutorial
						// check and classic mode's next-line lookup.
						owner.turnCount++;
						owner.FSM.ChangeState(new AIMState(owner));
					}
				}
			}

			public override void ExitState()
			{

			}
		}

		/// <summary>
		/// Result state. EnterSTAGECLEAR saves progress and shows a result popup whose callback
		/// leaves to the main scene, and the state does nothing per frame.
		/// </summary>
		public class STAGECLEARState : BaseState<enState>
		{
			private PlayScene owner;

			public STAGECLEARState(PlayScene _owner)
			{
				owner = _owner;
				state = enState.STAGECLEAR;
			}

			public override void EnterState()
			{
				owner.EnterSTAGECLEAR();
			}


			public override void UpdateState()
			{
            }

			public override void ExitState()
			{

			}
		}

		/// <summary>
		/// Entered from MOVEDOWN when the field reports game over. It shows the continue popup and
		/// waits for OnContinue to call SetCheckStateEnd before resuming.
		/// </summary>
		public class GAMEOVERState : BaseState<enState>
		{
			private PlayScene owner;
            private bool checkStateEnd = false;

			public void SetCheckStateEnd()
			{
				checkStateEnd = true;
			}

            public GAMEOVERState(PlayScene _owner)
			{
				owner = _owner;
				state = enState.GAMEOVER;
			}

			public override void EnterState()
			{
				owner.EnterGAMEOVER();
			}


			public override void UpdateState()
			{
				if (checkStateEnd == false)
				{
					return;
				}

				// After a paid continue, play resumes at AIM without a row drop or a turnCount
				// increment, unless the continue's row damage emptied the field.
				if (owner.playField.IsAllObjectUpdated())
				{
					if (owner.playField.IsAllBlockDestroyed())
					{
						owner.FSM.ChangeState(new STAGECLEARState(owner));
					}
					else
					{
						owner.FSM.ChangeState(new AIMState(owner));
                    }
				}
			}

			public override void ExitState()
			{

			}
		}

		/// <summary>
		/// Failure result state for stage and daily-mission modes. It is entered from the continue
		/// popup's callback and does no per-frame work.
		/// </summary>
		public class STAGEFAILState : BaseState<enState>
		{
			private PlayScene owner;

			public STAGEFAILState(PlayScene _owner)
			{
				owner = _owner;
				state = enState.STAGEFAIL;
			}

			public override void EnterState()
			{
				owner.EnterSTAGEFAILState();
			}



			public override void UpdateState()
			{

			}

			public override void ExitState()
			{

			}
		}

		/// <summary>
		/// NONE is the zero value. The other eight members pair one-to-one with the nested state
		/// classes above.
		/// </summary>
		public enum enState
		{
			NONE = 0,

			PREVIEW,
            AIM,
			USEITEM,
			SHOOT,

			MOVEDOWN,
			STAGECLEAR,
			GAMEOVER,
			STAGEFAIL,
		}

		/// <summary>
		/// Seconds between successive boosts within one shot. The array length caps a shot at two
		/// boosts.
		/// </summary>
		public static float[] BOOST_TIME = new float[] { 5.0f, 3.0f };
		/// <summary>
		/// Speed multiplier per boost: two boosts give 1.5 × 1.5 = 2.25 times the base shoot speed.
		/// </summary>
		public const float BOOST_SPEEDUP = 1.5f;

		/// <summary>
		/// Seconds of fixed time in SHOOT, since the last ResetBallAdjustTime, after which
		/// FixedUpdate forces every ball to return.
		/// </summary>
		public const float BALL_ADJUST_TIME = 1.5f;


		/// <summary>
		/// Continue cost is CONTINUECOST_INIT + continuedCount × CONTINUECOST_GAP: 200 rubies for
		/// the first continue, then 300, then 400.
		/// </summary>
		public const int CONTINUECOST_INIT = 200;
		public const int CONTINUECOST_GAP = 100;

		public static Cost REWIND_COST = new Cost(enCostType.RUBY, 200);

		/// <summary>
		/// Block color sets, chosen by InitScene in blocks of ten stages.
		/// </summary>
		public static string[] STAGEMODE_COLOR_LIST = new string[] { "StageMode01", "StageMode02", "StageMode03", "StageMode04" };

		/// <summary>
		/// Returns SHOOT_SPEED × 1.5^boostCount. Outside SHOOT GetBoostCount returns 0, so the base
		/// speed comes back. For example, after one boost it is 1.5 × SHOOT_SPEED.
		/// </summary>
		public static float GetFinalBallSpeed()
		{
			float speed = Shooter.SHOOT_SPEED;
			for (int i = 0; i < PlayScene.GetInstance().GetBoostCount(); i++)
			{
				speed *= BOOST_SPEEDUP;
			}

			return speed;
		}

		static PlayScene __instance = null;

        /// <summary>
        /// Lazy singleton: it returns the cached instance, otherwise finds one in the loaded scene,
        /// otherwise adds the component to a new GameObject. A destroyed cached component compares
        /// equal to null under Unity's rules, so it is looked up again.
        /// </summary>
        public static PlayScene GetInstance()
        {
            if (__instance == null)
            {
                __instance = (PlayScene)FindObjectOfType(typeof(PlayScene));
                if (__instance == null)
                {
                    __instance = new GameObject("PlaySceneManager").AddComponent<PlayScene>();
                }
            }
            return __instance;
        }

		// State: ==========================================================================================================
		private StateMachine<enState> FSM = new StateMachine<enState>();
		public enState GetCurState()
		{
			return FSM.GetCurState();
		}

		/// <summary>
		/// Local position of the shooter taken on every AIM entry, so a rewind puts the shooter
		/// back where the current shot began.
		/// </summary>
		Vector3 shooterPosBackup = Vector3.zero;

		/// <summary>
		/// ShootBall adds each ball it fires here. Boosts, forced returns, the stop check and
		/// rewind all walk this list, and AffectRewind is the only method in this class that clears
		/// it.
		/// </summary>
		List<Ball> shootBallList = new List<Ball>();
		/// <summary>
		/// Items queued by AddDeleteItemList stay on the field until the next MOVEDOWN entry
		/// deletes them all and empties the list.
		/// </summary>
		List<StageItem> deleteItemList = new List<StageItem>();

		//####################################################################################################################

		[Space(30)]
		public PlayField playField;

		/// <summary>
		/// Drives the current state's per-frame logic. Firing and the return watchdog run
		/// separately in FixedUpdate.
		/// </summary>
		public void Update()
		{
			if (FSM != null)
			{
				FSM.UpdateState();
			}
		}

		/// <summary>
		/// Starts at 1, so the first-turn tutorials in EnterAIM see 1. It is incremented only in
		/// MOVEDOWNState.
		/// </summary>
		private int turnCount = 1;

        //####################################################################################################################
        //
        // UI ==============================================================================================================
		//
        //####################################################################################################################

        public Canvas playUI;

		/// <summary>
		/// bottomMenu is shown while aiming and bottomMenuAlter while shooting. EnterAIM and
		/// EnterSHOOT swap them.
		/// </summary>
		public GameObject bottomMenu;

		/// <summary>
		/// Placeholder images, one per item button, indexed by item type minus 1. InitScene hides
		/// them after creating the real buttons inside them.
		/// </summary>
		public Image[] useItemButtonPos;
        public GameObject bottomMenuAlter;

        /// <summary>
        /// Slider from 0 to 1 where 0.5 means straight up. controlBarShadow is a second slider
        /// whose value is copied into it while the bar is tapped.
        /// </summary>
        public ControlBar controlBar;
		public Slider controlBarShadow;

        public Image rewindItemButtonPos;

		//####################################################################################################################
		// UI for stage mode
		//####################################################################################################################

		[Space(10)]
		[Header("UI for Stage Mode")]
        public GameObject stageModeUI;
		
        public ScoreDisplay stageModeScoreDP;
		public StarGauge starGauge;

		//####################################################################################################################
		// UI for 100 ball mode
		//####################################################################################################################

		[Space(10)]
		[Header("UI for 100 ball Mode")]
		public GameObject ball100ModeUI;
		public ScoreDisplay ball100ModeScoreDP;

		//####################################################################################################################
		// UI for classic mode
		//####################################################################################################################

		[Space(10)]
		[Header("UI for Classic Mode")]
		public GameObject classicModeUI;
		
        public ScoreDisplay classicModeScoreDP;
		public ScoreDisplay classicModeBestDP;

		//####################################################################################################################
		// UI for daily mission mode
		//####################################################################################################################

		[Space(10)]
		[Header("UI for Daily Mission Mode")]
		public GameObject dailyMissionModeUI;

		public ScoreDisplay dailyMissionModeScoreDP;

        //####################################################################################################################

        [Space(30)]
		[Header("Sprite Link")]
		public Sprite[] itemIconSprites;

        /// <summary>
        /// shooter fires the current shot. nextShooter is created by GetOrMakeNextShooter at a
        /// returning ball's x position, and EnterAIM promotes it to shooter at the next aim.
        /// </summary>
        private Shooter shooter;
		private Shooter nextShooter;

        private enGameMode gameMode;
        private StageTableData stageData;
        private BlockColorInfo blockColorInfo;

        /// <summary>
        /// scoreBackup is copied from score on every AIM entry, and AffectRewind restores it.
        /// </summary>
        private int score;
        private int scoreBackup;

        public StageTableData GetStageData()
        {
            return stageData;
        }

        public BlockColorInfo GetBlockColorInfo()
        {
            return blockColorInfo;
        }

		public List<Ball> GetShootBallList()
		{
			return shootBallList;
		}

        public Shooter GetNextShooter()
        {
            return nextShooter;
        }

		/// <summary>
		/// Returns the shooter that balls should return to: the next shooter once one exists,
		/// otherwise the current one.
		/// </summary>
		public Shooter GetLatestShooter()
		{
			if (nextShooter != null)
			{
				return nextShooter;
			}

			return shooter;
		}

		public int GetContinuedCount()
		{
			return continuedCount;
		}

		/// <summary>
		/// Item types are offset by one into the sprite array, so type value 1 reads element 0.
		/// </summary>
		public Sprite GetItemIconSprite(enItemType type)
		{
			return itemIconSprites[(int)type - 1];
		}

		/// <summary>
		/// InitScene fills the two slots with types 1 and 2, so other type values fall outside this
		/// array.
		/// </summary>
		public UseItemButton GetUseItemButton(enItemType type)
		{
			return useItemButtons[(int)type - 1];
		}

		public int GetTurnCount()
		{
			return turnCount;
		}

		public PausePopup GetPausePopup()
		{
			return pausePopup;
		}

		public static enGameMode GetGameMode()
		{
			return GetInstance().gameMode;
		}

		public static PlayField GetPlayField()
		{
			return GetInstance().playField;
		}

		public static Vector3 GetPlayFieldWallPos(PlayField.enWall wall)
		{
			return GetInstance().playField.GetWallPos(wall);
		}

		public override void Awake()
		{
			// The frame-rate cap is set before base.Awake runs. The sound clips are loaded after
			// it.
			Application.targetFrameRate = GameDefine.PLAYSCENE_TARGET_FPS;

			base.Awake();

			SoundManager.GetInstance().LoadAllClips();
		}

		public override void Start()
		{
			base.Start();

			// InitScene runs before the fade, so the field, shooter and UI exist while the screen
			// fades in. The machine gets its PREVIEW state only in the fade-in callback.
			InitScene();

			fadeCanvas.FadeIn(() =>
			{
				FSM.SetInitState(new PREVIEWState(this));
			}, FADE_DURATION);

			HelperManager.Instance.ShowBannerAdsTop();
			HelperManager.Instance.HideBannerAdsTop2();
		}

		void InitScene()
		{
			// Mode and stage number come from DataManager and fix everything built below.
			gameMode = DataManager.GetInstance().GetPlayMode();
			int playStage = DataManager.GetInstance().GetPlayStage();

			// Classic step info must exist before the table lookup because it is passed into
			// GetStageTableData.
			if (gameMode == enGameMode.CLASSIC_MODE)
			{
				classicModeStepInfo = new ClassicModeStepInfo();
			}

			// In the editor, a stage number of 0 or less loads stage-mode stage 1, while gameMode
			// keeps the value read from DataManager.
			if (Easy.IsUnityEditor() && playStage <= 0)
			{
				stageData = TableManager.GetStageTableData(enGameMode.STAGE_MODE, 1, null);
			}
			else
			{
				stageData = TableManager.GetStageTableData(gameMode, playStage, classicModeStepInfo);
			}

			stageModeUI.gameObject.SetActive(false);
			ball100ModeUI.gameObject.SetActive(false);
			classicModeUI.gameObject.SetActive(false);
			dailyMissionModeUI.gameObject.SetActive(false);

			// One color set per ten stages, cycling through four. Stages 1–10 use index 0, 11–20
			// index 1, 31–40 index 3, and 41 wraps back to 0. Stage 0 gives (−1)/10 = 0 under C#
			// truncation, so it also uses index 0.
			int colorIndex = (playStage - 1) / 10 % STAGEMODE_COLOR_LIST.Length;
			string colorName = STAGEMODE_COLOR_LIST[colorIndex];
			blockColorInfo = BlockColorList.GetInstance().GetBlockColor(colorName);

			switch (gameMode)
			{
				case enGameMode.STAGE_MODE:
					stageModeUI.gameObject.SetActive(true);
					stageModeScoreDP.InitPos();
					starGauge.SetGauge(stageData);

					HelperManager.Instance.LogEvent("Stage_start", "Stage_count", playStage);
					// GetPassedDaysSinceAppInstall values 0, 1 and 2 also log a day-prefixed
					// event, for example "D0_Stage_start".
					if (HelperManager.Instance.GetPassedDaysSinceAppInstall() < 3)
					{
						HelperManager.Instance.LogEvent("D" + HelperManager.Instance.GetPassedDaysSinceAppInstall() + "_Stage_start", "Stage_count", playStage);
					}
					break;
				case enGameMode.BALL100_MODE:
					ball100ModeUI.gameObject.SetActive(true);
					ball100ModeScoreDP.InitPos();
					break;
				case enGameMode.CLASSIC_MODE:
					{
						classicModeUI.gameObject.SetActive(true);

						ClassicModeRecord record = DataManager.GetInstance().GetClassicModeBest();
						int best = (record == null) ? 0 : record.score;

						classicModeBestDP.InitPos();
						classicModeBestDP.SetAmount(best, false);
						classicModeScoreDP.InitPos();

						classicModeStepInfo.ReduceCoolTime();
					}
					break;
				case enGameMode.DAILYMISSION_MODE:
					dailyMissionModeUI.gameObject.SetActive(true);
					dailyMissionModeScoreDP.InitPos();
					dailyMissionModeScoreDP.SetAmount(0, false);
					break;
			}

			// The field is built from stage data before the shooter, because Shooter.Create
			// parents the shooter to the field's GameObject.
			playField.MakeStageStartData(stageData);

			shooter = Shooter.Create(playField.gameObject);

			bottomMenuAlter.SetActive(false);
			bottomMenu.SetActive(true);

			// Shows the starting score without animation. In daily-mission mode SetScore displays
			// the remaining block count instead.
			SetScore(score, false);

			// Fills the new shooter with the stage's starting ball count. Each ball is parented to
			// the shooter object.
			for (int i = 0; i < stageData.ballAmount; i++)
			{
				Ball newBall = Ball.Create(Vector3.zero, shooter.gameObject, false);
				shooter.AddBall(newBall, false);
			}

			controlBar.SetSliderValue(0.5f);

			SliderEventExpand sliderEvent = controlBarShadow.GetComponent<SliderEventExpand>();
			// Buttons are created for item types 1 and 2 in slots 0 and 1. Each is registered so
			// the shadow slider's event component can hide it, and it stays non-interactable until
			// EnterAIM enables it.
			for (int i = 1; i <= useItemButtons.Length; i++)
			{
				useItemButtons[i - 1] = UseItemButton.Create((enItemType)i, useItemButtonPos[i - 1].gameObject);
				useItemButtonPos[i - 1].enabled = false;

				sliderEvent.AddToHideButtonList(useItemButtons[i - 1].button);
			}

			SetUseItemButtonsEnable(false);

			// Rewind gets its own button outside useItemButtons, wired to OnRewindButton, so
			// SetUseItemButtonsEnable never touches it.
			rewindButton = UseItemButton.Create(enItemType.REWIND, rewindItemButtonPos.gameObject);
			rewindButton.SetExtraButtonCallback(OnRewindButton);
			rewindItemButtonPos.enabled = false;

			AppsflyerLogInStageModeByDay();
		}

		/// <summary>
		/// Stage mode only. Sends one event per install-day milestone (days 1–7, 14 and 30) and
		/// records the sending under PlayerPrefs key "PlayDay{n}". For example, on day 3 the first
		/// stage start sends "as_d3_play" and sets PlayDay3 to 1, so later starts that day send
		/// nothing.
		/// </summary>
		public void AppsflyerLogInStageModeByDay()
		{
			if (gameMode != enGameMode.STAGE_MODE)
			{
				return;
			}

			int days = HelperManager.Instance.GetPassedDaysSinceAppInstall();
			if ((days >= 1 && days <= 7) || days == 14 || days == 30)
			{
				if (PlayerPrefs.GetInt(string.Format("PlayDay{0}", days), 0) == 0)
				{
					PlayerPrefs.SetInt(string.Format("PlayDay{0}", days), 1);
					HelperManager.Instance.AppsFlyerLogEvent(string.Format("as_d{0}_play", days), "");
				}
			}
		}

		public List<StageObjectData> GetNextLineDataForClassicMode()
		{
			// Classic rows are generated per turn from the step info built in InitScene, which
			// exists only in classic mode.
			return classicModeStepInfo.GetNextLineDataList(turnCount);
		}

		public void AddScore(int add)
		{
			SetScore(score + add, true);
		}

		public void SetScore(int newScore, bool doAni = true)
		{
			// Every mode stores the value, but the daily-mission display shows
			// playField.GetLeftBlockNumber() rather than the score. Stage mode also moves the star
			// gauge.
			score = newScore;

			switch (gameMode)
			{
				case enGameMode.STAGE_MODE:
					stageModeScoreDP.SetAmount(score, doAni);
					starGauge.SetBarPos(score, doAni);
					break;
				case enGameMode.BALL100_MODE:
					ball100ModeScoreDP.SetAmount(score, doAni);
					break;
				case enGameMode.CLASSIC_MODE:
					classicModeScoreDP.SetAmount(score, doAni);
					break;
				case enGameMode.DAILYMISSION_MODE:
					dailyMissionModeScoreDP.SetAmount(playField.GetLeftBlockNumber(), doAni);
					break;
			}
		}

		public void AddDeleteItemList(StageItem target)
		{
			deleteItemList.Add(target);
		}

		public void OnBreakBlock(Block block)
		{
			// Combo scoring: the nth block broken since the last SHOOT or USEITEM entry adds n ×
			// SCORE_PER_BLOCK. Three breaks in one shot therefore add 1 + 2 + 3 = 6 ×
			// SCORE_PER_BLOCK. Classic mode only counts the breaks here.
			blockBreakCount++;

			if (gameMode != enGameMode.CLASSIC_MODE)
			{
				int addScore = blockBreakCount * GameDefine.SCORE_PER_BLOCK;
				AddScore(addScore);
				ScoreEffect.Create(addScore, block.transform.localPosition, playField.gameObject);
			}
		}

		public void DeleteTutorialObj()
		{
			// Callable when no tutorial is shown. The reference is cleared either way, so later
			// calls do nothing.
			if (tutorialObj != null)
			{
				tutorialObj.DestroyTutorial();
			}

			tutorialObj = null;
		}

		/// <summary>
		/// Opens the ball shop only while aiming and only when no shop reference is held. Closing
		/// the shop rebuilds the shooter's balls through RefreshBalls.
		/// </summary>
		public void OnBallChangeButton()
		{
			if (shopMenu != null)
			{
				return;
			}

			if (GetCurState() != enState.AIM)
			{
				return;
			}

			SoundManager._PlaySE(ACIndex.SE_BUTTON);

			shopMenu = ShopMenu.Create(enShopPage.BALL_PAGE, () =>
			{
				RefreshBalls();
			});
		}

		public void RefreshBalls()
		{
			shooter.RemakeAllBalls(0);
		}

		public void OnPauseButton()
		{
			if (pausePopup != null)
			{
				return;
			}

			SoundManager._PlaySE(ACIndex.SE_BUTTON);
			HelperManager.Instance.LogEvent("Click_Stage_Options");

			// A time scale of 0 freezes deltaTime-based timers such as the boost timer, as well as
			// FixedUpdate's firing and watchdog. The popup's close callback sets it back to 1.
			Time.timeScale = 0.0f;

			pausePopup = PausePopup.Create(() =>
			{
				Time.timeScale = 1.0f;
			});
		}

		/// <summary>
		/// When the app is sent to the background mid-play, the pause popup opens automatically
		/// unless one is already open, the session has ended, or a shop menu or an item button's
		/// shop popup is open. Each of these early returns also skips base.OnApplicationPause.
		/// </summary>
		public void OnApplicationPause(bool pause)
		{
			if (pausePopup != null)
			{
				return;
			}

			if (GetCurState() == enState.STAGECLEAR || GetCurState() == enState.GAMEOVER || GetCurState() == enState.STAGEFAIL)
			{
				return;
			}

			if (pause)
			{
				if (shopMenu != null)
				{
					return;
				}

				for (int i = 1; i <= useItemButtons.Length; i++)
				{
					if (useItemButtons[i - 1] != null && useItemButtons[i - 1].IsOpenShopMenuPopUp())
					{
						return;
					}
				}

				if (rewindButton != null && rewindButton.IsOpenShopMenuPopUp())
				{
					return;
				}

				OnPauseButton();
			}

			base.OnApplicationPause(pause);
		}

		void EnterAIM()
		{
			// The shooter created where the balls came back replaces the old one, which is
			// destroyed.
			if (nextShooter != null)
			{
				Destroy(shooter.gameObject);
				shooter = nextShooter;
				nextShooter = null;
			}

            shooter.SetState(Shooter.enState.AIM);

			controlBar.SetSliderValue(0.5f);

            if (bottomMenuAlter.activeInHierarchy)
            {
                bottomMenuAlter.SetActive(false);
                bottomMenu.SetActive(true);
            }

            // The cast to AIMState depends on this running from AIMState.EnterState while that
            // state is current.
            if (playField.IsWarning())
			{
				((AIMState)FSM.GetCurStateClass()).MakeWarningFrame();
			}

			if (gameMode == enGameMode.STAGE_MODE)
			{
				// First-turn tutorials exist only for stage-mode stages 1 and 2. They are removed
				// by the first slider change, item use, or the end of AIM.
				if (turnCount == 1)    // 1 turn
				{
					switch (GetInstance().stageData.stageNumber)
					{
						case 1:
							tutorialObj = Stage1Tutorial.Create(GetPlayField());
							break;
						case 2:
							tutorialObj = Stage2Tutorial.Create(GetInstance().controlBar.gameObject);
							break;
					}
				}
			}

			SetUseItemButtonsEnable(true);

            // Backups are taken after the shooter swap, so a rewind during the coming shot
            // restores this turn's score, shooter position and field objects.
            scoreBackup = score;

            shooterPosBackup = shooter.transform.localPosition;
            playField.MakeObjectListBackup();
        }

		public void ResetBallAdjustTime()
		{
			ballAdjustTime = 0.0f;
		}

		public void ChangeSHOOTState()
		{
			FSM.ChangeState(new SHOOTState(this));
		}

		/// <summary>
		/// Inverse of the mapping in OnChangeSlider: angle SHOOT_ANGLE_MAX gives 0, 0 gives 0.5,
		/// and −SHOOT_ANGLE_MAX gives 1. For example, half the maximum angle gives 0.25.
		/// </summary>
		public void SetControlBar(float angle)
		{
            float value = (angle / Shooter.SHOOT_ANGLE_MAX) * -0.5f + 0.5f;
            controlBar.SetSliderValue(value);
        }

		public void OnChangeSliderShadow()
        {
            // The shadow slider drives the visible bar only while the bar is marked as tapped.
            if (controlBar.IsTapped() == false)
            {
                return;
            }

            controlBar.SetSliderValue(controlBarShadow.value);
		}

		public void OnChangeSlider()
		{
			DeleteTutorialObj();

			if (shooter.IsUseSliderBar() == false)
			{
				return;
			}

			// Slider to angle: value 0 gives +SHOOT_ANGLE_MAX, 0.5 gives 0, and 1 gives
			// −SHOOT_ANGLE_MAX. Slider moves are ignored unless the shooter is flagged as using
			// the slider.
			float value = (controlBar.GetSliderValue() - 0.5f) * -2.0f * Shooter.SHOOT_ANGLE_MAX;
			shooter.RotateShooter(value);
		}

		public void OnEndDragControlBar(float value)
		{
			if (shooter.IsUseSliderBar() == false)
			{
				return;
			}

			controlBar.SetTapped(false);

			// Releasing the bar after a tap clears the tapped flag and asks the shooter to start
			// firing.
			shooter.StartShoot();
		}

		public void OnTapControlBarShadow()
		{
			controlBar.SetSliderValue(controlBarShadow.value);

			OnTapControlBar();
		}

		public void OnTapControlBar()
		{
			// A tap puts the shooter into slider-aiming mode with its guide images shown and turns
			// it to the tapped position right away.
			shooter.SetUseSliderBar(true);
			shooter.ShowGuideImages(true);

			float value = (controlBar.GetSliderValue() - 0.5f) * -2.0f * Shooter.SHOOT_ANGLE_MAX;
			shooter.RotateShooter(value);

			controlBar.SetTapped(true);
		}

		public void OnExitControlBar()
		{
			controlBar.SetTapped(false);

			// Leaving the bar clears the tapped flag and cancels the aim instead of firing.
			shooter.CancelAim();
		}

		public void OnUseItemButton(enItemType itemType, bool isRubyCost)
		{
			DeleteTutorialObj();

			// Buttons are disabled before the state change so no second item can start. The switch
			// to USEITEM runs EnterState, which starts the item effect.
			SetUseItemButtonsEnable(false);

			FSM.ChangeState(new USEITEMState(this), itemType);

			// Ruby purchases are charged under a per-item route, and any type without a case uses
			// route NONE. Otherwise one owned item is consumed. The button's count is refreshed
			// afterwards.
			if (isRubyCost)
			{
				enRubyUseRoute route = enRubyUseRoute.NONE;
				switch (itemType)
				{
					case enItemType.BOMB:
						route = enRubyUseRoute.USE_ITEM_BOMB;
						break;
					case enItemType.SPAWN_BALL:
						route = enRubyUseRoute.USE_ITEM_SPAWNBALL;
						break;
				}

				DataManager.GetInstance().PayCost(route, TableManager.GetItemRubyCost(itemType));
			}
			else
			{
				DataManager.GetInstance().UseItem(itemType);
			}

			useItemButtons[(int)itemType - 1].UpdateAmount();
		}

		/// <summary>
		/// Affects only the two item buttons. The rewind button's interactable state is set
		/// separately in EnterSHOOT and OnRewindButton.
		/// </summary>
		public void SetUseItemButtonsEnable(bool enable)
		{
			foreach (UseItemButton button in useItemButtons)
			{
				button.button.interactable = enable;
			}
		}

        //##################################################################################################################

		private float ballAdjustTime = 0.0f;
		/// <summary>
		/// Combo counter read by OnBreakBlock. It is reset on SHOOT and USEITEM entry.
		/// </summary>
		private int blockBreakCount = 0;

        /// <summary>
        /// Number of paid continues this session. Each one raises the next continue cost by
        /// CONTINUECOST_GAP.
        /// </summary>
        int continuedCount = 0;
		ClassicModeStepInfo classicModeStepInfo;

		TutorialObject tutorialObj;

		// Use Item ================================================================================================

		UseItemButton[] useItemButtons = new UseItemButton[2];
		/// <summary>
		/// Created in InitScene. It is enabled only on SHOOT entry, and only if the player can
		/// afford REWIND_COST.
		/// </summary>
		UseItemButton rewindButton;

		/// <summary>
		/// Held references that block opening a second pause popup or shop, and that keep
		/// OnApplicationPause from opening the pause popup.
		/// </summary>
		PausePopup pausePopup;
        ShopMenu shopMenu;

		void UseItem(enItemType itemType)
		{
            // Each item plays its sound and starts an effect. The effect's completion callback
            // applies the item, and each Affect* method finishes by setting the USEITEM state's
            // end flag.
            switch (itemType)
			{
				case enItemType.BOMB:
                    SoundManager._PlaySE(ACIndex.SE_ITEMBOMB);
                    BombEffect.Create(Vector3.zero, playField.gameObject, () =>
					{
                        AffectBombItem();
                    });
					break;
				case enItemType.SPAWN_BALL:
                    SoundManager._PlaySE(ACIndex.SE_ITEMSPAWNBALL);
                    RingExplodeEffect.Create(shooter.transform.localPosition, playField.gameObject, () =>
					{
						AffectSpawnBallItem();
					});
					break;

				case enItemType.REWIND:
                    SoundManager._PlaySE(ACIndex.SE_ITEMREWIND);
                    RewindEffect.Create(playField.blocks, () =>
					{
						AffectRewind();
					});
					break;
			}
		}

		void AffectBombItem()
		{
			// Every block on the field takes DoForceDamage(0.6f, true). Null entries in the object
			// list are skipped.
			foreach (StageObject obj in playField.GetObjectList())
			{
                if (obj == null)
                {
                    continue;
                }

                if (obj is Block)
                {
                    ((Block)obj).DoForceDamage(0.6f, true);
                }
			}

            ((USEITEMState)FSM.GetCurStateClass()).SetCheckStateEnd(true);
        }

		void AffectSpawnBallItem()
		{
            // Adds 60% of the shooter's current balls, rounded: 10 balls gain 6 to make 16, 1 ball
            // gains 1, and 0 balls gain none.
            int count = Mathf.RoundToInt(shooter.GetBallAmount() * 0.6f);
            for (int i = 0; i < count; i++)
			{
				Ball newBall = Ball.Create(Vector3.zero, shooter.gameObject);
				shooter.AddBall(newBall);
			}

			((USEITEMState)FSM.GetCurStateClass()).SetCheckStateEnd(true);
        }

		void AffectRewind()
		{
            // Undoes the shot back to the backups taken on AIM entry, then signals the USEITEM
            // state to finish.
            SetScore(scoreBackup);

            // Counts every ball of the shot wherever it is, so none are lost. For example, 12
            // fired balls plus 8 still in the shooter rebuild as 20.
            int ballAmount = shootBallList.Count + shooter.GetBallAmount();

            if (nextShooter != null)
			{
				ballAmount += nextShooter.GetBallAmount();

                // The next shooter and the fired balls are destroyed at once, before
                // RemakeAllBalls refills the original shooter at its backed-up position.
                DestroyImmediate(nextShooter.gameObject);
                nextShooter = null;
            }

            foreach (Ball ball in shootBallList)
			{
				DestroyImmediate(ball.gameObject);
			}
			shootBallList.Clear();

            shooter.transform.localPosition = shooterPosBackup;
            shooter.RemakeAllBalls(ballAmount);

            playField.RestoreFromObjectListBackup();
		
			((USEITEMState)FSM.GetCurStateClass()).SetCheckStateEnd(true);
        }

		// State : SHOOT ===========================================================================================

		public void FixedUpdate()
		{
            // Runs only during SHOOT. It releases one ball each time the accumulated fixed time
            // reaches Shooter.SHOOT_DELAY while the shooter still holds balls, then advances the
            // return watchdog.
            if (FSM == null || FSM.GetCurStateClass() == null)
            {
                return;
            }

			if (FSM.GetCurState() != enState.SHOOT)
			{
				return;
			}

			if (shooter.GetBallAmount() > 0)
			{
				((SHOOTState)FSM.GetCurStateClass()).AddCurShootDelay(Time.fixedDeltaTime);
				if (((SHOOTState)FSM.GetCurStateClass()).GetCurShootDelay() >= Shooter.SHOOT_DELAY)
				{
					ShootBall();

					((SHOOTState)FSM.GetCurStateClass()).ResetCurShootDelay();
				}
			}

			// The watchdog keeps counting after every ball is fired. Once past 1.5 s without a
			// ResetBallAdjustTime call, it forces the return on every fixed step until reset or
			// until SHOOT ends.
			ballAdjustTime += Time.fixedDeltaTime;
			if (ballAdjustTime > BALL_ADJUST_TIME)
			{
				Debug.Log("!!! Forced Ball Adjust..");

                OnForceReturnBalls();
            }
		}

		void EnterSHOOT()
		{
			// The first ball is fired on entry, so the shot starts without waiting for
			// SHOOT_DELAY.
			shooter.SetState(Shooter.enState.SHOOT);

			ShootBall();

			ResetBallAdjustTime();

			if (bottomMenuAlter.activeInHierarchy == false)
			{
				bottomMenuAlter.SetActive(true);
				bottomMenu.SetActive(false);
			}

			// Rewind is offered only during a shot, and only when DataManager reports the player
			// can afford REWIND_COST.
			rewindButton.button.interactable = DataManager.GetInstance().CheckCost(REWIND_COST);
		}

		bool CheckAllBallsStopped()
		{
			// True when no ball in the list is still in its SHOOT state. An empty list also counts
			// as stopped.
			foreach (Ball ball in shootBallList)
			{
				if (ball.GetCurState() == Ball.enState.SHOOT)
				{
					return false;
				}
			}

			return true;
		}

		void ShootBall()
		{
			Ball ball = shooter.ShootBall();
			// A null from the shooter means nothing was fired, and nothing is added to the list.
			if (ball != null)
			{
				shootBallList.Add(ball);
			}
		}

		public int GetBoostCount()
		{
			// Outside SHOOT the machine's current class is not a SHOOTState, so 0 is returned
			// instead of casting.
			if (GetCurState() != enState.SHOOT)
			{
				return 0;
			}

			return ((SHOOTState)FSM.GetCurStateClass()).boostCount;
		}

        bool IsStageClear()
		{
			return playField.IsAllBlockDestroyed();
		}

        public Shooter GetOrMakeNextShooter(Vector3 ballPosition)
        {
            // Only the first call in a shot creates a shooter, at the start height with the given
            // ball's x. Later calls return that shooter whatever position they pass.
            if (nextShooter == null)
            {
                Vector3 pos = Easy.SetVectorX(Shooter.GetShooterStartPos(), ballPosition.x);

                nextShooter = Shooter.Create(pos, playField.gameObject);
            }

            return nextShooter;
        }

        public void OnForceReturnBalls()
        {
            // Ends a shot that has run too long. The latest shooter's ball counter is shown and
            // its state is set to RETURN, so CheckGoToNextState only waits for the balls to stop.
            // Every fired ball is sent to that shooter, along with balls the old shooter still
            // holds.
            if (GetCurState() != enState.SHOOT)
            {
                return;
            }

            Shooter latest = GetLatestShooter();
            latest.ballAmount.gameObject.SetActive(true);

            // 클리어할 수 있도록, 바로 return으로 전화, 이후 처리는 updateState에서
            latest.SetState(Shooter.enState.RETURN);

            foreach (Ball ball in shootBallList)
            {
                ball.DoReturn(latest);
            }

            if (nextShooter != null)
            {
                shooter.ForceRemainBallsToReturn(nextShooter);
            }
        }

        public void OnRewindButton()
		{
			if (GetCurState() != enState.SHOOT)
			{
				return;
			}

			// The button is disabled first so a shot can be rewound only once. The state change to
			// USEITEM ends SHOOT, which stops FixedUpdate from firing more balls.
			rewindButton.button.interactable = false;

			FSM.ChangeState(new USEITEMState(this), enItemType.REWIND);
			DataManager.GetInstance().PayCost(enRubyUseRoute.USE_ITEM_REWIND, REWIND_COST);

			// Balls are stopped and the shooter paused so nothing moves while the rewind effect
			// plays. AffectRewind then rebuilds the shot state.
			foreach (Ball ball in shootBallList)
			{
				ball.StopBall();
			}

			shooter.PauseShoot();

            if (gameMode == enGameMode.STAGE_MODE)
            {
                HelperManager.Instance.LogEvent("Buy_item3", "Stage_count", GetStageData().stageNumber);
            }
        }

        // State : MOVE_DOWN =======================================================================================

        void EnterMOVEDOWN()
		{
            // Items hit during the shot are deleted first, then the field moves down and block
            // colors are reset.
            foreach (StageItem item in deleteItemList)
            {
                item.DoDelete();
            }

            deleteItemList.Clear();

            playField.DoDown();

            playField.ResetAllBlockColor();
        }

        bool IsGameOver()
		{
			return playField.IsGameOver();
		}
		
        // State : STAGE_CLEAR =====================================================================================

		void EnterSTAGECLEAR()
		{
			// Each mode reads the previous totals before saving, then shows its result popup. The
			// popup's callback returns to the main scene through ExitToMainMenu.
			switch (gameMode)
			{
				case enGameMode.STAGE_MODE:
                    {
                        // Stars are computed from the final score, and the stage's old star count
                        // is read before UpdateStageStar so the popup can show the change.
                        int crnStar = stageData.CalculateStar(score);
                        int beforeTotalStar = DataManager.GetInstance().GetTotalStageStar();
                        int beforeStar = DataManager.GetInstance().GetStageStar(stageData.stageNumber);

                        DataManager.GetInstance().UpdateStageStar(stageData.stageNumber, crnStar);

						StageResult.CreateForStageMode(crnStar, beforeStar, beforeTotalStar, () =>
						{
							ExitToMainMenu();
						});
					}
					break;
				case enGameMode.BALL100_MODE:
                    {
                        int beforeTotalStar = DataManager.GetInstance().GetTotalStageStar();

                        DataManager.GetInstance().UpdateBall100ModeBest(stageData.stageNumber, score);
						StageResult.CreateFor100BallMode(score, beforeTotalStar, () =>
                        {
                            ExitToMainMenu();
                        });
                    }
					break;
				case enGameMode.CLASSIC_MODE:
					{
                        int beforeTotalStar = DataManager.GetInstance().GetTotalStageStar();

                        DataManager.GetInstance().UpdateClassicModeBest(score);
						
						ClassicModeRecord record = DataManager.GetInstance().GetClassicModeBest();
						int beforeBest = (record == null) ? 0 : record.score;

                        StageResult.CreateForClassicMode(score, beforeBest, beforeTotalStar, () =>
                        {
                            ExitToMainMenu();
                        });
					}
					break;
				case enGameMode.DAILYMISSION_MODE:
                    {
						int beforeTotalStar = DataManager.GetInstance().GetTotalStageStar();

                        DataManager.GetInstance().SetDailyMissionClear(stageData.stageNumber, true);

                        StageResult.CreateForDailyMissionMode(playField.GetLeftBlockNumber(), beforeTotalStar, () =>
                        {
                            ExitToMainMenu();
                        });
					}
					break;
			}
		}

		public void ExitToMainMenu()
		{
			// Time scale is restored to 1 before the scene change, in case the pause popup had set
			// it to 0.
			Time.timeScale = 1.0f;

			ChangeScene("MainScene");
		}

        // State : GAMEOVER ========================================================================================

        void EnterGAMEOVER()
		{
			// The callback given to the continue popup sends stage and daily-mission modes to
			// STAGEFAIL and classic mode to STAGECLEAR, which saves classic's best score. Other
			// modes have no case here.
			ContinuePopup.Create(() =>
			{
				switch (gameMode)
				{
					case enGameMode.STAGE_MODE:
					case enGameMode.DAILYMISSION_MODE:
						FSM.ChangeState(new STAGEFAILState(this));
						break;
					case enGameMode.CLASSIC_MODE:
						FSM.ChangeState(new STAGECLEARState(this));
						break;
				}
			});
		}

		public int GetContinueCost()
		{
			// For example, after two continues the next one costs 200 + 2 × 100 = 400 rubies.
			return CONTINUECOST_INIT + GetInstance().GetContinuedCount() * CONTINUECOST_GAP;
		}

		public void OnContinue()
		{
			Cost cost = new Cost(enCostType.RUBY, GetContinueCost());
			// When the player cannot afford the cost, nothing happens and the game-over state
			// keeps waiting.
			if (DataManager.GetInstance().CheckCost(cost) == false)
            {
                return;
            }

            DataManager.GetInstance().PayCost(enRubyUseRoute.USE_CONTINUE, cost);

			// The field's continue damage is applied, and the counter is raised so the next
			// continue costs 100 more. The cast to GAMEOVERState requires this to run while that
			// state is current.
			playField.DoDamageToRowsForContinue();

            continuedCount++;

            ((GAMEOVERState)FSM.GetCurStateClass()).SetCheckStateEnd();

            HelperManager.Instance.LogEvent("Fail_Continue", "Stage_count", GetStageData().stageNumber);
        }

		// State : STAGE_FAIL ======================

		void EnterSTAGEFAILState()
		{
			// Stage mode shows a 0-star result without saving any stars, and daily-mission mode
			// shows the remaining block count. Both go to the main scene directly through
			// ChangeScene.
			switch (gameMode)
			{
				case enGameMode.STAGE_MODE:
				{
						int beforeStar = DataManager.GetInstance().GetStageStar(stageData.stageNumber);
						int beforeTotalStar = DataManager.GetInstance().GetTotalStageStar();

						StageResult.CreateForStageMode(0, beforeStar, beforeTotalStar, () =>
						{
							ChangeScene("MainScene");
						});
					}
					break;
				
				case enGameMode.DAILYMISSION_MODE:
				{
						int beforeTotalStar = DataManager.GetInstance().GetTotalStageStar();

						StageResult.CreateForDailyMissionMode(playField.GetLeftBlockNumber(), beforeTotalStar, () =>
						{
							ChangeScene("MainScene");
						});
					}
					break;
			}
		}
	}
}
