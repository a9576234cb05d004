/*
 * Item that fires on any collision passed on during SHOOT, with no tag check. It plays a vertical
 * line laser, has the play field damage its column by amount, queues itself for deletion and plays
 * the laser sound.
 */
using UnityEngine;

namespace ProjectBB
{
    public class YLaserItem : StageItem
    {
        YLaserItem()
        {

        }

        public static YLaserItem Create(Vector2Int gridPos, GameObject parent = null)
        {
            YLaserItem newObject = (Instantiate(Resources.Load("Prefabs/PlayScene/StageItem/YLaserItem")) as GameObject).GetComponent<YLaserItem>();

            newObject.InitPos(gridPos, parent);

            return newObject;
        }

        /// <summary>
        /// Damage is not flagged as bomb damage, so blocks broken this way still run
        /// DoSomethingWhenBreak.
        /// </summary>
        public override void DoCollide(GameObject target)
        {
            //레이저 이펙트 생성!

            LaserEffect.Create(LaserEffect.enType.LINE_LASER, LaserEffect.enDirection.VERTICAL
                , transform.localPosition, gameObject.transform.parent.gameObject);

            //해당 열의 블록 데미지!
            PlayScene.GetPlayField().DoDamageToColumn(this, gridPos.x, amount, false);

            //삭제할 오브젝트 리스트에 추가
            PlayScene.GetInstance().AddDeleteItemList(this);

            //SE
            SoundManager._PlaySE(ACIndex.SE_LASER, 0.0f, false);
        }
    }
}
