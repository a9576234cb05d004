/*
 * Plain block from its own prefab with isDroppable cleared, so DoDrop never moves it down the
 * grid.
 */
using UnityEngine;

namespace ProjectBB
{
    public class FixedBlock : Block
    {
        private FixedBlock() { }

        public static FixedBlock Create(Vector2Int gridPos, GameObject parent = null)
        {
            FixedBlock newObject = (Instantiate(Resources.Load("Prefabs/PlayScene/Block/FixedBlock")) as GameObject).GetComponent<FixedBlock>();

            newObject.isDroppable = false;

            newObject.InitPos(gridPos, parent);

            return newObject;
        }
    }
}
