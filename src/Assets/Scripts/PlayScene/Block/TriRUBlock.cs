/*
 * Instantiates the TriRUBlock prefab and places it at the given grid cell through InitPos;
 * Block.Create maps BLOCK_TRI_RU here.
 */
using UnityEngine;

namespace ProjectBB
{
    public class TriRUBlock : Block
    {
        TriRUBlock()
        {

        }

        public static TriRUBlock Create(Vector2Int gridPos, GameObject parent = null)
        {
            TriRUBlock newObject = (Instantiate(Resources.Load("Prefabs/PlayScene/Block/TriRUBlock")) as GameObject).GetComponent<TriRUBlock>();

            newObject.InitPos(gridPos, parent);

            return newObject;
        }
    }
}
