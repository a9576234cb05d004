using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ProjectBB.Tests
{
	// Base of every test: a fresh engine world and data folder; a test fails when the game logged an exception.
	public abstract class GameTest : IDisposable
	{
		protected readonly StringWriter log = new StringWriter();
		/// <summary>
		/// A new folder per test, so no test loads another's save.
		/// </summary>
		protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "bbtest-" + Guid.NewGuid().ToString("N"));

		protected GameTest()
		{
			Engine.Reset();
			Directory.CreateDirectory(dataPath);
			Application.persistentDataPath = dataPath;
			Engine.Output = log;
		}

		// Runs player commands, as a user types them.
		protected void Run(params string[] commands)
		{
			foreach (string command in commands)
				Host.Execute(command);
		}

		protected string Show()
		{
			return Host.Show();
		}

		// A save file as a returning player has it: stages 1..stars.Length played with those stars, consent given.
		protected DataManager SaveGame(int ruby, params int[] stars)
		{
			DataManager data = DataManager.GetInstance();
			data.SetPolicyAgree();
			data.AddRuby(enRubyGetRoute.SEE_AD, ruby, false);
			for (int i = 0; i < stars.Length; ++i)
				data.UpdateStageStar(i + 1, stars[i]);
			data.SaveSaveData();
			return data;
		}

		// Starts the player at TitleScene and waits for the logo to lead to the next scene.
		protected void StartGame(float seconds = 8f)
		{
			Engine.Start("TitleScene");
			Engine.Run(seconds);
		}

		// Starts PlayScene on a stage and waits past the preview, to aiming.
		protected static PlayField StartStage(int stage)
		{
			DataManager.GetInstance().SetPlayStage(enGameMode.STAGE_MODE, stage);
			Engine.Start("PlayScene");
			Engine.Run(4f);
			Assert.Equal(PlayScene.enState.AIM, PlayScene.GetInstance().GetCurState());
			return PlayScene.GetPlayField();
		}

		protected static string Scene()
		{
			return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
		}

		public void Dispose()
		{
			int errors = Engine.ErrorCount;
			// The assert comes last so the reset, output and folder cleanup always happen, even
			// when it throws.
			Engine.Reset();
			Engine.Output = Console.Out;
			// A file still held open leaves the folder behind instead of failing the test.
			try { Directory.Delete(dataPath, true); } catch (IOException) { }
			Assert.True(errors == 0, log.ToString());
		}
	}
}
