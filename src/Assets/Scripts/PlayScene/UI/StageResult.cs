/*
 * Builds the result popup shown at the end of play for four game modes from one prefab. A factory
 * per mode fills the fields that mode needs and calls ShowPopup, which sets up the ruby display
 * and the star reward gauge from the star total before this play, then hands off to that mode's
 * SetFor method. In stage mode, star sequences reveal the newly earned stars, and the last one
 * starts the reward gauge animation; the other modes animate a score text instead. The close,
 * next, retry and rewarded-ad handlers stop running animations through StopAllAni, log analytics
 * events, and then close the popup, restart the scene or move to the next stage. PlayerPrefs flags
 * make some events fire only once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace ProjectBB
{
    public class StageResult : BasePopup
    {
        public Image rubyDPPos;

        public Button nextButton;
        public Button retryButton;
        public Button closeButton;
        public Button adsRewardButton;

        public RewardGauge rewardGauge;

        public Text adButtonText;

        [Space(10)]
        [Header("For Stage Mode")]
        public GameObject stageMode;
        public Image[] starImage;
        public Text stageNumber;
        public Text[] resultText;

        [Space(10)]
        [Header("For 100 Ball Mode")]
        public GameObject ball100Mode;
        public Text ball100ScoreText;

        [Space(10)]
        [Header("For Classic Mode")]
        public GameObject classicMode;
        public Text classicModeBestText;
        public Text classicModeScoreText;

        [Space(10)]
        [Header("For Daily Mission Mode")]
        public GameObject dailyMissionMode;
        public Text dailyMissionRemainBlockText;
        public Text[] dailyMissionResultText;


        enGameMode gameMode;
        /// <summary>
        /// Holds -1 until CreateForStageMode sets it; SetForStageMode clamps anything below 1 to 0
        /// before it shows the stars earned earlier.
        /// </summary>
        int prevStar = -1;
        int gainedStar;
        /// <summary>
        /// Total stage stars before this play. The value -1 means unset: ShowPopup then builds no
        /// reward list, and CalculateRewardRuby returns 0.
        /// </summary>
        int prevTotalStar = -1;

        bool rewardShowing;
        /// <summary>
        /// Reward ids that CalculateRewardList returns for the star range from prevTotalStar to the
        /// current total; each id is looked up with TableManager.GetReward.
        /// </summary>
        List<int> rewardCountList;

        int score;
        int bestScore;

        /// <summary>
        /// One sequence per star, indexed from 0; StopAllAni skips entries that are still null.
        /// </summary>
        DG.Tweening.Sequence[] starAni = new DG.Tweening.Sequence[3];


        RubyDP rubyDP;
        /// <summary>
        /// Score text tween used by the modes other than stage mode; it is killed in StopAllAni.
        /// </summary>
        Sequence scoreAni;
        int remainBlock;


        private StageResult() { }


        #region CREATE
        /// <summary>
        /// Each factory instantiates the shared prefab, sets only the fields its mode reads and
        /// registers the close callback, all before calling ShowPopup, because ShowPopup reads
        /// those fields.
        /// </summary>
        public static StageResult CreateForStageMode(int gainedStar, int prevStar, int prevTotalStar, Action closeCallback = null)
        {
            StageResult popup = (Instantiate(Resources.Load("Prefabs/PlayScene/UI/StageResult")) as GameObject).GetComponent<StageResult>();
            popup.gameMode = enGameMode.STAGE_MODE;
            popup.gainedStar = gainedStar;
            popup.prevStar = prevStar;
            popup.prevTotalStar = prevTotalStar;
            popup.SetCloseCallback(closeCallback);
            popup.ShowPopup();
            return popup;
        }

        public static StageResult CreateFor100BallMode(int score, int prevTotalStar, Action closeCallback = null)
        {
            StageResult popup = (Instantiate(Resources.Load("Prefabs/PlayScene/UI/StageResult")) as GameObject).GetComponent<StageResult>();
            popup.gameMode = enGameMode.BALL100_MODE;
            popup.score = score;
            popup.prevTotalStar = prevTotalStar;
            popup.SetCloseCallback(closeCallback);
            popup.ShowPopup();
            return popup;
        }

        public static StageResult CreateForClassicMode(int score, int bestScore, int prevTotalStar, Action closeCallback = null)
        {
            StageResult popup = (Instantiate(Resources.Load("Prefabs/PlayScene/UI/StageResult")) as GameObject).GetComponent<StageResult>();
            popup.gameMode = enGameMode.CLASSIC_MODE;
            popup.score = score;
            popup.bestScore = bestScore;
            popup.prevTotalStar = prevTotalStar;
            popup.SetCloseCallback(closeCallback);
            popup.ShowPopup();
            return popup;
        }

        public static StageResult CreateForDailyMissionMode(int remainBlock, int prevTotalStar, Action closeCallback = null)
        {
            StageResult popup = (Instantiate(Resources.Load("Prefabs/PlayScene/UI/StageResult")) as GameObject).GetComponent<StageResult>();
            popup.gameMode = enGameMode.DAILYMISSION_MODE;
            popup.remainBlock = remainBlock;
            popup.prevTotalStar = prevTotalStar;
            popup.SetCloseCallback(closeCallback);
            popup.ShowPopup();
            return popup;
        }
        #endregion


        public override void ShowPopup()
        {
            base.ShowPopup();

            adButtonText.text = TableManager.GetText("AdButtonDesc");

            int starMaxVal;
            int prevTotalLv;
            int prevCurLv;

            // The reward list is built before the ruby display below because CalculateRewardRuby
            // reads it.
            if (prevTotalStar != -1)
            {
                rewardCountList = DataManager.GetInstance().CalculateRewardList(prevTotalStar, DataManager.GetInstance().GetTotalStageStar());

                if (rewardCountList.Count > 0)
                    rewardShowing = true;
            }

            for (int i = 0; i < 3; i++)
                starAni[i] = null;

            // rubyDPPos only marks where the ruby display goes: its own image is hidden, and the
            // display is created under it.
            rubyDPPos.enabled = false;
            rubyDP = RubyDP.Create(Vector3.zero, rubyDPPos.gameObject);

            int ruby = DataManager.GetInstance().GetRuby();
            int reward = CalculateRewardRuby();

            // The display starts at the balance minus the ruby rewards in this play's reward list.
            // For example, a balance of 150 with 20 in rewards shows 130.
            rubyDP.SetAmount(ruby - reward);

            // Every 100 stars form one reward level. A prevTotalStar of 235 gives level 2 with 35
            // of 100 filled, so the gauge starts at 35 and shows level 2's reward group.
            starMaxVal = 100;
            prevTotalLv = prevTotalStar / starMaxVal;
            prevCurLv = prevTotalStar % starMaxVal;

            int curTotalStarVal = DataManager.GetInstance().GetTotalStageStar();

            rewardGauge.InitGauge(prevCurLv, starMaxVal);
            rewardGauge.SetRubyDP(rubyDP);
            rewardGauge.SetReward(TableManager.GetRewardGroupData(prevTotalLv));
            
            // Only stage mode starts the reward gauge animation, and only once its star sequences
            // end.
            switch (gameMode)
            {
                case enGameMode.STAGE_MODE:
                    SetForStageMode(StartRewardGaugeAnimation);
                    break;

                case enGameMode.BALL100_MODE:
                    SetFor100BallMode();
                    break;

                case enGameMode.CLASSIC_MODE:
                    SetForClassicMode();
                    break;

                case enGameMode.DAILYMISSION_MODE:
                    SetForDailyMissionMode();
                    break;
            }
        }

        public void SetForStageMode(Action endStarAniCallback)
        {
            stageMode.gameObject.SetActive(true);
            ball100Mode.gameObject.SetActive(false);
            classicMode.gameObject.SetActive(false);
            dailyMissionMode.gameObject.SetActive(false);

            stageNumber.text = string.Format("STAGE {0}", PlayScene.GetInstance().GetStageData().stageNumber.ToString());

            // resultText[0] is the clear text and resultText[1] the fail text; one star or more
            // counts as a clear.
            resultText[0].gameObject.SetActive(gainedStar >= 1 ? true : false);
            resultText[1].gameObject.SetActive(gainedStar >= 1 ? false : true);

            nextButton.gameObject.SetActive(gainedStar >= 1);

            // On the final stage the next button is still shown after a clear, but it cannot be
            // pressed.
            if (PlayScene.GetInstance().GetStageData().stageNumber >= TableManager.GetStageAmount())
                nextButton.interactable = false;

            retryButton.gameObject.SetActive(gainedStar <= 0);

            foreach (var star in starImage)
                star.gameObject.SetActive(false);

            if (prevStar < 1)
                prevStar = 0;

            // Stars earned before this play appear at once, without animation.
            for (int i = 0; i < prevStar; i++)
                starImage[i].gameObject.SetActive(true);

            // With no improvement the gauge starts immediately. Otherwise only the new stars
            // animate, and the last one carries the callback: prevStar 1 and gainedStar 3 animate
            // indices 1 and 2, and index 2 starts the gauge.
            if (gainedStar <= prevStar)
            {
                endStarAniCallback();
            }
            else
            {
                for (int i = prevStar; i < gainedStar; i++)
                {
                    Action callback = i == (gainedStar - 1) ? endStarAniCallback : null;

                    DoStarAnimation(i, callback);
                }
            }


            if (gainedStar >= 1)
            {
                SoundManager._PlaySE(ACIndex.SE_STAGECLEAR);
            }
            else
            {
                SoundManager._PlaySE(ACIndex.SE_STAGEFAILED);
            }


            // The FirstPlayEnd flag makes this event fire once per PlayerPrefs store, on the first
            // stage result ever shown.
            if (PlayerPrefs.GetInt("FirstPlayEnd", 0) == 0)
            {
                PlayerPrefs.SetInt("FirstPlayEnd", 1);

                if (gainedStar >= 1)
                {
                    HelperManager.Instance.LogEvent("FirstPlayend", "Result", "Clear");
                    HelperManager.Instance.AppsFlyerLogEvent("first_clear", "");
                }
                else
                {
                    HelperManager.Instance.LogEvent("FirstPlayend", "Result", "Fail");
                }
            }

            if (gainedStar >= 1)
            {
                HelperManager.Instance.LogEvent("Stage_Clear", "Stage_count", PlayScene.GetInstance().GetStageData().stageNumber);

                // Days 0, 1 and 2 since install also get a day-prefixed event, such as
                // D0_Stage_Clear.
                if (HelperManager.Instance.GetPassedDaysSinceAppInstall() < 3)
                {
                    HelperManager.Instance.LogEvent(string.Format("D{0}_Stage_Clear", HelperManager.Instance.GetPassedDaysSinceAppInstall()), "Stage_count", PlayScene.GetInstance().GetStageData().stageNumber);
                }

                AppsflyerLogOnStageMode();
            }
            else
            {
                HelperManager.Instance.LogEvent("StageFail", "Stage_count", PlayScene.GetInstance().GetStageData().stageNumber);

                if (HelperManager.Instance.GetPassedDaysSinceAppInstall() < 3)
                {
                    HelperManager.Instance.LogEvent(string.Format("D{0}_StageFail", HelperManager.Instance.GetPassedDaysSinceAppInstall()), "Stage_count", PlayScene.GetInstance().GetStageData().stageNumber);
                }
            }
        }

        public void AppsflyerLogOnStageMode()
        {
            int stageNo = PlayScene.GetInstance().GetStageData().stageNumber;

            // Only stages 1 to 30 are reported, each once, guarded by a ClearStage{n} flag. The
            // {0:00} format pads the number, so stage 7 logs Play07.
            if (1 <= stageNo && stageNo <= 30)
            {
                if (PlayerPrefs.GetInt(string.Format("ClearStage{0}", stageNo), 0) == 0)
                {
                    PlayerPrefs.SetInt(string.Format("ClearStage{0}", stageNo), 1);

                    HelperManager.Instance.AppsFlyerLogEvent(string.Format("Play{0:00}", stageNo), "");
                }
            }
        }

        public void SetFor100BallMode()
        {
            stageMode.gameObject.SetActive(false);
            ball100Mode.gameObject.SetActive(true);
            classicMode.gameObject.SetActive(false);
            dailyMissionMode.gameObject.SetActive(false);

            nextButton.gameObject.SetActive(false);
            retryButton.gameObject.SetActive(true);

            SoundManager._PlaySE(ACIndex.SE_STAGECLEAR);

            // DOText with ScrambleMode.Numerals replaces the starting 0 with the score over 2 s,
            // showing random digits in the places not yet revealed.
            ball100ScoreText.text = 0.ToString();
            scoreAni = DOTween.Sequence();
            scoreAni.Append(ball100ScoreText.DOText(score.ToString(), 2.0f, true, ScrambleMode.Numerals).SetEase(Ease.OutSine));

            HelperManager.Instance.LogEvent("100b_Clear", "Stage_count", PlayScene.GetInstance().GetStageData().stageNumber);
        }

        public void SetForClassicMode()
        {
            stageMode.gameObject.SetActive(false);
            ball100Mode.gameObject.SetActive(false);
            classicMode.gameObject.SetActive(true);
            dailyMissionMode.gameObject.SetActive(false);

            nextButton.gameObject.SetActive(false);
            retryButton.gameObject.SetActive(true);

            SoundManager._PlaySE(ACIndex.SE_STAGECLEAR);

            // A score equal to bestScore counts as a new best: the best text then starts at 0 and
            // counts up alongside the score, inserted at time 0. Otherwise the old best shows at
            // once. Score 500 with best 500 animates both texts, while score 300 with best 500
            // shows 500 directly.
            if (bestScore != score)
            {
                classicModeBestText.text = bestScore.ToString();
            }
            else
            {
                classicModeBestText.text = 0.ToString();
            }

            classicModeScoreText.text = 0.ToString();
            scoreAni = DOTween.Sequence();
            scoreAni.Append(classicModeScoreText.DOText(score.ToString(), 2.0f, true, ScrambleMode.Numerals).SetEase(Ease.OutSine));

            if (bestScore == score)
            {
                scoreAni.Insert(0.0f, classicModeBestText.DOText(bestScore.ToString(), 2.0f, true, ScrambleMode.Numerals).SetEase(Ease.OutSine));
            }
        }

        public void SetForDailyMissionMode()
        {
            stageMode.gameObject.SetActive(false);
            ball100Mode.gameObject.SetActive(false);
            classicMode.gameObject.SetActive(false);
            dailyMissionMode.gameObject.SetActive(true);

            // A remainBlock of 0 or less is a clear, which shows dailyMissionResultText[0] and the
            // next button; anything above 0 shows [1] and the retry button.
            dailyMissionResultText[0].gameObject.SetActive(remainBlock > 0 ? false : true);
            dailyMissionResultText[1].gameObject.SetActive(remainBlock > 0 ? true : false);

            nextButton.gameObject.SetActive(remainBlock <= 0);
            retryButton.gameObject.SetActive(remainBlock > 0);

            if (remainBlock <= 0)
            {
                SoundManager._PlaySE(ACIndex.SE_STAGECLEAR);
            }
            else
            {
                SoundManager._PlaySE(ACIndex.SE_STAGEFAILED);
            }

            scoreAni = DOTween.Sequence();
            // The remaining-block text starts from a fixed 300 and scrambles to remainBlock over 2
            // s.
            dailyMissionRemainBlockText.text = string.Format("{0}", 300);
            scoreAni.Append(dailyMissionRemainBlockText.DOText(remainBlock.ToString(), 2.0f, true, ScrambleMode.Numerals).SetEase(Ease.OutSine));
        }

        /// <summary>
        /// Animates one zero-based star. It waits 0.5 s plus 0.25 s per index (0.5, 0.75 and 1.0 s
        /// for indices 0 to 2) and activates the image. It then fades the star in over 0.2 s while
        /// scaling it from 2 to 1 and turning it a full -360 degrees over 0.75 s.
        /// </summary>
        public void DoStarAnimation(int starIndex, Action endAniCallback)
        {
            Image targetImage = starImage[starIndex];

            targetImage.transform.localScale = Vector3.one * 2.0f;
            targetImage.SetAlpha(0.0f);

            float delay = starIndex * 0.25f + 0.5f;

            if (starAni[starIndex] != null)
            {
                starAni[starIndex] = null;
            }

            starAni[starIndex] = DOTween.Sequence();

            starAni[starIndex].AppendInterval(delay);
            starAni[starIndex].AppendCallback(() => { targetImage.gameObject.SetActive(true); });
            starAni[starIndex].Append(targetImage.DOFade(1.0f, 0.2f).SetEase(Ease.InSine));
            // Join makes the scale and rotation start together with the fade appended just before
            // them.
            starAni[starIndex].Join(targetImage.transform.DOScale(1.0f, 0.75f).SetEase(Ease.InOutElastic));
            starAni[starIndex].Join(targetImage.transform.DOBlendableLocalRotateBy(new Vector3(0, 0, -360), 0.75f, RotateMode.LocalAxisAdd));

            // When a callback is given, it runs 0.5 s after the spin ends. If StopAllAni kills the
            // sequence before then, the callback never runs.
            if (endAniCallback != null)
            {
                starAni[starIndex].AppendInterval(0.5f);
                starAni[starIndex].AppendCallback(() => endAniCallback());
            }
        }

        /// <summary>
        /// Moves the gauge from the fill that ShowPopup set up to the current total, measured
        /// against the same level base, taking 0.2 s per star gained. For example, prevTotalStar
        /// 235 and a current total of 241 move the gauge from 35 to 41 in 1.2 s.
        /// </summary>
        public void StartRewardGaugeAnimation()
        {
            int starMaxVal = 100;
            int prevTotalLv = prevTotalStar / starMaxVal;
            int prevCurLv = prevTotalStar % starMaxVal;

            int curTotalStarVal = DataManager.GetInstance().GetTotalStageStar();
            // curCurLv is not wrapped at 100, so crossing a level boundary passes the larger
            // value: going from 95 to 103 passes 103 to SetValue.
            int curCurLv = curTotalStarVal - prevTotalLv * starMaxVal;

            rewardGauge.SetValue(curCurLv, true, (curCurLv - prevCurLv) * 0.2f);
        }

        /// <summary>
        /// Sums the amounts of RUBY-type rewards in rewardCountList and skips other reward types; a
        /// null or empty list gives 0.
        /// </summary>
        public int CalculateRewardRuby()
        {
            if(rewardCountList == null)
            {
                return 0;
            }

            int amount = 0;

            for (int i = 0; i < rewardCountList.Count; i++)
            {
                Reward rewardData = TableManager.GetReward(rewardCountList[i]);

                if (rewardData.type == enRewardType.RUBY)
                {
                    amount += rewardData.amount;
                }
            }

            return amount;
        }

        public void OnClose()
        {
            HelperManager.Instance.HideBannerAdsTop();
            HelperManager.Instance.HideBannerAdsTop2();

            // Disabling the button first blocks repeated taps while the close runs.
            closeButton.interactable = false;

            // Animations are killed before the popup closes, so no tween or star callback runs on
            // a closing popup.
            StopAllAni();

            SoundManager._PlaySE(ACIndex.SE_BUTTON);

            if (gameMode == enGameMode.STAGE_MODE)
            {
                // FirstPlayEndSelect is shared with the next and retry handlers, so only the
                // player's first choice among the three is logged.
                if (PlayerPrefs.GetInt("FirstPlayEndSelect", 0) == 0)
                {
                    PlayerPrefs.SetInt("FirstPlayEndSelect", 1);
                    HelperManager.Instance.LogEvent("FirstPlayClearMenu", "menu_select", "menu");
                }

                HelperManager.Instance.LogEvent("StageMoveMenu", "Stage_count", PlayScene.GetInstance().GetStageData().stageNumber);

                if (HelperManager.Instance.GetPassedDaysSinceAppInstall() < 3)
                {
                    HelperManager.Instance.LogEvent(string.Format("D{0}_StageMoveMenu", HelperManager.Instance.GetPassedDaysSinceAppInstall()), "Stage_count", PlayScene.GetInstance().GetStageData().stageNumber);
                }

                // A failed stage requests the stage-fail interstitial; a cleared stage shows none
                // from this handler.
                if (gainedStar < 1)
                {
                    HelperManager.Instance.ShowInterAdsByStageFail(PlayScene.GetInstance().GetStageData().stageNumber);
                }
            }
            else if (gameMode == enGameMode.BALL100_MODE)
            {
                HelperManager.Instance.ShowInterstitialAds();

                HelperManager.Instance.LogEvent("100bMoveMenu", "Stage_count", PlayScene.GetInstance().GetStageData().stageNumber);
            }
            else
            {
                // Classic and daily mission modes both get an interstitial, but only classic mode
                // logs a menu event.
                HelperManager.Instance.ShowInterstitialAds();

                if (gameMode == enGameMode.CLASSIC_MODE)
                    HelperManager.Instance.LogEvent("classicMoveMenu", "Stage_count", 0);
            }

            ClosePopup();
        }

        public void OnNextButton()
        {
            nextButton.interactable = false;

            StopAllAni();

            SoundManager._PlaySE(ACIndex.SE_BUTTON);

            // Daily mission mode only closes the popup. Modes other than stage and daily mission
            // do nothing further here, and their next button is hidden.
            switch (gameMode)
            {
                case enGameMode.STAGE_MODE:

                    HelperManager.Instance.HideBannerAdsTop();
                    HelperManager.Instance.HideBannerAdsTop2();

                    if (PlayerPrefs.GetInt("FirstPlayEndSelect", 0) == 0)
                    {
                        PlayerPrefs.SetInt("FirstPlayEndSelect", 1);
                        HelperManager.Instance.LogEvent("FirstPlayClearMenu", "menu_select", "next");
                    }

                    HelperManager.Instance.LogEvent("StageMoveNext", "Stage_count", PlayScene.GetInstance().GetStageData().stageNumber);

                    if (HelperManager.Instance.GetPassedDaysSinceAppInstall() < 3)
                    {
                        HelperManager.Instance.LogEvent(string.Format("D{0}_StageMoveNext", HelperManager.Instance.GetPassedDaysSinceAppInstall()), "Stage_count", PlayScene.GetInstance().GetStageData().stageNumber);
                    }
                    HelperManager.Instance.ShowInterAdsByStageSucc(PlayScene.GetInstance().GetStageData().stageNumber);

                    // The next stage is opened and made the play stage first, and only then does
                    // the scene restart.
                    DataManager.GetInstance().CheckAndOpenNextStage(true);
                    DataManager.GetInstance().SetPlayStageToNextStage();
                    PlayScene.GetInstance().RestartScene();
                    break;

                case enGameMode.DAILYMISSION_MODE:

                    ClosePopup();
                    break;
            }
        }

        public void OnRetryButton()
        {
            retryButton.interactable = false;

            StopAllAni();

            SoundManager._PlaySE(ACIndex.SE_BUTTON);

            if (gameMode == enGameMode.STAGE_MODE)
            {
                if (PlayerPrefs.GetInt("FirstPlayEndSelect", 0) == 0)
                {
                    PlayerPrefs.SetInt("FirstPlayEndSelect", 1);
                    HelperManager.Instance.LogEvent("FirstPlayClearMenu", "menu_select", "retry");
                }

                HelperManager.Instance.LogEvent("StageMoveRetry", "Stage_count", PlayScene.GetInstance().GetStageData().stageNumber);

                if (HelperManager.Instance.GetPassedDaysSinceAppInstall() < 3)
                {
                    HelperManager.Instance.LogEvent(string.Format("D{0}_StageMoveRetry", HelperManager.Instance.GetPassedDaysSinceAppInstall()), "Stage_count", PlayScene.GetInstance().GetStageData().stageNumber);
                }
            }
            else if (gameMode == enGameMode.BALL100_MODE)
            {
                HelperManager.Instance.LogEvent("100bMoveRetry", "Stage_count", PlayScene.GetInstance().GetStageData().stageNumber);
            }


            // This branch reads the mode from PlayScene rather than the popup's gameMode. Stage
            // and daily mission modes restart without an interstitial; the other modes show one
            // before restarting and hide both top banners afterwards.
            if (PlayScene.GetGameMode() == enGameMode.STAGE_MODE || PlayScene.GetGameMode() == enGameMode.DAILYMISSION_MODE)
            {
                PlayScene.GetInstance().RestartScene();
            }
            else
            {
                HelperManager.Instance.ShowInterstitialAds();

                PlayScene.GetInstance().RestartScene();

                HelperManager.Instance.HideBannerAdsTop();
                HelperManager.Instance.HideBannerAdsTop2();
            }
        }

        public void OnAdsRewardButton()
        {
            // The button is disabled before the request so repeated taps cannot start a second ad.
            // It is re-enabled only when no ad can be shown or the ad does not succeed.
            adsRewardButton.interactable = false;

            SoundManager._PlaySE(ACIndex.SE_BUTTON);

            OnCallbackAfterRewardAds();
        }

        public void OnCallbackAfterRewardAds()
        {
            HelperManager.Instance.AppsFlyerLogEvent("Click_AD_Rewards", "");
            HelperManager.Instance.LogEvent("Click_AD_Rewards", "select", 2);

            if (TORREREN_AppHelper.Instance.isVideoAdsAble)
            {
                TORREREN_AppHelper.Instance.ShowRewardedAds((_result) =>
                {
                    // A successful view grants 10 rubies, refreshes the display from the new
                    // balance, and leaves the button disabled so it cannot be used again.
                    if (_result)
                    {
                        adsRewardButton.interactable = false;

                        DataManager.GetInstance().GetAdReward(enRewardType.RUBY, 10);

                        rubyDP.SetAmount(DataManager.GetInstance().GetRuby());

                        HelperManager.Instance.LogEvent("Click_Ads_Complete", "select", 2);
                        HelperManager.Instance.AppsFlyerLogEvent("Click_AD_Complete", "");
                        HelperManager.Instance.AddViewADCount();
                    }
                    else
                    {
                        adsRewardButton.interactable = true;
                    }
                });
            }
            else
            {
                adsRewardButton.interactable = true;
            }
        }

        /// <summary>
        /// Kill(false) stops each tween where it is without completing it. Score texts may
        /// therefore stay partly scrambled, and pending callbacks such as the gauge start do not
        /// run.
        /// </summary>
        public void StopAllAni()
        {
            for (int i = 0; i < 3; i++)
            {
                if (starAni[i] != null)
                {
                    starAni[i].Kill(false);
                }
            }

            if (rewardGauge != null)
            {
                rewardGauge.StopAni();
            }

            if (scoreAni != null)
            {
                scoreAni.Kill(false);
            }
        }
    }
}
