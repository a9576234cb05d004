/*
 * Obstacle prefab that holds its grid cell: isDroppable is cleared before InitPos registers it, so
 * DoDrop never moves it.
 */
using UnityEngine;

namespace ProjectBB
{
    public class Plate : Obstacle
    {
        private Plate()
        {

        }

        public static Plate Create(Vector2Int gridPos, GameObject parent = null)
        {
            Plate newObject = (Instantiate(Resources.Load("Prefabs/PlayScene/Obstacle/Plate")) as GameObject).GetComponent<Plate>();

            newObject.isDroppable = false;

            newObject.InitPos(gridPos, parent);

            return newObject;
        }
    }
}
