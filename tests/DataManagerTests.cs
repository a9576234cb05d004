/*
 * Exercises DataManager's progress rules through its public calls: the tests build state by giving
 * stages star counts, then check rubies, items, stage opening, daily missions, the login bonus,
 * best records and saving. Calling UpdateStageStar on a stage, even with zero stars, is how these
 * tests open it, and the Data helper does this for the first stages. Daily mission and login bonus
 * timing is measured from the most recent 12:00 given by LastNoon, and AssertAbout absorbs the
 * clock moving during a test. The save test ends with Engine.Reset and expects a new DataManager
 * instance to load back every value written before it.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace ProjectBB.Tests
{
	// The rules of DataManager the jobs rest on (costs, stars, stages, items, missions, bonus, records, saving).
	public class DataManagerTests : GameTest
	{
		/// <summary>
		/// Gives stages 1 to opened the count star, so the defaults open only stage 1 with zero
		/// stars; with opened = 0 the loop does nothing.
		/// </summary>
		private static DataManager Data(int opened = 1, int star = 0)
		{
			DataManager data = DataManager.GetInstance();
			for (int i = 1; i <= opened; ++i)
				data.UpdateStageStar(i, star);
			return data;
		}

		/// <summary>
		/// The latest 12:00 at or before now: at 09:00 it is yesterday's 12:00, at 15:00 today's,
		/// and at exactly 12:00 today's, since the test is &gt;=.
		/// </summary>
		private static DateTime LastNoon()
		{
			DateTime noon = DateTime.Today.AddHours(12);
			return DateTime.Now >= noon ? noon : noon.AddDays(-1);
		}

		/// <summary>
		/// Compares the absolute gap, so either side may be later; five seconds covers time passing
		/// between building the expected span and the call under test.
		/// </summary>
		private static void AssertAbout(TimeSpan expected, TimeSpan actual)
		{
			Assert.InRange((expected - actual).Duration().TotalSeconds, 0, 5);
		}

		[Fact]
		public void RubyCostNeedsEnoughRubiesAndCashCostIsAlwaysPayable()
		{
			DataManager data = Data();
			data.AddRuby(enRubyGetRoute.SEE_AD, 100);
			Assert.True(data.CheckCost(new Cost(enCostType.RUBY, 100)));
			Assert.False(data.CheckCost(new Cost(enCostType.RUBY, 101)));
			// A cash cost is treated as payable at any amount, and paying one below leaves rubies
			// alone, so the count is 100 - 30 = 70.
			Assert.True(data.CheckCost(new Cost(enCostType.CASH, 99999)));
			data.PayCost(enRubyUseRoute.BUY_SHOP_ITEM, new Cost(enCostType.RUBY, 30));
			data.PayCost(enRubyUseRoute.__UNKNOWN, new Cost(enCostType.CASH, 500));
			Assert.Equal(70, data.GetRuby());
		}

		/// <summary>
		/// Worked cases: 49 to 50 crosses 50, giving reward 1; 0 to 100 crosses 50 and 100, giving
		/// 1 and 2; 50 to 50 and 50 to 99 cross no new multiple of fifty.
		/// </summary>
		[Theory]
		[InlineData(49, 50, new[] { 1 })]
		[InlineData(0, 100, new[] { 1, 2 })]
		[InlineData(50, 50, new int[0])]
		[InlineData(50, 99, new int[0])]
		public void RewardIsDueForEachFiftyStarsCrossed(int prevStar, int lastStar, int[] rewards)
		{
			Assert.Equal(rewards, Data().CalculateRewardList(prevStar, lastStar));
		}

		[Fact]
		public void StageStarOnlyRisesAndCrossingFiftyGrantsTheNextTableReward()
		{
			DataManager data = Data();
			data.UpdateStageStar(1, 3);
			// A lower count is ignored, so stage 1 keeps 3.
			data.UpdateStageStar(1, 1);
			Assert.Equal(3, data.GetStageStar(1));
			data.UpdateStageStar(1, 49);
			Assert.Equal(0, data.GetRuby());
			// The stars of all stages are summed: a total of 49 crosses nothing, 50 crosses the
			// first multiple, and setting 50 again grants no second reward.
			data.UpdateStageStar(1, 50);
			data.UpdateStageStar(1, 50);
			Assert.Equal(5, data.GetRuby());
			// The total becomes 50 + 100 = 150, crossing 100 and 150, so rewards 2 and 3 add 10
			// and 5 rubies; stage 3 with 50 then reaches 200, whose reward is expected to be one
			// bomb.
			data.UpdateStageStar(2, 100);
			Assert.Equal(5 + 10 + 5, data.GetRuby());
			data.UpdateStageStar(3, 50);
			Assert.Equal(1, data.GetItemAmount(enItemType.BOMB));
		}

		[Fact]
		public void NextStageOpensOnlyWhenTheLastOpenedHasAStarAndNeverPastTheLast()
		{
			DataManager data = Data();
			// Stage 1 still has zero stars, so nothing opens.
			data.CheckAndOpenNextStage();
			Assert.Equal(1, data.GetOpenedTotalStageNumber());
			data.UpdateStageStar(1, 1);
			data.CheckAndOpenNextStage();
			// The second call opens nothing, because stage 2, now the last opened, starts with 0
			// stars.
			data.CheckAndOpenNextStage();
			Assert.Equal(2, data.GetOpenedTotalStageNumber());
			Assert.Equal(0, data.GetStageStar(2));

			// After every stage up to the table's last has stars, the final call must not open a
			// stage beyond it.
			int last = TableManager.GetStageAmount();
			for (int i = 2; i <= last; ++i)
				data.UpdateStageStar(i, 2);
			data.CheckAndOpenNextStage();
			Assert.Equal(last, data.GetOpenedTotalStageNumber());
		}

		[Fact]
		public void ItemsRefuseEmptyAddsAndUsesBeyondTheStock()
		{
			DataManager data = Data();
			// Zero and negative adds must leave the stock at 0, so the first use fails.
			data.AddItem(enItemType.BOMB, 0);
			data.AddItem(enItemType.BOMB, -2);
			Assert.False(data.UseItem(enItemType.BOMB));
			data.AddItem(enItemType.BOMB, 2);
			Assert.True(data.UseItem(enItemType.BOMB));
			Assert.True(data.UseItem(enItemType.BOMB));
			Assert.False(data.UseItem(enItemType.BOMB));
			Assert.Equal(0, data.GetItemAmount(enItemType.BOMB));

			Assert.False(data.ConsumeItem((int)enItemType.REWIND));
			data.AddItem(enItemType.REWIND, 1);
			// Asking for 2 from a stock of 1 fails and takes nothing, as the later single consume
			// succeeding and leaving 0 shows.
			Assert.False(data.ConsumeItem((int)enItemType.REWIND, 2));
			Assert.True(data.ConsumeItem((int)enItemType.REWIND));
			Assert.Equal(0, data.GetItemAmount(enItemType.REWIND));
		}

		[Fact]
		public void DailyMissionGoesFromNeededToDoingToClearedAndItsRewardIsGrantedOnce()
		{
			DataManager data = Data(GameDefine.DAILYMISSION_START_STAGE - 1, 1);
			Assert.Equal(enDailyMissionState.NO_MISSION, data.CheckDailyMissionState());
			// Opening the start stage, even with zero stars, makes a mission due; with none made,
			// the remaining time is zero.
			data.UpdateStageStar(GameDefine.DAILYMISSION_START_STAGE, 0);
			Assert.Equal(enDailyMissionState.NEED_NEW_MISSION, data.CheckDailyMissionState());
			Assert.Equal(TimeSpan.Zero, data.CalculateDailyMissionRemainTime());

			Assert.True(data.MakeNewDailyMission());
			Assert.Equal(enDailyMissionState.MISSION_DOING, data.CheckDailyMissionState());
			// A mission made now lasts until the next 12:00, which is LastNoon plus one day.
			AssertAbout(LastNoon().AddDays(1) - DateTime.Now, data.CalculateDailyMissionRemainTime());

			int[] stages = data.GetDailyMissionData().stageInfoList.Select(info => info.index).ToArray();
			data.SetDailyMissionClear(stages[0]);
			data.SetDailyMissionClear(stages[1]);
			// With two of three stages cleared, the reward call grants nothing and the mission is
			// still running.
			data.GetDailyMissionRewards();
			Assert.Equal(enDailyMissionState.MISSION_DOING, data.CheckDailyMissionState());
			Assert.Equal(0, data.GetRuby());

			data.SetDailyMissionClear(stages[2]);
			Assert.Equal(enDailyMissionState.MISSION_CLEARED, data.CheckDailyMissionState());
			data.GetDailyMissionRewards();
			// A second collection adds nothing, so the total stays at 10.
			data.GetDailyMissionRewards();
			Assert.Equal(10, data.GetRuby());
		}

		[Fact]
		public void NewDailyMissionTakesThreeDistinctOpenedStagesButNotTheLastOpened()
		{
			DataManager data = Data(3, 1);
			// The last opened stage is excluded, which leaves only two candidates, too few for
			// three, so no mission is stored.
			Assert.False(data.MakeNewDailyMission());
			Assert.Null(data.GetDailyMissionData());

			data.UpdateStageStar(4, 0);
			Assert.True(data.MakeNewDailyMission());
			Assert.Equal(new[] { 1, 2, 3 }, data.GetDailyMissionData().stageInfoList.Select(info => info.index).OrderBy(i => i));

			for (int i = 5; i <= GameDefine.DAILYMISSION_START_STAGE; ++i)
				data.UpdateStageStar(i, 0);
			// Seeding Random makes the twenty picks repeatable; stage DAILYMISSION_START_STAGE is
			// now the last opened, so the picks must come from below it, and remaking a mission
			// resets every clear flag.
			for (int seed = 0; seed < 20; ++seed)
			{
				UnityEngine.Random.InitState(seed);
				data.MakeNewDailyMission();
				int[] stages = data.GetDailyMissionData().stageInfoList.Select(info => info.index).ToArray();
				Assert.Equal(3, stages.Distinct().Count());
				Assert.All(stages, stage => Assert.InRange(stage, 1, GameDefine.DAILYMISSION_START_STAGE - 1));
				Assert.All(data.GetDailyMissionData().stageInfoList, info => Assert.False(info.isClear));
			}
		}

		// A mission made before the last 12:00 is over at that 12:00 unless its reward is still to be collected.
		[Theory]
		[InlineData(0, 0, false, enDailyMissionState.MISSION_DOING)]
		[InlineData(-1, 0, false, enDailyMissionState.NEED_NEW_MISSION)]
		[InlineData(-1, 3, false, enDailyMissionState.MISSION_CLEARED)]
		[InlineData(-1, 3, true, enDailyMissionState.NEED_NEW_MISSION)]
		public void DailyMissionExpiresAtTheNextNoonAfterItWasMade(int minutesFromLastNoon, int cleared, bool rewardGained, enDailyMissionState expected)
		{
			DataManager data = Data(GameDefine.DAILYMISSION_START_STAGE, 1);
			data.MakeNewDailyMission();
			DailyMissionData mission = data.GetDailyMissionData();
			// An offset of 0 dates the mission at the last noon itself, and -1 dates it one minute
			// before.
			mission.date = LastNoon().AddMinutes(minutesFromLastNoon);
			for (int i = 0; i < cleared; ++i)
				mission.stageInfoList[i].isClear = true;
			mission.rewardGained = rewardGained;

			Assert.Equal(expected, data.CheckDailyMissionState());
			// A mission dated at or after the last noon runs until the next one; an older one
			// reports zero remaining time, even while its reward is still waiting.
			TimeSpan remain = minutesFromLastNoon >= 0 ? LastNoon().AddDays(1) - DateTime.Now : TimeSpan.Zero;
			AssertAbout(remain, data.CalculateDailyMissionRemainTime());
		}

		[Fact]
		public void LoginBonusIsDueOncePerTwelveOClockFromItsStartStage()
		{
			DataManager data = Data(GameDefine.LOGINBONUS_START_STAGE - 1, 1);
			Assert.False(data.CanGetLoginBonus());
			data.UpdateStageStar(GameDefine.LOGINBONUS_START_STAGE, 0);
			Assert.True(data.CanGetLoginBonus());

			// A bonus gained at the last noon or later blocks another, while one gained a minute
			// before it allows a new claim.
			data.SetLoginBonusGainedTime(LastNoon());
			Assert.False(data.CanGetLoginBonus());
			data.SetLoginBonusGainedTime(DateTime.Now);
			Assert.False(data.CanGetLoginBonus());
			data.SetLoginBonusGainedTime(LastNoon().AddMinutes(-1));
			Assert.True(data.CanGetLoginBonus());
		}

		[Fact]
		public void BestRecordsAreReplacedOnlyByABetterScore()
		{
			DataManager data = Data();
			// A score of 0 records nothing at all.
			data.UpdateClassicModeBest(0);
			Assert.Null(data.GetClassicModeBest());
			data.UpdateClassicModeBest(40);
			data.UpdateClassicModeBest(30);
			Assert.Equal(40, data.GetClassicModeBest().score);
			data.UpdateClassicModeBest(41);
			Assert.Equal(41, data.GetClassicModeBest().score);

			// Ball100 bests are kept per key, here 3 and 4, and each is only raised by a higher
			// score for that key.
			data.UpdateBall100ModeBest(3, 500);
			data.UpdateBall100ModeBest(3, 200);
			data.UpdateBall100ModeBest(4, 100);
			Assert.Equal(500, data.GetBall100ModeBest()[3].score);
			Assert.Equal(100, data.GetBall100ModeBest()[4].score);
			data.UpdateBall100ModeBest(3, 700);
			Assert.Equal(700, data.GetBall100ModeBest()[3].score);
		}

		[Fact]
		public void SaveRestoresEveryFieldInAFreshWorld()
		{
			// Nothing has been saved yet, so loading reports false.
			Assert.False(DataManager.GetInstance().LoadSaveData());
			DataManager data = Data(GameDefine.DAILYMISSION_START_STAGE, 2);
			data.SetPolicyAgree();
			data.AddRuby(enRubyGetRoute.SEE_AD, 1234);
			data.AddItem(enItemType.SPAWN_BALL, 3);
			data.AddBall(1803);
			data.SetCurBallIndex(1803);
			data.UpdateClassicModeBest(77);
			data.UpdateBall100ModeBest(5, 321);
			DateTime bonusTime = DateTime.Now.AddHours(-3);
			data.SetLoginBonusGainedTime(bonusTime);
			data.SetGainedLoginBonusIndex(4);
			data.MakeNewDailyMission();
			int[] stages = data.GetDailyMissionData().stageInfoList.Select(info => info.index).ToArray();
			data.SetDailyMissionClear(stages[1]);
			data.SetSoundOn(false);

			// Engine.Reset yields a new instance, which NotSame checks, so every value below must
			// come from the save.
			Engine.Reset();
			DataManager loaded = DataManager.GetInstance();
			Assert.NotSame(data, loaded);
			Assert.True(loaded.LoadSaveData());
			Assert.True(loaded.GetPolicyAgree());
			Assert.Equal(1234, loaded.GetRuby());
			Assert.Equal(Enumerable.Repeat(2, GameDefine.DAILYMISSION_START_STAGE), loaded.GetStageStarList());
			Assert.Equal(3, loaded.GetItemAmount(enItemType.SPAWN_BALL));
			// Only 1803 was added, so 1802 is expected to be in the list from the start.
			Assert.Equal(new[] { 1802, 1803 }, loaded.GetBallList());
			Assert.Equal(1803, loaded.GetCurBallIndex());
			Assert.Equal(77, loaded.GetClassicModeBest().score);
			Assert.Equal(321, loaded.GetBall100ModeBest()[5].score);
			Assert.Equal(bonusTime, loaded.GetLoginBonusGainedTime());
			Assert.Equal(4, loaded.GetGainedLoginBonusIndex());
			Assert.False(loaded.GetSoundOn());
			Assert.Equal(stages, loaded.GetDailyMissionData().stageInfoList.Select(info => info.index));
			Assert.Equal(new[] { false, true, false }, loaded.GetDailyMissionData().stageInfoList.Select(info => info.isClear));
			// Only the second of three stages is cleared, so the reloaded mission is still
			// running.
			Assert.Equal(enDailyMissionState.MISSION_DOING, loaded.CheckDailyMissionState());
		}
	}
}
