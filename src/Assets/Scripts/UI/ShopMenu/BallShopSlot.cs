/*
 * Each slot takes its icon from the ball prefab's sprite and its size from the ball table. Refresh
 * shows the cost tag while the ball is not bought and the mark while it is the current ball.
 * Create needs a ShopMenu whose ballShopPage is set, because Init parents the slot under that
 * page's scroll contents. A tap checks ownership first, then DataManager's cost check; if both
 * fail, the shop switches to the ruby page.
 */
using UnityEngine;
using UnityEngine.UI;
using ProjectBB;

namespace Project_BB
{
	// A ball of the shop: a ball not owned is bought with rubies, an owned one is chosen
	public class BallShopSlot : MonoBehaviour
	{
		public Button buyButton;
		public Image iconImage;
		public Text sizeText;
		public GameObject costTag;
		public Text costText;
		public GameObject selectedMark;

		private ShopMenu shopMenu;
		private ShopGoodsData goodsData;
		private int ballIndex;

		private BallShopSlot() { }

		public int GetBallIndex() { return ballIndex; }

		public static BallShopSlot Create(ShopGoodsData ballGoodsData, ShopMenu shopMenu)
		{
			GameObject viewObject = Instantiate(Resources.Load("Prefabs/Common/BallShopSlot")) as GameObject;
			BallShopSlot newSlot = viewObject.GetComponent<BallShopSlot>();
			newSlot.Init(ballGoodsData, shopMenu);
			return newSlot;
		}

		private void Init(ShopGoodsData ballGoodsData, ShopMenu _shopMenu)
		{
			shopMenu = _shopMenu;
			transform.SetParent(shopMenu.ballShopPage.scrollContents.transform);
			transform.localScale = Vector3.one;

			goodsData = ballGoodsData;
			ballIndex = goodsData.GetBallGoodsIndex();
			// The object name carries the ball index, for example Ball3, which also gives the
			// prefab path below.
			name = string.Format("Ball{0}", ballIndex);

			// The ball's own image as the icon
			GameObject ballObject = Resources.Load(string.Format("Prefabs/PlayScene/Ball/Ball{0}", ballIndex)) as GameObject;
			iconImage.sprite = ballObject.GetComponent<SpriteRenderer>().sprite;
			iconImage.SetNativeSize();

			sizeText.text = string.Format("SIZE {0}", TableManager.GetBallTableData(ballIndex).size);
			costText.text = goodsData.cost.amount.ToString();

			Refresh();
		}

		public void Refresh()
		{
			costTag.SetActive(!DataManager.GetInstance().CheckBallBought(ballIndex));
			selectedMark.SetActive(DataManager.GetInstance().GetCurBallIndex() == ballIndex);
		}

		public void OnBuy()
		{
			SoundManager._PlaySE(ACIndex.SE_BUTTON);

			if (DataManager.GetInstance().CheckBallBought(ballIndex))
			{
				DataManager.GetInstance().SetCurBallIndex(ballIndex);
			}
			else if (DataManager.GetInstance().CheckCost(goodsData.cost))
			{
				DataManager.GetInstance().BuyShopGoods(goodsData);
				shopMenu.RefreshRuby();
			}
			else
			{
				// Short of rubies: the ruby page
				shopMenu.ForceSetPage(enShopPage.RUBY_PAGE);
				// Nothing changed here, so the slots are not refreshed.
				return;
			}

			// Every slot refreshes, because choosing a ball must also clear the mark on the
			// previously chosen slot.
			shopMenu.ballShopPage.RefreshSlots();
		}
	}
}
