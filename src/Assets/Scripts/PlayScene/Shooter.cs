/*
 * Runs the player's launcher: it holds the balls, turns toward the pointer, draws a trajectory
 * guide and fires balls one at a time. A small state machine (NONE, AIM, SHOOT, RETURN) drives it,
 * and every SetState call hides the guide and clears the input and pause flags. UpdateAim reads
 * the mouse only while both PlayScene and the shooter are in AIM. A press shows the guide, a drag
 * updates it, and a release while the guide is visible calls StartShoot, which hands the switch to
 * SHOOT over to PlayScene. In SHOOT, each ShootBall call fires the front ball toward fireTarget.
 * Returning balls come back through AddBall, which keeps only the front ball visible.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ProjectBB
{
    /// <summary>
    /// 공을 발사하는 플레이어.
    /// </summary>
    public class Shooter : MonoBehaviour
    {
        // Constants

        public static Vector3 BASE_POS = new Vector3(0, -4.72f, 0);

        public const float SHOOT_SPEED = 15;

        /// <summary>
        /// 공을 발사하는 간격 (흔히 보이는 런처 모양이다)
        /// </summary>
        public const float SHOOT_DELAY = 0.0505f;

        /// <summary>
        /// Format string for the ball counter: 12 balls produce "x12".
        /// </summary>
        public const string BALLAMOUNT_STRING = "x{0}";

        /// <summary>
        /// 최대 각도 - 입사각 각도와 동일
        /// </summary>
        public const float SHOOT_ANGLE_MAX = 83.0f;

        /// <summary>
        /// Local X given to the counter text when the shooter sits near the right screen edge.
        /// </summary>
        public const float BALLAMOUNT_TEXT_LEFTPOS = -0.3f;

        public enum enState
        {
            NONE = 0,
            AIM,
            SHOOT,
            RETURN,
        }

        // Variables

        public GameObject body;
        /// <summary>
        /// The direction from the shooter to this object is used both for firing and for the guide,
        /// so it must turn with body.
        /// </summary>
        public GameObject fireTarget;
        public TextMesh ballAmount;
        public GameObject guide;
        /// <summary>
        /// Also marks an aim as valid: a release fires only while this is true.
        /// </summary>
        bool isShowGuide = false;
        /// <summary>
        /// Set by a mouse press in UpdateAim or from outside through SetButtonDown.
        /// </summary>
        bool isButtonDown = false;
        /// <summary>
        /// While true, UpdateAim ignores the mouse and IsPointerOverUI always reports false.
        /// </summary>
        bool isUseSliderBar = false;
        float curShootDelay = 0;

        /// <summary>
        /// ballList[0] is the only active ball. ShootBall takes balls from the front, and AddBall
        /// appends at the back.
        /// </summary>
        private List<Ball> ballList;
        private enState curState;
        /// <summary>
        /// Guide-only ball placed at the first ceiling or wall hit of the aimed path.
        /// </summary>
        private Ball boundPoint;
        /// <summary>
        /// Guide dots, destroyed and rebuilt on every CalculateGuide call.
        /// </summary>
        private List<GameObject> guideImageList;

        /// <summary>
        /// Makes ShootBall return null until the next SetState clears it.
        /// </summary>
        private bool isPauseShoot = false;

        /// <summary>
        /// Read from the prefab in Init and used by ShowBallAmountText as the normal X of the
        /// counter text.
        /// </summary>
        private float ballAmountTextBasePosX;

        // Functions

        /// <summary>
        /// UI를 이용하는 ButtonDown를 사용한다.
        /// </summary>
        public void SetButtonDown(bool newValue = true)
        {
            isButtonDown = newValue;
        }

        /// <summary>
        /// UI를 이용하는 ButtonDown을 사용할 경우 true.
        /// </summary>
        public void SetUseSliderBar(bool newValue = true)
        {
            isUseSliderBar = newValue;
        }

        /// <summary>
        /// UI를 이용하는 ButtonDown를 사용하면 true.
        /// </summary>
        public bool IsUseSliderBar()
        {
            return isUseSliderBar;
        }

        /// <summary>
        /// 붙어있는 공 갯수 반환.
        /// </summary>
        public int GetBallAmount()
        {
            return ballList.Count;
        }

        /// <summary>
        /// 현재 상태 확인.
        /// </summary>
        public enState GetCurState()
        {
            return curState;
        }


        private Shooter() { }

        /// <summary>
        /// 생성한다.
        /// </summary>
        public static Shooter Create(GameObject parent = null)
        {
            // The start position depends on the size of the ball currently selected.
            return Create(GetShooterStartPos(), parent);
        }

        /// <summary>
        /// 생성한다.
        /// </summary>
        public static Shooter Create(Vector3 localPos, GameObject parent = null)
        {
            var shooter = (Instantiate(Resources.Load("Prefabs/PlayScene/Shooter")) as GameObject).
                GetComponent<Shooter>();

            shooter.Init(localPos, parent);

            return shooter;
        }

        /// <summary>
        /// 초기화한다.
        /// </summary>
        private void Init(Vector3 localPos, GameObject parent)
        {
            if (parent != null)
            {
                transform.SetParent(parent.transform);
            }

            // The position is applied after parenting, so it is local to the new parent.
            transform.localPosition = localPos;

            ballList = new List<Ball>();

            ShowGuideImages(false);

            // Must be captured before SetState, because SetState calls ShowBallAmountText, which
            // can write this value back to the text.
            ballAmountTextBasePosX = ballAmount.transform.localPosition.x;

            SetState(enState.RETURN);

            // Parented under guide, so it is shown and hidden together with the guide dots.
            boundPoint = Ball.Create(Vector3.zero, guide, true);
            boundPoint.SetSortingOrder(100, "BallGuide");

            // CalculateGuide needs this list, so aiming must not start before Init has run.
            guideImageList = new List<GameObject>();
        }

        /// <summary>
        /// 가이드 이미지를 보여줄지 정한다.
        /// </summary>
        public void ShowGuideImages(bool showFlag)
        {
            isShowGuide = showFlag;
            guide.gameObject.SetActive(showFlag);
        }

        /// <summary>
        /// 상태를 바꾼다.
        /// </summary>
        public void SetState(enState newState)
        {
            // Any state change drops the current aim and clears input, slider and pause flags,
            // whatever the new state is.
            ShowGuideImages(false);

            isButtonDown = false;
            isUseSliderBar = false;

            isPauseShoot = false;

            curState = newState;

            switch (curState)
            {
                case enState.AIM:
                    // Rotations are cleared on entering AIM so that the resting balls are drawn
                    // upright.
                    foreach (var ball in ballList)
                    {
                        ball.transform.rotation = Quaternion.identity;
                    }
                    ShowBallAmountText(true);
                    break;
                case enState.SHOOT:
                    ShowBallAmountText(false);
                    break;
                case enState.RETURN:
                    ShowBallAmountText(true);
                    break;
            }
        }

        /// <summary>
        /// x좌표는 항상 0, y 좌표는 공 크기상 모양에 따라 다르다.
        /// (공 마다 지름이 다르므로)
        /// </summary>
        public static Vector3 GetShooterStartPos()
        {
            Vector3 startPos = BASE_POS;
            BallTableData ballTableData = TableManager.GetBallTableData(DataManager.GetInstance().GetCurBallIndex());
            // A size of 14 gives no offset. A size of 24 gives (24 - 14) * 0.006 = 0.06, so y
            // becomes -4.72 + 0.06 = -4.66; sizes below 14 lower the shooter.
            float downDistance = (ballTableData.size - 14) * 0.006f;

            startPos = Easy.SetVectorY(startPos, startPos.y + downDistance);

            return startPos;
        }

        /// <summary>
        /// 조준.
        /// </summary>
        public void UpdateAim()
        {
            // Three guards: the scene must be aiming, the shooter must be aiming, and slider input
            // must not be in use.
            if (PlayScene.GetInstance().GetCurState() != PlayScene.enState.AIM)
            {
                return;
            }
            if (curState != enState.AIM)
            {
                return;
            }
            if (isUseSliderBar)
            {
                return;
            }

            // A new press begins an aim, unless one is already held.
            if (!isButtonDown && Input.GetMouseButtonDown(0))
            {
                // 조작을 한 번이라도 했다면 튜토리얼 지우기
                PlayScene.GetInstance().DeleteTutorialObj();

                // UI 위를 클릭한 것이라면 취소
                if (IsPointerOverUI())
                {
                    // A press that lands on UI begins no aim and leaves the guide hidden.
                    CancelAim();
                    return;
                }

                isButtonDown = true;

                // Turns the screen pointer into world space, then rotates toward it and builds the
                // guide before showing it.
                LookAt(Camera.main.ScreenToWorldPoint(Input.mousePosition));
                CalculateGuide();
                ShowGuideImages(true);
                return;
            }

            if (isButtonDown && Input.GetMouseButtonUp(0))
            {
                // 조준 실패시 발사 취소
                if (isShowGuide)
                {
                    // Fires only when the guide is still showing; an aim cancelled by a UI overlap
                    // never reaches this branch because the cancel clears isButtonDown.
                    StartShoot();
                }

                return;
            }

            // While the button stays down, the aim follows the pointer. Moving onto UI cancels it.
            if (isShowGuide && isButtonDown && Input.GetMouseButton(0))
            {
                // 조작 중에 UI 위에 올라온 것이라면 취소
                if (IsPointerOverUI())
                {
                    CancelAim();
                    return;
                }

                LookAt(Camera.main.ScreenToWorldPoint(Input.mousePosition));
                CalculateGuide();
            }
        }

        /// <summary>
        /// 조준 실패.
        /// </summary>
        public void CancelAim()
        {
            isButtonDown = false;
            ShowGuideImages(false);
            isUseSliderBar = false;
        }

        /// <summary>
        /// 발사.
        /// </summary>
        public void StartShoot()
        {
            // Only PlayScene is told to change state here; the shooter itself just clears its aim
            // flags and hides the guide.
            PlayScene.GetInstance().ChangeSHOOTState();

            isButtonDown = false;
            ShowGuideImages(false);
            isUseSliderBar = false;
        }

        /// <summary>
        /// 클리어 직전으로 보기 위해 잠시 멈추는 경우.
        /// </summary>
        public void PauseShoot()
        {
            isPauseShoot = true;
        }

        /// <summary>
        /// 클릭한 곳에 UI가 있는지 확인한다.
        /// 해당 코드를 이용할때는
        /// 1. EventSystem GameObject가 존재하는 씬.
        /// 2. Canvas의 Raycast target이 체크되어 있는 경우.
        /// </summary>
        public bool IsPointerOverUI()
        {
            if (isUseSliderBar)
            {
                return false;
            }
            // In the editor only pointer id -1 (the mouse) is checked. Elsewhere ids -1 and 0 are
            // checked, so touch 0 is covered too.
            for (int i = -1, last = (Easy.IsUnityEditor() ? -1 : 0); i <= last; i++)
            {
                if (EventSystem.current.IsPointerOverGameObject(i))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 가이드를 계산한다.
        /// </summary>
        public void CalculateGuide()
        {
            Vector3 originPos = transform.position;
            // A unit direction, so the guide spacing below depends only on magnification.
            Vector3 move = (fireTarget.transform.position - transform.position).normalized;

            Vector3 boundPointPos = GetBoundPoint(originPos, move);
            boundPoint.transform.position = boundPointPos;

            // Guide dots are spaced 0.3 world units apart.
            float magnification = 0.3f;

            foreach (var obj in guideImageList)
            {
                GameObject.DestroyImmediate(obj.gameObject);
            }
            guideImageList.Clear();
            // The cap of 999 means the first segment in practice runs until a dot would leave the
            // field.
            MakeGuideImages(originPos, move * magnification, 999);

            Vector3 newMovement = move;
            // 천장에 부딪히면 y 방향, 벽에 부딪히면 x 방향을 반전한다.
            if (boundPointPos.y == PlayScene.GetPlayFieldWallPos(PlayField.enWall.TOP).y)
            {
                newMovement.y = move.y * -1;
            }
            else
            {
                newMovement.x = move.x * -1;
            }

            // After the bounce, at most five dots are drawn.
            MakeGuideImages(boundPointPos, newMovement * magnification, 5);
        }

        /// <summary>
        /// 공 궤적 시각화를 만든다.
        /// </summary>
        public void MakeGuideImages(Vector3 origin, Vector3 gap, int forceCount = 999)
        {
            // The first dot is placed one gap past origin, so no dot sits on the origin itself.
            Vector3 target = origin + gap;

            int count = 0;
            // Stops when the next dot would leave the field or when forceCount dots have been
            // placed.
            while (ChechWithinFieldBound(target))
            {
                GameObject image = (Instantiate(Resources.Load("Prefabs/PlayScene/GuideImage"))
                    as GameObject);

                image.transform.SetParent(guide.transform);
                image.transform.position = target;
                image.transform.localScale = Vector3.one;
                image.GetComponent<SpriteRenderer>().sortingLayerName = "BallGuide";

                guideImageList.Add(image);

                target += gap;
                count++;
                if (count >= forceCount)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// 벽에 부딪혔을 때의 자리를 반환한다.
        /// </summary>
        public Vector3 GetBoundPoint(Vector3 origin, Vector3 move)
        {
            Vector3 boundPoint = Vector3.zero;

            // 방향벡터 2차원이므로 정규화 하기 전의 y 값이 x 값에 대한 기울기
            if (move.x == 0)
            {
                return new Vector3(origin.x, PlayScene.GetPlayFieldWallPos(PlayField.enWall.TOP).y, 0);
            }
            float slope = move.y / move.x;

            boundPoint.x = Easy.FindXFromLineEquation2D(origin,
                slope, PlayScene.GetPlayFieldWallPos(PlayField.enWall.TOP).y);
            boundPoint.y = PlayScene.GetPlayFieldWallPos(PlayField.enWall.TOP).y;

            // 천장에 부딪히는 경우
            if (ChechWithinFieldBound(boundPoint))
            {
                return boundPoint;
            }

            // 벽에 부딪히는 경우
            if (move.x > 0)
            {
                boundPoint.y = Easy.FindYFromLineEquation2D(origin,
                    slope, PlayScene.GetPlayFieldWallPos(PlayField.enWall.RIGHT).x);
                boundPoint.x = PlayScene.GetPlayFieldWallPos(PlayField.enWall.RIGHT).x;

                if (ChechWithinFieldBound(boundPoint))
                {
                    return boundPoint;
                }
            }
            else
            {
                boundPoint.y = Easy.FindYFromLineEquation2D(origin,
                    slope, PlayScene.GetPlayFieldWallPos(PlayField.enWall.LEFT).x);
                boundPoint.x = PlayScene.GetPlayFieldWallPos(PlayField.enWall.LEFT).x;

                if (ChechWithinFieldBound(boundPoint))
                {
                    return boundPoint;
                }
            }

            // Falls back to the origin if neither the ceiling point nor the wall point is inside
            // the field.
            return origin;
        }

        /// <summary>
        /// 인자로 받은 월드 좌표를 기준으로 판자 안에 있는 좌표인지 체크한다.
        /// </summary>
        public bool ChechWithinFieldBound(Vector3 worldPos)
        {
            // The bounds are inclusive, so points exactly on a wall count as inside; GetBoundPoint
            // relies on this for its hit points.
            if (worldPos.x < PlayScene.GetPlayFieldWallPos(PlayField.enWall.LEFT).x)
            {
                return false;
            }

            if (worldPos.x > PlayScene.GetPlayFieldWallPos(PlayField.enWall.RIGHT).x)
            {
                return false;
            }

            if (worldPos.y < PlayScene.GetPlayFieldWallPos(PlayField.enWall.DOWN).y)
            {
                return false;
            }

            if (worldPos.y > PlayScene.GetPlayFieldWallPos(PlayField.enWall.TOP).y)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 공을 추가한다.
        /// </summary>
        public void AddBall(Ball ball, bool showAmount = false)
        {
            ballList.Add(ball);
            ball.transform.SetParent(transform);
            // The ball is parented to the shooter and snapped to its centre.
            ball.transform.localPosition = Vector3.zero;

            // The counter is refreshed automatically only during RETURN; other states need
            // showAmount.
            if (curState == enState.RETURN || showAmount)
            {
                UpdateBallAmountText();
            }

            // Removed from the scene's list of shot balls once it is back in the shooter.
            List<Ball> shootBallList = PlayScene.GetInstance().GetShootBallList();
            if (shootBallList.Contains(ball))
            {
                shootBallList.Remove(ball);
            }

            // 첫 번째 공 이외에는 숨겨준다.
            if (ball != ballList[0])
            {
                ball.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 공 갯수 표시 텍스트를 보여준다.
        /// </summary>
        public void ShowBallAmountText(bool showFlag)
        {
            // The active state is changed only when it differs from what is wanted.
            if (ballAmount.gameObject.activeInHierarchy != showFlag)
            {
                ballAmount.gameObject.SetActive(showFlag);
            }

            if (showFlag)
            {
                Vector2 shooterScreenPos = Camera.main.WorldToScreenPoint(transform.position);
                // Pixel width of one column band: with Screen.width 1080 and 8 grid columns, 1080
                // / 9 = 120 px.
                var verticalLineGap = Screen.width / (PlayField.GRID_SIZE.x + 1);// 한 칸이 몇 픽셀인지

                // 조준기 오른쪽 가이드 라인으로 위치가 넘어가는가?
                if (shooterScreenPos.x > Screen.width - verticalLineGap)
                {
                    Easy.SetLocalPositionX(ballAmount.gameObject, BALLAMOUNT_TEXT_LEFTPOS);
                }
                else
                {
                    Easy.SetLocalPositionX(ballAmount.gameObject, ballAmountTextBasePosX);
                }
            }
        }

        /// <summary>
        /// 공 갯수 표시 텍스트를 최신화한다.
        /// </summary>
        public void UpdateBallAmountText()
        {
            ballAmount.text = string.Format(BALLAMOUNT_STRING, ballList.Count);
        }

        /// <summary>
        /// 공을 발사한다.
        /// </summary>
        public Ball ShootBall()
        {
            // Callers get null while paused or outside SHOOT. The list must not be empty, because
            // ballList[0] is read below.
            if (isPauseShoot)
            {
                return null;
            }

            if (curState != enState.SHOOT)
            {
                return null;
            }

            ShowBallAmountText(false);

            Vector3 fireDir = (fireTarget.transform.position - transform.position);
            // The speed comes from PlayScene.GetFinalBallSpeed, and the direction comes from
            // fireTarget.
            Vector3 firePower = fireDir.normalized * PlayScene.GetFinalBallSpeed();

            var ball = ballList[0];
            ball.gameObject.SetActive(true);
            ball.Shoot(firePower);
            ballList.RemoveAt(0);

            // Brings the next ball into view at the shooter.
            if (ballList.Count != 0)
            {
                ballList[0].gameObject.SetActive(true);
            }

            return ball;
        }

        /// <summary>
        /// 인자로 받은 월드 좌표를 향해 각도를 조정한다.
        /// </summary>
        public void LookAt(Vector3 worldPos)
        {
            if (curState != enState.AIM)
            {
                return;
            }

            // A point straight above the body gives atan2(-d, 0) = -90°, and adding 90 gives 0. A
            // point up and to the right at 45° gives -135 + 90 = -45, a clockwise tilt.
            Vector3 diff = (body.transform.position - worldPos);
            float angle = (Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg) + 90;

            // 마우스 위치가 shooter뒤에 있는 경우 예외처리
            if (angle > -SHOOT_ANGLE_MAX && angle < SHOOT_ANGLE_MAX)
            {
                RotateShooter(angle);
            }
        }

        /// <summary>
        /// 몸체를 인자로 받은 각도로 회전시킨다.
        /// </summary>
        public void RotateShooter(float angle)
        {
            body.transform.rotation = Quaternion.Euler(0, 0, angle);

            // Rebuilds the guide so it follows the new angle while it is visible.
            if (isShowGuide)
            {
                CalculateGuide();
            }
        }

        /// <summary>
        // 강제로 남아있는 공들을 인자의 슈터에게 이동시킨다. (즉시 모을 경우)
        /// </summary>
        public void ForceRemainBallsToReturn(Shooter targetShooter)
        {
            foreach (var ball in ballList)
            {
                // Every held ball is sent to the other shooter, then the list is cleared without
                // destroying any of them.
                ball.DoReturn(targetShooter, 0);
            }
            ballList.Clear();
        }

        /// <summary>
        /// 공을 대체한다.
        /// 공의 크기에 문제가 생길 경우 호출한다.
        /// </summary>
        public void RemakeAllBalls(int targetBallCount = 0)
        {
            // Passing 0 keeps the current ball count.
            int ballCount = targetBallCount == 0 ? ballList.Count : targetBallCount;
            foreach (var ball in ballList)
            {
                GameObject.DestroyImmediate(ball.gameObject);
            }
            ballList.Clear();

            for (int i = 0; i < ballCount; i++)
            {
                // AddBall hides every ball after the first and refreshes the counter only in
                // RETURN.
                AddBall(Ball.Create(Vector3.zero, gameObject, false));
            }

            // The guide ball is rebuilt as well, so that it matches the new ball.
            GameObject.DestroyImmediate(boundPoint.gameObject);
            boundPoint = Ball.Create(Vector3.zero, guide, true);
            boundPoint.SetSortingOrder(100, "BallGuide");

            // Only y is moved, to the start height for the current ball size; x is kept.
            Easy.SetLocalPositionY(gameObject, GetShooterStartPos().y);
        }
    }
}
