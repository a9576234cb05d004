/*
 * Stage item that turns a ball hit into extra balls. On the hit it frees its grid cell and slides
 * down to just above the bottom wall. It then waits until the latest shooter is in RETURN, or
 * until it was forced off the last row. At that point it spawns amount balls that return to the
 * shooter one after another, and destroys itself.
 */
using DG.Tweening;
using UnityEngine;

namespace ProjectBB
{
    public class GainBallItem : StageItem
    {
        public SpriteRenderer itemSprite;
        /// <summary>
        /// Indexed by amount - 1, so amount must be from 1 to the array length: amount 3 shows the
        /// third sprite.
        /// </summary>
        public Sprite[] itemSpriteList;

        /// <summary>
        /// Set when the slide to the wall ends; Update does nothing until then.
        /// </summary>
        bool isWait;
        /// <summary>
        /// Set by CheckBottomLine so the balls are made without waiting for the shooter to return.
        /// </summary>
        bool isForceMakeBalls;

        private GainBallItem()
        {

        }

        public static GainBallItem Create(Vector2Int gridPos, GameObject parent = null)
        {
            GainBallItem newObject = (Instantiate(Resources.Load("Prefabs/PlayScene/StageItem/GainBallItem")) as GameObject).GetComponent<GainBallItem>();

            newObject.InitPos(gridPos, parent);

            // isCollideOnce makes ProcessCollide disable the collider on the first ball hit, so
            // one item pays out only once.
            newObject.isCollideOnce = true;

            return newObject;
        }

        public override void DoCollide(GameObject target)
        {
            //공과 충돌
            if (target.tag.Equals("Ball"))
            {
                //SE
                SoundManager._PlaySE(ACIndex.SE_GAINBALL, 0.0f, false);

                MoveToDownWall();
            }
        }


        public override void SetAmount(int newValue)
        {
            base.SetAmount(newValue);

            itemSprite.sprite = itemSpriteList[amount - 1];
        }

        /// <summary>
        /// Clears the grid cell and resets gridPos to (-1, -1), which makes IsValidGridPos false
        /// from then on. It then tweens world Y to 0.1 above the down wall.
        /// </summary>
        public void MoveToDownWall(float duration = 0.4f)
        {
            //기존 그리드 포지션에서 제거
            PlayScene.GetPlayField().SetObjectToGrid(gridPos.x, gridPos.y, null);

            //그리드 포지션 초기화
            ResetGridPos();

            isUpdateDone = false;

            Sequence moveAni = DOTween.Sequence();

            var pos = PlayScene.GetPlayFieldWallPos(PlayField.enWall.DOWN);

            pos.y += 0.1f;

            moveAni.Append(
                transform.DOMoveY(pos.y, duration).SetEase(Ease.InSine)
            ).AppendCallback(() =>
            {
                isUpdateDone = true;

                isWait = true;
            });
        }

        public void MakeBalls()
        {
            float delay = 0.0f;

            // Example: amount 3 creates three balls whose returns start after 0, 0.1 and 0.2 s.
            for (int i = 0; i < amount; i++)
            {
                //공 생성
                Ball newBall = Ball.Create(gameObject.transform.localPosition, PlayScene.GetPlayField().blocks.gameObject, false);

                PlayScene.GetInstance().GetShootBallList().Add(newBall);

                //타이밍을 늦춰 리턴할 수 있게 설정
                newBall.DoReturn(PlayScene.GetInstance().GetLatestShooter(), delay);

                //타이밍을 늦춰 리턴
                delay += 0.1f;
            }

            Destroy(gameObject);
        }

        public void Update()
        {
            //업데이트가 끝나지 않았다면 패스
            if (!isUpdateDone)
            {
                return;
            }

            //업데이트는 끝났으나 웨이크 상태가 아닐경우
            if (!isWait)
            {
                return;
            }

            if (PlayScene.GetInstance().GetLatestShooter().GetCurState() == Shooter.enState.RETURN || isForceMakeBalls)
            {
                MakeBalls();
            }
        }

        /// <summary>
        /// On the last row this item is not destroyed as in StageItem. It flies to the wall in 0.1
        /// s and pays out its balls without waiting.
        /// </summary>
        public override void CheckBottomLine()
        {
            if (gridPos.y == PlayField.GRID_SIZE.y - 1)
            {
                isForceMakeBalls = true;

                MoveToDownWall(0.1f);
            }
        }
    }
}
