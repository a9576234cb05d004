/*
 * Instantiates the TriRDBlock prefab and places it at the given grid cell through InitPos;
 * Block.Create maps BLOCK_TRI_RD here.
 */
using UnityEngine;

namespace ProjectBB
{
    public class TriRDBlock : Block
    {
        TriRDBlock()
        {

        }

        public static TriRDBlock Create(Vector2Int gridPos, GameObject parent = null)
        {
            TriRDBlock newObject = (Instantiate(Resources.Load("Prefabs/PlayScene/Block/TriRDBlock")) as GameObject).GetComponent<TriRDBlock>();

            newObject.InitPos(gridPos, parent);

            return newObject;
        }
    }
}
