/*
 * Base for grid items that carry an amount. Create picks the subclass by data.type, sets amount
 * from data.value and hooks dropCallback, so each finished DoDrop calls CheckBottomLine.
 * MakeStageObjectData saves the amount back.
 */
using UnityEngine;

namespace ProjectBB
{
    public abstract class StageItem : StageObject
    {
        protected int amount;

        public override void DoCollide(GameObject target)
        {

        }

        /// <summary>
        /// A type outside the four cases leaves item null, and the SetAmount call after the switch
        /// throws.
        /// </summary>
        public static StageItem Create(StageObjectData data, Vector2Int gridPos, GameObject parent = null)
        {
            StageItem item = null;

            switch (data.type)
            {
                case enObjectType._ITEM_START:
                    item = GainBallItem.Create(gridPos, parent);
                    break;

                case enObjectType.ITEM_XLASER:
                    item = XLaserItem.Create(gridPos, parent);
                    break;

                case enObjectType.ITEM_YLASER:
                    item = YLaserItem.Create(gridPos, parent);
                    break;

                case enObjectType.ITEM_FORCEUP:
                    item = ForceUpItem.Create(gridPos, parent);
                    break;
            }

            //양 설정
            item.SetAmount(data.value);
            item.dropCallback = () =>
            {
                item.CheckBottomLine();
            };

            return item;
        }

        public override StageObjectData MakeStageObjectData()
        {
            StageObjectData data = base.MakeStageObjectData();

            data.value = amount;

            return data;
        }

        public virtual void SetAmount(int newValue)
        {
            amount = newValue;
        }

        /// <summary>
        /// Default: an item that has dropped onto the last row (GRID_SIZE.y - 1) is destroyed.
        /// </summary>
        public virtual void CheckBottomLine()
        {
            if (gridPos.y == PlayField.GRID_SIZE.y - 1)
            {
                Destroy(gameObject);
            }
        }
    }
}
