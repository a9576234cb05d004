/*
 * Option popup that slides its panel in from the right, shows sound, version and build-number
 * info, and opens the EULA or privacy page by language. isUpdateDone and the controls'
 * interactable flags lock the menu while a slide runs. A close request during the opening slide is
 * therefore ignored, and controls work only once the panel has settled. Closing slides the panel
 * back out before the base popup closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace ProjectBB
{
    public class OptionMenu : BasePopup
    {
        /// <summary>
        /// Local x the panel starts from when opening and ends at when closing.
        /// </summary>
        public const float SCREEN_OUT_POS_X = 650f;

        public Image panel;
        public Toggle soundButton;
        public Text soundButtonText;
        public Text versionText;
		public Text buildNumberText;
        public Button[] buttonList;

        public Text eulaText;
        public Text plivacyPolicyText;

        Sequence panelAni;
        float basePosX;

        /// <summary>
        /// False while a slide animation runs; ClosePopup returns early until it is true again.
        /// </summary>
        bool isUpdateDone = true;

        /// <summary>
        /// Private so instances come only from Create, which instantiates the prefab from
        /// Resources.
        /// </summary>
        private OptionMenu() {}

        public static OptionMenu Create(Action closeCallback=null)
        {
            GameObject go = Instantiate(Resources.Load("Prefabs/MainScene/OptionMenu")) as GameObject;
            OptionMenu popup = go.GetComponent<OptionMenu>();


            popup.SetCloseCallback(closeCallback);

            popup.ShowPopup();

            return popup;
        }

        public override void ShowPopup()
        {
            base.ShowPopup();
            soundButton.isOn = DataManager.GetInstance().GetSoundOn();
            soundButtonText.text = soundButton.isOn ? "SOUND ON" : "SOUND OFF";
            versionText.text = Application.version;
			buildNumberText.text = string.Format("BN{0}", this.GetBuildNumberText());

            eulaText.text = TableManager.GetText("ShowEULA");
            plivacyPolicyText.text = TableManager.GetText("ShowPolicy");

            this.isUpdateDone = false;
            foreach(var btn in this.buttonList)
            {
                btn.interactable = false;
            }
            this.soundButton.interactable = false;

            // Records the prefab's resting x before moving the panel off-screen, so the slide has
            // a target.
            this.basePosX = panel.transform.localPosition.x;
            // Kills any running sequence so two tweens never move the panel at once.
            if(this.panelAni != null)
            {
                this.panelAni.Kill();
            }
            Easy.SetLocalPositionX(panel.gameObject, SCREEN_OUT_POS_X);
            this.panelAni = DOTween.Sequence();
            float time = 0.1f;

            this.panelAni.Append(this.panel.transform.DOLocalMoveX(this.basePosX, time).SetEase(Ease.Linear));
            this.panelAni.AppendCallback(() => 
            {
                // Snaps to the exact target after the tween, then unlocks the controls.
                Easy.SetLocalPositionX(this.panel.gameObject, this.basePosX);
                foreach(var btn in this.buttonList)
                {
                    btn.interactable = true;
                }
                this.soundButton.interactable = true;

                this.isUpdateDone = true;
            });
        }

        public override void ClosePopup()
        {
            if(!this.isUpdateDone) return;

            SoundManager._PlaySE(ACIndex.SE_BUTTON);
            this.isUpdateDone = false;
            foreach(var btn in this.buttonList)
            {
                btn.interactable = false;
            }
            this.soundButton.interactable = false;


            // Starts the close slide from the resting x even if the panel was elsewhere.
            Easy.SetLocalPositionX(panel.gameObject, this.basePosX);
            if(this.panelAni != null)
            {
                this.panelAni.Kill();
            }
            this.panelAni = DOTween.Sequence();
            float time = 0.2f;

            this.panelAni.Append(this.panel.transform.DOLocalMoveX(SCREEN_OUT_POS_X, time).SetEase(Ease.OutSine));
            this.panelAni.AppendCallback(() => 
            {
                this.isUpdateDone = true;
                // The base close runs only after the 0.2 s slide-out ends.
                base.ClosePopup();
            });
        }

		public string GetBuildNumberText()
		{
			SystemTable systemTable = new SystemTable();
			return systemTable.GetBuildNumberString();
		}

		/// <summary>
		/// Plays the click before the change while sound is still on, and after it once sound is
		/// on, so one click plays whether sound is turned off or on; the log records O for on and X
		/// for off.
		/// </summary>
		public void OnChangeSoundToggle(bool value)
        {
			if (DataManager.GetInstance().GetSoundOn())
			{
				SoundManager._PlaySE(ACIndex.SE_BUTTON);
			}

            DataManager.GetInstance().SetSoundOn(value, true);
			soundButtonText.text = DataManager.GetInstance().GetSoundOn() ? "SOUND ON" : "SOUND OFF";

			if (DataManager.GetInstance().GetSoundOn())
			{
				SoundManager._PlaySE(ACIndex.SE_BUTTON);
                HelperManager.Instance.LogEvent("Lobby_sound"
                                              , "Sound", "O");
			}
            else {
                HelperManager.Instance.LogEvent("Lobby_sound"
                                              , "Sound", "X");
            }
        }

        public void OnEulaButton()
        {
            SoundManager._PlaySE(ACIndex.SE_BUTTON);

            // Korean uses the Korean link; every other language uses the English one.
            string url = DataManager.GetInstance().GetLanguageType() == enLanguageType.KO 
                                        ? AgreePopup.EULA_KO_LINK : AgreePopup.EULA_EN_LINK;

            Application.OpenURL(url);
        }

        public void OnPlivacyPolicyButton()
        {
            SoundManager._PlaySE(ACIndex.SE_BUTTON);

            string url = DataManager.GetInstance().GetLanguageType() == enLanguageType.KO 
                                        ? AgreePopup.POLICY_KO_LINK : AgreePopup.POLICY_EN_LINK;

            Application.OpenURL(url);
        }
    }

}
