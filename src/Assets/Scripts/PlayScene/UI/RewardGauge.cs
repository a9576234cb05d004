/*
 * Displays event progress as a gauge with reward icons at fixed thresholds. SetReward sets the
 * icon sprites and thresholds and marks rewards already reached without animation. Update then
 * marks each newly reached threshold every frame: it brightens the icon, punches its scale, and
 * adds ruby to the RubyDP for ruby rewards. SetValue briefly tints the bar red while the base
 * gauge changes, and StopAni also kills those colour tweens. SetRubyDP must be called before a
 * ruby reward is reached live.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
namespace ProjectBB
{
    /// <summary>
    /// 이벤트 진행도를 보여주는 게이지.
    /// </summary>
    public class RewardGauge : GaugeBar
    {
        // Veriables

        public Image[] rewardIcon;

        /// <summary>
        /// Read in Awake, and used as the colour the bar fades back to after the red flash.
        /// </summary>
        Color baseBarColor = Color.white;
        private RewardTableData groupData;
        /// <summary>
        /// Gauge value needed for each icon's reward, filled in by SetReward.
        /// </summary>
        private int[] rewardValue;
        /// <summary>
        /// Once true, Update never sets it back to false.
        /// </summary>
        private bool[] rewardGet;

        private RubyDP rubyDP;

        private Tweener colorOnAni;
        private Tweener colorOffAni;

        /// <summary>
        /// 루비 창을 전달한다.
        /// </summary>
        public void SetRubyDP(RubyDP dp)
        {
            rubyDP = dp;
        }

        /// <summary>
        /// 생성시 호출된다.
        /// </summary>
        public void Awake()
        {
            baseBarColor = barImage.color;
        }

        /// <summary>
        /// 보상들의 값을 설정한다.
        /// </summary>
        public void SetReward(RewardTableData _groupData)
        {
            rewardValue = new int[rewardIcon.Length];
            rewardGet = new bool[rewardIcon.Length];
            groupData = _groupData;

            for (int i = 0; i < groupData.rewardList.Length; i++)
            {
                rewardIcon[i].sprite = SpriteList._GetSprite(groupData.rewardList[i].spriteName);
                rewardIcon[i].SetNativeSize();

                // Thresholds are multiples of the gap: the first icon needs 1×, the third needs
                // 3×.
                rewardValue[i] = RewardTableData.REWARD_STAR_GAP * (i + 1);

                // The initial pass marks already reached rewards quietly, with no punch and no
                // ruby grant.
                SetRewardGet(i, GetGaugeValue() >= rewardValue[i], true);
            }
        }

        /// <summary>
        /// 보상을 받을 준비가 됐는지 설정한다.
        /// </summary>
        public void SetRewardGet(int index, bool newValue, bool isInitValue = false)
        {
            // Repeated calls with the same value do nothing, so a reward is granted once per
            // change to true.
            if (!isInitValue && rewardGet[index] == newValue)
            {
                return;
            }

            rewardGet[index] = newValue;

            if (rewardGet[index])
            {
                rewardIcon[index].color = Color.white;

                // The punch and the ruby grant happen only on a live change, never during setup.
                if (!isInitValue)
                {
                    rewardIcon[index].transform
                        .DOPunchScale(Vector3.one * 1.1f, 0.5f, 10);

                    if (groupData.rewardList[index].type == enRewardType.RUBY)
                    {
                        rubyDP.AddAmount(groupData.rewardList[index].amount);
                    }
                }
            }
            else
            {
                // Multiplying white by 0.75 dims every channel, alpha included, to 0.75.
                rewardIcon[index].color = Color.white * 0.75f;
            }
        }

        /// <summary>
        /// 값을 설정한다.
        /// 이하는 기본적인 게이지 동작과 동일하다.
        /// </summary>
        public void SetValue(float newValue, bool isAni = false, float aniDuration = 1, System.Action callback = null)
        {
            // The same value skips the colour flash, but the callback still runs.
            if (GetGaugeValue() == newValue)
            {
                if (callback != null)
                {
                    callback();
                }
                return;
            }

            colorOnAni = barImage.DOColor(Color.red, 0.2f);

            // The base gauge's completion callback is wrapped, so the fade back to the base colour
            // happens before the caller's callback runs.
            base.SetValue(newValue, isAni, aniDuration, () => 
            {
                colorOffAni = barImage.DOColor(baseBarColor, 0.2f);

                if (callback != null)
                {
                    callback();
                }
            });           
        }

        /// <summary>
        /// 매 프레임 호출된다.
        /// </summary>
        public void Update()
        {
            int idx = 0;
            // Only rewards not yet marked are checked against the current gauge value.
            foreach (var reward in rewardValue)
            {
                if (rewardGet[idx] == false)
                {
                    if (GetGaugeValue() >= reward)
                    {
                        SetRewardGet(idx, true);
                    }
                }
                idx++;
            }
        }

        /// <summary>
        /// 애니메이션을 제거한다.
        /// 이하는 기본적인 게이지 동작과 동일하다.
        /// </summary>
        public override void StopAni()
        {
            // The colour tweens are stopped before the base gauge's own animation.
            if (colorOnAni != null)
            {
                colorOnAni.Kill();
            }
            if (colorOffAni != null)
            {
                colorOffAni.Kill();
            }

            base.StopAni();
        }
    }
}
