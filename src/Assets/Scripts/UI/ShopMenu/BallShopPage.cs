/*
 * SetSlots makes one slot per ball shop entry and fills slotList in table order. RefreshSlots and
 * ScrollToSelectedSlot work only on the slots in that list. The same list index gives each slot's
 * grid cell and its scroll row.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ProjectBB;

namespace Project_BB
{
	public class BallShopPage : MonoBehaviour
	{
		public static Vector2 SLOT_GAP = new Vector2(220f, 260f);
		public const int SLOT_ROW_SIZE = 3; // slots in a row

		public ShopMenu shopMenu;
		public GameObject scrollContents;

		private List<BallShopSlot> slotList = new List<BallShopSlot>();

		public void SetSlots()
		{
			List<ShopGoodsData> goodsList = TableManager.GetBallShopTable();

			// Contents as high as the rows of slots; slots placed from its top edge
			RectTransform contentsRect = scrollContents.GetComponent<RectTransform>();
			// The row count rounds up, so 7 entries give 3 rows.
			int rowCount = (goodsList.Count + SLOT_ROW_SIZE - 1) / SLOT_ROW_SIZE;
			contentsRect.sizeDelta = new Vector2(contentsRect.sizeDelta.x, rowCount * SLOT_GAP.y);
			float topY = (1f - contentsRect.pivot.y) * contentsRect.sizeDelta.y;

			foreach(ShopGoodsData itor in goodsList)
			{
				BallShopSlot newSlot = BallShopSlot.Create(itor, shopMenu);
				int index = slotList.Count;
				// Index 4 lands in column 1 (x 0) of row 1, with its centre 1.5 rows (390) below
				// the top edge.
				newSlot.transform.localPosition = new Vector3((index % SLOT_ROW_SIZE - (SLOT_ROW_SIZE - 1) * 0.5f) * SLOT_GAP.x, topY - (index / SLOT_ROW_SIZE + 0.5f) * SLOT_GAP.y, 0f);
				slotList.Add(newSlot);
			}
		}

		public void RefreshSlots()
		{
			foreach (BallShopSlot slot in slotList)
			{
				slot.Refresh();
			}
		}

		// Scrolls the chosen ball's row into view
		public void ScrollToSelectedSlot()
		{
			ScrollRect scrollRect = scrollContents.GetComponentInParent<ScrollRect>();
			int lastRow = (slotList.Count - 1) / SLOT_ROW_SIZE;
			if (scrollRect == null || lastRow <= 0)
			{
				return;
			}

			for (int i = 0; i < slotList.Count; i++)
			{
				if (slotList[i].GetBallIndex() == DataManager.GetInstance().GetCurBallIndex())
				{
					// Row 0 maps to 1 (top) and the last row to 0 (bottom), so with rows 0 to 2 a
					// ball in row 1 gives 0.5. lastRow of 0 returns early above, which avoids a
					// division by zero.
					scrollRect.verticalNormalizedPosition = 1f - (float)(i / SLOT_ROW_SIZE) / lastRow;
				}
			}
		}
	}
}
