/*
 * A play-scene button that uses an item, or offers to buy it with rubies when none are owned.
 * Create instantiates the prefab, and Init parents it, sets the icon and calls UpdateAmount.
 * UpdateAmount shows either the owned count or the ruby price and sets isRubyCost. OnTapButton
 * either runs an injected callback or checks the per-turn limit and the ruby balance, logs
 * analytics, records the turn and passes the item to PlayScene. The isRubyCost flag handed to
 * PlayScene is only as current as the last UpdateAmount call.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace ProjectBB
{
	public class UseItemButton : MonoBehaviour 
	{
		public Image itemIcon;
		public Text amountText;
		public GameObject rubyCost;
		public Text rubyAmountText;
		public Button button;
		/// <summary>
		/// For example, an amount of 3 renders as "x     3".
		/// </summary>
		public static string AMOUNTTEXT_FORMAT = "x     {0}";

		enItemType itemType;

		int usedTurn;
		bool isRubyCost;
		ShopMenu shopMenu;

		/// <summary>
		/// When set, this callback replaces all normal tap handling, including the turn check and
		/// item use.
		/// </summary>
		System.Action extraButtonCallback;

		public void SetExtraButtonCallback (System.Action callback)
		{
			extraButtonCallback = callback;
		}

		UseItemButton ()
		{
		}

		public static UseItemButton Create (enItemType itemType, GameObject parent)
		{
			var b = (Instantiate (Resources.Load ("Prefabs/PlayScene/UI/UseItemButton")) as GameObject).GetComponent<UseItemButton> ();
			b.Init (itemType, parent);
			return b;
		}

		void Init (enItemType _itemType, GameObject parent)
		{
			// With a null parent, the button keeps its current parent but is still given unit
			// scale and a zero local position.
			if (parent != null) {
				transform.SetParent (parent.transform);
			}
			transform.localScale = Vector3.one;
			transform.localPosition = Vector3.zero;
			itemType = _itemType;

			itemIcon.sprite = PlayScene.GetInstance ().GetItemIconSprite (itemType);
			itemIcon.SetNativeSize ();

			UpdateAmount ();
		}

		public bool IsOpenShopMenuPopUp ()
		{
			if (shopMenu == null) {
				return false;
			}
			return shopMenu.gameObject.activeInHierarchy;
		}

		public void OnTapButton ()
		{
			if (extraButtonCallback != null) {
				extraButtonCallback ();
				return;
			}

			// Items that cannot repeat are refused if they were already used in the turn that
			// PlayScene currently reports.
			if (!CanRepeatUse () && usedTurn == PlayScene.GetInstance ().GetTurnCount ()) {
				return;
			}

			// No owned items means the item must be paid for in rubies. If the balance cannot
			// cover the price, the ruby shop is opened instead of using the item.
			if (DataManager.GetInstance ().GetItemAmount (itemType) <= 0) {
				if (!DataManager.GetInstance ().CheckCost (TableManager.GetItemRubyCost (itemType))) {
					// While a shop was already created and the reference still compares non-null,
					// further taps do nothing.
					if (shopMenu != null) {
						return;
					}
					shopMenu = ShopMenu.Create (enShopPage.RUBY_PAGE, null);

					if (itemType == enItemType._START) {
						if (PlayScene.GetGameMode () == enGameMode.BALL100_MODE) {
							// The logged value is the item slot (0 for _START, 1 for SPAWN_BALL)
							// plus 6 in 100-ball mode or plus 4 otherwise. For example, SPAWN_BALL
							// in classic mode logs 5.
							HelperManager.Instance.LogEvent ("Open_Shop", "select", 0 + 6);
						} else {
							HelperManager.Instance.LogEvent ("Open_Shop", "select", 0 + 4);
						}
					}
					if (itemType == enItemType.SPAWN_BALL) {
						if (PlayScene.GetGameMode () == enGameMode.BALL100_MODE) {
							HelperManager.Instance.LogEvent ("Open_Shop", "select", 1 + 6);
						} else {
							HelperManager.Instance.LogEvent ("Open_Shop", "select", 1 + 4);
						}
					}
					return;
				} else {
					if (itemType == enItemType._START) {
						if (PlayScene.GetGameMode () == enGameMode.CLASSIC_MODE) {
							HelperManager.Instance.LogEvent ("Buy_item1", "Stage_count", PlayScene.GetInstance ().GetStageData ().stageNumber);
						} else if (PlayScene.GetGameMode () == enGameMode.BALL100_MODE) {
							HelperManager.Instance.LogEvent ("100b_Buy_item1");
						}
					}
					if (itemType == enItemType.SPAWN_BALL) {
						if (PlayScene.GetGameMode () == enGameMode.CLASSIC_MODE) {
							HelperManager.Instance.LogEvent ("Buy_item2", "Stage_count", PlayScene.GetInstance ().GetStageData ().stageNumber);
						} else if (PlayScene.GetGameMode () == enGameMode.BALL100_MODE) {
							HelperManager.Instance.LogEvent ("100b_Buy_item2");
						}
					}
				}
			} else {
				if (itemType == enItemType._START) {
					if (PlayScene.GetGameMode () == enGameMode.CLASSIC_MODE) {
						HelperManager.Instance.LogEvent ("Click_item1", "Stage_count", PlayScene.GetInstance ().GetStageData ().stageNumber);
					} else if (PlayScene.GetGameMode () == enGameMode.BALL100_MODE) {
						HelperManager.Instance.LogEvent ("100b_Click_item1");
					}
				}
				if (itemType == enItemType.SPAWN_BALL) {
					if (PlayScene.GetGameMode () == enGameMode.CLASSIC_MODE) {
						HelperManager.Instance.LogEvent ("Click_item2", "Stage_count", PlayScene.GetInstance ().GetStageData ().stageNumber);
					} else if (PlayScene.GetGameMode () == enGameMode.BALL100_MODE) {
						HelperManager.Instance.LogEvent ("100b_Click_item2");
					}
				}
			}

			// The turn is recorded before PlayScene handles the item, so a second tap in the same
			// turn is stopped by the check above.
			usedTurn = PlayScene.GetInstance ().GetTurnCount ();
			PlayScene.GetInstance ().OnUseItemButton (itemType, isRubyCost);
		}

		/// <summary>
		/// Only _START may be used more than once per turn. Every other item type, including any
		/// that is not listed, returns false.
		/// </summary>
		public bool CanRepeatUse ()
		{
			switch (itemType) {
				case enItemType._START:
					return true;
				case enItemType.SPAWN_BALL:
					return false;
				case enItemType.REWIND:
					return false;
			}
			return false;
		}

		public void UpdateAmount ()
		{
			// isRubyCost is true whenever the owned amount is below 1. For example, 0 items shows
			// the ruby price and hides the count.
			isRubyCost = (DataManager.GetInstance ().GetItemAmount (itemType) >= 1 ? false : true);
			rubyCost.gameObject.SetActive (isRubyCost);
			amountText.gameObject.SetActive (!isRubyCost);

			if (!isRubyCost) {
				amountText.text = string.Format (AMOUNTTEXT_FORMAT, DataManager.GetInstance ().GetItemAmount (itemType));
			} else {
				rubyAmountText.text = TableManager.GetItemRubyCost (itemType).amount.ToString ();
			}
		}
	}
}
