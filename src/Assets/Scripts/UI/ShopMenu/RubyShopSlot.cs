/*
 * One row of the ruby shop. Create spawns the prefab, and Init fills in the price, ruby icon,
 * bonus tag and amount from ShopGoodsData; OnBuy passes that same data to ShopMenu.OnBuyIAP.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace ProjectBB
{
	public class RubyShopSlot : MonoBehaviour
	{
		public Button buyButton;
		public Text costText;
		public Image iconImage;
		public GameObject bonusTag;
		public Text bonusDPText;
		public Text amountText;

		private ShopMenu shopMenu;
		private ShopGoodsData goodsData;

		private RubyShopSlot() { }

		public static RubyShopSlot Create(ShopGoodsData rubyGoodsData, ShopMenu shopMenu)
		{
			GameObject viewObject = Instantiate(Resources.Load("Prefabs/Common/RubyShopSlot")) as GameObject;
			RubyShopSlot newSlot = viewObject.GetComponent<RubyShopSlot>();
			newSlot.Init(rubyGoodsData, shopMenu);
			return newSlot;
		}

		private void Init(ShopGoodsData rubyGoodsData, ShopMenu _shopMenu)
		{
			shopMenu = _shopMenu;
			transform.SetParent(shopMenu.rubyShopPage.scrollContents.transform);
			transform.localScale = Vector3.one;

			goodsData = rubyGoodsData;

			// Falls back to the literal text "30" when no store price string has been synced.
			costText.text = rubyGoodsData.realCostString != null ? rubyGoodsData.realCostString : 30.ToString();
			Sprite iconSprite = SpriteList._GetSprite(string.Format("Ruby{0}", goodsData.GetRubyAmount()));
			iconImage.sprite = iconSprite;
			iconImage.color = Color.white;
			iconImage.SetNativeSize();
			// Copies the sprite's own pivot, converted from pixels to a 0–1 fraction of its rect;
			// a pivot at (32, 16) in a 64×64 sprite gives (0.5, 0.25).
			iconImage.GetComponent<RectTransform>().pivot = new Vector2(iconSprite.pivot.x / iconSprite.rect.width, iconSprite.pivot.y / iconSprite.rect.height);

			// A ratio of 0 hides the bonus tag, and a ratio of 20 shows "BONUS +20%".
			int bonusRatio = rubyGoodsData.GetRubyBonusRatio();
			if (bonusRatio == 0)
				bonusTag.gameObject.SetActive(false);
			else
				bonusDPText.text = string.Format("BONUS +{0}%", bonusRatio);

			amountText.text = rubyGoodsData.GetRubyAmount().ToString();
		}

		public void OnBuy()
		{
			SoundManager._PlaySE(ACIndex.SE_BUTTON);			
			shopMenu.OnBuyIAP(goodsData);			
		}
	}
}
