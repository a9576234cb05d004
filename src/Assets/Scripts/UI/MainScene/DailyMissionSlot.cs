/*
 * One numbered mission stage button in the daily mission popup. It keeps a copy of the stage info,
 * shows a clear mark for a cleared stage, and on tap starts that stage through MainScene.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectBB
{
	public class DailyMissionSlot : MonoBehaviour
	{
		public Text missionIndex;
		public Image clearImage;
		public Button button;

		private DailyMissionStageInfo stageInfo;

		private DailyMissionSlot() { }

		#region Create

		public static DailyMissionSlot Create(DailyMissionStageInfo _stageInfo, int _slotIndex, GameObject parent)
		{
			GameObject newObject = Instantiate(Resources.Load("Prefabs/MainScene/DailyMissionSlot")) as GameObject;
			DailyMissionSlot _slot = newObject.GetComponent<DailyMissionSlot>();

			_slot.Init(_stageInfo, _slotIndex);

			_slot.transform.SetParent(parent.transform);
			_slot.transform.localPosition = Vector3.zero;
			_slot.transform.localScale = Vector3.one;

			return _slot;
		}

		public void Init(DailyMissionStageInfo _stageInfo, int _slotIndex)
		{
			// Stores the result of DoClone rather than the object passed in.
			stageInfo = _stageInfo.DoClone();

			missionIndex.text = string.Format("{0}", _slotIndex);

			clearImage.gameObject.SetActive(stageInfo.isClear);
			// A cleared stage cannot be tapped.
			button.interactable = !stageInfo.isClear;
		}

		#endregion

		public void OnTap()
		{
			// Disabled before the stage starts, so a second tap cannot start it again.
			DisableButton();
			MainScene.GetInstance().StartDailyMissionStage(stageInfo.index);
		}

		public void DisableButton()
		{
			button.interactable = false;
		}
	}
}
