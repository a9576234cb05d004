/*
 * Fills the pack tab with one PackShopSlot for each row of the pack shop table, in table order;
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
	public class PackShopPage : MonoBehaviour
	{
		public ShopMenu shopMenu;
		public GameObject scrollContents;

		public void SetSlots()
		{
			List<ShopGoodsData> goodsList = TableManager.GetPackShopTable();
			foreach(ShopGoodsData itor in goodsList)
			{
				PackShopSlot.Create(itor, shopMenu);
			}
		}
	}
}
