/*
 * One row of the pack shop. Create spawns the prefab, and Init fills in the pack icon, ruby
 * amount, price and up to two bundled items; tapping buy hands the same goods data to
 * ShopMenu.OnBuyIAP.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectBB
{
	public class PackShopSlot : MonoBehaviour
	{
		public Button buyButton;
		public Text costText;
		public Image iconImage;
		public Text rubyAmountText;
		public Image[] itemIconImage;
		public Text[] itemAmount;

		private ShopMenu shopMenu;
		private ShopGoodsData goodsData;

		private PackShopSlot() { }

		private static string ITEM_AMOUNT_STRING_FORMAT = "x{0}";

		public static PackShopSlot Create(ShopGoodsData rubyGoodsData, ShopMenu shopMenu)
		{
			GameObject viewObject = Instantiate(Resources.Load("Prefabs/Common/PackShopSlot")) as GameObject;
			PackShopSlot newSlot = viewObject.GetComponent<PackShopSlot>();
			newSlot.Init(rubyGoodsData, shopMenu);
			return newSlot;
		}

		private void Init(ShopGoodsData rubyGoodsData, ShopMenu _shopMenu)
		{
			shopMenu = _shopMenu;
			// Needs shopMenu.packShopPage to be set, because the slot attaches itself to that
			// page's scroll content; scale is reset to one after reparenting.
			transform.SetParent(shopMenu.packShopPage.scrollContents.transform);
			transform.localScale = Vector3.one;

			goodsData = rubyGoodsData;

			iconImage.sprite = SpriteList._GetSprite(string.Format("Package{0}", goodsData.GetRubyAmount()));
			iconImage.SetNativeSize();
			rubyAmountText.text = goodsData.GetRubyAmount().ToString();

			costText.text = rubyGoodsData.realCostString != null ? rubyGoodsData.realCostString : 30.ToString();

			List<enItemType> itemList = goodsData.GetItemList();
			// Shows at most two bundled items and stops early when the list is shorter, so one
			// item leaves the second icon and amount as the prefab has them.
			for(int i = 0; i < 2; ++i)
			{
				if (i >= itemList.Count)
					break;

				// The enum value is zero-padded to two digits, so value 3 looks up
				// "ShopItemIcon03".
				itemIconImage[i].sprite = SpriteList._GetSprite(string.Format("ShopItemIcon{0:00}", (int)itemList[i]));
				itemAmount[i].text = goodsData.GetItemAmount(itemList[i]).ToString();
			}
		}

		public void OnBuy()
		{
			SoundManager._PlaySE(ACIndex.SE_BUTTON);
			shopMenu.OnBuyIAP(goodsData);			
		}
	} //class PackShopSlot
}
