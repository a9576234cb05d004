/*
 * Armor block from its own prefab that keeps its grid cell, because isDroppable false makes DoDrop
 * return at once.
 */
using UnityEngine;

namespace ProjectBB
{
    public class FixedArmorBlock : ArmorBlock
    {
        private FixedArmorBlock()
        {

        }

        /// <summary>
        /// Hides ArmorBlock.Create with new, so Block.Create calls this type directly to get the
        /// fixed prefab; the armor state is applied after InitPos.
        /// </summary>
        public static new FixedArmorBlock Create(Vector2Int gridPos, GameObject parent = null, enArmorState initState = enArmorState.CLOSED)
        {
            FixedArmorBlock newObject = (Instantiate(Resources.Load("Prefabs/PlayScene/Block/FixedArmorBlock")) as GameObject).GetComponent<FixedArmorBlock>();

            newObject.InitPos(gridPos, parent);

            newObject.SetArmorState(initState, false);
            newObject.isDroppable = false;

            return newObject;
        }
    }
}
