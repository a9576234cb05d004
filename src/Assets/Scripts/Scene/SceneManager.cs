using UnityEngine;

namespace ProjectBB
{
	// Base of TitleScene, MainScene and PlayScene: fades the scene in on start and out on a scene change
	public class SceneManager : MonoBehaviour
	{
		public const float FADE_DURATION = 0.5f;

		public FadeCanvas fadeCanvas;

		private bool isChangingScene = false;

		public virtual void Awake()
		{
		}

		public virtual void Start()
		{
			fadeCanvas.FadeIn(null, FADE_DURATION);
		}

		public virtual void OnApplicationPause(bool pause)
		{
		}

		public void ChangeScene(string sceneName)
		{
			// Repeated requests during the fade are ignored so a scene loads once. The flag is
			// never cleared here.
			if (isChangingScene)
			{
				return;
			}
			isChangingScene = true;

			fadeCanvas.FadeOut(() =>
			{
				Time.timeScale = 1f;	// a restart from the pause popup comes here with time stopped
				UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
			}, FADE_DURATION);
		}

		public void RestartScene()
		{
			// A reload goes through the same fade and guard.
			ChangeScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		}
	}
}
