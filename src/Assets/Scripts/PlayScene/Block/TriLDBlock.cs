/*
 * Instantiates the TriLDBlock prefab and places it at the given grid cell through InitPos;
 * Block.Create maps BLOCK_TRI_LD here.
 */
using UnityEngine;

namespace ProjectBB
{
    public class TriLDBlock : Block
    {
        TriLDBlock()
        {

        }

        public static TriLDBlock Create(Vector2Int gridPos, GameObject parent = null)
        {
            TriLDBlock newObject = (Instantiate(Resources.Load("Prefabs/PlayScene/Block/TriLDBlock")) as GameObject).GetComponent<TriLDBlock>();

            newObject.InitPos(gridPos, parent);

            return newObject;
        }
    }
}
