using UnityEngine;
using Xunit;

namespace ProjectBB.Tests
{
	// One short test a job (../shared/JOBS.md), through the scenes as the player joins them.
	public class JobTests : GameTest
	{
		[Fact]
		public void FirstRunAsksConsentThenPlaysStageOne()
		{
			StartGame();
			Assert.Contains("button Agree", Show());
			Run("tap EULA", "tap Agree");
			Assert.Contains("OpenURL", log.ToString());
			Engine.Run(3f);
			Assert.Equal("PlayScene", Scene());
			Assert.True(DataManager.GetInstance().GetPolicyAgree());
		}
	}
}
