/*
 * One day of the login bonus calendar, showing the day label, reward icon and amount, created
 * under a slot position by Create. Init hides the gained overlay and check mark for today and
 * later days and marks today. StartCurrentSlotAnimation pulses today's slot in an endless loop.
 * StartGainAnimation kills that loop, plays a shrink, shake, bounce and check mark sequence, then
 * invokes the callback. Both animations share slotAni, so only one runs at a time.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectBB
{
    public class LoginBonusSlot : MonoBehaviour
    {
        /// <summary>
        /// Public and mutable: day 3 renders "Day 3", and an amount of 50 renders "x 50".
        /// </summary>
        public static string DAYDP_FORMAT = "Day {0}";
        public static string BONUS_AMOUNT_FORMAT = "x {0}";

        public CanvasGroup canvasGroup;
		public Image todaySlot;
        public GameObject gainedScreen;
        public GameObject checkMark;
        public Text dayDPText;
        public Image bonusIcon;
        public Text bonusAmount;

        private int dayIndex;
        private Sequence slotAni;
        /// <summary>
        /// Never reassigned, so the animations scale around one, the same scale Create sets.
        /// </summary>
        private Vector3 baseScale = Vector3.one;

        private LoginBonusSlot() { }

        #region Create

        public static LoginBonusSlot Create(LoginBonusTableData data, GameObject parent, int curBonusIndex)
        {
            GameObject newObject = Instantiate(Resources.Load("Prefabs/MainScene/LoginBonusSlot")) as GameObject;
            LoginBonusSlot _slot = newObject.GetComponent<LoginBonusSlot>();

            _slot.Init(data, curBonusIndex);

            _slot.transform.SetParent(parent.transform);
            _slot.transform.localPosition = Vector3.zero;
            _slot.transform.localScale = Vector3.one;

            return _slot;
        }

        private void Init(LoginBonusTableData data, int curBonusIndex)
        {
            Vector3 scale = this.gameObject.transform.localScale;

            this.dayIndex = data.day;

            this.dayDPText.text = string.Format(DAYDP_FORMAT, this.dayIndex);

            // Only RUBY, and ITEM with index 1 or 2, set a sprite; anything else keeps the
            // prefab's icon.
            switch (data.reward.type)
            {
                case enRewardType.RUBY:
                    this.bonusIcon.sprite = SpriteList._GetSprite("LoginBonusRubyIcon");
                    break;
                case enRewardType.ITEM:
                    switch (data.reward.index)
                    {
                        case 1:
                            this.bonusIcon.sprite = SpriteList._GetSprite("LoginBonusItemIconBomb");
                            break;

                        case 2:
                            this.bonusIcon.sprite = SpriteList._GetSprite("LoginBonusItemIconSpawn");
                            break;
                    }
                    break;
            }

            this.bonusIcon.SetNativeSize();
            this.bonusAmount.text = string.Format(BONUS_AMOUNT_FORMAT, data.reward.amount);

            // With today as day 3, days 3 and later hide the overlay and check mark, and only day
            // 3 shows the today marker. Days 1 and 2 keep these objects as the prefab has them.
            if (curBonusIndex <= this.dayIndex)
            {
                this.gainedScreen.gameObject.SetActive(false);
                this.checkMark.gameObject.SetActive(false);

				this.todaySlot.gameObject.SetActive(curBonusIndex == this.dayIndex);
            }
        }

        #endregion

        public void StartCurrentSlotAnimation()
        {
            if (slotAni != null)
            {
                slotAni.Kill();
            }

            // Resets the scale, then loops 0.5 s up to 105% and 0.5 s back; SetLoops(-1) repeats
            // until the sequence is killed.
            this.gameObject.transform.localScale = baseScale;

            slotAni = DOTween.Sequence()
            	.Append(this.transform.DOScale(baseScale * 1.05f, 0.5f).SetEase(Ease.InOutSine))
            	.Append(this.transform.DOScale(baseScale, 0.5f).SetEase(Ease.InOutSine))
            	.SetLoops(-1);
        }


        public void StartGainAnimation(System.Action callback)
        {
            if (slotAni != null)
            {
                // Stops the pulse loop before the gain sequence takes over the transform.
                slotAni.Kill();
            }

            this.gameObject.transform.localScale = baseScale;
            checkMark.gameObject.SetActive(true);
            checkMark.transform.localScale = Vector3.zero;

            // A 1 s shrink to 80% with a concurrent shake, 0.3 s up to 105%, 0.5 s for the check
            // mark to pop in from zero, then a 1 s pause. The callback runs 2.8 s after the call.
            slotAni = DOTween.Sequence()
            .Append(this.transform.DOScale(baseScale * 0.8f, 1).SetEase(Ease.InOutSine))
            .Join(this.transform.DOShakePosition(1, 10, 100, 90, false, true).SetEase(Ease.InQuart))
            .Append(this.transform.DOScale(baseScale * 1.05f, 0.3f).SetEase(Ease.OutElastic))
            .Append(checkMark.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutElastic))
            .AppendInterval(1.0f)
            .AppendCallback(() =>
            {
                if (callback != null) callback();
            });
        }
    }
}
