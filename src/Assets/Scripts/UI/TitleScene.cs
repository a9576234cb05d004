/*
 * Runs the title screen. It loads sounds and tables, hides the logo and block images, and once the
 * screen has faded in, reveals them in random order with staggered fades. When the logo sequence
 * ends, it prepares save data, picks the next scene, waits for policy agreement if needed, then
 * fades the logo group out and changes scene. DecideSceneMove sets moveTargetScene before
 * StartFadeLogoAnimation's callback reads it.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ProjectBB
{
	public class TitleScene : SceneManager {
		private static TitleScene __instance;
		
		// Title Animation
		[Space(30)]
		public Image[] logoImageList;
		/// <summary>
		/// Filled in Awake with each image's designed alpha, which the reveal fades restore.
		/// </summary>
		public float[] logoImageBaseAlpha;
		
		public Image[] blockImageList;
		public float[] blockImageBaseAlpha;
		
		public CanvasGroup logoGroup;
		
		private Sequence logoAni = null;
		private Sequence blockAni = null;
		private string moveTargetScene = null;
		
		public static TitleScene GetInstance() {
			if (__instance == null) {
				__instance = FindObjectOfType(typeof(TitleScene)) as TitleScene;
			}
			return __instance;
		}
		
		public override void Awake() {
			Application.targetFrameRate = GameDefine.NORMAL_TARGET_FPS;
			base.Awake();

			// 사운드, 테이블 초기화
			SoundManager.GetInstance().LoadAllClips();
			TableManager.GetInstance().LoadAllTable();

			// 로고 시퀀스
			logoImageBaseAlpha = new float[logoImageList.Length];
			// Designed alphas are captured before the images are set to 0, because they are the
			// fade targets.
			for (int i = 0; i < logoImageList.Length; ++i) {
				logoImageBaseAlpha[i] = logoImageList[i].color.a;
			}
			
			blockImageBaseAlpha = new float[blockImageList.Length];
			for (int i = 0; i < blockImageList.Length; ++i) {
				blockImageBaseAlpha[i] = blockImageList[i].color.a;
			}
			
			foreach (Image img in logoImageList) {
				Easy.SetAlpha(img, 0f);
			}
			
			foreach (Image img in blockImageList) {
				Easy.SetAlpha(img, 0f);
			}
		}
		
		public override void Start() {
			Time.timeScale = 1F;
			
			fadeCanvas.FadeIn(
				delegate() {
					// The logo reveal starts only after the screen fade-in has finished.
					StartLogoAnimation();
				},
				FADE_DURATION
			);
			
			// Initialize Helper
			HelperManager.Instance.InitHelper();
		}
		
		public void StartLogoAnimation() {
			StartBlockAnimation();
			
			List<int> logoPositions = new List<int>();
			for (int i = 0; i < logoImageList.Length; ++i) {
				logoPositions.Add(i);
			}

			List<int> logoOrder = new List<int>();
			// Draws positions at random without repeats, giving a shuffled order of all logo
			// images.
			while (logoPositions.Count > 0) {
				int index = logoPositions[UnityEngine.Random.Range(0, logoPositions.Count)];
				logoOrder.Add(index);
				logoPositions.Remove(index);
			}

			float ALIGN_ANIMETION_TIME = 1.0f;
			float ALIGN_ANIMETION_GAP = 0.25f;
			SoundManager._PlaySE(ACIndex.SE_TITLE);
			
			logoAni = DOTween.Sequence();
			// The first fade starts at 0 s and each later one 0.25 s after the previous, each
			// lasting 1 s; with 4 images the last ends at 1.75 s, followed by a 1 s pause before
			// the scene decision. Each image list needs at least one entry.
			logoAni.Append(logoImageList[logoOrder[0]].DOFade(logoImageBaseAlpha[logoOrder[0]], ALIGN_ANIMETION_TIME).SetEase(Ease.InOutSine));
			for (int i = 1; i < logoImageList.Length; ++i) {
				logoAni.Insert(ALIGN_ANIMETION_GAP * i, logoImageList[logoOrder[i]].DOFade(logoImageBaseAlpha[logoOrder[i]], ALIGN_ANIMETION_TIME).SetEase(Ease.InOutSine));
			}
			logoAni.AppendInterval(1f);
			
			logoAni.AppendCallback(delegate() { 
				DecideSceneMove();
			});
		}
		
		public void StartBlockAnimation() {
			List<int> blockPositions = new List<int>();
			for (int i = 0; i < blockImageList.Length; ++i) {
				blockPositions.Add(i);
			}

			List<int> blockOrder = new List<int>();
			while (blockPositions.Count > 0) {
				int index = blockPositions[UnityEngine.Random.Range(0, blockPositions.Count)];
				blockOrder.Add(index);
				blockPositions.Remove(index);
			}

			float ANIMETION_TIME = 0.5f;
			float ANIMETION_GAP = 0.15f;
			
			blockAni = DOTween.Sequence();
			// Runs alongside the logo sequence with shorter 0.5 s fades spaced 0.15 s apart; the
			// scene decision does not wait for it.
			blockAni.Append(blockImageList[blockOrder[0]].DOFade(blockImageBaseAlpha[blockOrder[0]], ANIMETION_TIME).SetEase(Ease.InOutSine));
			for (int i = 1; i < blockImageList.Length; ++i) {
				blockAni.Insert(ANIMETION_GAP * i, blockImageList[blockOrder[i]].DOFade(blockImageBaseAlpha[blockOrder[i]], ANIMETION_TIME).SetEase(Ease.InOutSine));
			}
		}
		
		public void DecideSceneMove() {
			// 기본은 메인씬
			moveTargetScene = "MainScene";
			
			// 세이브 파일이 없으면 ( 혹은 로드에 실패하면 )
			if ((DataManager.GetInstance().IsSavedFileLoaded() == false && DataManager.GetInstance().LoadSaveData() == false)) {
				// Reached only when no save is loaded and LoadSaveData, which is tried only in
				// that case, fails.
				DataManager.GetInstance().Initiate();
				// -> 최초 생성때도 저장을 해줘야 튜토리얼 등이 완료되기 전에 중단됐을 때에도 다시 튜토리얼을 하지 않음
				DataManager.GetInstance().SaveSaveData();
			}
			
			// 총 획득 스타 개수가 0개 => 스테이지를 해본적이 없음 = 튜토리얼을 본 적이 없음
			// 따라서 바로 플레이씬으로 가서 튜토리얼을 보여줌
			if (DataManager.GetInstance().GetTotalStageStar() == 0) { 
				moveTargetScene = "PlayScene"; 
			}
			
			// AGREE POPUP 확인 : DataManager.GetInstance().GetPolicyAgree()
			if (!DataManager.GetInstance().GetPolicyAgree()) {
				// The popup receives the fade-out as its callback, so the scene change waits until
				// the popup calls it.
				AgreePopup.Create(StartFadeLogoAnimation);
			} else {
				StartFadeLogoAnimation();
			}
		}
		
		public void StartFadeLogoAnimation() {
			// Stops the reveal sequence before the field is reused for the fade-out.
			if (logoAni != null) { logoAni.Kill(); }
			
			logoAni = DOTween.Sequence();
			logoAni.Append(logoGroup.DOFade(0f, 1f).SetEase(Ease.InOutSine));
			logoAni.AppendCallback(delegate() { 
				ChangeScene(moveTargetScene);
			});
		}
	}
}
