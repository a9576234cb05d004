/*
 * Gives grid blocks hit points that a ball hit lowers by one and that items or bombs can cut by an
 * amount or a ratio. The HP is shown as text and as a fill color. Create builds the concrete
 * subclass from the StageObjectData type, registers it in the grid and sets its HP. Every HP
 * change goes through SetHP, which repaints the text and recolors the block against the largest
 * block HP on the play field. A hit plays a short blink tween; breaking marks the block, notifies
 * PlayScene, runs the subclass hook, fades all sprites and destroys the object. The hit and break
 * tweens share blockAni, so starting one kills the other.
 */
using UnityEngine;
using DG.Tweening;
using System;

namespace ProjectBB
{
    public class Block : StageObject
    {
        public const int COLOR_MIN_HP = 1;
        /// <summary>
        /// Upper cap on the HP used for color scaling: a field whose biggest block has 250 HP is
        /// colored as if it had 100.
        /// </summary>
        public const int COLOR_MAX_HP = 100;

        public TextMesh hpText;

        /// <summary>
        /// Overlay sprite flashed on a hit; ShowHitEffect returns without animating when this is
        /// null.
        /// </summary>
        public SpriteRenderer blinkEffect = null;

        /// <summary>
        /// Holds whichever hit or break tween is running, so the next tween or OnDestroy can kill
        /// it.
        /// </summary>
        protected Sequence blockAni = null;

        /// <summary>
        /// Starting value only; Create replaces it through SetHP with the stage data value.
        /// </summary>
        protected int hp = 40;
        protected int colorIndex;
        /// <summary>
        /// Set from the stage data value in Create.
        /// </summary>
        protected int maxColorHP;

        public int GetHP()
        {
            return hp;
        }

        /// <summary>
        /// Picks the prefab subclass by data.type, then stores the grid position and sets both
        /// maxColorHP and the current HP to data.value. The type must be one of the cases below;
        /// otherwise block stays null and the first assignment after the switch throws.
        /// </summary>
        public static Block Create(StageObjectData data, Vector2Int gridPos, GameObject parent = null)
        {
            Block block = null;

            switch (data.type)
            {
                case enObjectType._BLOCK_START:
                    block = RectBlock.Create(gridPos, parent);

                    break;

                case enObjectType.BLOCK_TRI_LD:
                    block = TriLDBlock.Create(gridPos, parent);

                    break;

                case enObjectType.BLOCK_TRI_LU:
                    block = TriLUBlock.Create(gridPos, parent);

                    break;

                case enObjectType.BLOCK_TRI_RD:
                    block = TriRDBlock.Create(gridPos, parent);

                    break;

                case enObjectType.BLOCK_TRI_RU:
                    block = TriRUBlock.Create(gridPos, parent);

                    break;

                case enObjectType.BLOCK_BOMB:
                    block = BombBlock.Create(gridPos, parent);

                    break;

                case enObjectType.BLOCK_ARMOR_OPEN:
                    block = ArmorBlock.Create(gridPos, parent, ArmorBlock.enArmorState.OPENED);

                    break;

                case enObjectType.BLOCK_ARMOR_CLOSED:
                    block = ArmorBlock.Create(gridPos, parent, ArmorBlock.enArmorState.CLOSED);

                    break;

                case enObjectType.BLOCK_FIXED:
                    block = FixedBlock.Create(gridPos, parent);

                    break;

                case enObjectType.BLOCK_FIXEDARMOR_OPEN:
                    block = FixedArmorBlock.Create(gridPos, parent, ArmorBlock.enArmorState.OPENED);

                    break;

                case enObjectType.BLOCK_FIXEDARMOR_CLOSED:
                    block = FixedArmorBlock.Create(gridPos, parent, ArmorBlock.enArmorState.CLOSED);

                    break;
            }

            //블록에 그리드 좌표를 저장
            block.gridPos = gridPos;

            //maxHP 설정
            block.maxColorHP = data.value;

            //현재 체력 설정
            block.SetHP(data.value);

            return block;
        }

        /// <summary>
        /// Handles a ball hit. Once HP is 0 it does nothing; otherwise it plays the sound and
        /// blink, takes one HP and breaks at 0. Example: a block at 1 HP starts a blink and drops
        /// to 0. DoBreak then kills that blink tween and hides the overlay itself.
        /// </summary>
        public override void DoCollide(GameObject target)
        {
            //이미 체력이 없으면 패스
            if (hp <= 0)
            {
                return;
            }

            //블록이 충돌!
            //SE 사운드 재생
            SoundManager._PlaySE(ACIndex.SE_HITBLOCK, 0.0f, false);

            //이펙트 재생
            ShowHitEffect();

            //체력 내리고 체력 0 이하면 바로 DO BREAK!
            SetHP(hp - 1);

            if (hp <= 0)
            {
                DoBreak();
            }
        }

        /// <summary>
        /// Unity calls this after Create has already run SetHP, so the text repeats that value; the
        /// overlay stays hidden until a hit.
        /// </summary>
        public void Start()
        {
            blinkEffect.enabled = false;

            hpText.text = hp.ToString();
        }

        /// <summary>
        /// Saves the current HP, not the starting one, so a stage rebuilt from this data starts the
        /// block at its remaining HP.
        /// </summary>
        public override StageObjectData MakeStageObjectData()
        {
            StageObjectData data = base.MakeStageObjectData();

            data.value = hp;

            return data;
        }

        /// <summary>
        /// Single path for HP changes, so text and color are always refreshed together. The color
        /// depends on the largest block HP on the field, which is read again on each call.
        /// </summary>
        public void SetHP(int _hp)
        {
            hp = _hp;

            hpText.text = hp.ToString();

            SetColor(PlayScene.GetPlayField().GetBiggestBlockHP());
        }

        /// <summary>
        /// Interpolates each RGB channel linearly, from minColor at 1 HP to maxColor at _maxHP
        /// capped at COLOR_MAX_HP. HP is clamped to 1..cap first, so a broken block shows minColor
        /// and a block above the cap shows maxColor. The three-argument Color constructor sets
        /// alpha to 1.
        /// </summary>
        public void SetColor(int _maxHP)
        {
            //색상 정보를 PlayScene에서 가져옴
            var colorInfo = PlayScene.GetInstance().GetBlockColorInfo();
            Color maxColor = colorInfo.maxColor;
            Color minColor = colorInfo.minColor;

            //텍스트 색은 바로 설정
            hpText.color = colorInfo.textColor;

            //최대 체력 제한
            var curMaxHP = _maxHP >= COLOR_MAX_HP ? COLOR_MAX_HP : _maxHP;

            //Lerp 계산용
            if (curMaxHP == 1) //maxHP가 1이면
            {
                // With a cap of 1 the divisor below would be 0, so that case paints minColor
                // directly.
                imageList[0].color = minColor;

                return;
            }

            int maxMinusOne = curMaxHP - 1;

            int curHP = (hp <= curMaxHP) ? hp : curMaxHP;

            if (curHP <= 0)
            {
                curHP = 1;
            }

            // Example: a cap of 100 and hp 50 give (min - max) / 99 times 49, about 49.5% of the
            // way from minColor to maxColor; hp 100 lands exactly on maxColor.
            float red = minColor.r - (minColor.r - maxColor.r) / maxMinusOne * (curHP - 1);
            float green = minColor.g - (minColor.g - maxColor.g) / maxMinusOne * (curHP - 1);
            float blue = minColor.b - (minColor.b - maxColor.b) / maxMinusOne * (curHP - 1);

            //색 반영

            imageList[0].color = new Color(red, green, blue);
        }

        /// <summary>
        /// Flashes blinkEffect from transparent to opaque in 0.02 s. A loop count of 1 plays the
        /// tween once, so the callback simply hides the overlay. isUpdateDone stays false until
        /// that callback, which runs endCallback first. A killed sequence never reaches its
        /// callback.
        /// </summary>
        protected void ShowHitEffect(Action endCallback = null)
        {
            if (blockAni != null)
            {
                blockAni.Kill();
            }

            if (blinkEffect == null)
            {
                return;
            }

            blinkEffect.enabled = true;

            blinkEffect.color = new Color(blinkEffect.color.r, blinkEffect.color.g, blinkEffect.color.b, 0.0f);

            isUpdateDone = false;

            blockAni = DOTween.Sequence();

            blockAni.Append(
                blinkEffect.DOFade(1.0f, 0.02f).SetLoops(1, LoopType.Yoyo)
            ).AppendCallback(() =>
            {
                endCallback?.Invoke();

                isUpdateDone = true;

                blinkEffect.enabled = false;
            });
        }


        /// <summary>
        /// Starts the break. Once willBeDestroyed is set, DoForceDamage ignores this block.
        /// isBombDamage true skips DoSomethingWhenBreak, so a BombBlock broken with that flag does
        /// not blast its row again. The explode effect is placed under transform.parent, which must
        /// exist.
        /// </summary>
        protected void DoBreak(bool isBombDamage = false)
        {
            //부서지면 에니메이션 파괴
            if (blockAni != null)
            {
                blockAni.Kill();
            }

            //곧 파괴됨 표시
            willBeDestroyed = true;

            //PlayScene에 이벤트 호출
            PlayScene.GetInstance().OnBreakBlock(this);

            //파괴될 때 해야할 일
            if (!isBombDamage)
            {
                DoSomethingWhenBreak();
            }

            //효과들 비활성화
            blinkEffect.enabled = false;
            // Disabling the collider stops further ball hits while the block fades out over 0.2 s.
            objectCollider.enabled = false;

            hpText.gameObject.SetActive(false);

            //들어오는 입력 막기
            isUpdateDone = false;

            //사라지는 효과 출력
            float duration = 0.2f;

            blockAni = DOTween.Sequence();

            blockAni.Append(
                imageList[0].DOFade(0.0f, duration).SetEase(Ease.OutSine)
            );

            //인셋 순서대로 같이 페이드 에니메이션 실행
            for (int i = 1; i < imageList.Length; i++)
            {
                // Each extra sprite is inserted at time 0, so it fades alongside imageList[0]
                // rather than after it.
                blockAni.Insert(0.0f, imageList[i].DOFade(0.0f, duration).SetEase(Ease.OutSine));
            }

            blockAni.AppendCallback(() =>
            {
                isUpdateDone = true;

                Destroy(gameObject);
            });

            //파괴 이펙트 출력
            BlockExplodeEffect.Create(gameObject.transform.localPosition, gameObject.transform.parent.gameObject);
        }

        /// <summary>
        /// Hook for subclasses to react to a break; the base block does nothing, and BombBlock uses
        /// it to hit its row.
        /// </summary>
        protected virtual void DoSomethingWhenBreak()
        {

        }

        /*
         * 강제 데미지 처리 함수 : 아이템이나 폭탄에서 사용
         */
        public void DoForceDamage(int damage, bool isBombDamage = false)
        {
            //이미 파괴되는 블록일 경우
            if (IsWillBeDestroyed())
            {
                // Returning here stops chained damage, such as a row hit on a block that is
                // already breaking, from breaking it twice.
                return;
            }

            //HP 깎기
            SetHP((hp - damage >= 0) ? hp - damage : 0);

            //HP가 0보다 크면 히트 에니메이션
            if (hp > 0)
            {
                // The HP was floored at 0 before this check: hp 10 and damage 4 leave 6 and blink,
                // while hp 3 and damage 5 clamp to 0 and go to DoBreak.
                ShowHitEffect();
            }

            //0이하면 부서지기
            else
            {
                DoBreak(isBombDamage);
            }
        }

        /// <summary>
        /// Sets HP to hp times percentDamage, rounded to the nearest integer, so the argument is
        /// the share of HP that remains: hp 10 with 0.5 becomes 5. At hp 1 the result is forced to
        /// 0, since 1 × 0.7 would round back to 1 and the block would never break.
        /// </summary>
        public virtual void DoForceDamage(float percentDamage, bool isBombDamage = false)
        {
            //이미 파괴되는 블록일 경우
            if (IsWillBeDestroyed())
            {
                return;
            }

            //HP 깎기
            // 1로 접근하면 강제 0 당첨
            SetHP(((hp == 1) ? 0 : Mathf.RoundToInt(hp * percentDamage)));

            //HP가 0보다 크면 히트 에니메이션
            if (hp > 0)
            {
                ShowHitEffect();
            }

            //0이하면 부서지기
            else
            {
                DoBreak(isBombDamage);
            }
        }

        /// <summary>
        /// Killing blockAni here keeps its tween and callback from acting on the destroyed block.
        /// </summary>
        public void OnDestroy()
        {
            //파괴 전 에니메이션 파괴
            if (blockAni != null)
            {
                blockAni.Kill();
            }
        }

        /// <summary>
        /// Hides the HP text during the fade-in of StageObject.DoRespawn; DoSomethingAfterRespawn
        /// shows it again.
        /// </summary>
        public override void DoSomethingBeforeRespawn()
        {
            hpText.gameObject.SetActive(false);
        }

        public override void DoSomethingAfterRespawn()
        {
            hpText.gameObject.SetActive(true);
        }
    }
}
