using System.Collections.Generic;

namespace ProjectBB
{
    ///<summary>
    ///! 게임을 저장하는 세이브 파일을 관리하는 클래스
    ///</summary>
    [System.Serializable]
    public class SaveData
    {
        //save indexes and values
        public int ruby = 0;                                    ///<summary> 보유 루비 개수 </summary>
        public List<int> stageStar = new List<int>();           ///<summary> 클래식 모드 스테이지별 획득한 별 </summary>
        public ClassicModeRecord classicModeBest = null;        ///<summary> 클래식 모드 최고 기록 </summary>
        public Dictionary<int, Ball100ModeRecord> ball100ModeBest = new Dictionary<int, Ball100ModeRecord>(); ///<summary> 블럭 100개 모드 최고 기록 </summary>
        public Dictionary<int, int> itemList = new Dictionary<int, int>();  ///<summary> 보유 아이템 리스트 </summary>
        public List<int> ballList = new List<int>();            ///<summary> 보유 볼 리스트 </summary>
        public int curBallIndex = 0;                            ///<summary> 현재 사용중인 볼 인덱스 </summary>
        public bool soundOn = true;                             ///<summary> 소리 플레이 </summary>
        public enLanguageType languageType = enLanguageType.EN; ///<summary> 게임 언어 종류 </summary>
        public bool policyAgree = false;                        ///< 개인 정보 취급 방침. True 동의시 광고컨텐츠. Online서비스 오픈. False 비동의시는 setting에서 다시 설정 가능.
        public System.DateTime adWatchedTime = System.DateTime.MinValue;    ///<summary> 광고 최종 시청 시간 </summary>

        public int sentFlowFunnelStep = 0;                      ///<summary> AP 전송을 할때 얼만큼 고정 이벤트를 전송했는지 체크 </summary>
        public System.DateTime loginBonusGainedTime = System.DateTime.MinValue;    ///<summary> 로그인 보상을 최종으로 얻은 시간 </summary>
        public int gainedLoginBonusIndex = 0;                   ///<summary> 획득한 로그인 보상의 단계 </summary>
        public DailyMissionData dailyMissionData = null;        ///<summary> 데일리미션 데이터 </summary>

        /// <summary>
        /// The file sits under persistentDataPath, and changing this name leaves existing saves
        /// unread.
        /// </summary>
        public static string saveFileName = "system023.inn";    ///<summary> 세이브데이터 파일 이름 </summary>

        //constructors
        ///<summary> SaveData의 디폴트 생성자를 private 으로 막아두기 </summary>
        private SaveData() { }
        ///<summary> DataManager를 입력받아 즉시 Save 할때 사용하는 생성자 </summary>
        public SaveData(DataManager dm)
        {
            ruby = dm.GetRuby();
            
            stageStar.Clear();
            foreach (int star in dm.GetStageStarList())
                stageStar.Add(star);

            itemList.Clear();

            // Records and missions are cloned so that later changes in DataManager do not alter
            // the snapshot being written.
            classicModeBest = (dm.GetClassicModeBest() == null) ? null : dm.GetClassicModeBest().DoClone();
            ball100ModeBest.Clear();
            foreach (KeyValuePair<int, Ball100ModeRecord> kvp in dm.GetBall100ModeBest())
                if (kvp.Value != null)
                    ball100ModeBest.Add(kvp.Key, kvp.Value.DoClone());

            foreach (KeyValuePair<int, int> data in dm.GetItemList())
                itemList.Add(data.Key, data.Value);

            ballList.Clear();
            foreach (int ballIndex in dm.GetBallList())
                ballList.Add(ballIndex);
            curBallIndex = dm.GetCurBallIndex();

            soundOn = dm.GetSoundOn();

            languageType = dm.GetLanguageType();
            policyAgree = dm.GetPolicyAgree();

            adWatchedTime = dm.GetAdWatchedTime();

            sentFlowFunnelStep = dm.GetSentFlowFunnelStep();

            loginBonusGainedTime = dm.GetLoginBonusGainedTime();
            gainedLoginBonusIndex = dm.GetGainedLoginBonusIndex();

            if (dm.GetDailyMissionData() != null)
                dailyMissionData = dm.GetDailyMissionData().DoClone();
        }

        ///<summary>
        ///! 현재 SaveData 를 저장
        ///</summary>
        public bool DoSave()
        {
            // BinaryFormatter writes the public and private fields of this type and of every type
            // it holds, so all of them must stay serializable. Renaming or retyping a field can
            // stop older files from loading.
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            //Application.dataPath 는 읽기전용. persistentDataPath로 해야 저장가능
            System.IO.FileStream file = System.IO.File.Open(UnityEngine.Application.persistentDataPath + string.Format("/{0}", saveFileName), System.IO.FileMode.OpenOrCreate);

            if (file == null)
                return false;

            bf.Serialize(file, this);
            file.Close();
            return true;
        }

        ///<summary>
        ///! 디바이스의 SaveData 불러오기
        ///</summary>
        public static SaveData DoLoad()
        {
            //Read the file from device file system
            string filePath = UnityEngine.Application.persistentDataPath + string.Format("/{0}", saveFileName);
            // A missing file gives null, which DataManager treats as having no save.
            if (System.IO.File.Exists(filePath) == false)
                return null;

            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            System.IO.FileStream file = System.IO.File.Open(filePath, System.IO.FileMode.Open);
            
            SaveData data;
            // The file is closed even if deserialization throws; the exception still reaches the
            // caller.
            try
            {
                data = (SaveData)bf.Deserialize(file);
            }
            finally
            {
                file.Close();
            }

            return data;
        }
    }
}
