/*
 * Plain data records for game tables: ball sizes, login bonuses, reward groups, costs, shop goods
 * and stage layouts. Most hide their constructor behind a static Create factory. ShopGoodsData
 * gathers Goods and answers queries by scanning for the first entry of a matching type.
 * StageObjectData and StageTableDataJSON are serializable, and GetIndexFromUseObjectTable builds a
 * deduplicated table of (type, value) pairs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ProjectBB
{
	public class BallTableData
	{
		public int index;
		public int size;

		BallTableData ()
		{
		}

		public static BallTableData Create (int _index, int _size)
		{
			BallTableData data = new BallTableData ();
			data.index = _index;
			data.size = _size;
			return data;
		}
	}

	public class LoginBonusTableData
	{
		public int day;
		public Reward reward;

		LoginBonusTableData ()
		{
		}

		public static LoginBonusTableData Create (int _dayIndex, enRewardType _reward_type, int _reward_index, int _reward_amount)
		{
			LoginBonusTableData data = new LoginBonusTableData ();
			data.day = _dayIndex;
			data.reward = new Reward (_reward_type, _reward_index, _reward_amount, null);
			return data;
		}
	}

	public class RewardTableData
	{
		public const int COUNT_IN_GROUP = 2;
		public const int REWARD_STAR_GAP = 50;
		public int groupIndex;
		/// <summary>
		/// The array always has exactly COUNT_IN_GROUP (2) slots, filled by Create.
		/// </summary>
		public Reward[] rewardList = new Reward[COUNT_IN_GROUP];

		RewardTableData ()
		{
		}

		public static RewardTableData Create (int _groupIndex, Reward _reward1, Reward _reward2)
		{
			RewardTableData data = new RewardTableData ();
			data.groupIndex = _groupIndex;
			// Stores what DoClone returns rather than the passed objects. A null argument throws
			// here.
			data.rewardList [0] = _reward1.DoClone ();
			data.rewardList [1] = _reward2.DoClone ();
			return data;
		}
	}

	public class Cost
	{
		public enCostType type;
		public int amount;

		Cost ()
		{
		}

		public Cost (enCostType _type, int _amount)
		{
			type = _type;
			amount = _amount;
		}
	}

	public class Goods
	{
		public enGoodsType type;
		public int index;
		public int amount;
		public int bonusRatio;

		Goods ()
		{
		}

		public Goods (enGoodsType _type, int _index, int _amount, int _bonus = 0)
		{
			type = _type;
			index = _index;
			amount = _amount;
			bonusRatio = _bonus;
		}
	}

	public class ShopGoodsData 
	{
		public List<Goods> goodsList = new List<Goods> ();
		public Cost cost;
		public string iapProductID;
		public string realCostString;

		public ShopGoodsData (string _productID)
		{
			iapProductID = _productID;
		}

		public void AddGoods (Goods newGoods)
		{
			goodsList.Add (newGoods);
		}

		public void SetCost (Cost newCost)
		{
			cost = newCost;
		}

		/// <summary>
		/// Returns the index of the first BALL entry, or 0 when there is none.
		/// </summary>
		public int GetBallGoodsIndex ()
		{
			foreach (var c in goodsList) {
				if (c.type == enGoodsType.BALL) {
					return c.index;
				}
			}
			return 0;
		}

		/// <summary>
		/// Only the first RUBY entry counts; the amounts of later RUBY entries are not added.
		/// </summary>
		public int GetRubyAmount ()
		{
			foreach (var c in goodsList) {
				if (c.type == enGoodsType.RUBY) {
					return c.amount;
				}
			}
			return 0;
		}

		public int GetRubyBonusRatio ()
		{
			foreach (var c in goodsList) {
				if (c.type == enGoodsType.RUBY) {
					return c.bonusRatio;
				}
			}
			return 0;
		}

		/// <summary>
		/// Each ITEM entry's index is cast to enItemType, with one result per entry, so duplicates
		/// are kept.
		/// </summary>
		public List<enItemType> GetItemList ()
		{
			var resultList = new List<enItemType> ();
			foreach (var c in goodsList) {
				if (c.type == enGoodsType.ITEM) {
					resultList.Add ((enItemType)c.index);
				}
			}
			return resultList;
		}

		/// <summary>
		/// Matches on both ITEM type and index and returns the first match's amount, or 0.
		/// </summary>
		public int GetItemAmount (enItemType itemType)
		{
			foreach (var c in goodsList) {
				if (c.type == enGoodsType.ITEM && c.index == (int)itemType) {
					return c.amount;
				}
			}
			return 0;
		}
	}

	[System.Serializable]
	public class StageObjectData
	{
		public enObjectType type;
		public int value;

		public static StageObjectData Create (enObjectType _type, int _value)
		{
			return new StageObjectData (_type, _value);
		}

		public StageObjectData (enObjectType _type, int _value)
		{
			type = _type;
			value = _value;
		}

		/// <summary>
		/// Type values from 1 to 99 inclusive count as blocks; for example, 0 and 100 do not.
		/// </summary>
		public bool IsBlock ()
		{
			return ((int)type >= 1 && (int)type <= 99);
		}
	}

	[System.Serializable]
	public class StageTableDataJSON
	{
		public int start;
		/// <summary>
		/// A freshly constructed or deserialized table starts with 1 ball unless the data says
		/// otherwise.
		/// </summary>
		public int ball = 1;
		public List<StageObjectData> useObjectTable = new List<StageObjectData> ();
		public List<string> objectList = new List<string> ();

		/// <summary>
		/// Entries match by type and value, not by reference. A match returns its position;
		/// otherwise the pair is appended. For example, a new pair added to a 2-entry table returns
		/// 2, and the same pair asked again returns 2.
		/// </summary>
		public int GetIndexFromUseObjectTable (StageObjectData checkData)
		{
			int index = 0;
			foreach (var c in useObjectTable) {
				if (c.type == checkData.type && c.value == checkData.value) {
					return index;
				}
				++index;
			}

			useObjectTable.Add (checkData);
			return useObjectTable.Count - 1;
		}
	}
}
