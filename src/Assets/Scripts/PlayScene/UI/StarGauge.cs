/*
 * Shows stage progress as a bar that slides with the score, with three star frames placed along it
 * at their threshold scores. As each threshold is reached, its frame is swapped for an animated
 * star image; if the score drops below the threshold, the swap is reversed. SetGauge must run
 * first, because it stores the stage data and measures the bar that SetBarPos and CheckStar use.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace ProjectBB
{
    public class StarGauge : MonoBehaviour
    {
        public Image barImage;

        public Image[] starFrame;
        public Image[] starImage;

        StageTableData stageData;
        float barWidth;
        float star3Score;
        int curStar;

        public void SetGauge(StageTableData _stageData)
        {
            stageData = _stageData;

            foreach (var starImg in starImage)
            {
                starImg.gameObject.SetActive(false);
            }

            barWidth = barImage.GetComponent<RectTransform>().sizeDelta.x;
            star3Score = stageData.GetStarScore(3);

            // Frames are spread over the bar width less 24, centred on zero. With barWidth 424 and
            // thresholds of 100, 200 and 400, the frames sit at -100, 0 and 200.
            float framePosContGap = barWidth - 24.0f;

            //set starFrame image position
            for (int starNo = 1; starNo <= 3; starNo++)
            {
                float val = stageData.GetStarScore(starNo) / star3Score * framePosContGap - framePosContGap * 0.5f;
                Easy.SetLocalPositionX(starFrame[starNo - 1].gameObject, val);
            }

            SetBarPos(0, false);
        }

        public void SetBarPos(int score, bool doCheckStar = true)
        {
            // The bar slides from -1.5×barWidth at score 0 to -0.5×barWidth at the three-star
            // score and stays there for higher scores. For example, width 400, a three-star score
            // of 1000 and a score of 500 give -400.
            float val = score / star3Score * barWidth - barWidth * 1.5f;

            if(val > barWidth * -0.5f)
            {
                val = barWidth * -0.5f;
            }

            Easy.SetLocalPositionX(barImage.gameObject, val);

            if (doCheckStar)
            {
                CheckStar(score);
            }
        }

        void CheckStar(int score)
        {
            int getStar = 0;

            // Finds the highest star whose threshold the score meets by checking from 3 down to 1.
            // Stars are numbered from 1, while the arrays start at 0.
            for (int i = 3; i >= 1; i--)
            {
                if (score >= stageData.GetStarScore(i))
                {
                    getStar = i;
                    break;
                }
            }

            // A rise animates each newly earned star in turn, so going from 0 to 2 animates stars
            // 1 and 2. A fall hides the lost star images and shows their frames again.
            if (getStar == curStar)
                return;
            else if (getStar > curStar)
            {
                for (int i = curStar + 1; i <= getStar; i++)
                {
                    ShowStarGetAnimation(i);
                }
            }
            else
            {
                for (int i = getStar + 1; i <= curStar; i++)
                {
                    starImage[i - 1].gameObject.SetActive(false);
                    starFrame[i - 1].enabled = true;
                }
            }

            curStar = getStar;
        }

        void ShowStarGetAnimation(int targetStar)
        {
            starFrame[targetStar - 1].enabled = false;

            Image targetStarImage = starImage[targetStar - 1];
            targetStarImage.gameObject.SetActive(true);
            targetStarImage.transform.localScale = Vector3.one;
            targetStarImage.SetAlpha(0.0f);

            Sequence aniSeq = DOTween.Sequence();
            // The punch scale and the 0.5 s fade-in run together; the sequence is not kept
            // anywhere.
            aniSeq.Append(targetStarImage.transform.DOPunchScale(Vector3.one * 2.0f, 1.0f, 10, 1.0f).SetEase(Ease.InElastic));
            aniSeq.Insert(0.0f, targetStarImage.DOFade(1.0f, 0.5f));
        }
    }
}
