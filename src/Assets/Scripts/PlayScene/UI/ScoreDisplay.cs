/*
 * Shows an integer score and gives the text a short upward bounce whenever the value changes.
 * InitPos must be called first to record the text's resting position, which each bounce resets to
 * and ends at.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace ProjectBB
{
    /// <summary>
    /// 점수 출력.
    /// </summary>
    public class ScoreDisplay : MonoBehaviour
    {
        // Variables

        public Text scoreText;

        private Sequence ani;
        /// <summary>
        /// Starting at -1 means the first call with any non-negative value updates the text.
        /// </summary>
        private int amount = -1;
        private Vector3 basePos = Vector3.zero;

        // Functions

        /// <summary>
        /// 기본 좌표를 초기화한다.
        /// </summary>
        public void InitPos()
        {
            basePos = scoreText.transform.localPosition;
        }

        /// <summary>
        /// 값을 설정한다.
        /// </summary>
        public void SetAmount(int newAmount, bool doAni = true)
        {
            // An unchanged value neither rewrites the text nor replays the bounce.
            if (amount == newAmount)
            {
                return;
            }

            amount = newAmount;

            scoreText.text = amount.ToString();

            if (!doAni)
            {
                return;
            }

            // Killing the old bounce and restoring basePos keeps an interrupted punch from leaving
            // the text offset.
            if (ani != null)
            {
                ani.Kill();
            }

            scoreText.transform.localPosition = basePos;

            ani = DOTween.Sequence();
            // A 10-unit upward punch over 0.2 s with vibrato 10, followed by a snap back to the
            // resting position.
            ani.Append(scoreText.transform.DOPunchPosition(new Vector3(0, 10, 0), 0.2f, 10));
            ani.AppendCallback(() => scoreText.transform.localPosition = basePos);
        }
    }
}
