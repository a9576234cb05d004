/*
 * Models a block with two armor plates that slide between a closed and an open layout. While the
 * plates are closed, ball hits and non-bomb forced damage are ignored; once open, both go through
 * to the base Block. Each drop flips the armor with an animation, and a respawn flips it only on
 * odd turn counts. Create loads the prefab, places it on the grid and applies the initial state
 * without animation.
 */
using UnityEngine;
using DG.Tweening;

namespace ProjectBB
{
    /// <summary>
    /// 개폐 가능한 블록.
    /// </summary>
    public class ArmorBlock : Block
    {
        // Constants

        public static float[] CLOSED_POS = new float[] { -0.125f, 0.135f };
        /// <summary>
        /// Index 0 is the local X of the left plate (armorImages[0]) and index 1 is the local X of
        /// the right plate, for each of the two states.
        /// </summary>
        public static float[] OPEN_POS = new float[] { -0.37f, 0.35f };

        public enum enArmorState
        {
            CLOSED = 0,
            OPENED,
        }

        // Variables

        public SpriteRenderer[] armorImages;

        /// <summary>
        /// DoCollide and DoForceDamage read this to decide whether to pass the hit through to the
        /// base class.
        /// </summary>
        protected enArmorState armorState;
        /// <summary>
        /// Kept so that a new animated change can kill a slide that has not finished.
        /// </summary>
        protected Sequence armorAni;

        // Functions

        protected ArmorBlock() { }

        /// <summary>
        /// 생성한다.
        /// </summary>
        public static ArmorBlock Create(Vector2Int gridPos,
            GameObject parent = null, enArmorState initState = enArmorState.CLOSED)
        {
            var armor = (Instantiate(Resources.Load("Prefabs/PlayScene/Block/ArmorBlock")) as GameObject).GetComponent<ArmorBlock>();

            armor.InitPos(gridPos, parent);
            // needAni is left at false, so the plates snap straight into place on creation.
            armor.SetArmorState(initState);

            return armor;
        }

        /// <summary>
        /// 장갑의 상태를 조정한다.
        /// </summary>
        public void SetArmorState(enArmorState newState, bool needAni = false)
        {
            armorState = newState;

            float leftArmorMoveX = (newState == enArmorState.CLOSED ? CLOSED_POS[0] : OPEN_POS[0]);
            float rightArmorMoveX = (newState == enArmorState.CLOSED ? CLOSED_POS[1] : OPEN_POS[1]);

            // Without animation the plates are placed directly, and the method returns before any
            // tween is touched.
            if (!needAni)
            {
                Easy.SetLocalPositionX(armorImages[0].gameObject, leftArmorMoveX);
                Easy.SetLocalPositionX(armorImages[1].gameObject, rightArmorMoveX);
                return;
            }

            // Killing the previous sequence stops two tweens from driving the same plate
            // transforms toward different targets.
            if (armorAni != null)
            {
                armorAni.Kill();
            }

            float duration = 0.2f;
            armorAni = DOTween.Sequence();
            armorAni.Append(armorImages[0].transform.DOLocalMoveX(leftArmorMoveX, duration)
                .SetEase(Ease.OutBounce));
            // Inserting at time 0 makes the right plate move alongside the appended left plate, so
            // both slide together over 0.2 s.
            armorAni.Insert(0, armorImages[1].transform.DOLocalMoveX(rightArmorMoveX, duration)
                .SetEase(Ease.OutBounce));
        }

        /// <summary>
        /// 장갑 상태를 스위치한다.
        /// </summary>
        public void SwitchArmorState()
        {
            enArmorState newState = (armorState == enArmorState.CLOSED ?
                enArmorState.OPENED : enArmorState.CLOSED);

            // A switch always animates, unlike the snap used by Create.
            SetArmorState(newState, true);
        }

        // 공과 부딪혔을 때 호출된다.
        public override void DoCollide(GameObject target)
        {
            // 닫혀있을 때는 영향이 없다.
            if (armorState == enArmorState.CLOSED)
            {
                return;
            }

            base.DoCollide(target);
        }

        // 떨어질 때 호출된다.
        public override void DoDrop()
        {
            base.DoDrop();

            // The base drop runs first, and then the armor toggles.
            SwitchArmorState();
        }

        // 강제로 데미지를 받을 때 호출된다.
        public override void DoForceDamage(float percentDamage, bool isBombDamage = false)
        {
            // 폭탄은 무시 못한다.
            if (!isBombDamage && armorState == enArmorState.CLOSED)
            {
                return;
            }

            base.DoForceDamage(percentDamage, isBombDamage);
        }

        // 재등장 시 호출된다.
        public override void DoRespawn()
        {
            base.DoRespawn();

            // On turn 3 the armor toggles after respawn; on turn 4 it keeps its state.
            if (PlayScene.GetInstance().GetTurnCount() % 2 != 0)
            {
                SwitchArmorState();
            }
        }
    }
}
