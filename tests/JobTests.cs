using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace ProjectBB.Tests
{
	// Start and consent, the stage map, stage play, stage objects and items, through the scenes as the player joins them.
	public class JobTests : GameTest
	{
		[Fact]
		public void FirstRunAsksConsentThenPlaysStageOne()
		{
			StartGame();
			// The consent popup comes before any stage; the two links are only logged, not opened.
			Assert.Contains("button Agree", Show());
			Run("tap EULA", "tap Policy", "tap Agree");
			Assert.Contains("OpenURL http://legal.example/eula-en", log.ToString());
			Assert.Contains("OpenURL http://legal.example/policy-en", log.ToString());
			Engine.Run(3f);
			Assert.Equal("PlayScene", Scene());
			Assert.Equal(1, PlayScene.GetInstance().GetStageData().stageNumber);
			Assert.True(DataManager.GetInstance().GetPolicyAgree());
		}

		[Fact]
		public void MapListsOpenedStagesWithStarsAndStartsThemButNotLockedOnes()
		{
			// Stage 1 with 3 stars opens stage 2; stage 3 stays locked because stage 2 has none.
			SaveGame(50, 3);
			StartGame();
			Assert.Equal("MainScene", Scene());
			string map = Show();
			Assert.Contains("text RubyAmount: 50\n", map);
			Assert.Contains("text StarAmount: 3\n", map);
			Assert.Contains("button Content/StageSlot(Clone): 1\n", map);
			Assert.Contains("button Content/StageSlot(Clone): 2\n", map);
			Assert.Contains("button Content/StageSlot(Clone): 3 [disabled]", map);
			Assert.Equal(new[] { 3, 0 }, new[] { 1, 2 }.Select(StarsShown));
			// a pooled slot taken again for a stage with fewer stars shows that stage's stars only
			StageSlot reused = Object.FindObjectsOfType<StageSlot>().Single(s => s.stageNumberText.text == "1");
			reused.SetStageData(2, reused.transform.localPosition);
			Assert.Equal(0, reused.starImage.Count(i => i.sprite == reused.starOnSprite));

			// Tapping the locked slot must leave the map where it is.
			Run("tap 3", "wait 1");
			Assert.Equal("MainScene", Scene());
			Run("tap 2", "wait 1");
			Assert.Equal("PlayScene", Scene());
			Assert.Equal(2, PlayScene.GetInstance().GetStageData().stageNumber);
		}

		[Fact]
		public void StagePlayShootsBreaksDropsClearsIntoTheNextStageOrFails()
		{
			DataManager.GetInstance().SetPlayStage(enGameMode.STAGE_MODE, 1);
			Engine.Start("PlayScene");
			Engine.Run(1f);
			Assert.Contains("text Title: STAGE PREVIEW", Show());
			Engine.Run(3f);
			PlayScene play = PlayScene.GetInstance();
			PlayField field = PlayScene.GetPlayField();
			Block[] start = field.GetObjectList().OfType<Block>().ToArray();
			int blocks = field.GetLeftBlockNumber(), hp = start.Sum(b => b.GetHP());

			// x = 200 aims left of the middle at 375.
			Shoot(200);
			Assert.Equal(PlayScene.enState.SHOOT, play.GetCurState());
			Assert.Equal((1, 2), (play.GetShootBallList().Count, play.GetLatestShooter().GetBallAmount()));
			EndTurn();
			int broken = blocks - field.GetLeftBlockNumber();
			Assert.True(broken > 0 && start.Sum(b => b.GetHP()) < hp);
			// The nth block broken in a turn scores 10n, so 3 blocks give 10 + 20 + 30 = 60.
			Assert.Equal(10 * broken * (broken + 1) / 2, Score());
			Assert.True(play.GetLatestShooter().GetBallAmount() >= 3);
			// -1 is read here as: every line of the stage is already on the field.
			Assert.Equal(-1, field.GetNextLine());
			Assert.True(new[] { 3, 4, 6, 7 }.All(x => field.GetObject(x, 1) is Block));

			// Alternates right and left shots for at most 10 turns, stopping once the stage leaves
			// aiming.
			for (int turn = 0; turn < 10 && play.GetCurState() == PlayScene.enState.AIM; turn++)
			{
				Shoot(turn % 2 == 0 ? 550 : 200);
				EndTurn();
			}
			Assert.Equal(PlayScene.enState.STAGECLEAR, play.GetCurState());
			Engine.Run(2f);
			Assert.Equal(play.GetStageData().CalculateStar(Score()), DataManager.GetInstance().GetStageStar(1));
			Assert.True(DataManager.GetInstance().GetStageStar(1) >= 1);
			string result = Show();
			Assert.Contains("text Clear: STAGE CLEAR!", result);
			Assert.Contains("button Next", result);
			Assert.DoesNotContain("button Retry", result);

			Run("tap Next", "wait 4");
			play = PlayScene.GetInstance();
			Assert.Equal((2, 0), (play.GetStageData().stageNumber, DataManager.GetInstance().GetStageStar(2)));
			// A 50-HP block added to stage 2, so that one turn ends at the Continue offer instead
			// of a clear.
			StageObject.Create(StageObjectData.Create(enObjectType._BLOCK_START, 50), new Vector2Int(0, 12), PlayScene.GetPlayField().blocks);
			Shoot(550);
			EndTurn();
			Assert.Contains("button Continue", Show());
			// Declining the continue is what brings up the failed result, leaving stage 2 at 0
			// stars.
			Run("tap Close", "wait 2");
			result = Show();
			Assert.Contains("text Failed: STAGE FAILED", result);
			Assert.Contains("button Retry", result);
			Assert.Equal(0, DataManager.GetInstance().GetStageStar(2));
		}

		// Stage 4: a straight shot takes the gain-ball item; closed armour ignores a ball, open armour doesn't; they swap as they drop.
		[Fact]
		public void StageObjectsGainBallsAndArmourOpensAndClosesAsItDrops()
		{
			PlayField field = StartStage(4);
			ArmorBlock closed = (ArmorBlock)field.GetObject(6, 3), open = (ArmorBlock)field.GetObject(4, 3);
			// 375 is the field's middle, so the shot goes straight up.
			Shoot(375);
			HitWithABall(closed, open);
			// Closed armour keeps its 4 HP while open armour drops to 3; after the drop they swap,
			// giving 3 and 3.
			Assert.Equal((4, 3), (closed.GetHP(), open.GetHP()));
			EndTurn();
			// 6 balls plus the 2 from the gain-ball item.
			Assert.Equal(6 + 2, PlayScene.GetInstance().GetLatestShooter().GetBallAmount());
			Assert.Equal((new Vector2Int(6, 4), new Vector2Int(4, 4)), (closed.GetGridPos(), open.GetGridPos()));

			Shoot(375);
			HitWithABall(closed, open);
			Assert.Equal((3, 3), (closed.GetHP(), open.GetHP()));
		}

		[Fact]
		public void ItemsBombAllBlocksSpawnBallsAndOpenTheRubyShopWhenShort()
		{
			SaveGame(100).AddItem(enItemType.BOMB, 1);
			PlayField field = StartStage(3);
			Block[] blocks = field.GetObjectList().OfType<Block>().ToArray();
			int[] hp = blocks.Select(b => b.GetHP()).ToArray();

			// A bomb from stock costs no rubies and takes 40% off each block, rounded: 10 HP
			// becomes 6.
			Run("tap Bomb", "wait 2");
			Assert.Equal(hp.Select(h => Mathf.RoundToInt(h * 0.6f)), blocks.Select(b => b.GetHP()));
			Assert.Equal((0, 100), (DataManager.GetInstance().GetItemAmount(enItemType.BOMB), DataManager.GetInstance().GetRuby()));

			// With no SpawnBall stock the 100 rubies pay for 3 more balls.
			Run("tap SpawnBall", "wait 2");
			Assert.Equal(5 + 3, PlayScene.GetInstance().GetLatestShooter().GetBallAmount());
			Assert.Equal(0, DataManager.GetInstance().GetRuby());

			Assert.Null(Object.FindObjectOfType<ShopMenu>());
			// Without stock or rubies the tap opens the ruby shop and play stays in aiming.
			Run("tap Bomb", "wait 1");
			Assert.True(Object.FindObjectOfType<ShopMenu>().rubyShopPage.gameObject.activeInHierarchy);
			Assert.Equal(PlayScene.enState.AIM, PlayScene.GetInstance().GetCurState());
		}

		// Aims from the field's middle at (x, 1000) and lets go: the shot starts on the next frame.
		private void Shoot(float x)
		{
			Run("drag 375 400 " + x + " 1000");
			Engine.Frame();
		}

		// Runs game time until the balls are back and the blocks have dropped.
		private static void EndTurn()
		{
			// Caps the wait at 60 x 0.25 s = 15 s of game time, then 1 s more for the result to
			// show.
			for (int i = 0; i < 60 && PlayScene.GetInstance().GetCurState() is PlayScene.enState.SHOOT or PlayScene.enState.MOVEDOWN; i++)
				Engine.Run(0.25f);
			Engine.Run(1f);
		}

		// A ball of the shot touching the objects, as the physics reports it.
		private static void HitWithABall(params StageObject[] objects)
		{
			Assert.Equal(PlayScene.enState.SHOOT, PlayScene.GetInstance().GetCurState());
			foreach (StageObject o in objects)
				o.ProcessCollide(PlayScene.GetInstance().GetShootBallList()[0].gameObject);
		}

		private int Score()
		{
			return int.Parse(Regex.Match(Show(), @"text Score: (\d+)").Groups[1].Value);
		}

		private static int StarsShown(int stage)
		{
			StageSlot slot = Object.FindObjectsOfType<StageSlot>().Single(s => s.stageNumberText.text == stage.ToString());
			return slot.starImage.Count(i => i.sprite == slot.starOnSprite);
		}
	}
}
