/*
 * Shop popup with ruby, ball and pack tabs. Create spawns it, and Init syncs store prices, fills
 * every tab with slots, selects the starting tab and creates the ruby counter. A slot calls
 * OnBuyIAP, which starts a store purchase; its callback either grants the goods through
 * OnSuccessBuyIAP or shows a failure popup through OnFailedBuyIAP. A grant refreshes the ruby
 * display and sends analytics for that product. Two top banners are hidden on open, and one is
 * shown again on close only in PlayScene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Project_BB;

namespace ProjectBB
{
	public class ShopMenu : BasePopup
	{
		/// <summary>
		/// Indexed by the integer value of enShopPage, so the toggle order must match that enum's
		/// order.
		/// </summary>
		public Toggle[] tapButtonList;
		public Image rubyDPPos;
		public RubyShopPage rubyShopPage;
		public BallShopPage ballShopPage;
		public PackShopPage packShopPage;		

		private RubyDP rubyDP;
		private TapBlocker tapBlocker;

		/// <summary>
		/// Stays false until Init finishes, so tab handlers that fire while Init selects the first
		/// tab skip the button sound.
		/// </summary>
		private bool isShowed = false;

		private ShopMenu() { }

		public static ShopMenu Create(enShopPage shopPage = enShopPage.RUBY_PAGE, Action _closeCallback = null)
		{
			GameObject popupObject = Instantiate(Resources.Load("Prefabs/Common/ShopMenu")) as GameObject;
			ShopMenu newPopup = popupObject.GetComponent<ShopMenu>();
			newPopup.Init(shopPage, _closeCallback);
			newPopup.ShowPopup();
			HelperManager.Instance.HideBannerAdsTop();
			HelperManager.Instance.HideBannerAdsTop2();

			return newPopup;
		}

		private void Init(enShopPage shopPage, Action _closeCallback)
		{
			// Runs before the pages build their slots, because slots read realCostString when they
			// are created.
			TableManager.GetInstance().SyncIAPCost();

			rubyShopPage.SetSlots();
			ballShopPage.SetSlots();
			packShopPage.SetSlots();

			SetCloseCallback(_closeCallback);
			tapButtonList[(int)shopPage].isOn = true;
			// Only the ball page is scrolled to its selected slot.
			if(shopPage == enShopPage.BALL_PAGE)
			{
				ballShopPage.ScrollToSelectedSlot();
			}
			rubyDPPos.enabled = false;
			// Created before RefreshRuby, which writes the current ruby count into it.
			rubyDP = RubyDP.Create(Vector3.zero, rubyDPPos.gameObject, false);
			RefreshRuby();
			isShowed = true;
		}

		public void ForceSetPage(enShopPage targetPage)
		{
			tapButtonList[(int)targetPage].isOn = true;
		}

		public void RefreshRuby()
		{
			rubyDP.SetAmount(DataManager.GetInstance().GetRuby());
			// Also updates the main scene's own ruby counter when that scene is the active scene
			// manager.
			if (GameDefine.GetCurrentSceneManager() is MainScene)
				MainScene.GetInstance().RefreshRuby();
		}

		public void OnRubyTap(bool isOn)
		{
			// Toggles report both on and off; only the newly selected tab acts, showing its page
			// and hiding the other two.
			if (isOn == false)
				return;

			if(isShowed)
				SoundManager._PlaySE(ACIndex.SE_BUTTON);

			rubyShopPage.gameObject.SetActive(true);
			ballShopPage.gameObject.SetActive(false);
			packShopPage.gameObject.SetActive(false);
		}

		public void OnBallTap(bool isOn)
		{
			if (isOn == false)
				return;

			if(isShowed)
				SoundManager._PlaySE(ACIndex.SE_BUTTON);

			rubyShopPage.gameObject.SetActive(false);
			ballShopPage.gameObject.SetActive(true);
			packShopPage.gameObject.SetActive(false);
		}

		public void OnPackTap(bool isOn)
		{
			if (isOn == false)
				return;

			if(isShowed)
				SoundManager._PlaySE(ACIndex.SE_BUTTON);

			rubyShopPage.gameObject.SetActive(false);
			ballShopPage.gameObject.SetActive(false);
			packShopPage.gameObject.SetActive(true);
		}

		public void OnBuyIAP(ShopGoodsData buyGoods)
		{
			if (tapBlocker != null)
				Destroy(tapBlocker.gameObject);

			// The result arrives in this callback. Only Success grants anything, after the
			// purchase is finished with the store for that product ID; Cancel, Failed,
			// SignatureInvalid and NotInitialized all show the same failure popup with an empty
			// message.
			TORREREN_AppHelper.Instance.IAP_BuyProductID(buyGoods.iapProductID, delegate(TORREREN_AppHelper.PurchaseResult _iapResult, Product _data)
			{
				if(_iapResult == TORREREN_AppHelper.PurchaseResult.Success)
				{
                    string productID = _data.definition.id;
                    string receipt = _data.receipt;
                    TORREREN_AppHelper.Instance.IAP_FinishPurchase(productID);
                    // The grant goes by product ID, so OnSuccessBuyIAP looks the goods up again in
                    // the tables.
                    OnSuccessBuyIAP(buyGoods.iapProductID);
					return;
				}

				if(_iapResult == TORREREN_AppHelper.PurchaseResult.Cancel)
				{
					OnFailedBuyIAP(buyGoods.iapProductID, "");
					return;
				}

				if(_iapResult == TORREREN_AppHelper.PurchaseResult.Failed)
				{
					OnFailedBuyIAP(buyGoods.iapProductID, "");
					return;
				}

				if(_iapResult == TORREREN_AppHelper.PurchaseResult.SignatureInvalid)
				{
					OnFailedBuyIAP(buyGoods.iapProductID, "");
					return;
				}

				if(_iapResult == TORREREN_AppHelper.PurchaseResult.NotInitialized)
				{
					OnFailedBuyIAP(buyGoods.iapProductID, "");
					return;
				}
	        });
		}

		public void OnSuccessBuyIAP(string productID)
		{
			// An ID missing from the shop tables counts as a failure, and nothing is granted.
			ShopGoodsData buyShopGoods = TableManager.GetShopGoodsDataWithIAPID(productID);
			if(buyShopGoods == null)
			{
				OnFailedBuyIAP(productID, "Unkown Product ID");
				return;
			}

			// Ruby is refreshed after the grant, so both the popup counter and the main scene show
			// the new total.
			DataManager.GetInstance().BuyShopGoods(buyShopGoods);
			RefreshRuby();
			LogEvent(productID);
		}

		public void LogEvent(string productID)
		{
			// Maps each known product ID to its analytics events and a fixed USD price. Pack
			// products send no "Buy_cash" event, and an unknown ID logs nothing.
			if (string.Compare(productID, GameDefine.IAP_PID_RUBYSHOP_RUBY300) == 0)
			{
				HelperManager.Instance.LogEvent("Buy_cash", "select", 1);
				HelperManager.Instance.AppsFlyerLogEvent("buy_ruby_#1", "");
				LogAppsFlyerInApp(productID, 2.99f);
			}
			else if (string.Compare(productID, GameDefine.IAP_PID_RUBYSHOP_RUBY550) == 0)
			{
				HelperManager.Instance.LogEvent("Buy_cash", "select", 2);
				HelperManager.Instance.AppsFlyerLogEvent("buy_ruby_#2", "");
				LogAppsFlyerInApp(productID, 4.99f);
			}
			else if (string.Compare(productID, GameDefine.IAP_PID_RUBYSHOP_RUBY1200) == 0)
			{
				HelperManager.Instance.LogEvent("Buy_cash", "select", 3);
				HelperManager.Instance.AppsFlyerLogEvent("buy_ruby_#3", "");
				LogAppsFlyerInApp(productID, 9.99f);
			}
			else if (string.Compare(productID, GameDefine.IAP_PID_RUBYSHOP_RUBY3900) == 0)
			{
				HelperManager.Instance.LogEvent("Buy_cash", "select", 4);
				HelperManager.Instance.AppsFlyerLogEvent("buy_ruby_#4", "");
				LogAppsFlyerInApp(productID, 29.99f);
			}
			else if (string.Compare(productID, GameDefine.IAP_PID_RUBYSHOP_RUBY7000) == 0)
			{
				HelperManager.Instance.LogEvent("Buy_cash", "select", 5);
				HelperManager.Instance.AppsFlyerLogEvent("buy_ruby_#5", "");
				LogAppsFlyerInApp(productID, 49.99f);
			}
			else if (string.Compare(productID, GameDefine.IAP_PID_RUBYSHOP_RUBY17000) == 0)
			{
				HelperManager.Instance.LogEvent("Buy_cash", "select", 6);
				HelperManager.Instance.AppsFlyerLogEvent("buy_ruby_#6", "");
				LogAppsFlyerInApp(productID, 99.99f);
			}
			else if (string.Compare(productID, GameDefine.IAP_PID_PACKSHOP_RUBY5000) == 0)
			{
				HelperManager.Instance.AppsFlyerLogEvent("buy_package_#1", "");
				LogAppsFlyerInApp(productID, 49.99f);
			}
			else if (string.Compare(productID, GameDefine.IAP_PID_PACKSHOP_RUBY12000) == 0)
			{
				HelperManager.Instance.AppsFlyerLogEvent("buy_package_#2", "");
				LogAppsFlyerInApp(productID, 99.99f);
			}
		}

		public void LogAppsFlyerInApp(string productID, float price)
		{
			Dictionary<string, string> eventValue = new Dictionary<string, string>();
			eventValue.Add("af_currency", "USD");
			// Uses the current culture's number format, for example "2.99" for 2.99f where the
			// decimal separator is a dot.
			eventValue.Add("af_revenue", string.Format("{0}", price));
			eventValue.Add("af_quantity", string.Format("{0}", "1"));
			AppsFlyer.trackRichEvent("af_purchase", eventValue);
		}

		public void OnFailedBuyIAP(string productID, string errorMessage)
		{
			// The "IAPBuyFailed" text serves as a format string, so its {0} receives errorMessage,
			// for example "Unkown Product ID" for an unmatched ID.
			CommonPopup.Create(Vector3.zero, string.Format(TableManager.GetText("IAPBuyFailed"), errorMessage), null, false).
				AddButton(TableManager.GetText("OkButton"), null);
		}

		public override void ClosePopup()
		{
			SoundManager._PlaySE(ACIndex.SE_BUTTON);
			base.ClosePopup();
			// Only the top banner is shown again, and only when the active scene is PlayScene.
			if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "PlayScene")
				HelperManager.Instance.ShowBannerAdsTop();
		}
	} //class ShopMenu
}
