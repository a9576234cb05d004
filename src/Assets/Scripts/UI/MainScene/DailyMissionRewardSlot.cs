/*
 * One reward icon with its amount and a hidden check mark, created under a parent by Create.
 * StartGainAnimation plays a DOTween sequence: a shrink with shake, a bounce, the check mark
 * popping in, a pause, then the optional callback.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectBB
{
	public class DailyMissionRewardSlot : MonoBehaviour
	{
		/// <summary>
		/// Public and mutable; {0} receives reward.amount.
		/// </summary>
		public static string AMOUNT_FORMAT = "{0}";

		public Image icon;
		public Text amount;
		public Image checkMark;
		private Sequence slotAni;
		private Vector3 baseScale = Vector3.one;


		private DailyMissionRewardSlot() { }

		#region Create

		public static DailyMissionRewardSlot Create(Reward reward, GameObject parent)
		{
			GameObject newObject = Instantiate(Resources.Load("Prefabs/MainScene/DailyMissionRewardSlot")) as GameObject;
			DailyMissionRewardSlot _slot = newObject.GetComponent<DailyMissionRewardSlot>();

			_slot.Init(reward);

			_slot.transform.SetParent(parent.transform);
			_slot.transform.localPosition = Vector3.zero;
			_slot.transform.localScale = Vector3.one;

			return _slot;
		}

		public void Init(Reward reward)
		{
			// Init runs before Create sets localScale to one, so baseScale is the prefab's own
			// scale.
			baseScale = this.gameObject.transform.localScale;

			// Only RUBY, and ITEM with index 1 or 2, set a sprite; anything else keeps the
			// prefab's sprite.
			switch (reward.type)
			{
				case enRewardType.RUBY:
					icon.sprite = SpriteList._GetSprite("LoginBonusRubyIcon");
					break;
				case enRewardType.ITEM:
					switch (reward.index)
					{
						case 1:
							icon.sprite = SpriteList._GetSprite("LoginBonusItemIconBomb");
							break;

						case 2:
							icon.sprite = SpriteList._GetSprite("LoginBonusItemIconSpawn");
							break;
					}
					break;
			}

			icon.SetNativeSize();
			amount.text = string.Format(AMOUNT_FORMAT, reward.amount);

			checkMark.gameObject.SetActive(false);
		}

		#endregion

		public void StartGainAnimation(float delay, System.Action callback)
		{
			// Killing the running sequence first keeps two sequences from driving the same
			// transform.
			if (slotAni != null)
			{
				slotAni.Kill();
			}

			this.gameObject.transform.localScale = baseScale;
			checkMark.gameObject.SetActive(true);
			checkMark.transform.localScale = Vector3.zero;

			// After the delay: a 1 s shrink to 80% with a concurrent shake, 0.3 s up to 105%, 0.5
			// s for the check mark to grow from zero, then a 1 s wait. The callback fires delay +
			// 2.8 s after the call.
			slotAni = DOTween.Sequence()
			.AppendInterval(delay)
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
