/*
 * Fixed pool of 90 StageSlot objects, created up front under the given parent and parked at world
 * x −10. Slots are taken from the front and returned to the back, and an empty pool yields null.
 * It also holds the stage range whose slots MainScene last assigned, starting at 0–0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ProjectBB
{
    public class StageSlotPool
    {
        private List<StageSlot> list = new List<StageSlot>();
        int poolAmount = 90;
		private IntRange objUseStageRange = new IntRange(0,0);

		public int GetPoolAmount()
		{
			return poolAmount;
        }
        public IntRange GetObjUseStageRange()
        {
            return this.objUseStageRange;
        }

        public StageSlotPool(GameObject parent)
        {
            for(int i=0; i < poolAmount; i++)
            {
                var slot = StageSlot.Create(parent);
                slot.transform.position = new Vector3(-10f, 0f, 0f);

                list.Add(slot);
            }
        }

        public StageSlot GetStageSlot()
        {
            if(list.Count < 1) return null;

            StageSlot slot = list[0];
            list.RemoveAt(0);
            return slot;
        }

        public void ReturnStageSlot(StageSlot usedSlot)
        {
            list.Add(usedSlot);
            return;
        }
    }
}
