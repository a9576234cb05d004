using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace ProjectBB.Tests
{
	// Classic and 100-ball modes, daily missions, login bonus and star rewards, through the scenes as the player joins them.
	public class ModeJobTests : GameTest
	{
		private static readonly string[] Aims = { "drag 375 400 150 900", "drag 375 400 600 900", "drag 375 400 375 900" };

		// Fails on a command the player didn't take.
		private new void Run(params string[] commands)
		{
			base.Run(commands);
			Assert.DoesNotMatch("no target|unknown command", log.ToString());
		}

		private static PlayScene.enState State()
		{
			return PlayScene.GetInstance().GetCurState();
		}

		// Aims and shoots, then runs the game until the turn or the round is over.
		private void Shoot(int aim)
		{
			Run(Aims[aim % Aims.Length], "wait 0.5");
			for (int i = 0; i < 120 && (State() == PlayScene.enState.SHOOT || State() == PlayScene.enState.MOVEDOWN); i++)
				Engine.Run(0.25f);
		}

		private void PlayUntilCleared()
		{
			for (int turn = 0; State() != PlayScene.enState.STAGECLEAR; turn++)
			{
				Assert.True(turn < 20 && State() == PlayScene.enState.AIM, Show());
				Shoot(turn);
			}
			Engine.Run(4f);
		}

		// A returning player who already took today's login bonus.
		private DataManager SaveReturningPlayer(int ruby, params int[] stars)
		{
			DataManager data = SaveGame(ruby, stars);
			data.SetLoginBonusGainedTime(DateTime.Now);
			data.SaveSaveData();
			return data;
		}

		// The player quits and starts again with the same data folder.
		private void Restart()
		{
			Assert.True(Engine.ErrorCount == 0, log.ToString());
			Engine.Reset();
			StartGame();
		}

		[Fact]
		public void ClassicAddsARowAndAPointEachTurnAndKeepsTheBestAfterGameOver()
		{
			SaveReturningPlayer(0, 3).UpdateClassicModeBest(1);
			UnityEngine.Random.InitState(1);
			StartGame();
			Run("tap Classic", "wait 4");
			Assert.Contains("text Best: 1", Show());
			Shoot(0);
			Assert.Contains("text Score: 1", Show());
			Assert.Matches(@"HP: 2 @\d+,1036", Show());
			Shoot(1);
			Assert.Contains("text Score: 2", Show());

			StageObject.Create(StageObjectData.Create(enObjectType._BLOCK_START, 999), new Vector2Int(0, 12), PlayScene.GetPlayField().blocks);
			Shoot(2);
			Assert.Contains("button Continue: Continue | 200", Show());
			Run("tap Close", "wait 3");
			Assert.Contains("text Title: CLASSIC\ntext BestLabel: BEST\ntext Best: 2\ntext ScoreLabel: SCORE\ntext Score: 2", Show());
			Assert.Equal(2, DataManager.GetInstance().GetClassicModeBest().score);
		}

		[Fact]
		public void HundredBallsPlaysOneRoundOfARandomStageAndKeepsItsBest()
		{
			DataManager data = SaveReturningPlayer(0, 3);
			for (int stage = 1; stage <= 10; stage++)
				data.UpdateBall100ModeBest(stage, 1);
			UnityEngine.Random.InitState(1);
			StartGame();
			Run("tap 100Balls", "wait 4");
			int played = PlayScene.GetInstance().GetStageData().stageNumber;
			Assert.Equal(enGameMode.BALL100_MODE, PlayScene.GetGameMode());
			Assert.InRange(played, 1, 10);
			Assert.Contains("BallAmount: x100", Show());
			Run(Aims[0], "wait 1.5", "tap ReturnBalls", "wait 4");
			int best = data.GetBall100ModeBest()[played].score;
			Assert.True(best > 1);
			Assert.Contains("text Title: 100 BALLS\ntext ScoreLabel: SCORE\ntext Score: " + best, Show());
			Assert.All(data.GetBall100ModeBest().Where(r => r.Key != played), r => Assert.Equal(1, r.Value.score));
		}

		[Fact]
		public void DailyMissionsFromTenOpenedStagesPayTheirRewardOnceAllThreeAreCleared()
		{
			DataManager data = SaveReturningPlayer(0, 1, 1, 1, 1, 1, 1, 1, 1, 1);
			Engine.Start("TitleScene");
			while (Scene() != "MainScene")
				Engine.Frame();
			// the map draws the missions as it starts
			UnityEngine.Random.InitState(1);
			Engine.Run(2f);
			DateTime noon = DateTime.Today.AddHours(12);
			TimeSpan left = (DateTime.Now < noon ? noon : noon.AddDays(1)) - DateTime.Now;
			string shown = Regex.Match(Show(), @"DailyMission: Daily Mission \| Time left (\d\d:\d\d:\d\d)").Groups[1].Value;
			Assert.InRange((left - TimeSpan.Parse(shown)).TotalSeconds, -60, 60);
			// a change of state counts the time left of the new state
			DailyMissionButton button = UnityEngine.Object.FindObjectOfType<DailyMissionButton>();
			button.SetButtonState(enDailyMissionState.NO_MISSION);
			button.SetButtonState(enDailyMissionState.MISSION_DOING);
			shown = Regex.Match(button.messageText.text, @"\d\d:\d\d:\d\d").Value;
			Assert.InRange((left - TimeSpan.Parse(shown)).TotalSeconds, -60, 60);

			int[] missions = data.GetDailyMissionData().stageInfoList.Select(m => m.index).ToArray();
			Assert.Equal(3, missions.Distinct().Count());
			Assert.All(missions, m => Assert.InRange(m, 1, 9));
			Assert.Contains(1, missions);
			// The other two were cleared earlier today.
			foreach (int stage in missions.Where(m => m != 1))
				data.SetDailyMissionClear(stage);
			Run("tap DailyMission", "wait 1", "tap " + (Array.IndexOf(missions, 1) + 1), "wait 4");
			Assert.Equal((enGameMode.DAILYMISSION_MODE, 1), (PlayScene.GetGameMode(), PlayScene.GetInstance().GetStageData().stageNumber));
			Assert.Contains("text BlocksLeft: 15", Show());
			PlayUntilCleared();
			Assert.Contains("text Clear: MISSION CLEAR!", Show());

			Run("tap Close", "wait 3", "tap Collect", "wait 4");
			Assert.Equal(10, data.GetRuby());
			Restart();
			Assert.DoesNotContain("Collect", Show());
			Assert.Equal(10, DataManager.GetInstance().GetRuby());
		}

		[Fact]
		public void LoginBonusShowsTheSevenDaysOnceANoonHasPassedAndCollectGrantsTheDay()
		{
			DataManager data = SaveGame(0, 1, 1);
			DateTime noon = DateTime.Today.AddHours(12);
			// Day 1 was collected a minute before the last 12:00.
			data.SetLoginBonusGainedTime((DateTime.Now < noon ? noon.AddDays(-1) : noon).AddMinutes(-1));
			data.SetGainedLoginBonusIndex(1);
			data.SaveSaveData();
			StartGame();
			string popup = Show();
			Assert.All(Enumerable.Range(1, 7), day => Assert.Contains("Day " + day, popup));
			Run("tap Collect", "wait 4");
			Assert.Equal((1, 2, 0), (data.GetItemAmount(enItemType.BOMB), data.GetGainedLoginBonusIndex(), data.GetRuby()));
			Restart();
			Assert.DoesNotContain("Collect", Show());
		}

		[Fact]
		public void FiftyTotalStarsGrantTheNextRewardShownOnTheResultGauge()
		{
			// 49 stars: one on stage 1, three on each other; replaying stage 1 for two crosses 50.
			int[] stars = Enumerable.Repeat(3, 17).ToArray();
			stars[0] = 1;
			DataManager data = SaveReturningPlayer(0, stars);
			UnityEngine.Random.InitState(7);
			StartGame();
			Run("tap 1", "wait 4");
			PlayUntilCleared();
			Assert.Equal(50, data.GetTotalStageStar());
			RewardGauge gauge = UnityEngine.Object.FindObjectOfType<RewardGauge>();
			Assert.Equal(50f, gauge.GetGaugeValue());
			Assert.Equal((Color.white, Color.white * 0.75f), (gauge.rewardIcon[0].color, gauge.rewardIcon[1].color));
			Assert.Contains("text RubyAmount: 5", Show());
			Assert.Equal(5, data.GetRuby());
		}
	}
}
