/*
 * Block prefab that, when it breaks without the bomb flag, plays a ring effect and a horizontal
 * laser, has the play field damage its whole row and plays the bomb sound.
 */
using UnityEngine;
using DG.Tweening;

namespace ProjectBB
{
    public class BombBlock : Block
    {
        BombBlock()
        {

        }

        public static BombBlock Create(Vector2Int gridPos, GameObject parent = null)
        {
            BombBlock newObject = (Instantiate(Resources.Load("Prefabs/PlayScene/Block/BombBlock")) as GameObject).GetComponent<BombBlock>();

            newObject.InitPos(gridPos, parent);

            return newObject;
        }

        /// <summary>
        /// Runs from DoBreak and passes itself, its own row, 9999 and true to DoDamageToRow.
        /// </summary>
        protected override void DoSomethingWhenBreak()
        {
            //폭파 이펙트!
            RingExplodeEffect.Create(transform.localPosition, transform.parent.gameObject, null);

            LaserEffect.Create(LaserEffect.enType.BOMB_LASER, LaserEffect.enDirection.HORIZON, transform.localPosition, transform.parent.gameObject);

            //같은 선상에 있는 블록에 강제로 데미지 주기
            PlayScene.GetPlayField().DoDamageToRow(this, gridPos.y, 9999, true);

            //SE
            SoundManager._PlaySE(ACIndex.SE_BOMBBLOCK, 0.0f, false);
        }
    }
}
