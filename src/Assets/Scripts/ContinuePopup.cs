/*
 * Shows the game-over continue offer with a countdown gauge and handles the player's choice.
 * Create loads the prefab, stores the decline callback and calls ShowPopup, which shows the ruby
 * balance and continue cost and starts a 10 second timer. Update counts the timer down while
 * isStopped is false; at zero it runs OnJustClose, which invokes the callback and closes.
 * OnContinueButton freezes the timer, then either opens the ruby shop when the cost check fails or
 * closes and calls PlayScene.OnContinue.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace ProjectBB {
public class ContinuePopup : BasePopup {
	//===============================================================================
	//	Public - Const
	//===============================================================================
	public const float CONTINUE_TIME_LIMIT = 10f;

	//===============================================================================
	//	Public - Refs In Prefab
	//===============================================================================
	public Image rubyDPPos;
	public Button continueButton;
	public Text continueCost;
	public Text continueDesc;
	public GaugeBar timeGauge;

	//===============================================================================
	//	Private - Var
	//===============================================================================
	private RubyDP rubyDP;
	private float timeLimit;
	private bool isStopped;
	/// <summary>
	/// Invoked from OnJustClose, which the timeout also uses; the continue path does not call it.
	/// </summary>
	private Action notContinueCallback;
	private ShopMenu shopMenu;

	//===============================================================================
	//	Create, Init
	//===============================================================================
	private ContinuePopup() { }
	public static ContinuePopup Create(Action notContinueCallback = null) {
		ContinuePopup popup = (Instantiate(Resources.Load("Prefabs/PlayScene/UI/ContinuePopup")) as GameObject).GetComponent<ContinuePopup>();
		popup.notContinueCallback = notContinueCallback;

		popup.ShowPopup();
		return popup;
	}
	public override void ShowPopup() {
		base.ShowPopup();
		// The prefab image only marks where the ruby display goes: it is hidden and the RubyDP is
		// created under its object.
		rubyDPPos.enabled = false;

		rubyDP = RubyDP.Create(Vector3.zero, rubyDPPos.gameObject, true);
		rubyDP.SetAmount(DataManager.GetInstance().GetRuby());

		continueCost.text = PlayScene.GetInstance().GetContinueCost().ToString();
		timeGauge.InitGauge(CONTINUE_TIME_LIMIT, CONTINUE_TIME_LIMIT);
		timeLimit = CONTINUE_TIME_LIMIT;
		continueDesc.text = TableManager.GetText("ContinueText");

		SoundManager._PlaySE(ACIndex.SE_GAMEOVER);
	}

	public void OnJustClose() {
		if (notContinueCallback != null) {
			notContinueCallback();
		}
		ClosePopup();
	}

	//===============================================================================
	//	Private - UI Callback
	//===============================================================================
	public void OnContinueButton() {
		SoundManager._PlaySE(ACIndex.SE_BUTTON);

		// Freezing first keeps Update from timing out while the cost check runs or the shop is
		// open.
		isStopped = true;
		Cost cost = new Cost(enCostType.RUBY, PlayScene.GetInstance().GetContinueCost());
		if (DataManager.GetInstance().CheckCost(cost) == false) {
			// 그렇지 않다면 루비 상점 페이지로 이동
			if (shopMenu != null)		// 중복해서 열지 않도록
				return;
			// Closing the shop resumes the countdown with the full 10 seconds, not the time that
			// was left.
			shopMenu = ShopMenu.Create(enShopPage.RUBY_PAGE, () => {
				isStopped = false;
				timeLimit = CONTINUE_TIME_LIMIT;
			});

			HelperManager.Instance.LogEvent("Open_Shop", "select", (int)enShopPage.RUBY_PAGE);
			return;
		}

		ClosePopup();
		PlayScene.GetInstance().OnContinue();
	}

	//===============================================================================
	//	Private - Update
	//===============================================================================
	public void Update() {
		if (isStopped)
			return;

		timeLimit -= Time.deltaTime;
		timeGauge.SetValue(timeLimit);
		if (timeLimit <= 0f) {
			// Set before OnJustClose so frames that run before the popup is gone do not fire the
			// callback again.
			isStopped = true;
			OnJustClose();
		}
	}
}
}
