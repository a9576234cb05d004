/*
 * Stage item that reacts only to objects tagged Ball. It calls ForceUp on that ball, queues itself
 * on PlayScene's delete list and plays the bounce sound. Other colliders leave the item in place.
 */
using UnityEngine;

namespace ProjectBB
{
    public class ForceUpItem : StageItem
    {
        private ForceUpItem()
        {

        }

        public static ForceUpItem Create(Vector2Int gridPos, GameObject parent = null)
        {
            ForceUpItem newObject = (Instantiate(Resources.Load("Prefabs/PlayScene/StageItem/ForceUpItem")) as GameObject).GetComponent<ForceUpItem>();

            newObject.InitPos(gridPos, parent);

            return newObject;
        }

        public override void DoCollide(GameObject target)
        {
            if (!target.tag.Equals("Ball"))
            {
                return;
            }

            target.GetComponent<Ball>().ForceUp();

            PlayScene.GetInstance().AddDeleteItemList(this);

            SoundManager._PlaySE(ACIndex.SE_BOUNCE, 0.0f, false);
        }
    }
}
