using System.Collections.Generic;
using UnityEngine;

//< 데이터 관리자 >
//Purpose: 게임의 주요 데이터, 플레이어 정보 관리
//Functions: DataManager 클래스 참조

namespace ProjectBB
{
    ///<summary>
    ///! 게임에 사용되는 데이터 관리
    ///</summary>
    public class DataManager : MonoBehaviour
    {
        private bool isInitiated = false;                       ///<summary> 초기화 여부 </summary>
        private bool isSavedFileLoaded = false;                 ///<summary> 세이브파일 체크 여부 </summary>
        private bool isRandomSeedSet = false;                  ///<summary> 랜덤 시드값 설정 여부 </summary>

        //세이브 데이터 관련
        private int ruby = 0;                                  ///<summary> 보유 루비 </summary>
        private enGameMode playMode = enGameMode.STAGE_MODE;       ///<summary> 현재 선택한 게임모드 </summary>
        private int playStage = -1;                                  ///<summary> 현재 선택한 스테이지 번호 </summary>
        private List<int> stageStar = new List<int>();          ///<summary> 클래식 모드 스테이지별 획득 별개수 </summary>
        private ClassicModeRecord classicModeBest = null;       ///<summary> 클래식 모드 최고 기록 </summary>
        private Dictionary<int, Ball100ModeRecord> ball100ModeBest = new Dictionary<int, Ball100ModeRecord>();    ///<summary> 블럭 100개 모드 최고 기록 </summary>
        private Dictionary<int, int> itemList = new Dictionary<int, int>();              ///<summary> 보유하고 있는 아이템 (아이템 인덱스, 수량) </summary>
        private List<int> ballList = new List<int>(); ///<summary> 보유하고 있는 볼 인덱스 리스트 </summary>
        private int curBallIndex = 0;                          ///<summary> 현재 선택된 볼 인덱스 </summary>
        private bool soundOn = true;                           ///<summary> 소리 사용 여부 </summary>
        private enLanguageType laguageType = enLanguageType.EN; ///<summary> 게임 언어 </summary>
        private bool policyAgree = false;
        private System.DateTime adWatchedTime = System.DateTime.MinValue;   ///<summary> 마지막으로 광고 시청한 시간 (UTC) </summary>
        private int sentFlowFunnelStep = 0;                         ///<summary> AP 전송을 할때 얼만큼 고정 이벤트를 전송했는지 체크 </summary>
        private System.DateTime loginBonusGainedTime = System.DateTime.MinValue;    ///<summary> 마지막으로 로그인 보상 획득한 시간 </summary>
        private int gainedLoginBonusIndex = 0;                 ///<summary> 획득한 로그인보상 인덱스 </summary>
        private DailyMissionData dailyMissionData = null;      ///<summary> 데일리미션 데이터 </summary>

        private bool isUsedCheat = false;                   ///<summary> 치트 사용 여부 확인 </summary>

        //싱글톤
        private static DataManager __instance = null;           ///<summary> 유일한 인스턴스 </summary>

        /*********************************
         * Get methods
         *********************************/
        ///////////////////////////////////////////

        public bool IsSavedFileLoaded() { return isSavedFileLoaded; }
        public int GetRuby() { return ruby; }

        public enGameMode GetPlayMode() { return playMode; }
        public int GetPlayStage() { return playStage; }

        public List<int> GetStageStarList() { return stageStar; }
        public ClassicModeRecord GetClassicModeBest() { return classicModeBest; }
        public Dictionary<int, Ball100ModeRecord> GetBall100ModeBest() { return ball100ModeBest; }

        public Dictionary<int, int> GetItemList() { return itemList; }
        public List<int> GetBallList() { return ballList; }
        public int GetCurBallIndex() { return curBallIndex; }
        /// <summary>
        /// This saves immediately, unlike most plain setters here, which leave saving to the
        /// caller.
        /// </summary>
        public void SetCurBallIndex(int ballIndex)
        {
            curBallIndex = ballIndex;
            SaveSaveData();
        }

        public bool GetSoundOn() { return soundOn; }

        public enLanguageType GetLanguageType() { return laguageType; }

        public bool GetPolicyAgree() { return policyAgree; }
        public void SetPolicyAgree() { policyAgree = true; }

        public System.DateTime GetAdWatchedTime() { return adWatchedTime; }
        public void SetAdWatchedTime(System.DateTime newTime) { adWatchedTime = newTime; }

        public void SetSentFlowFunnelStep(int step) { sentFlowFunnelStep = step; }
        public int GetSentFlowFunnelStep() { return sentFlowFunnelStep; }

        public System.DateTime GetLoginBonusGainedTime() { return loginBonusGainedTime; }
        public void SetLoginBonusGainedTime(System.DateTime newTime) { loginBonusGainedTime = newTime; }
        public int GetGainedLoginBonusIndex() { return gainedLoginBonusIndex; }
        public void SetGainedLoginBonusIndex(int newValue) { gainedLoginBonusIndex = newValue; }
        public DailyMissionData GetDailyMissionData() { return dailyMissionData; }

        public void SetUsedCheat() { isUsedCheat = true; }
        public bool IsUsedCheat() { return isUsedCheat; }

        /*********************************
         * Singleton Scripts
         *********************************/
        public static DataManager GetInstance()
        {
            // A DataManager already in the scene is reused as found and is not initiated here.
            // Only one created here is initiated and kept across scene loads.
            if (__instance == null)
            {
                __instance = FindObjectOfType(typeof(DataManager)) as DataManager;

                if(__instance == null)
                {
                    GameObject go = new GameObject("DataManager");
                    DontDestroyOnLoad(go);

                    __instance = go.AddComponent<DataManager>();
                    __instance.Initiate();
                }
            }

            return __instance;
        }

        /*********************************
         * DataManager scripts
         *********************************/
        ///////////////
        ///<summary> 초기화 </summary>
        public void Initiate()
        {
            if (isInitiated)                                                //이미 초기화 되어있는 경우
                return;

            SetRandomSeed();

            ruby = 0;

            playStage = 1;
            stageStar.Clear();
            stageStar.Add(0);
            ball100ModeBest.Clear();

            itemList.Clear();

            ballList.Clear();
            // The first owned ball and the selected ball start as the same index, so the selection
            // is always an owned ball on a fresh start.
            ballList.Add(1802);       //first ball is E.Null
            curBallIndex = 1802;

            // On a fresh instance soundOn is already true, so this returns early without setting
            // volumes or saving.
            SetSoundOn(true, true);

            isInitiated = true;
        }

        ///<summary> 게임 시작시 랜덤 시드값 설정 </summary>
        public void SetRandomSeed()
        {
            if (isRandomSeedSet)
                return;

            // The first seed is the current millisecond, 0 to 999. The second seed is drawn from
            // that state. The flag limits this to once per instance.
            Random.InitState(System.DateTime.Now.Millisecond);
            Random.InitState(Random.Range(int.MinValue, int.MaxValue));

            isRandomSeedSet = true;
        }

        ///<summary> 현재 플레이 모드, 스테이지 설정 </summary>
        public void SetPlayStage(enGameMode mode, int stageNumber)
        {
            playMode = mode;
            playStage = stageNumber;
        }

        ///<summary> 세이브 데이터 저장, SaveData에서 처리 </summary>
        public void SaveSaveData()
        {
            // After any cheat, every save is skipped for the rest of the session. The flag is not
            // part of SaveData, so a restart starts without it.
            if (IsUsedCheat())
                return;

            SaveData data = new SaveData(this);

            data.DoSave();

            Debug.Log("★★★ Save Saved Data!!");
        }
        ///<summary> 세이브 데이터 불러오기, SaveData에서 처리 </summary>
        public bool LoadSaveData()
        {
            // A null result means there is no save file. Deserialization errors are not caught
            // here.
            SaveData loadedData = SaveData.DoLoad();

            if (loadedData == null)
                return false;

            // The flag is cleared so Initiate resets every field to defaults. Sections the save
            // lacks (null) then keep those defaults.
            isInitiated = false;
            Initiate();

            ruby = loadedData.ruby;

            if (loadedData.stageStar != null)
            {
                stageStar.Clear();
                foreach (int star in loadedData.stageStar)
                    stageStar.Add(star);
            }
            classicModeBest = (loadedData.classicModeBest == null) ? null : loadedData.classicModeBest.DoClone();

            if (loadedData.ball100ModeBest != null)
            {
                ball100ModeBest.Clear();
                foreach (KeyValuePair<int, Ball100ModeRecord> kvp in loadedData.ball100ModeBest)
                    if (kvp.Value != null)
                        ball100ModeBest.Add(kvp.Key, kvp.Value.DoClone());
            }

            if (loadedData.itemList != null)
            {
                itemList.Clear();
                foreach (KeyValuePair<int, int> data in loadedData.itemList)
                    itemList.Add(data.Key, data.Value);
            }

            if (loadedData.ballList != null)
            {
                ballList.Clear();
                foreach (int index in loadedData.ballList)
                    ballList.Add(index);
            }
            curBallIndex = loadedData.curBallIndex;

            // needSave is false so loading does not write the file back while it is still half
            // applied.
            SetSoundOn(loadedData.soundOn, false);

            laguageType = loadedData.languageType;

            policyAgree = loadedData.policyAgree;

            SetAdWatchedTime(loadedData.adWatchedTime);

            sentFlowFunnelStep = loadedData.sentFlowFunnelStep;

            SetLoginBonusGainedTime(loadedData.loginBonusGainedTime);
            SetGainedLoginBonusIndex(loadedData.gainedLoginBonusIndex);

            // classicModeBest is overwritten even when the save holds null. With no mission in the
            // save, the mission already in memory is kept.
            if (loadedData.dailyMissionData != null)
                dailyMissionData = loadedData.dailyMissionData.DoClone();

            isSavedFileLoaded = true;
            Debug.Log("★★★ Load Saved Data!!");
            return true;
        }

        ///<summary> 다이아(루비) 추가. 남용을 자제해 주세요!!! </summary>
        public void AddRuby(enRubyGetRoute route, int addAmount, bool needSave = true)
        {
            // The amount is added as given, so a negative value lowers ruby.
            ruby += addAmount;

            if (needSave) SaveSaveData();
        }
        ///<summary> 비용을 충분히 지불할 수 있는지 확인 </summary>
        public bool CheckCost(Cost cost)
        {
            switch (cost.type)
            {
                // CASH always passes here, because no cash balance is kept. Unlisted cost types
                // fail.
                case enCostType.RUBY: return ruby >= cost.amount;
                case enCostType.CASH: return true;
            }

            return false;
        }
        public void PayCost(enRubyUseRoute route, Cost cost, bool needSave = true)
        {
            switch(cost.type)
            {
                case enCostType.RUBY:
                    // There is no balance check here. Callers check CheckCost first, as
                    // BuyShopGoods does.
                    ruby -= cost.amount;
                    break;
                case enCostType.CASH:
                    break;
            }

            if (needSave) SaveSaveData();
        }

        public void BuyShopGoods(ShopGoodsData goodsData)
        {
            if (!CheckCost(goodsData.cost))
                return;

            enRubyUseRoute route = (goodsData.cost.type == enCostType.RUBY) ? enRubyUseRoute.BUY_SHOP_ITEM : enRubyUseRoute.__UNKNOWN;
            if (goodsData.GetBallGoodsIndex() == 0)
                route = enRubyUseRoute.__UNKNOWN;   //E.Null 공을 사고 남는 공은 계산하지 않기 위해. 원래 enItemType이 가야하지만.
            // Payment and goods are applied with saving off, so the single save below writes the
            // cost and the goods together.
            PayCost(route, goodsData.cost, false);
            foreach (Goods goods in goodsData.goodsList)
            {
                switch (goods.type)
                {
                    case enGoodsType.BALL: AddBall(goods.index); break;
                    case enGoodsType.RUBY:
                        AddRuby(enRubyGetRoute.BUY_IAP, goods.amount, false);
                        break;
                    // GainItem and AddBall do not save; the save after the loop covers them.
                    case enGoodsType.ITEM: GainItem(goods.index, goods.amount); break;
                }
            }
            SaveSaveData();
        }

        ///<summary> 게임 소리 켜기시, 꺼기시 사용하는 함수 </summary>
        public void SetSoundOn(bool newValue, bool needSave = true)
        {
            // An unchanged value returns before the volume calls and the save.
            if (soundOn == newValue)
                return;

            soundOn = newValue;

            float volumeValue = (soundOn) ? 1.0f : 0f;
            SoundManager.GetInstance().SetBGMVolume(volumeValue);
            SoundManager.GetInstance().SetSEVolume(volumeValue);

            if (needSave) SaveSaveData();
        }

        ///<summary> 광고 시청 후 보상지급 </summary>
        public void GetAdReward(enRewardType type, int amount)
        {
            if(type == enRewardType.RUBY)
                AddRuby(enRubyGetRoute.SEE_AD, amount, false);
            SaveSaveData();
        }
        public void GetReward(enRewardFrom from, Reward reward, bool needSave = true)
        {
            _GetRealReward(from, reward, needSave);
        }
        ///<summary> 보상 획득. id 기준 </summary>
        public void GetReward(enRewardFrom from, int rewardCount, bool needSave = true)
        {
            // rewardCount is a reward id, such as those from CalculateRewardList.
            Reward reward = TableManager.GetReward(rewardCount);
            TableManager.GetInstance().CalculateRewardInfo(rewardCount);
            _GetRealReward(from, reward, needSave);
        }
        private void _GetRealReward(enRewardFrom from, Reward reward, bool needSave = true)
        {
            switch (reward.type)
            {
                case enRewardType.RUBY:
                    enRubyGetRoute route = enRubyGetRoute.GET_REWARD;
                    switch (from)
                    {
                        // Sources not listed keep the GET_REWARD route.
                        case enRewardFrom.PLAYSTAR_REWARD: route = enRubyGetRoute.GET_REWARD; break;
                        case enRewardFrom.LOGINBONUS_REWARD: route = enRubyGetRoute.GET_LOGINBONUS; break;
                        case enRewardFrom.DAILYMISSION_REWARD: route = enRubyGetRoute.GET_DAILYMISSIONREWARD; break;
                    }
                    AddRuby(route, reward.amount, false);
                    break;
                case enRewardType.ITEM:
                    // reward.index is read as an item type for item rewards.
                    AddItem((enItemType)reward.index, reward.amount, false);
                    break;
            }

            if (needSave) SaveSaveData();
        }

        ///<summary> 아이템 번호에 해당하는 인벤토리내 수량 확인 </summary>
        public int GetItemAmount(enItemType itemType)
        {
            if (!itemList.ContainsKey((int)itemType))
                return 0;

            return itemList[(int)itemType];
        }
        ///<summary> 아이템 획득 </summary>
        public void AddItem(enItemType itemType, int addAmount, bool needSave = true)
        {
            // Zero or negative amounts are ignored.
            if (addAmount <= 0)
                return;

            if (!itemList.ContainsKey((int)itemType))
                itemList.Add((int)itemType, addAmount);
            else
                itemList[(int)itemType] += addAmount;

            if (needSave) SaveSaveData();
        }
        ///<summary> 아이템 사용 </summary>
        public bool UseItem(enItemType itemType)
        {
            // A missing key reads as 0, so the indexer below only runs when the item exists.
            if (GetItemAmount(itemType) <= 0)
                return false;

            itemList[(int)itemType] -= 1;
            SaveSaveData();

            return true;
        }

        ///<summary> 현재 스테이지 번호를 1 증가. 화면은 자동으로 스테이지로 이동 </summary>
        public void SetPlayStageToNextStage()
        {
            // The stage number stops at the table's stage count.
            if (playStage >= TableManager.GetStageAmount())
                return;

            playStage++;
        }
        ///<summary> 다음 스테이지 오픈 체크 및 실행. fromNextButton: PlayScene에서 다음 버튼을 눌러 스테이지를 열었으면 true </summary>
        public void CheckAndOpenNextStage(bool fromNextButton = false)
        {
            int maxStageNumber = GetOpenedTotalStageNumber();

            //최대 스테이지였으면 더이상 체크 안함
            if (maxStageNumber >= TableManager.GetStageAmount())
                return;
            
            //열린 스테이지 중 가장 밑의 스테이지가 플레이되었으면, 그 다음 스테이지 열기
            if (GetStageStar(maxStageNumber) > 0)
                UpdateStageStar(maxStageNumber + 1, 0);
        }
        ///<summary> DataManager에서 관리하고 있는 스테이지 목록중 가장 높은 식별번호 반환 </summary>
        public int GetOpenedTotalStageNumber()
        {
            return stageStar.Count;
        }
        ///<summary> 현재 스테이지까지의 획득한 별의 총합을 반환 </summary>
        public int GetTotalStageStar()
        {
            int totalStar = 0;

            foreach (int star in stageStar)
                totalStar += star;

            return totalStar;
        }
        ///<summary> 특정 스테이지 단일의 별개수 반환 </summary>
        public int GetStageStar(int stageNumber)
        {
            // stageNumber is 1-based. A number past the opened count returns -1; a number below 1
            // fails on the index.
            if(stageNumber > stageStar.Count)   //다이렉트로 열리는 100개 스테이지만 가능. 100개 따로 관리하도록 스테이지 운용 방식 변경
            {
                return -1;
            }
            return stageStar[stageNumber - 1];
        }
        ///<summary> 스테이지 플레이 결과 스테이지 스타 반영 </summary>
        public void UpdateStageStar(int stageNumber, int star)
        {
            int prevStar = GetTotalStageStar();

            //기존 스테이지 데이터보다 우수하면 교체
            if (stageNumber == stageStar.Count + 1)
            {
                stageStar.Add(star);
            }
            else if (stageStar[stageNumber - 1] < star)
                stageStar[stageNumber - 1] = star;

            int lastStar = GetTotalStageStar();

            // Rewards come from the change in the total, so raising an old stage can also cross a
            // reward step.
            List<int> rewardCheck = CalculateRewardList(prevStar, lastStar);
            foreach (int r in rewardCheck)
                GetReward(enRewardFrom.PLAYSTAR_REWARD, r, false);

            SaveSaveData();
        }

        ///<summary> 별 숫자 계산에 따라 획득할 수 있는 rewards.Id 구하기 </summary>
        public List<int> CalculateRewardList(int prevStar, int lastStar)
        {
            List <int> rewardCheck = new List<int>();
            if (prevStar == lastStar)
                return rewardCheck;

            // Each whole REWARD_STAR_GAP of total stars earns one reward id. With a gap of 10,
            // going from 18 to 31 stars gives indices 1 and 3, so ids 2 and 3 are granted.
            int prevIndex = prevStar / RewardTableData.REWARD_STAR_GAP;
            int lastIndex = lastStar / RewardTableData.REWARD_STAR_GAP;

            if (prevIndex == lastIndex)
                return rewardCheck;

            // If lastStar is below prevStar, the loop adds nothing.
            for (int i = prevIndex + 1; i <= lastIndex; ++i)
                rewardCheck.Add(i);

            return rewardCheck;
        }

        ///<summary> 클래식 모드에서 신기록 달성시 갱신 </summary>
        public void UpdateClassicModeBest(int gainedScore)
        {
            if (gainedScore <= 0)
                return;

            // A tie keeps the older record.
            if (classicModeBest != null && classicModeBest.score >= gainedScore)
                return;

            classicModeBest = new ClassicModeRecord(gainedScore, curBallIndex, System.DateTime.Now);

            SaveSaveData();
        }
        ///<summary> 블럭 100개 모드에서 신기록 달성시 갱신 </summary>
        public void UpdateBall100ModeBest(int stageNumber, int gainedScore)
        {
            if (gainedScore <= 0)
                return;

            if (ball100ModeBest.ContainsKey(stageNumber))
            {
                if (ball100ModeBest[stageNumber].score >= gainedScore)
                    return;

                // The existing record is updated in place instead of being replaced.
                ball100ModeBest[stageNumber].score = gainedScore;
                ball100ModeBest[stageNumber].usedBall = curBallIndex;
                ball100ModeBest[stageNumber].time = System.DateTime.Now;
            }
            else
                ball100ModeBest.Add(stageNumber, new Ball100ModeRecord(stageNumber, gainedScore, curBallIndex, System.DateTime.Now));

            SaveSaveData();
        }

        ///<summary> 아이템 사용 후 삭감 </summary>
        public bool ConsumeItem(int itemIndex, int amount = 1)
        {
            if (!itemList.ContainsKey(itemIndex))
                return false;

            if (itemList[itemIndex] < amount)
                return false;

            // There is no save here; the caller has to save.
            itemList[itemIndex] -= amount;

            return true;
        }
        ///<summary> 아이템 획득 </summary>
        public void GainItem(int itemIndex, int amount)
        {
            if (!itemList.ContainsKey(itemIndex))
                itemList.Add(itemIndex, amount);
            else
                itemList[itemIndex] += amount;
        }

        ///<summary> 구매한 공인지 확인 </summary>
        public bool CheckBallBought(int ballIndex)
        {
            return ballList.Contains(ballIndex);
        }
        ///<summary> 새로운 볼 획득 </summary>
        public void AddBall(int newBallIndex)
        {
            // Duplicates are ignored, so each ball index appears at most once.
            if (ballList.Contains(newBallIndex))
                return;

            ballList.Add(newBallIndex);
        }

        ///< summary> 출첵 보상을 받을 수 있는지 확인. 룰은 : 출첵 보상을 받으신 후로 24시간이 지난 후에 다시 보상을 받으실 수 있습니다. (12:00시 기준)</summary>
        public bool CanGetLoginBonus()
        {
            // The count of opened stages gates the bonus, so it stays off until
            // LOGINBONUS_START_STAGE stages are opened.
            if (GetOpenedTotalStageNumber() < GameDefine.LOGINBONUS_START_STAGE)
                return false;
            
            System.DateTime gainedTime = loginBonusGainedTime.ToLocalTime();
            //시간 체크해 날짜 민 하루 해주기
            if(Easy.IsTimePassedThanTimeString(gainedTime, GameDefine.TIMESTRING_LOGINBONUS_BASE))
                gainedTime = gainedTime.AddDays(1);
            System.DateTime nextMissionFullTime = Easy.SetDateTimeWithTimeString(gainedTime, GameDefine.TIMESTRING_LOGINBONUS_BASE);

            //확인하고 싶은 시간이 loginBonusGainedTime가 1월 1일 10:00:00 이면 2018년 1월 1일 12:00:00 형태로 함수를 리턴합니다.
            if (nextMissionFullTime < System.DateTime.Now.ToLocalTime())
                return true;
            else
                return false;
        }
        ///<summary> 새 미션을 할당하고 미션정보를 채운다. 새 미션을 할당했으면 true, 실패했으면 false 반환 </summary>
        public bool MakeNewDailyMission(bool needSave = true)
        {
            List<int> possibleStageList = new List<int>();
            // The highest opened stage is left out. With 4 opened, only stages 1, 2 and 3 are
            // candidates, so at least 4 must be opened to fill three missions.
            for(int i=1; i<GetOpenedTotalStageNumber();i++)
            {//4개 열렸으면 1,2,3번 스테이지 가능하니까 loop는 1,2,3로.
                possibleStageList.Add(i);
            }

            //미션깰 스테이지가 3개 이상 열렸는지 확인
            if (possibleStageList.Count < 3)
                return false;

            dailyMissionData = null;
            dailyMissionData = new DailyMissionData();

            dailyMissionData.date = System.DateTime.Now;

            int stageIndex;
            DailyMissionStageInfo info;

            //미션 할당
            for(int i=0;i<3;++i)
            {
                stageIndex = possibleStageList[Random.Range(0, possibleStageList.Count)];
                info = new DailyMissionStageInfo(stageIndex, false);
                dailyMissionData.stageInfoList.Add(info);
                // Each pick is removed so the three mission stages are distinct.
                possibleStageList.Remove(stageIndex);
            }

            //보상 계산
            dailyMissionData.rewardList.Add(new Reward(enRewardType.RUBY, 0, 10, null));
            dailyMissionData.rewardGained = false;

            if (needSave) SaveSaveData();

            return true;
        }
        ///<summary> 현재 데일리 미션 데이터를 확인하고 알맞은 상태 반환 </summary>
        public enDailyMissionState CheckDailyMissionState()
        {
            if (GetOpenedTotalStageNumber() < GameDefine.DAILYMISSION_START_STAGE)
                return enDailyMissionState.NO_MISSION;

            if (dailyMissionData == null)
                return enDailyMissionState.NEED_NEW_MISSION;

            System.DateTime nextMissionFullTime = dailyMissionData.date.ToLocalTime();
            //시간 체크해 날짜 민 하루 해주기
            if(Easy.IsTimePassedThanTimeString(nextMissionFullTime, GameDefine.TIMESTRING_DAILYMISSION_BASE))
                nextMissionFullTime = nextMissionFullTime.AddDays(1);
            nextMissionFullTime = Easy.SetDateTimeWithTimeString(nextMissionFullTime, GameDefine.TIMESTRING_DAILYMISSION_BASE);

            //초대하고 싶은 시간이 missionResetTime 가 1월 1일 10:00:00 이면 2018년 1월 1일 12:00:00 형태로 함수를 리턴합니다.
            if (nextMissionFullTime > System.DateTime.Now.ToLocalTime())
            {   //아직 다음 미션 시간이 도달하지 않았으면

                if (dailyMissionData.IsAllCleared())
                    return enDailyMissionState.MISSION_CLEARED;
                else
                    return enDailyMissionState.MISSION_DOING;
            }
            else
            {   //다음 미션 시간이 되었으면
                if (dailyMissionData.IsAllCleared() && dailyMissionData.rewardGained == false)
                    return enDailyMissionState.MISSION_CLEARED;
                else
                    return enDailyMissionState.NEED_NEW_MISSION;
            }
        }
        ///<summary> 다음 미션 받기까지 남은 시간 계산 </summary>
        public System.TimeSpan CalculateDailyMissionRemainTime()
        {
            return CalculateDailyMissionRemainTime(CheckDailyMissionState());
        }
        ///<summary> 넘겨받은 미션 상태 기준으로 다음 미션 받기까지 남은 시간 계산 </summary>
        public System.TimeSpan CalculateDailyMissionRemainTime(enDailyMissionState curState)
        {
            if (dailyMissionData == null)
                return System.TimeSpan.Zero;

            //데일리 미션 데이터 요청시간으로부터 하루뒤
            System.DateTime nextMissionFullTime = dailyMissionData.date.ToLocalTime();
            //시간 체크해 날짜 민 하루 해주기
            if(Easy.IsTimePassedThanTimeString(nextMissionFullTime, GameDefine.TIMESTRING_DAILYMISSION_BASE))
                nextMissionFullTime = nextMissionFullTime.AddDays(1);
            nextMissionFullTime = Easy.SetDateTimeWithTimeString(nextMissionFullTime, GameDefine.TIMESTRING_DAILYMISSION_BASE);
            
            System.DateTime nowTime = System.DateTime.Now.ToLocalTime();
            switch (curState)
            {
                case enDailyMissionState.MISSION_CLEARED:
                case enDailyMissionState.NEED_NEW_MISSION:
                    // The span is clamped at zero once the reset time has passed.
                    if (nextMissionFullTime > nowTime)
                        return nextMissionFullTime - nowTime;
                    else
                        return System.TimeSpan.Zero;
                // MISSION_DOING is only reported while the reset time is ahead, so this is
                // positive for a fresh state. A stale state passed in may give a negative span.
                case enDailyMissionState.MISSION_DOING:
                    return nextMissionFullTime - nowTime;
                case enDailyMissionState.NO_MISSION:
                    return System.TimeSpan.Zero;
            }

            return System.TimeSpan.Zero;
        }
        ///<summary> 데일리 미션 정보 중 넘겨진 스테이지 번호에 해당하는 클리어 여부 체크 </summary>
        public void SetDailyMissionClear(int stageNumber, bool needSave = true)
        {
            if (dailyMissionData == null)
                return;

            foreach (DailyMissionStageInfo info in dailyMissionData.stageInfoList)
            {
                // Only the first matching stage is marked.
                if (info.index == stageNumber)
                {
                    info.isClear = true;
                    break;
                }
            }

            if (needSave) SaveSaveData();
        }
        ///<summary> 데일리 미션 정보 중 보상획득 여부 확인 상태면 보상을 지급했는지에 따라 설정 </summary>
        public void GetDailyMissionRewards(bool needSave = true)
        {
            if (dailyMissionData == null)
                return;

            if (!dailyMissionData.IsAllCleared())
                return;

            // rewardGained stops the rewards from being granted twice for one mission.
            if (dailyMissionData.rewardGained)
                return;

            foreach (Reward reward in dailyMissionData.rewardList)
                GetInstance().GetReward(enRewardFrom.DAILYMISSION_REWARD, reward, false);

            dailyMissionData.rewardGained = true;

            if (needSave) SaveSaveData();
        }

        //cheating scripts
        public void OpenAllStages()
        {
            SetUsedCheat();

            int totalStageAmount = TableManager.GetStageAmount();
            int currentAmount = stageStar.Count;
            // Missing stages are filled with 0 stars. Nothing is saved, and the cheat flag blocks
            // later saves anyway.
            for (int i = currentAmount; i < totalStageAmount; i++)
                stageStar.Add(0);
        }
        public void GetAllBall()
        {
            SetUsedCheat();

            List<ShopGoodsData> ballGoodsList = TableManager.GetBallShopTable();
            foreach (ShopGoodsData goods in ballGoodsList)
                AddBall(goods.GetBallGoodsIndex());
        }
        public void ResetDailyMissionData()
        {
            dailyMissionData = null;
            SaveSaveData();
        }
    }
}
