/*
 * Fills the ruby tab with one RubyShopSlot for each row of the ruby shop table, in table order;
 * each slot attaches itself under scrollContents.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace ProjectBB
{
	public class RubyShopPage : MonoBehaviour
	{
		public ShopMenu shopMenu;
		public GameObject scrollContents;

		public void SetSlots()
		{
			List<ShopGoodsData> goodsList = TableManager.GetRubyShopTable();
			foreach(ShopGoodsData itor in goodsList)
			{
				RubyShopSlot.Create(itor, shopMenu);
			}
		}
	}
}
