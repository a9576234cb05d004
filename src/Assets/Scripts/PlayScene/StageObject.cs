/*
 * Common base for blocks, items and obstacles on the stage grid. Create routes StageObjectData by
 * numeric type range to a subclass factory, which loads a prefab and calls InitPos to register
 * itself in the play field grid. Unity collision and trigger callbacks go through ProcessCollide,
 * which forwards to DoCollide only while PlayScene is in SHOOT. DoDrop, DoDelete and DoRespawn run
 * DOTween animations; DoDrop and DoRespawn clear isUpdateDone until theirs end.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace ProjectBB
{
    public abstract class StageObject : MonoBehaviour
    {
        public SpriteRenderer[] imageList;
        public Collider2D objectCollider;

        /// <summary>
        /// When true, the first contact with a ball disables objectCollider.
        /// </summary>
        protected bool isCollideOnce;
        protected bool willBeDestroyed;

        /// <summary>
        /// Kept so a new drop can kill a drop that is still in progress.
        /// </summary>
        protected Sequence dropAni = null;

        /// <summary>
        /// Invoked after each drop animation; StageItem.Create uses it to run CheckBottomLine.
        /// </summary>
        protected System.Action dropCallback = null;

        protected enObjectType objectType;

        public abstract void DoCollide(GameObject target);


        /// <summary>
        /// (-1, -1) marks an object that is not on the grid; IsValidGridPos returns false for it.
        /// </summary>
        protected Vector2Int gridPos = Vector2Int.one * -1;

        protected bool isUpdateDone = true;

        protected bool isDroppable = true;

        public Vector2Int GetGridPos()
        {
            return gridPos;
        }

        public bool IsUpdateDone()
        {
            return isUpdateDone;
        }

        public bool IsWillBeDestroyed()
        {
            return willBeDestroyed;
        }

        public enObjectType GetObjectType()
        {
            return objectType;
        }

        /// <summary>
        /// Type ranges: 1 to 99 are blocks, 101 to 199 items and 201 to 299 obstacles. Any other
        /// value, or a factory that returns null, leaves result null and the assignment below
        /// throws. The final localScale overrides the prefab scale that InitPos kept.
        /// </summary>
        public static StageObject Create(StageObjectData data, Vector2Int gridPos, GameObject parent = null)
        {
            StageObject result = null;

            if ((int)data.type >= 1 && (int)data.type <= 99)
            {
                result = Block.Create(data, gridPos, parent);
            }
            else if ((int)data.type >= 101 && (int)data.type <= 199)
            {
                result = StageItem.Create(data, gridPos, parent);
            }
            else if ((int)data.type >= 201 && (int)data.type <= 299)
            {
                result = Obstacle.Create(data, gridPos, parent);
            }

            result.objectType = data.type;

            //스케일을 오브젝트로 입힘
            result.transform.localScale = PlayField.BASE_SCALE;

            return result;
        }

        /// <summary>
        /// Registers this object in its grid cell before parenting it. SetParent keeps world scale
        /// by default, which can change localScale under a scaled parent. The prefab's local scale
        /// is therefore saved first and restored afterwards.
        /// </summary>
        public void InitPos(Vector2Int _gridPos, GameObject parent)
        {
            //그리드 포지션 설정
            gridPos = _gridPos;

            var pos = PlayScene.GetInstance().playField.GetLocalPosition(gridPos);

            PlayScene.GetInstance().playField.SetObjectToGrid(gridPos.x, gridPos.y, this);

            Vector3 scale = gameObject.transform.localScale;

            if (parent != null)
            {
                transform.SetParent(parent.transform);
            }

            transform.localPosition = pos;
            transform.localScale = scale;
        }

        public virtual StageObjectData MakeStageObjectData()
        {
            return new StageObjectData(objectType, 0);
        }

        public void OnCollisionEnter2D(Collision2D collision)
        {
            ProcessCollide(collision.gameObject);
        }

        public void OnTriggerEnter2D(Collider2D collision)
        {
            ProcessCollide(collision.gameObject);
        }


        /// <summary>
        /// Collisions outside the SHOOT state are dropped. For an isCollideOnce object the collider
        /// is disabled before DoCollide, so later contacts are not reported.
        /// </summary>
        public void ProcessCollide(GameObject target)
        {
            //충돌이 가능한 스테이그인지 체크
            if (PlayScene.GetInstance().GetCurState() != PlayScene.enState.SHOOT)
            {
                return;
            }

            //공일경우, 한번만 충돌하는 Object일경우
            if (target.tag.Equals("Ball") && isCollideOnce == true)
            {
                objectCollider.enabled = false;
            }

            DoCollide(target);
        }

        /// <summary>
        /// Moves the object exactly one row down, for example from (2, 3) to (2, 4). It moves only
        /// when droppable, not already on the last row, and the cell below is empty. The grid is
        /// updated before the 0.5 s tween starts, so the new cell is taken while the object slides.
        /// </summary>
        public virtual void DoDrop()
        {
            if (!isDroppable)
            {
                return;
            }

            //*** 이미 바닥에 있는지 체크
            if (gridPos.y >= PlayField.GRID_SIZE.y - 1)
            {
                return;
            }

            //*** 바로 밑에 다른 오브젝트가 있는지 체크
            if (PlayScene.GetInstance().playField.GetObject(gridPos.x, gridPos.y + 1) != null)
            {
                return;
            }

            //강하중일수도 있으니 혹시 모르니 에니메이션 킬하주기
            if (dropAni != null)
            {
                // A killed drop tween skips its callback; the new tween's callback restores
                // isUpdateDone and fires dropCallback.
                dropAni.Kill();
            }

            //에니메이션 끝나기 전 까지는 isUpdateDone을 false
            isUpdateDone = false;

            //gridPos도 변경해줘야 함!
            //우선 기존 gridPos의 오브젝트를 null로 만들기
            //원래 이 자리는 "내"가 차지했던 공간이므로
            PlayScene.GetInstance().playField.SetObjectToGrid(gridPos.x, gridPos.y, null);

            //내 gridPos 바꾸기
            gridPos.y = gridPos.y + 1;

            //새로 바꾼 gridPos의 오브젝트를 "나"로 바꾸기
            PlayScene.GetInstance().playField.SetObjectToGrid(gridPos.x, gridPos.y, this);

            //새 gridPos의 x, y로 로컬 포지션을 얻기
            Vector3 target = PlayScene.GetInstance().playField.GetLocalPosition(gridPos);

            //얻은 로컬 포지션으로 이동 애니메이션 출력
            dropAni = DOTween.Sequence();

            dropAni.Append(
                transform.DOLocalMove(target, 0.5f).SetEase(Ease.InOutQuad)
            ).AppendCallback(() =>
            {
                isUpdateDone = true;

                dropCallback?.Invoke();
            }
            );
        }

        /// <summary>
        /// Frees the grid cell only when gridPos is valid, since objects moved off the grid hold
        /// (-1, -1). It then fades all sprites together over 0.25 s and destroys the GameObject.
        /// </summary>
        public virtual void DoDelete()
        {
            //플레이필드에서 곧 사라지니 NULL 만들어줌
            if (IsValidGridPos())
            {
                PlayScene.GetPlayField().SetObjectToGrid(gridPos.x, gridPos.y, null);
            }

            Sequence deleteAni = DOTween.Sequence();

            deleteAni.Append(
                imageList[0].DOFade(0.0f, 0.25f)
            );

            //인셋 순서대로 같이 페이드 에니메이션 실행
            for (int i = 1; i < imageList.Length; i++)
            {
                deleteAni.Insert(0.0f, imageList[i].DOFade(0.0f, 0.25f));
            }

            deleteAni.AppendCallback(() =>
            {
                Destroy(gameObject);
            });
        }

        public virtual void DoSomethingBeforeRespawn()
        {

        }

        public virtual void DoSomethingAfterRespawn()
        {

        }

        /// <summary>
        /// Records each sprite's alpha and sets it to 0. After 0.2 s it fades every sprite back to
        /// its recorded alpha over 0.5 s, all in parallel. The subclass hooks run before the fade
        /// and after it ends, and isUpdateDone is false throughout.
        /// </summary>
        public virtual void DoRespawn()
        {
            isUpdateDone = false;

            DoSomethingBeforeRespawn();

            List<float> alphaValueList = new List<float>();

            foreach (SpriteRenderer image in imageList)
            {
                alphaValueList.Add(image.color.a);

                //알파값을 0으로 설정함
                image.SetAlpha(0.0f);
            }

            float duration = 0.5f;
            float delay = 0.2f;

            //점점 나타나는 듯한 에니메이션 출력
            Sequence ani = DOTween.Sequence();

            ani.AppendInterval(delay);

            ani.Append(
                imageList[0].DOFade(alphaValueList[0], duration).SetEase(Ease.OutSine)
            );

            //인셋 순서대로 같이 페이드 에니메이션 실행
            for (int i = 1; i < imageList.Length; i++)
            {
                // Inserted at the same delay as imageList[0], so all sprites start fading
                // together.
                ani.Insert(delay, imageList[i].DOFade(alphaValueList[i], duration).SetEase(Ease.OutSine));
            }

            ani.AppendCallback(() =>
            {
                DoSomethingAfterRespawn();

                isUpdateDone = true;
            });
        }

        public void ResetGridPos()
        {
            gridPos = Vector2Int.one * -1;
        }

        /// <summary>
        /// True only when both coordinates lie in 0 to GRID_SIZE - 1.
        /// </summary>
        public bool IsValidGridPos()
        {
            if (gridPos.x < 0)
            {
                return false;
            }

            if (gridPos.x >= PlayField.GRID_SIZE.x)
            {
                return false;
            }

            if (gridPos.y < 0)
            {
                return false;
            }

            if (gridPos.y >= PlayField.GRID_SIZE.y)
            {
                return false;
            }

            return true;
        }
    }

}
