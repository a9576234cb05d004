/*
 * Spawns a ball from a prefab chosen by the current ball index and moves it through its states:
 * NONE after Init, SHOOT after Shoot, RETURN while flying back, then READY once a shooter takes
 * it. While in SHOOT, each collision keeps the ball at a fixed speed and corrects near-flat
 * angles. Touching the DownWall trigger starts the return to a shooter from PlayScene.
 * Display-only balls skip physics and ignore the wall.
 */
using UnityEngine;
using DG.Tweening;

namespace ProjectBB {
public class Ball : MonoBehaviour {
	//===============================================================================
	//	Public - ENUM
	//===============================================================================
	public enum enState {
		NONE = 0,
		READY,
		SHOOT,
		RETURN,
	};

	//===============================================================================
	//	Public - Components in Prefab
	//===============================================================================
	public Rigidbody2D rigidBody;
	public Collider2D  ballCollider;

	//===============================================================================
	//	Private - Var
	//===============================================================================
	private enState			curState;
	private Sequence		returnAni;
	private bool			isDisplayOnly;
	private int				xAdjustCount;
	private int				yAdjustCount;

	//===============================================================================
	//	Public - Get Function
	//===============================================================================
	public enState GetCurState() {
		return curState;
	}
	
	//===============================================================================
	//	Public - Create & Init Function
	//===============================================================================
	private Ball() { }
	/// <summary>
	/// The prefab path uses the index from DataManager, so index 2 loads
	/// "Prefabs/PlayScene/Ball/Ball2" before Init places it.
	/// </summary>
	public static Ball Create(Vector3 localPos, GameObject parent = null, bool isDisplayOnly = false) {
		int ballIndex = DataManager.GetInstance().GetCurBallIndex();
		GameObject obj = Instantiate(Resources.Load(string.Format("Prefabs/PlayScene/Ball/Ball{0}", ballIndex))) as GameObject;
		Ball com = obj.GetComponent<Ball>();
		com.Init(localPos, parent, isDisplayOnly);
		return com;
	}
	/// <summary>
	/// Scale is saved before SetParent and restored after, because SetParent keeps the world scale
	/// and would change localScale under a scaled parent.
	/// </summary>
	public void Init(Vector3 localPos, GameObject parent, bool _isDisplayOnly) {
		// 스케일값 유지
		Vector3 originScale = transform.localScale;
		
		if (parent != null) {
			transform.SetParent(parent.transform);
		}

		// 스케일값 유지
		transform.localPosition = localPos;
		transform.localScale = originScale;

		// 전시전용
		isDisplayOnly = _isDisplayOnly;
		// Display balls go to the Guide layer, turn kinematic and lose their collider, so they
		// never bounce or return.
		if (isDisplayOnly) {
			// If this is in the display only mode, don't move it
			name = "DisplayBall";
			gameObject.layer = LayerMask.NameToLayer("Guide");
			rigidBody.isKinematic = true;
			ballCollider.enabled = false;
		}

		// Collision handling only runs in SHOOT, so a new ball ignores the physics until Shoot is
		// called.
		curState = enState.NONE;
	}

	//===============================================================================
	//	Public - Interface Function
	//===============================================================================
	public void Shoot(Vector3 shootVector) {
		// Velocity is cleared so the impulse starts from rest. The collider is turned back on
		// because DoReturn turned it off.
		StopBall();
		ballCollider.enabled = true;
		rigidBody.AddForce(shootVector, ForceMode2D.Impulse);
		transform.SetParent(PlayScene.GetInstance().playField.transform);	// 플레이필드로 옮김.
		curState = enState.SHOOT;
	}

	public void BoostBall() {
		// The next OnCollisionEnter2D resets the speed to GetFinalBallSpeed, replacing this
		// multiplied speed.
		rigidBody.velocity *= PlayScene.BOOST_SPEEDUP;
	}

	public void ForceUp() {
		// With x in [-1, 1] and y fixed at 1, the normalized direction always points upward,
		// within 45 degrees of vertical.
		Vector2 dir = new Vector2(Random.Range(-1f, 1f), 1f);
		dir = dir.normalized;
		rigidBody.velocity = dir.normalized * PlayScene.GetFinalBallSpeed();
	}

	public void StopBall() {
		rigidBody.velocity = Vector2.zero;
		rigidBody.angularVelocity = 0;
	}

	//===============================================================================
	//	Public - Unity Part Function
	//===============================================================================
	public void OnTriggerEnter2D(Collider2D collision) {
		if (collision.gameObject.tag.Equals("DownWall") == false) return;

		if (isDisplayOnly)
			return;

		// A ball already returning or ready can't start a second return.
		if (curState != enState.SHOOT) {
			// 리턴 중 또는 리턴핑이 완료되었을 때 벽에 부딫밌다면(말도 안되지만...) 무시
			return;
		}

		StopBall();
		// Only y is snapped to the shooter row; x stays where the ball landed, and that spot picks
		// the target shooter.
		transform.localPosition = Easy.SetVectorY(transform.localPosition, Shooter.GetShooterStartPos().y);

		// 리턴!
		Shooter targetShooter = PlayScene.GetInstance().GetOrMakeNextShooter(transform.localPosition);
		DoReturn(targetShooter, 0.1f);

		// 조정에 쓰였던 시간초기화
		PlayScene.GetInstance().ResetBallAdjustTime();
	}

	public void OnCollisionEnter2D(Collision2D collision) {
		if (curState != enState.SHOOT) {
			return;
		}

		// 이상한 각도로 튕기면 각도를 다시 조정
		if (Mathf.Abs(rigidBody.velocity.x) <= 1f) {
			xAdjustCount++;
			if (xAdjustCount >= 5) {
				float dirX = (rigidBody.velocity.x >= 0) ? 3 : -3;
				rigidBody.velocity = new Vector2(dirX, rigidBody.velocity.y);
			}
		}
		else {
			xAdjustCount = 0;
		}
		if (Mathf.Abs(rigidBody.velocity.y) <= 1.5f) {
			yAdjustCount++;
			if (yAdjustCount >= 5) {
				float dirY = (rigidBody.velocity.y >= 0) ? 3 : -3;
				rigidBody.velocity = new Vector2(rigidBody.velocity.x, dirY);
			}
		}
		else {
			yAdjustCount = 0;
		}

		// 날아다닐때는 정해진 속도를 유지
		Vector2 velocity = rigidBody.velocity;
		// Only the direction is kept. For example, (3,4) at speed 10 becomes (6,8).
		rigidBody.velocity = velocity.normalized * PlayScene.GetFinalBallSpeed();

		// 각도조정에 쓰이는 시간 초기화
		PlayScene.GetInstance().ResetBallAdjustTime();
	}

	//===============================================================================
	//	Public - Other Part Function
	//===============================================================================
	public void DoReturn(Shooter targetShooter, float delay = 0.1f) {
		// The collider is turned off so nothing triggers while the ball flies back.
		StopBall();
		ballCollider.enabled = false;

		curState = enState.RETURN;
		// Any running return tween is killed so two tweens never move the ball at once.
		if (returnAni != null)
			returnAni.Kill();
		returnAni = DOTween.Sequence();
		if (delay > 0f)
			returnAni.AppendInterval(delay);
		// The target's world position is read now, so the ball lands there even if the shooter
		// moves during the delay.
		returnAni.Append(transform.DOMove(targetShooter.transform.position, 0.2f).SetEase(Ease.InOutSine));
		// The shooter takes the ball only after the 0.2s move ends, and only then does the state
		// become READY.
		returnAni.AppendCallback(() => {
			targetShooter.AddBall(this, false);
			curState = enState.READY;
		});
	}

	/// <summary>
	/// A null layer name keeps the current sorting layer. The object needs a SpriteRenderer.
	/// </summary>
	public void SetSortingOrder(int order, string sortingLayerName = null) {
		SpriteRenderer renderer = gameObject.GetComponent<SpriteRenderer>();
		if (sortingLayerName != null) {
			renderer.sortingLayerName = sortingLayerName;
		}
		renderer.sortingOrder = order;
	}
}
}
