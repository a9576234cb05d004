using System.Collections.Generic;
using System;
using UnityEngine;

namespace ProjectBB
{
    ///<summary>
    ///! DataManager 에 사용되는 데이터 관련 클래스 모음
    ///</summary>

    ///<summary>
    ///! 아이템과 수량을 저장할 수 있는 전용 클래스
    ///</summary>
    [System.Serializable]
    public class ItemData
    {
        public enItemType type; ///<summary> 아이템 타입/인덱스 </summary>
        public int amount;      ///<summary> 아이템 수량 </summary>

        ///<summary> 디폴트 생성자 막아두기 </summary>
        private ItemData() { }

        ///<summary> 아이템과 수량을 알고 있는 상태로 생성하기 위한 생성자 </summary>
        public ItemData(enItemType _type, int _amount)
        {
            type = _type;
            amount = _amount;
        }
    }

    ///<summary>
    ///! 클래식 모드 플레이기록을 저장하기 위한 클래스
    ///</summary>
    [System.Serializable]
    public class ClassicModeRecord
    {
        public int score;           ///<summary> 스코어 </summary>
        public int usedBall;        ///<summary> 사용한 볼 인덱스 </summary>
        public System.DateTime time;///<summary> 달성한 시점. (대회 제작시 이후 순위별로 주는 보상을 달리할 경우에 대비한 규격) </summary>

        ///<summary> 디폴트 생성자 막아두기 </summary>
        private ClassicModeRecord() { }

        ///<summary> 스코어, 사용한 볼, 기록한 시점을 모두 context에 기록하기 위한 생성자 </summary>
        public ClassicModeRecord(int _score, int _ballIndex, System.DateTime _time)
        {
            score = _score;
            usedBall = _ballIndex;
            time = _time;
        }
        
        public ClassicModeRecord DoClone()
        {
            return new ClassicModeRecord(score, usedBall, time);
        }
    }

    ///<summary>
    ///! 블럭 100개 모드 플레이기록을 저장하기 위한 클래스
    ///</summary>
    [System.Serializable]
    public class Ball100ModeRecord
    {
        public int stageNumber;     ///<summary> 스테이지 번호 </summary>
        public int score;           ///<summary> 스코어 </summary>
        public int usedBall;        ///<summary> 사용한 볼 인덱스 </summary>
        public System.DateTime time;///<summary> 달성한 시점. (대회 제작시 이후 순위별로 주는 보상을 달리할 경우에 대비한 규격) </summary>

        ///<summary> 디폴트 생성자 막아두기 </summary>
        private Ball100ModeRecord() { }

        ///<summary> 스테이지 번호, 스코어, 사용한 볼, 기록한 시점을 모두 context에 기록하기 위한 생성자 </summary>
        public Ball100ModeRecord(int _stage, int _score, int _ballIndex, System.DateTime _time)
        {
            stageNumber = _stage;
            score = _score;
            usedBall = _ballIndex;
            time = _time;
        }

        public Ball100ModeRecord DoClone()
        {
            return new Ball100ModeRecord(stageNumber, score, usedBall, time);
        }
    }

    ///<summary>
    ///! 보상 정보에 관련된 클래스
    ///</summary>
    [System.Serializable]
    public class Reward
    {
        public enRewardType type;   ///<summary> 보상의 타입 </summary>
        public int index;           ///<summary> 보상의 index. 아이템 획득 경우 사용됨 </summary>
        public int amount;          ///<summary> 보상의 수량 </summary>
        public string spriteName;   ///<summary> 보상의 기본 이미지. 루비 획득일 경우 루비 이미지, 아이템 획득일 경우 아이템의 이미지 </summary>

        ///<summary> 디폴트 생성자 막아두기 </summary>
        private Reward()
        {
        }
        ///<summary> 테이블 매니저에서 불러오므로 데이터를 저장할 수 있는 생성자도 만들어둠 </summary>
        public Reward(enRewardType _type, int _index, int _amount, string _sprite)
        {
            type = _type;
            index = _index;
            amount = _amount;
            spriteName = _sprite;
        }

        public Reward DoClone()
        {
            return new Reward(type, index, amount, spriteName);
        }
    }

    [System.Serializable]
    public class DailyMissionStageInfo
    {
        public int index;       ///<summary> 데일리 미션 스테이지의 인덱스 </summary>
        public bool isClear;    ///<summary> 플레이 결과 클리어함 or 안함 </summary>

        public DailyMissionStageInfo(int _index, bool _isClear)
        {
            index = _index;
            isClear = _isClear;
        }
        public DailyMissionStageInfo DoClone()
        {
            return new DailyMissionStageInfo(index, isClear);
        }
    }

    [System.Serializable]
    public class DailyMissionData
    {
        public DateTime date;           ///<summary> 데일리 미션 데이터 요청시간 </summary>
        public List<DailyMissionStageInfo> stageInfoList = new List<DailyMissionStageInfo>();   ///<summary> 각 데일리 미션 스테이지 정보 리스트 </summary>
        public List<Reward> rewardList = new List<Reward>();    ///<summary> 보상 리스트 </summary>
        public bool rewardGained = false;   ///<summary> 보상 얻었는지 여부 </summary>

        public DailyMissionData DoClone()
        {
            DailyMissionData cloned = new DailyMissionData();

            cloned.date = date;
            foreach (DailyMissionStageInfo info in stageInfoList)
                cloned.stageInfoList.Add(info.DoClone());
            foreach (Reward reward in rewardList)
                cloned.rewardList.Add(reward.DoClone());
            cloned.rewardGained = rewardGained;

            return cloned;
        }
        public bool IsAllCleared()
        {
            foreach (DailyMissionStageInfo info in stageInfoList)
                if (!info.isClear) return false;

            return true;
        }
    }
}
