/*
 * Create instantiates the prefab, optionally under a parent, at scale one, and shows or hides the
 * shop button. The count lives in amount and reaches the text only through SetAmount. The shop
 * button opens ShopMenu's ruby page unless a ShopMenu already exists, then reloads the count from
 * DataManager in the callback given to Create.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace ProjectBB
{
	// The player's rubies; its + button opens the ruby shop
	public class RubyDP : MonoBehaviour
	{
		public Text amountText;
		public Button shopButton;

		private int amount = 0;
		private Tweener punchAni;

		private RubyDP() { }

		public static RubyDP Create(Vector3 localPos, GameObject parent = null, bool useShopButton = true)
		{
			GameObject viewObject = Instantiate(Resources.Load("Prefabs/Common/RubyDP")) as GameObject;
			RubyDP newDP = viewObject.GetComponent<RubyDP>();
			if (parent != null)
			{
				newDP.transform.SetParent(parent.transform);
			}
			newDP.transform.localPosition = localPos;
			newDP.transform.localScale = Vector3.one;
			newDP.shopButton.gameObject.SetActive(useShopButton);
			return newDP;
		}

		public void SetAmount(int newAmount)
		{
			amount = newAmount;
			amountText.text = amount.ToString();
		}

		public void AddAmount(int addAmount)
		{
			SetAmount(amount + addAmount);

			if (punchAni != null)
			{
				punchAni.Kill();
			}
			// Resetting the scale first stops a punch that was cut short from leaving the text at
			// an in-between size as the next punch's base.
			amountText.transform.localScale = Vector3.one;
			punchAni = amountText.transform.DOPunchScale(Vector3.one * 0.3f, 0.3f, 10);
		}

		public void OnShopButton()
		{
			if (FindObjectOfType(typeof(ShopMenu)) != null)
			{
				return;
			}

			SoundManager._PlaySE(ACIndex.SE_BUTTON);
			ShopMenu.Create(enShopPage.RUBY_PAGE, () =>
			{
				SetAmount(DataManager.GetInstance().GetRuby());
			});
		}
	}
}
