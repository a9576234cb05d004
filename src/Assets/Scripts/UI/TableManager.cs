/*
 * Central store of game tables, reached through a lazily created singleton that survives scene
 * loads. Shop, ball, reward and login-bonus tables are built in code, and the text table comes
 * from the textlist JSON resource; LoadAllTable builds all of them once per instance. Stage data
 * is produced on every request instead, either parsed from a per-stage JSON resource or generated
 * at random for classic mode. Static accessors forward to the instance, and SyncIAPCost copies
 * store price strings onto the shop entries that have IAP product IDs.
 */
using System.Collections.Generic;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;

namespace ProjectBB
{
	public class TableManager : MonoBehaviour {
		// static;
		private static TableManager __instance = null;
		/// <summary>
		/// Stage numbers are padded to four digits and 100-ball stage numbers to two, so 7 becomes
		/// Stage0007 or 100BallStage07.
		/// </summary>
		public static string STAGEFILENAME_FORMAT = "Stage{0:0000}";
		public static string HUNDREDBALLSTAGEFILENAME_FORMAT = "100BallStage{0:00}";
		
		/// <summary>
		/// Indexed by item type minus one, so item type values must start at 1.
		/// </summary>
		public static Cost[] ITEM_RUBYCOST = new Cost[] {
			new Cost(enCostType.RUBY, 100),
			new Cost(enCostType.RUBY, 100),
			new Cost(enCostType.RUBY, 200),
		};
		
		public static TableManager GetInstance() {
			if (__instance == null) {
				// An instance found in the scene is reused without Initiate, so its tables load
				// only once LoadAllTable is called, which TitleScene does.
				__instance = FindObjectOfType(typeof(TableManager)) as TableManager;
				
				if (__instance == null)
				{
					// A created instance is kept across scene changes and builds every table
					// immediately.
					GameObject container = new GameObject("TableManager");
					DontDestroyOnLoad(container);
					__instance = container.AddComponent<TableManager>();
					__instance.Initiate();
				}
			}
			return __instance;
		}

		public static List<ShopGoodsData> GetRubyShopTable() {
			return GetInstance().rubyShopTable;
		}
		
		public static List<ShopGoodsData> GetBallShopTable() {
			return GetInstance().ballShopTable;
		}
		
		public static List<ShopGoodsData> GetPackShopTable() {
			return GetInstance().packShopTable;
		}
		
		public static BallTableData GetBallTableData(int ballIndex) {
			return GetInstance()._GetBallTableData(ballIndex);
		}
		
		public static ShopGoodsData GetShopGoodsDataWithIAPID(string iapID) {
			return GetInstance()._GetShopGoodsDataWithIAPID(iapID);
		}

		public static Reward GetReward(int rewardCount) {
			return GetInstance()._GetReward(rewardCount);
		}
		
		public static RewardTableData GetRewardGroupData(int groupIndex) {
			return GetInstance()._GetRewardGroupData(groupIndex);
		}

		public static string GetText(string keyword) {
			return GetInstance()._GetText(keyword);
		}
		
		public static Cost GetItemRubyCost(enItemType type) {
			return ITEM_RUBYCOST[(int)type - 1];
		}
		
		public static List<LoginBonusTableData> GetLoginBonusTable() {
			return GetInstance().loginBonusTable;
		}
		
		// instance
		private List<ShopGoodsData> rubyShopTable = new List<ShopGoodsData>();
		private List<ShopGoodsData> ballShopTable = new List<ShopGoodsData>();
		private List<ShopGoodsData> packShopTable = new List<ShopGoodsData>();
		private List<BallTableData> ballTable = new List<BallTableData>();
		private List<RewardTableData> rewardTable = new List<RewardTableData>();
		private List<LoginBonusTableData> loginBonusTable = new List<LoginBonusTableData>();
		
		private Dictionary<string, TextTableData> textTable = new Dictionary<string, TextTableData>();
		
		private bool isLoadedAllTable = false;
        private int stageAmount = 0;

		private void Initiate() {
			LoadAllTable();
		}
		
		public void LoadAllTable() {
			// Repeated calls stop here, so the tables are built only once per instance.
			if (isLoadedAllTable) return;
			
			LoadShopTables();
			LoadBallTable();
			LoadRewardTable();
			LoadLoginBonusTable();
			LoadTextTable();
			
			isLoadedAllTable = true;
		}
		
        public static int GetStageAmount()
        {
            return GetInstance()._GetStageAmount();
        }

        private int _GetStageAmount()
        {
            // The value 0 also means "not counted yet", so a count of 0 is never cached and the
            // probe reruns on the next call.
            if (stageAmount != 0)
            {
                return stageAmount;
            }

            // Probes Stage0001, Stage0002 and onward, stopping at the first missing file, so a gap
            // in numbering hides every later stage; no more than 1000 are counted.
            for (int i = 1; i <= 1000; ++i)
            {
                string filename = string.Format(TableManager.STAGEFILENAME_FORMAT, i);
                if (Resources.Load<TextAsset>("Table/" + filename) == null)
                {
                    break;
                }

                stageAmount = i;
            }

            return stageAmount;
        }

		public static StageTableData GetStageTableData(enGameMode gameMode, int targetStage, ClassicModeStepInfo stepInfo) {
			return GetInstance().LoadStageTableDataFromFile(gameMode, targetStage, stepInfo);
		}
		
		private StageTableData LoadStageTableDataFromFile(enGameMode gameMode, int targetStage, ClassicModeStepInfo stepInfo) {
			StageTableData data = null;
			
			switch (gameMode) {
				case enGameMode.STAGE_MODE :
				case enGameMode.BALL100_MODE :
				case enGameMode.DAILYMISSION_MODE :
					// STAGE_MODE and DAILYMISSION_MODE share the regular stage files; only
					// BALL100_MODE reads the 100-ball set.
					string filename = string.Format((gameMode == enGameMode.BALL100_MODE ? HUNDREDBALLSTAGEFILENAME_FORMAT : STAGEFILENAME_FORMAT), targetStage);
					TextAsset file = Resources.Load<TextAsset>("Table/" + filename);
					// A missing stage file yields null instead of stage data.
					if (file == null) { return null; }
					
					StageTableDataJSON jsonData = JsonUtility.FromJson<StageTableDataJSON>(file.text);
					data = StageTableData.CreateFromJSONData(targetStage, jsonData);
					
					break;
				case enGameMode.CLASSIC_MODE :
					data = MakeClassicModeData(stepInfo);
					break;
			}
			
			// Game modes without a case also return null.
			return data;
		}
		
		public StageTableData MakeClassicModeData(ClassicModeStepInfo stepInfo) {
			StageTableData data = StageTableData.CreateForClassicMode(stepInfo);
			List<int> cols = new List<int>();
			
			// Every column starts as a free candidate and every cell as empty (0).
			for (int i = 0; i < data.stageSize.x; ++i) {
				cols.Add(i);
			}
			
			data.objectList = new List<int>();
			for (int i = 0; i < data.stageSize.x; ++i) {
				data.objectList.Add(0);
			}
			
			// One random column receives the step's item index; removing it from the candidates
			// keeps blocks off that cell.
			int col = cols[UnityEngine.Random.Range(0, cols.Count)];
			cols.Remove(col);
			data.objectList[col] = stepInfo.itemIndex;
			
			// Each block takes a distinct remaining column, so blockAmount must stay below the
			// stage width; integer Random.Range excludes its maximum, giving block indices 1 to
			// blockIndexMax.
			int blockAmount = stepInfo.GetBlockAmount(1);
			for (int i = 0; i < blockAmount; ++i) {
				int targetCol = cols[UnityEngine.Random.Range(0, cols.Count)];
				cols.Remove(targetCol);
				data.objectList[targetCol] = UnityEngine.Random.Range(0, stepInfo.blockIndexMax) + 1;
			}

			return data;
		}
	
		private void LoadShopTables() {
			LoadRubyShopTable();
			LoadBallShopTable();
			LoadPackShopTable();
		}
		
		private void LoadRubyShopTable() {
			rubyShopTable.Clear();
			
			// The product ID on each entry is what SyncIAPCost and _GetShopGoodsDataWithIAPID
			// match store products against.
			ShopGoodsData data1 = new ShopGoodsData(GameDefine.IAP_PID_RUBYSHOP_RUBY300);
			data1.AddGoods(new Goods(enGoodsType.RUBY, 0, 300, 0));
			data1.SetCost(new Cost(enCostType.CASH, 360));
			rubyShopTable.Add(data1);
			
			ShopGoodsData data2 = new ShopGoodsData(GameDefine.IAP_PID_RUBYSHOP_RUBY550);
			data2.AddGoods(new Goods(enGoodsType.RUBY, 0, 550, 10));
			data2.SetCost(new Cost(enCostType.CASH, 600));
			rubyShopTable.Add(data2);
			
			ShopGoodsData data3 = new ShopGoodsData(GameDefine.IAP_PID_RUBYSHOP_RUBY1200);
			data3.AddGoods(new Goods(enGoodsType.RUBY, 0, 1200, 20));
			data3.SetCost(new Cost(enCostType.CASH, 1200));
			rubyShopTable.Add(data3);
			
			ShopGoodsData data4 = new ShopGoodsData(GameDefine.IAP_PID_RUBYSHOP_RUBY3900);
			data4.AddGoods(new Goods(enGoodsType.RUBY, 0, 3900, 30));
			data4.SetCost(new Cost(enCostType.CASH, 3600));
			rubyShopTable.Add(data4);
			
			ShopGoodsData data5 = new ShopGoodsData(GameDefine.IAP_PID_RUBYSHOP_RUBY7000);
			data5.AddGoods(new Goods(enGoodsType.RUBY, 0, 7000, 40));
			data5.SetCost(new Cost(enCostType.CASH, 6000));
			rubyShopTable.Add(data5);
			
			ShopGoodsData data6 = new ShopGoodsData(GameDefine.IAP_PID_RUBYSHOP_RUBY17000);
			data6.AddGoods(new Goods(enGoodsType.RUBY, 0, 17000, 70));
			data6.SetCost(new Cost(enCostType.CASH, 11800));
			rubyShopTable.Add(data6);
		}
		
		private void LoadBallShopTable() {
			ballShopTable.Clear();
			
			// Ball entries have no product ID and each costs 1000 rubies; these index ranges must
			// stay in step with LoadBallTable.
			for (int i = 1401; i <= 1407; ++i) {
				ShopGoodsData data = new ShopGoodsData(null);
				data.AddGoods(new Goods(enGoodsType.BALL, i, 1, 0));
				data.SetCost(new Cost(enCostType.RUBY, 1000));
				ballShopTable.Add(data);
			}
			for (int i = 1801; i <= 1808; ++i) {
				ShopGoodsData data = new ShopGoodsData(null);
				data.AddGoods(new Goods(enGoodsType.BALL, i, 1, 0));
				data.SetCost(new Cost(enCostType.RUBY, 1000));
				ballShopTable.Add(data);
			}
			for (int i = 2201; i <= 2207; ++i) {
				ShopGoodsData data = new ShopGoodsData(null);
				data.AddGoods(new Goods(enGoodsType.BALL, i, 1, 0));
				data.SetCost(new Cost(enCostType.RUBY, 1000));
				ballShopTable.Add(data);
			}
			for (int i = 2601; i <= 2607; ++i) {
				ShopGoodsData data = new ShopGoodsData(null);
				data.AddGoods(new Goods(enGoodsType.BALL, i, 1, 0));
				data.SetCost(new Cost(enCostType.RUBY, 1000));
				ballShopTable.Add(data);
			}
			for (int i = 3001; i <= 3007; ++i) {
				ShopGoodsData data = new ShopGoodsData(null);
				data.AddGoods(new Goods(enGoodsType.BALL, i, 1, 0));
				data.SetCost(new Cost(enCostType.RUBY, 1000));
				ballShopTable.Add(data);
			}
		}
		
		private void LoadPackShopTable() {
			packShopTable.Clear();
			
			// Each pack bundles rubies with item types 1 and 2.
			ShopGoodsData data1 = new ShopGoodsData(GameDefine.IAP_PID_PACKSHOP_RUBY5000);
			data1.AddGoods(new Goods(enGoodsType.RUBY, 0, 5000, 0));
			data1.AddGoods(new Goods(enGoodsType.ITEM, 1, 15, 0));
			data1.AddGoods(new Goods(enGoodsType.ITEM, 2, 15, 0));
			data1.SetCost(new Cost(enCostType.CASH, 6000));
			packShopTable.Add(data1);
			
			ShopGoodsData data2 = new ShopGoodsData(GameDefine.IAP_PID_PACKSHOP_RUBY12000);
			data2.AddGoods(new Goods(enGoodsType.RUBY, 0, 12000, 0));
			data2.AddGoods(new Goods(enGoodsType.ITEM, 1, 33, 0));
			data2.AddGoods(new Goods(enGoodsType.ITEM, 2, 33, 0));
			data2.SetCost(new Cost(enCostType.CASH, 11800));
			packShopTable.Add(data2);
		}

		public void SyncIAPCost() { 
			// Stores each product's localized price string on the matching shop entry; products
			// without a match are only logged.
			Product[] products = TORREREN_AppHelper.Instance.GetAllProduct();
			if (products != null) {
				for (int i = 0; i < products.Length; ++i) {
					Debug.Log(string.Format("[== IAPManager ==] >>> Goods Info ID: {0}, Price: {1}", products[i].definition.id, products[i].metadata.localizedPriceString));					
					ShopGoodsData data = GetShopGoodsDataWithIAPID(products[i].definition.id);
					if (data != null) {
						data.realCostString = products[i].metadata.localizedPriceString;
					}
				}
			}
		}
		
		/// <summary>
		/// Searches only the ruby shop, then the pack shop, because ball entries carry no product
		/// ID; returns null when nothing matches.
		/// </summary>
		private ShopGoodsData _GetShopGoodsDataWithIAPID(string iapID) {
			foreach (ShopGoodsData data in GetRubyShopTable()) {
				if (data.iapProductID.Equals(iapID)) { 
					return data; 
				}
			}
			
			foreach (ShopGoodsData data in GetPackShopTable()) {
				if (data.iapProductID.Equals(iapID)) { 
					return data; 
				}
			}
			
			return null;
		}

		private void LoadBallTable() {
			ballTable.Clear();
			
			// These ranges must match the ball shop's; each range passes its own second argument
			// to BallTableData.Create.
			for (int i = 1401; i <= 1407; ++i) {
				ballTable.Add(BallTableData.Create(i, 14));
			}
			for (int i = 1801; i <= 1808; ++i) {
				ballTable.Add(BallTableData.Create(i, 18));
			}
			for (int i = 2201; i <= 2207; ++i) {
				ballTable.Add(BallTableData.Create(i, 22));
			}
			for (int i = 2601; i <= 2607; ++i) {
				ballTable.Add(BallTableData.Create(i, 26));
			}
			for (int i = 3001; i <= 3007; ++i) {
				ballTable.Add(BallTableData.Create(i, 30));
			}
			
		}
		
		public BallTableData _GetBallTableData(int ballIndex) {
			// Linear search by ball index; returns null for an unknown ball.
			foreach (BallTableData data in ballTable) {
				if (data.index == ballIndex) {
					return data;
				}
			}
			return null;
		}

		private void LoadRewardTable() {
			rewardTable.Clear();
			
			Reward rubyReward5 = new Reward(enRewardType.RUBY, 0, 5, "RewardRuby5");
			Reward rubyReward10 = new Reward(enRewardType.RUBY, 0, 10, "RewardRuby10");
			Reward itemReward1 = new Reward(enRewardType.ITEM, 1, 1, "RewardItem1");
			Reward itemReward2 = new Reward(enRewardType.ITEM, 2, 1, "RewardItem2");
			
			// Group indices equal list positions 0 to 3, which the wrap-around in _GetReward
			// relies on.
			rewardTable.Add(RewardTableData.Create(0, rubyReward5, rubyReward10));
			rewardTable.Add(RewardTableData.Create(1, rubyReward5, itemReward1));
			rewardTable.Add(RewardTableData.Create(2, rubyReward5, rubyReward10));
			rewardTable.Add(RewardTableData.Create(3, rubyReward5, itemReward2));
		}
		
		public RewardTableData _GetRewardGroupData(int groupIndex) {
			foreach (RewardTableData data in rewardTable) {
				if (data.groupIndex == groupIndex) {
					return data;
				}
			}
			
			return null;
		}

		public RewardInfo CalculateRewardInfo(int rewardCount) {
			// rewardCount is one-based. After the shift, division picks the group and the
			// remainder picks the slot; with a group size of 2, a count of 5 becomes 4, which is
			// group 2, slot 0.
			--rewardCount;
			int group = rewardCount / RewardTableData.COUNT_IN_GROUP;
			int index = rewardCount % RewardTableData.COUNT_IN_GROUP;
			
			return new RewardInfo(group, index);
		}

		public Reward _GetReward(int rewardCount) {
			RewardInfo rewardInfo = CalculateRewardInfo(rewardCount);
			return _GetReward(rewardInfo.group, rewardInfo.index);
		}
		
		public Reward _GetReward(int groupIndex, int rewardIndex) {
			// Groups repeat over the defined groups, so with four groups, group 5 maps to 1;
			// rewardIndex must stay below that group's reward count.
			int realGroupIndex = groupIndex % rewardTable.Count;
			
			return _GetRewardGroupData(realGroupIndex).rewardList[rewardIndex];
		}
		
		public void LoadLoginBonusTable() {
			loginBonusTable.Clear();
			// Covers days 1 to 7; GetLoginBonusTableWithDayIndex returns null for any other day.
			loginBonusTable.Add(LoginBonusTableData.Create(1, enRewardType.RUBY, 0, 5));
			loginBonusTable.Add(LoginBonusTableData.Create(2, enRewardType.ITEM, 1, 1));
			loginBonusTable.Add(LoginBonusTableData.Create(3, enRewardType.RUBY, 0, 5));
			loginBonusTable.Add(LoginBonusTableData.Create(4, enRewardType.RUBY, 0, 5));
			loginBonusTable.Add(LoginBonusTableData.Create(5, enRewardType.ITEM, 2, 1));
			loginBonusTable.Add(LoginBonusTableData.Create(6, enRewardType.RUBY, 0, 5));
			loginBonusTable.Add(LoginBonusTableData.Create(7, enRewardType.RUBY, 0, 10));
		}
		
		public LoginBonusTableData GetLoginBonusTableWithDayIndex(int dayIndex) {
			LoginBonusTableData bonusData = null;
						
			foreach (LoginBonusTableData data in this.loginBonusTable) {
				if (data.day == dayIndex) {
					bonusData = data;
					break;
				}
			}
			
			return bonusData;
		}

		private void LoadTextTable() {
			if (textTable != null) {
				textTable.Clear();
			}
			
			// A fresh dictionary replaces the old one, so a reload drops every earlier entry.
			textTable = new Dictionary<string, TextTableData>();
			
			// Each atom supplies a keyword plus ko, en and ja strings; a duplicate keyword makes
			// Dictionary.Add throw.
			TextAsset file = Resources.Load<TextAsset>("Table/textlist");
			TextTableJSON jsonData = JsonUtility.FromJson<TextTableJSON>(file.text);
			
			foreach (TextTableJSONAtom atom in jsonData.textdata) {
				TextTableData data = new TextTableData(atom.keyword, atom.ko, atom.en, atom.ja);
				textTable.Add(data.GetKeyword(), data);
			}
		}

		public string _GetText(string keyword) {
			// The current language type, cast to int, selects the returned text; an unknown
			// keyword throws KeyNotFoundException.
			return textTable[keyword].GetText((int)DataManager.GetInstance().GetLanguageType());
		}
	}
}
