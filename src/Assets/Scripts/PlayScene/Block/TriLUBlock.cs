/*
 * Instantiates the TriLUBlock prefab and places it at the given grid cell through InitPos;
 * Block.Create maps BLOCK_TRI_LU here.
 */
using UnityEngine;

namespace ProjectBB
{
    public class TriLUBlock : Block
    {
        TriLUBlock()
        {

        }

        public static TriLUBlock Create(Vector2Int gridPos, GameObject parent = null)
        {
            TriLUBlock newObject = (Instantiate(Resources.Load("Prefabs/PlayScene/Block/TriLUBlock")) as GameObject).GetComponent<TriLUBlock>();

            newObject.InitPos(gridPos, parent);

            return newObject;
        }
    }
}
