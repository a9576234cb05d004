/*
 * Base for grid objects that ignore collisions. Create maps only _OBSTACLE_START to a Plate and
 * returns null for any other type.
 */
using UnityEngine;

namespace ProjectBB
{
    public abstract class Obstacle : StageObject
    {
        public override void DoCollide(GameObject target)
        {

        }

        public static Obstacle Create(StageObjectData data, Vector2Int gridPos, GameObject parent = null)
        {
            Obstacle result = null;

            switch (data.type)
            {
                case enObjectType._OBSTACLE_START:
                    result = Plate.Create(gridPos, parent);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Bomb damage removes an obstacle outright, using the shared fade-out in DoDelete.
        /// </summary>
        public virtual void DoBombDamage()
        {
            DoDelete();
        }
    }
}
