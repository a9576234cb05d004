using System.Linq;
using UnityEngine;
using Xunit;

namespace ProjectBB.Tests
{
	// Shop, rewarded ads, options, pause and saving, through the scenes as the player joins them.
	public class MenuJobTests : GameTest
	{
		static string BuyFailedText()
		{
			// Formatted with an empty argument and trimmed, so the text matches whatever is filled
			// in.
			return string.Format(TableManager.GetText("IAPBuyFailed"), "").Trim();
		}

		static float[] Volumes()
		{
			return SoundManager.GetInstance().GetComponentsInChildren<AudioSource>().Select(a => a.volume).Distinct().ToArray();
		}

		// Fails on a tap that found no target.
		private new void Run(params string[] commands)
		{
			base.Run(commands);
			Assert.DoesNotContain("no target", log.ToString());
		}

		private void EnterStageOne()
		{
			Run("tap 1", "wait 4");
			Assert.Equal("PlayScene", Scene());
		}

		// The player quits and starts again with the same data folder.
		private void Restart()
		{
			// Errors are checked before the reset, since Dispose only counts those made after it.
			Assert.True(Engine.ErrorCount == 0, log.ToString());
			Engine.Reset();
			StartGame();
		}

		[Fact]
		public void ShopAnswersUnpaidAndSellsBallsThatPlayUses()
		{
			DataManager data = SaveGame(1500, 3);
			StartGame();
			Run("tap Shop", "tap RubyShopSlot(Clone)");
			Assert.Contains(BuyFailedText(), Show());
			Run("tap OK", "tap Pack", "tap PackShopSlot(Clone)");
			Assert.Contains(BuyFailedText(), Show());
			Assert.Equal(1500, data.GetRuby());

			// 1500 - 1000 = 500 left, so ball 3001 costs 1000 rubies.
			Run("tap OK", "tap Ball", "scroll BallList 0", "tap Ball3001");
			Assert.Equal(500, data.GetRuby());
			Assert.True(data.CheckBallBought(3001));
			Assert.Contains("RubyAmount: 500", Show());
			// Tapping a ball already bought selects it instead of buying again.
			Run("tap Ball3001");
			Assert.Equal(3001, data.GetCurBallIndex());
			// 500 rubies can't pay for 3002, so the shop turns to the ruby page.
			Run("tap Ball3002");
			Assert.Contains("toggle Ruby [on]", Show());
			Assert.False(data.CheckBallBought(3002));

			Run("tap Close", "wait 1");
			EnterStageOne();
			// The collider radius is the table size over 200.
			float radius = TableManager.GetBallTableData(3001).size / 200f;
			Assert.All(Object.FindObjectsOfType<Ball>(), b => Assert.Equal(radius, ((CircleCollider2D)b.ballCollider).radius, 3));
		}

		[Fact]
		public void AdButtonsOnMapAndResultGiveTenRubies()
		{
			SaveGame(0, 3);
			StartGame();
			Run("tap Ad");
			Assert.Contains("RubyAmount: 10", Show());
			EnterStageOne();
			// the stage-failed result, as PlayScene makes it
			StageResult.CreateForStageMode(0, 0, 3);
			Run("wait 1", "tap Ad");
			Assert.Equal(20, DataManager.GetInstance().GetRuby());
			Assert.Contains("RubyAmount: 20", Show());
		}

		[Fact]
		public void OptionsToggleSoundShowVersionAndOpenLinks()
		{
			SaveGame(0, 3);
			StartGame();
			Run("tap Option", "wait 1");
			string screen = Show();
			Assert.Contains("Version: " + Application.version, screen);
			Assert.Contains("BuildNumber: BN" + new SystemTable().GetBuildNumberString(), screen);

			Run("tap Sound");
			Assert.Contains("SOUND OFF", Show());
			// Every source is at volume 0, and the setting is saved at once.
			Assert.Equal(new[] { 0f }, Volumes());
			Assert.False(SaveData.DoLoad().soundOn);
			Run("tap Sound");
			Assert.Equal(new[] { 1f }, Volumes());
			Assert.True(SaveData.DoLoad().soundOn);

			Run("tap EULA", "tap Policy");
			Assert.Contains("OpenURL " + AgreePopup.EULA_EN_LINK, log.ToString());
			Assert.Contains("OpenURL " + AgreePopup.POLICY_EN_LINK, log.ToString());
		}

		[Fact]
		public void PauseStopsTimeAndLeadsToContinueRetryOrMenu()
		{
			SaveGame(0, 3);
			StartGame();
			EnterStageOne();
			Run("tap Pause");
			float time = Time.time;
			Run("wait 1");
			Assert.Contains("Title: PAUSE", Show());
			Assert.Equal(time, Time.time);
			Run("tap Continue", "wait 1");
			Assert.DoesNotContain("PAUSE", Show());
			Assert.True(Time.time > time);

			PlayScene before = PlayScene.GetInstance();
			// Coming back from the app pause leaves the game paused, with time still stopped.
			Run("pause", "resume");
			Assert.Equal(0f, Time.timeScale);
			Run("tap Retry", "tap Yes", "wait 2");
			Assert.Equal("PlayScene", Scene());
			Assert.NotSame(before, PlayScene.GetInstance());
			Assert.Equal(1, PlayScene.GetInstance().GetStageData().stageNumber);
			// Retry must start time again, or the new stage would stay frozen.
			Assert.Equal(1f, Time.timeScale);

			Run("wait 2", "tap Pause", "tap Menu", "tap Yes", "wait 2");
			Assert.Equal("MainScene", Scene());
			Assert.Equal(1f, Time.timeScale);
		}

		[Fact]
		public void SavedStateSurvivesARestart()
		{
			// The stars sum to 3+2+1+3+3+2+1+3+3+2 = 23, the map's StarAmount after the restart.
			DataManager data = SaveGame(1234, 3, 2, 1, 3, 3, 2, 1, 3, 3, 2);
			data.AddItem(enItemType.BOMB, 4);
			data.AddBall(3001);
			data.SetCurBallIndex(3001);
			data.SetSoundOn(false);
			data.UpdateClassicModeBest(77);
			data.UpdateBall100ModeBest(5, 55);
			// Taken now, so after the restart the bonus is not due.
			data.SetLoginBonusGainedTime(System.DateTime.Now);
			data.SetGainedLoginBonusIndex(2);
			Assert.True(data.MakeNewDailyMission());
			int[] missions = data.GetDailyMissionData().stageInfoList.Select(m => m.index).ToArray();
			data.SetDailyMissionClear(missions[1]);

			Restart();
			Assert.Equal("MainScene", Scene());
			Assert.Contains("RubyAmount: 1234", Show());
			Assert.Contains("StarAmount: 23", Show());
			data = DataManager.GetInstance();
			Assert.True(data.GetPolicyAgree());
			Assert.Equal(4, data.GetItemAmount(enItemType.BOMB));
			Assert.Equal(3001, data.GetCurBallIndex());
			Assert.False(data.GetSoundOn());
			Assert.Equal(77, data.GetClassicModeBest().score);
			Assert.Equal(55, data.GetBall100ModeBest()[5].score);
			Assert.Equal(2, data.GetGainedLoginBonusIndex());
			Assert.False(data.CanGetLoginBonus());
			Assert.Equal(missions, data.GetDailyMissionData().stageInfoList.Select(m => m.index).ToArray());
			Assert.Equal(new[] { false, true, false }, data.GetDailyMissionData().stageInfoList.Select(m => m.isClear).ToArray());
		}
	}
}
