/*
 * Instantiates the RectBlock prefab and places it at the given grid cell through InitPos;
 * Block.Create maps _BLOCK_START here.
 */
using UnityEngine;

namespace ProjectBB
{
    public class RectBlock : Block
    {
        RectBlock()
        {

        }

        public static RectBlock Create(Vector2Int gridPos, GameObject parent = null)
        {
            RectBlock newObject = (Instantiate(Resources.Load("Prefabs/PlayScene/Block/RectBlock")) as GameObject).GetComponent<RectBlock>();

            newObject.InitPos(gridPos, parent);

            return newObject;
        }
    }
}
