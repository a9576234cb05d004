/*
 * Per-stage record holding its computed grid position and the pooled slot currently shown for it,
 * or null when the stage has none.
 */
using UnityEngine;

namespace ProjectBB
{
    public class StageSlotInfo
    {
		private int stageNumber;
		private Vector3 slotPos = Vector3.zero;
		private StageSlot slotObject;

		public Vector3 GetSlotPos()
		{
			return this.slotPos;
		}
		public void SetSlotObject(StageSlot slotObj)
		{
			this.slotObject = slotObj;
		}
		public StageSlot GetSlotObject()
		{
			return this.slotObject;
		}

		private StageSlotInfo() { }

		public StageSlotInfo(int _stageNumber, Vector3 _slotPos)
        {
            this.stageNumber = _stageNumber;
            this.slotPos = _slotPos;
		}
    }
}
