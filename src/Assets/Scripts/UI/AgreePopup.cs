/*
 * Shows the agreement popup. Create instantiates the prefab, sets the close callback and shows it,
 * and ShowPopup fills the labels from the text table. The link buttons open a Korean or English
 * page by the saved language, and the agree button records consent, saves, logs and closes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using System;

namespace ProjectBB
{
	public class AgreePopup : BasePopup {
		public static string POLICY_EN_LINK = "http://legal.example/policy-en";
		public static string POLICY_KO_LINK = "http://legal.example/policy-ko";
		public static string EULA_EN_LINK = "http://legal.example/eula-en";
		public static string EULA_KO_LINK = "http://legal.example/eula-ko";
		
		public Text messageText;
		public Text eulaText;
		public Text plivacyPolicyText;
		public Text agreeText;
		
		private AgreePopup() {
		}
		
		public static AgreePopup Create(Action closeCallback = null) {
			// The prefab must sit at this Resources path and carry an AgreePopup component.
			AgreePopup popup = (Instantiate(Resources.Load("Prefabs/TitleScene/AgreePopup")) as GameObject).GetComponent<AgreePopup>();
			// The callback is set before ShowPopup so it is in place for any later close.
			popup.SetCloseCallback(closeCallback);
			popup.ShowPopup();
			
			return popup;
		}
	
		public override void ShowPopup() {
			base.ShowPopup();
			
			messageText.text = TableManager.GetText("AgreePopupMessage");
			eulaText.text = TableManager.GetText("ShowEULA");
			plivacyPolicyText.text = TableManager.GetText("ShowPolicy");
			agreeText.text = TableManager.GetText("Agree");
			
			HelperManager.Instance.LogEvent("Click_AgreePolicy");
		}
		
		public void OnEulaButton() {
			SoundManager._PlaySE(ACIndex.SE_BUTTON);
			// Any language other than KO, including ja, gets the English page.
			Application.OpenURL(DataManager.GetInstance().GetLanguageType() == enLanguageType.KO ? EULA_KO_LINK : EULA_EN_LINK);
		}
		
		public void OnPlivacyPolicyButton() {
			SoundManager._PlaySE(ACIndex.SE_BUTTON);
			Application.OpenURL(DataManager.GetInstance().GetLanguageType() == enLanguageType.KO ? POLICY_KO_LINK : POLICY_EN_LINK);
		}
		
		public void OnAgreeButton() {
			// Consent is set before saving, so the saved data already holds it when the popup
			// closes.
			DataManager.GetInstance().SetPolicyAgree();
			DataManager.GetInstance().SaveSaveData();
			
			// == Analytics ==
			HelperManager.Instance.LogEvent("Click_AgreePolicy_click");
			HelperManager.Instance.LogEvent("FirstStagePlay");
			
			HelperManager.Instance.AppsFlyerLogEvent("first_termspopup", "");
			HelperManager.Instance.AppsFlyerLogEvent("first_game", "");
			
			ClosePopup();
		}
	}
}
