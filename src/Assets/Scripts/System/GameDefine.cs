using UnityEngine;

//< 게임 정의 >
//Purpose: 게임의 주요 정의를 모으는 곳
//Functions: 게임 정의
namespace ProjectBB
{
    /// <summary>
    ///! 게임의 주요 정의 </summary>
    public class GameDefine
    {
        //주요 define 상수

        public const bool IS_CHEAT_ENABLED = false; //Safe querry
        public const bool IS_TESTMODE_FOR_FIREBASE = false; //Safe querry
        public const bool IS_AD_USE_TESTID = false;
        public const bool IS_AD_USE_TESTDEVICEID = false;
        
        public const int PLAYSCENE_TARGET_FPS = 60;  //플레이 씬에서 60 프레임 설정
        public const int NORMAL_TARGET_FPS = 30;     //일반 30 프레임 설정

        public const string MOREGAME_LINK_AOS = "https://play.google.com/store/apps/dev?id=1234567890123456789";        ///<summary> 더보기 목록 링크 AOS </summary>
        public const string MOREGAME_LINK_IOS = "https://itunes.apple.com/us/developer/example-games/id1000000000";///<summary> 더보기 목록 링크 IOS </summary>

        public static string IAP_PID_RUBYSHOP_RUBY300 = "bricksmaster.rubyshop2.ruby300";
        public static string IAP_PID_RUBYSHOP_RUBY550 = "bricksmaster.rubyshop2.ruby550";
        public static string IAP_PID_RUBYSHOP_RUBY1200 = "bricksmaster.rubyshop2.ruby1200";
        public static string IAP_PID_RUBYSHOP_RUBY3900 = "bricksmaster.rubyshop2.ruby3900";
        public static string IAP_PID_RUBYSHOP_RUBY7000 = "bricksmaster.rubyshop2.ruby7000";
        public static string IAP_PID_RUBYSHOP_RUBY17000 = "bricksmaster.rubyshop2.ruby17000";
        public static string IAP_PID_PACKSHOP_RUBY5000 = "bricksmaster.packshop2.ruby5000";
        public static string IAP_PID_PACKSHOP_RUBY12000 = "bricksmaster.packshop2.ruby12000";

        public const int SCORE_PER_BLOCK = 10;                      ///<summary> 블럭 당 기본 획득 스코어 </summary>

        public const int LOGINBONUS_START_STAGE = 3;                ///<summary> 연속 출첵 이벤트가 시작되는 스테이지 번호 </summary>
        public const string TIMESTRING_LOGINBONUS_BASE = "1200";    ///<summary> 로그인 보상 기준 시간 12:00 AM UTC</summary>
        public const int DAILYMISSION_START_STAGE = 10;             ///<summary> 일일 미션이 해금되는 열린 스테이지 수 </summary>
        public const string TIMESTRING_DAILYMISSION_BASE = "1200";  ///<summary> 일일 미션 새로 받는 기준 시간 12:00 AM UTC</summary>
        public const int REWARDAD_RUBYDP_AMOUNT = 30;               ///<summary> 광고 시청해서 받을 수 있는 루비 개수 </summary>

        public static Vector2 SCREEN_SIZE = new Vector2(750f, 1334f);   ///<summary> 게임 기본 해상도 크기 </summary>
        public static float BASE_STAR_SCORE = 0.340f;  ///<summary> 최초 별 획득 계수 </summary>        

        public static float STAR_2SCORE_GAP = 0.70f;    ///<summary> 첫 별과 두번째 획득 계수 간극 </summary>
        public static float STAR_SCORE_TIER_GAP = 0.70f;///<summary> 매 스테이지 마다 얼마만큼 별 획득 계수 간극이 증가 </summary>

        //---------- 함수 ----------
        ///<summary> 활성화된 씬을 찾아 씬 이름 반환 </summary>
        public static string GetCurrentSceneManagerName()
        {
            return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        }
        ///<summary> 활성화된 씬을 찾아 해당 씬 매니저 스크립트를 반환 </summary>
        public static SceneManager GetCurrentSceneManager()
        {
            switch (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name)
            {
                case "TitleScene": return TitleScene.GetInstance();
                case "MainScene": return MainScene.GetInstance();
                case "PlayScene": return PlayScene.GetInstance();
            }

            return null;
        }
    }

    /// <summary>
    ///! 임의의 범위를 정하고 싶을 때 사용할 수 있는 클래스 </summary>
    public class IntRange
    {
        public int start; ///<summary> 범위의 시작 지점 </summary>
        public int end; ///<summary> 범위의 끝나는 지점 </summary>

        ///<summary> 전용 생성자. 시작/끝 입력을 받아 범위를 받아둠 </summary>
        public IntRange(int _s, int _e)
        {
            SetRange(_s, _e);
        }
        
        ///<summary> 범위 재설정용 함수. public 으로 사용자에서 설정이 필요할 시 사용하는 함수 </summary>
        public void SetRange(int _s, int _e)
        {
            start = _s;
            end = _e;
        }
    }
}
