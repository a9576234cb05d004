/*
 * Checks the shop's buying rules against the game's loaded tables. Ball goods must cost exactly
 * 1000 rubies and be bought only when the balance covers that. Ruby and pack goods must add their
 * rubies and items without their cost taking rubies. Unpaid or unknown in-app purchases must grant
 * nothing and raise failure popups, while a purchase marked to succeed must update the ruby labels
 * and log its finish.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace ProjectBB.Tests
{
	// The shop's rules: ruby goods, ball goods and billing, with the game's own tables.
	public class ShopTests : GameTest
	{
		/// <summary>
		/// Ruby shop rows come first, then pack shop rows; the failure test's popup count relies on
		/// this list's Count.
		/// </summary>
		static List<ShopGoodsData> CashGoods()
		{
			return TableManager.GetRubyShopTable().Concat(TableManager.GetPackShopTable()).ToList();
		}

		/// <summary>
		/// An empty argument leaves only the message's fixed text, so popups are matched by prefix.
		/// </summary>
		static string FailedText()
		{
			return string.Format(TableManager.GetText("IAPBuyFailed"), "").Trim();
		}

		[Fact]
		public void BallGoodsAreBoughtWithThousandRubiesOnlyWhenAffordable()
		{
			DataManager data = DataManager.GetInstance();
			List<ShopGoodsData> balls = TableManager.GetBallShopTable();
			Assert.All(balls, g => Assert.Equal(enCostType.RUBY, g.cost.type));
			Assert.All(balls, g => Assert.Equal(1000, g.cost.amount));
			Assert.All(balls, g => Assert.NotNull(TableManager.GetBallTableData(g.GetBallGoodsIndex())));
			ShopGoodsData ball = balls.Last();

			// 999 rubies against a cost of 1000 must fail, keeping 999 and granting no ball; one
			// more ruby makes exactly 1000, which the buy spends to 0.
			data.AddRuby(enRubyGetRoute.SEE_AD, 999);
			Assert.False(data.CheckCost(ball.cost));
			data.BuyShopGoods(ball);
			Assert.Equal(999, data.GetRuby());
			Assert.False(data.CheckBallBought(ball.GetBallGoodsIndex()));

			data.AddRuby(enRubyGetRoute.SEE_AD, 1);
			Assert.True(data.CheckCost(ball.cost));
			data.BuyShopGoods(ball);
			Assert.Equal(0, data.GetRuby());
			// Reloading the save confirms the ball and the zero balance were persisted.
			Assert.Contains(ball.GetBallGoodsIndex(), SaveData.DoLoad().ballList);
			Assert.Equal(0, SaveData.DoLoad().ruby);
		}

		[Fact]
		public void CashGoodsGrantTheirRubiesAndItemsWithoutTakingRubies()
		{
			DataManager data = DataManager.GetInstance();
			foreach (ShopGoodsData goods in CashGoods())
			{
				int ruby = data.GetRuby();
				int bombs = data.GetItemAmount(enItemType.BOMB);
				Assert.True(data.CheckCost(goods.cost));
				data.PayCost(enRubyUseRoute.__UNKNOWN, goods.cost);
				Assert.Equal(ruby, data.GetRuby());
				data.BuyShopGoods(goods);
				Assert.Equal(ruby + goods.GetRubyAmount(), data.GetRuby());
				Assert.Equal(bombs + goods.GetItemAmount(enItemType.BOMB), data.GetItemAmount(enItemType.BOMB));
			}
			// Spawn balls are checked once, against the total granted by all cash goods.
			Assert.Equal(CashGoods().Sum(g => g.GetItemAmount(enItemType.SPAWN_BALL)), data.GetItemAmount(enItemType.SPAWN_BALL));
			Assert.Equal(data.GetRuby(), SaveData.DoLoad().ruby);
		}

		// The billing stand-in answers unpaid; an unknown product is refused even when paid.
		[Fact]
		public void UnpaidOrUnknownPurchasesGiveNothingAndSayItFailed()
		{
			SaveGame(0, 3);
			StartGame();
			ShopMenu menu = ShopMenu.Create();
			foreach (ShopGoodsData goods in CashGoods())
				menu.OnBuyIAP(goods);
			menu.OnSuccessBuyIAP("bricksmaster.unknown");
			DataManager data = DataManager.GetInstance();
			Assert.Equal(0, data.GetRuby());
			Assert.DoesNotContain(data.GetItemList(), i => i.Value > 0);
			// One failure popup is expected per cash good, plus one for the unknown product id.
			Assert.Equal(CashGoods().Count + 1, Object.FindObjectsOfType<CommonPopup>().Count(p => p.messageText.text.StartsWith(FailedText())));
		}

		[Fact]
		public void PaidRubyGoodsAddTheirRubiesToMapAndShop()
		{
			SaveGame(100, 3);
			StartGame();
			Run("tap Shop");
			TORREREN_AppHelper.Instance.SetNextPurchaseSuccess(GameDefine.IAP_PID_RUBYSHOP_RUBY1200);
			Run("tap 1200", "wait 1");
			// 100 saved rubies plus the 1200 bought give 1300.
			Assert.Equal(1300, DataManager.GetInstance().GetRuby());
			string screen = Show();
			// Exactly two ruby labels, on the map and in the shop, must show the new total.
			Assert.Equal(2, screen.Split('\n').Count(l => l == "text RubyAmount: 1300"));
			Assert.DoesNotContain(FailedText(), screen);
			Assert.Contains("IAP_FinishPurchase " + GameDefine.IAP_PID_RUBYSHOP_RUBY1200, log.ToString());
		}
	}
}
