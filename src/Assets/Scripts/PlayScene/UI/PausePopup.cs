/*
 * Pause menu popup that swaps the top banner ads while open, shows and changes the stored sound
 * setting, and offers menu, retry and continue actions. Menu and retry each open a yes/no
 * confirmation. On yes, they log analytics events by game mode, then leave to the main menu or
 * restart the scene, and the menu exit also shows an interstitial ad. Continue logs and closes the
 * popup, and ClosePopup puts the banners back.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectBB
{
    public class PausePopup : BasePopup
    {
        public Toggle soundButton;
        public Text soundButtonText;

        private PausePopup()
        {
        }

        /// <summary>
        /// 생성
        /// </summary>
        public static PausePopup Create(System.Action closeCallback = null)
        {
            GameObject prefab = Resources.Load("Prefabs/PlayScene/UI/PausePopup") as GameObject;

            PausePopup popup = Instantiate(prefab).GetComponent<PausePopup>();
            // Set before ShowPopup so the flag is already in place when the base popup shows.
            popup.isForPause = true;
            popup.SetCloseCallback(closeCallback);
            popup.ShowPopup();

            return popup;
        }

        public override void ShowPopup()
        {
            base.ShowPopup();

            // While paused, the second top banner replaces the usual one; ClosePopup reverses
            // this.
            HelperManager.Instance.ShowBannerAdsTop2();
            HelperManager.Instance.HideBannerAdsTop();

            // The toggle and its label start from the saved setting.
            soundButton.isOn = DataManager.GetInstance().GetSoundOn();
            soundButtonText.text = (soundButton.isOn) ? "SOUND ON" : "SOUND OFF";
        }

        public override void ClosePopup()
        {
            HelperManager.Instance.HideBannerAdsTop2();
            HelperManager.Instance.ShowBannerAdsTop();

            base.ClosePopup();
        }

        /// <summary>
        /// The click plays before the change if sound was on, and after it if sound is now on, so
        /// turning sound off and turning it on both give audible feedback. The label is read back
        /// from DataManager rather than from value.
        /// </summary>
        public void OnChangeSoundToggle(bool value)
        {
            if (DataManager.GetInstance().GetSoundOn())
                SoundManager._PlaySE(ACIndex.SE_BUTTON);

            DataManager.GetInstance().SetSoundOn(value, true);

            if (DataManager.GetInstance().GetSoundOn())
                SoundManager._PlaySE(ACIndex.SE_BUTTON);

            soundButtonText.text = (DataManager.GetInstance().GetSoundOn()) ? "SOUND ON" : "SOUND OFF";
        }

        public void OnMenuButton()
        {
            SoundManager._PlaySE(ACIndex.SE_BUTTON);

            CommonPopup popup = CommonPopup.Create(new Vector3(0, -275, 0), TableManager.GetText("ExitToMenu"), null, true);
            popup.AddButton(TableManager.GetText("NoButton"), null, true);
            // Yes hides both top banners, logs by mode and shows an interstitial before PlayScene
            // exits to the menu.
            popup.AddButton(TableManager.GetText("YesButton"), delegate()
            {
                HelperManager.Instance.HideBannerAdsTop();
                HelperManager.Instance.HideBannerAdsTop2();


                if (PlayScene.GetGameMode() == enGameMode.STAGE_MODE)
                {
                    HelperManager.Instance.LogEvent("Stage_Options_Exit", "Stage_count", PlayScene.GetInstance().GetStageData().stageNumber);

                    // A day-tagged event is logged only in the first three days after install:
                    // after 2 days the name is "D2_Stage_Options_Exit".
                    if (HelperManager.Instance.GetPassedDaysSinceAppInstall() < 3)
                    {
                        HelperManager.Instance.LogEvent("D" + HelperManager.Instance.GetPassedDaysSinceAppInstall() + "_Stage_Options_Exit", "Stage_count", PlayScene.GetInstance().GetStageData().stageNumber);
                    }

                    // Stage mode passes the stage number to the interstitial call; the other modes
                    // use the plain interstitial.
                    HelperManager.Instance.ShowInterAdsByStageFail(PlayScene.GetInstance().GetStageData().stageNumber);
                }
                else if (PlayScene.GetGameMode() == enGameMode.BALL100_MODE)
                {
                    HelperManager.Instance.LogEvent("100b_Options_Exit", "Stage_count", PlayScene.GetInstance().GetStageData().stageNumber);

                    HelperManager.Instance.ShowInterstitialAds();
                }
                else
                    HelperManager.Instance.ShowInterstitialAds();

                PlayScene.GetInstance().ExitToMainMenu();
            }, true);
        }

        public void OnRetryButton()
        {
            SoundManager._PlaySE(ACIndex.SE_BUTTON);

            CommonPopup popup = CommonPopup.Create(new Vector3(0, -275, 0), TableManager.GetText("RetryPlay"), null, true);
            popup.AddButton(TableManager.GetText("NoButton"), null, true);
            // Yes logs the same way as the menu exit but shows no ad, then restarts the scene.
            popup.AddButton(TableManager.GetText("YesButton"), delegate ()
            {
                if (PlayScene.GetGameMode() == enGameMode.STAGE_MODE)
                {
                    HelperManager.Instance.LogEvent("Stage_Options_Retry", "Stage_count", PlayScene.GetInstance().GetStageData().stageNumber);

                    if (HelperManager.Instance.GetPassedDaysSinceAppInstall() < 3)
                    {
                        HelperManager.Instance.LogEvent("D" + HelperManager.Instance.GetPassedDaysSinceAppInstall() + "_Stage_Options_Retry", "Stage_count", PlayScene.GetInstance().GetStageData().stageNumber);
                    }
                }
                else if (PlayScene.GetGameMode() == enGameMode.BALL100_MODE)
                {
                    HelperManager.Instance.LogEvent("100b_Options_Retry", "Stage_count", PlayScene.GetInstance().GetStageData().stageNumber);
                }

                PlayScene.GetInstance().RestartScene();
            }, true);
        }

        public void OnContinueButton()
        {
            SoundManager._PlaySE(ACIndex.SE_BUTTON);

            if (PlayScene.GetGameMode() == enGameMode.STAGE_MODE)
            {
                HelperManager.Instance.LogEvent("Stage_Options_Continue", "Stage_count", PlayScene.GetInstance().GetStageData().stageNumber);
            }
            else if (PlayScene.GetGameMode() == enGameMode.BALL100_MODE)
            {
                HelperManager.Instance.LogEvent("100b_Options_Continue", "Stage_count", PlayScene.GetInstance().GetStageData().stageNumber);
            }

            // Closing first swaps the banners back in ClosePopup, then runs the base close.
            ClosePopup();
        } 
    }
}
