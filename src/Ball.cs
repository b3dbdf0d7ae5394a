/*
 * Drives one physics ball from launch until it leaves play. Init resets a pooled ball from its CSV
 * row and skill, then Shot applies the launch force. After that, collisions forwarded from child
 * colliders arrive in CollisionGameObject, which applies skill effects, counts repetitive bounces
 * and, once the ball may land, hands the landing position to the owning UserBall and deactivates
 * it. Counters for side walls, portals and ignore-blocks request a random-bounce item when a ball
 * loops, and LateUpdate calls CollisionWallBottom on a ball that goes ten seconds without any
 * collision.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent (typeof (Rigidbody2D))]
[RequireComponent (typeof (CircleCollider2D))]

public class Ball : MonoBehaviour {
	protected UserBall m_userBall;
	public UISprite m_goBallSprite;
	public CircleCollider2D[] m_colliderList;
	private SkillData m_currSkillData;
	private Vector3 m_rotation = new Vector3();
	private int m_ballIdx;
	private Vector2 m_shotForce = Vector2.zero;
	private float m_speed;
	private int m_power = 1;
	public UserBall userBall{ get { return m_userBall; } }
	public SkillData currSkillData{ get { return m_currSkillData; } }
	public Const.SkillType currSkillType {
		get{ return m_currSkillData == null ? Const.SkillType.None : m_currSkillData.skillType; }
	}
	private Transform m_transBallSprite;
	public GameObject m_goColliderWithBlockBoxGuard;
	public int ballIdx{ get{ return m_ballIdx; } }
	private Rigidbody2D m_rigid;
	private float m_radius;
	public Rigidbody2D rigid{ get{ return m_rigid; } }
	public Vector2 shotForce{ get{ return m_shotForce; } }
	public float radius{ get{ return m_radius; } }
	public int power {
		get{ return m_power; }
		set{ m_power = value; }
	}
	/// <summary>
	/// Local position of the previous side-wall hit; Vector3.zero means the current run has no
	/// previous hit.
	/// </summary>
	private Vector3 m_lastCollisionWallPos = new Vector3 ();
	private Vector2 m_lastCollisionWallScreenPos = new Vector2 ();

	private List<Vector2> m_collisionPreviewBoxPos = new List<Vector2> ();

	private bool m_isPowerBoosterFirst = true;
	public int collisionPreviewBoxCount {
		get { return m_collisionPreviewBoxPos.Count; }
	}

	// 도달없이 닿은 블럭이 있는가?
	protected bool m_ignoreCollisionWallBottom;
	// 벽에 연속해서 붙은 횟수
	private int m_collisionWallCnt;
	// 블랙홀로 꺾이지 않고 연속으로 부딪힌 횟수
	private int m_collisionBlackholeCnt;
	// 랜덤 생성 조건 화면
	private static float CreateRandomCollisionWallHeight = 0.0f;
	// 특정 박스로 꺾이지 않고 부딪힌 횟수
	private int m_collisionIgnoreBlockCnt;

	// 연속으로 벽에 부딪혔을 때 TARGET 횟수
	private static int CreateRandomCollisionWallCount = -1;
	// 부딪히지 않을 때 해제하는 시간
	private const int CollisionNoTime = 10;
	private float m_collisionLastTime;

	private bool m_isPreviewBall;
	private int m_previewIdx;
	private bool m_checkCollisionCount;

	public bool isPreviewBall { get{ return m_isPreviewBall; } }
	public int previewIdx { get{ return m_previewIdx; } }
	public bool checkCollisionCount { get{ return m_checkCollisionCount; } }

	public bool isPowerBoosterFirst { 
		get { 
			return m_isPowerBoosterFirst;
		}
		set { 
			m_isPowerBoosterFirst = value;
		}
	}

	// 케시 트렌스폼
	private Transform m_transform;
	public Transform trans{ get{ return m_transform; } }

	protected virtual void Awake() {
		CircleCollider2D circle = gameObject.GetComponent<CircleCollider2D>();
		if (circle) m_radius = circle.radius;
		m_rigid = gameObject.GetComponent<Rigidbody2D>();
		m_ignoreCollisionWallBottom = true;
		m_goColliderWithBlockBoxGuard.SetActive(false);

		m_transBallSprite = m_goBallSprite.transform;

		// 케시
		m_transform = transform;

		// The -1 sentinel makes only the first ball to wake read this threshold from the CSV
		// system values; the static value is then shared by every ball.
		if (CreateRandomCollisionWallCount == -1) {
			CreateRandomCollisionWallCount = (int)CSVManager.Inst.GetSystemValue (CSVSystemValue.Key.CreateRandomCollisionWallCount);
		}

		// Captured once so each Init can restore the sprite tint, whatever colour a previous use
		// left on it.
		m_originColor = m_goBallSprite.color;
	}

	public void SetUserBall(UserBall userBall) {
		m_userBall = userBall;

		// A result of -1 leaves the colliders on their prefab layer.
		int layerBall = userBall.gameSlot.GetLayerBall();
		if(layerBall != -1) {
			for(int i = 0; i < m_colliderList.Length; ++i) {
				m_colliderList[i].gameObject.layer = layerBall;
			}
		}
	}

	/// <summary>
	/// Resets a pooled ball for reuse. Sprite, collider radius, speed, spin and skill come from the
	/// CSV row, and the floor is ignored again until a block is touched. speedScale multiplies the
	/// CSV speed, e.g. speed 500 with scale 1.2 gives 600.
	/// </summary>
	public virtual void Init(CSVBallInfo csv, int power, SkillData skillData, float speedScale = 1.0f) {
		// 스프라이트
		m_goBallSprite.spriteName = csv.ballSpriteName;
		m_goBallSprite.SetDimensions(csv.size, csv.size);
		m_goBallSprite.transform.localRotation = Quaternion.identity;
		m_goBallSprite.color = m_originColor;

		// 콜라이더
		for(int i = 0; i < m_colliderList.Length; ++i) {
			m_colliderList[i].radius = csv.size / 2;
		}

		// 날아가는 속도
		m_speed = csv.speed * speedScale;

		// 회전
		m_rotation.z = csv.rotation;
		m_transBallSprite.localRotation = Quaternion.identity;

		// 도달없이 닿은 블럭이 있는가?
		m_ignoreCollisionWallBottom = true;
		m_goColliderWithBlockBoxGuard.SetActive(false);

		m_power = power;
		m_currSkillData = skillData;

		// Zero disarms the idle timeout in LateUpdate until Shot stamps a real time.
		m_collisionLastTime = 0;

		m_isPowerBoosterFirst = true;
	}

	protected virtual void SetDisable() {
		gameObject.SetActive(false);
	}

	// 멈춤
	public void Stop () {
		rigid.velocity = Vector2.zero;
		rigid.AddForce(Vector3.zero);
	}

	/// <summary>
	/// Velocity is zeroed first so the impulse force * m_speed alone sets the new motion, and the
	/// idle timer and loop counters start fresh.
	/// </summary>
	public virtual void Shot(Vector2 force, int ballIdx, bool checkCollisionCount) {
		// 벽에 연속 부딪혀도 리셋
		ResetCollisionCnt();

		m_ballIdx = ballIdx;
		m_checkCollisionCount = checkCollisionCount;
		m_collisionLastTime = Time.time;

		m_lastCollisionWallPos = Vector3.zero;

		m_rigid.velocity = Vector2.zero;
		m_rigid.AddForce(force * m_speed);
		m_shotForce = force;

		// 아이언 볼발사 방향 각도에 맞춰서 회전하도록
		if (currSkillType == Const.SkillType.IronBall) {
			// Vector2.Angle is unsigned (0 to 180 from straight up), so it is negated for
			// rightward shots to turn the sprite clockwise; force (1, 1) gives 45, which becomes
			// -45.
			float angle = Vector2.Angle(force, new Vector2(0, 1));
			if (force.x > 0) {
				angle *= -1;
			}
			m_goBallSprite.transform.localRotation = Quaternion.identity;
			m_goBallSprite.transform.Rotate(new Vector3(0f, 0f, angle));
		}
		else {
			m_goBallSprite.transform.localRotation = Quaternion.identity;
		}
	}

	public void SetCollisionEnable(bool enable) {
		for(int i = 0; i < m_colliderList.Length; ++i) {
			m_colliderList[i].enabled = enable;
		}
	}

	// 블럭에 닿음
	public void SetEnableCollisionWallBottom() {
		// The floor only ends the ball after this call; until then CollisionGameObject ignores
		// WallBottom hits.
		m_ignoreCollisionWallBottom = false;

		if(currSkillType == Const.SkillType.GuardBlock) {
			m_goColliderWithBlockBoxGuard.SetActive(true);
		}
	}

	// 충돌 바닥
	public virtual void CollisionWallBottom() {
		gameObject.SetActive(false);
	}

	// 충돌
	public virtual void CollisionGameObject(Collision2D other) {
		// 벽
		if (other.gameObject.tag == "WallBottom") {
			if (m_ignoreCollisionWallBottom) {
				return;
			}
			// On a counted floor hit this runs first, and the method still continues to the
			// Berserker step and the landing hand-off below.
			CollisionWallBottom();
		}

		// Any collision, floor included, restarts the idle timeout checked in LateUpdate.
		m_collisionLastTime = Time.time;

		// 버서커
		if (currSkillType == Const.SkillType.Berserker) {
			// Each collision adds parameter 0 to power, capped at parameter 1: power 1, adder 2
			// and cap 5 go 3, 5, 5.
			int adder = m_currSkillData.GetParam(0);
			int powerMax = m_currSkillData.GetParam(1);
			m_power += adder;
			if(m_power > powerMax) m_power = powerMax;
		}

		if (other.gameObject.tag == "WallBottom") {
			// The owning UserBall gets this ball as the source of the next shot position before it
			// is disabled.
			m_userBall.OnSetNextBallShotPos(this);
			SetDisable();
		}
		else {
			if(other.gameObject.tag == "BlockBox") {
				// A block hit breaks a run of portal hits, so only uninterrupted portal loops
				// count.
				m_collisionBlackholeCnt = 0;
			}

			// 벽에 지속 부딪히면 보상
			if(other.gameObject.tag == "WallLeft" || other.gameObject.tag == "WallRight") {
				// Only side-wall hits within CreateRandomCollisionWallHeight of the previous one
				// vertically count, i.e. a ball bouncing nearly level between the walls; a wider
				// gap neither counts nor resets the run.
				if(m_lastCollisionWallPos != Vector3.zero) {
					Vector3 nowLocal = m_transform.localPosition;
					Vector3 lastLocal = m_lastCollisionWallPos;
					float diffY = Mathf.Abs(lastLocal.y - nowLocal.y);
					if (diffY <= CreateRandomCollisionWallHeight) {
						// 화면상 시작 위치
						if(m_checkCollisionCount) {
							m_collisionWallCnt++;
							// One hit before the target the screen position is saved, and on the
							// target hit the item is placed from that point and the current one.
							// Both tests use equality, so a run yields at most one item until the
							// count is reset.
							if(m_collisionWallCnt == CreateRandomCollisionWallCount - 1) {
								Vector3 nowPos = m_transform.position;
								Vector2 nowScreen = UICamera.currentCamera.WorldToScreenPoint(nowPos);
								m_lastCollisionWallScreenPos = nowScreen;
							}
							else if(m_collisionWallCnt == CreateRandomCollisionWallCount) {
								Vector3 nowPos = m_transform.position;
								Vector2 nowScreen = UICamera.currentCamera.WorldToScreenPoint(nowPos);
								Vector2 firstScreen = m_lastCollisionWallScreenPos;

								Vector2 secondScreen = new Vector2();
								secondScreen.x = firstScreen.x;
								// secondScreen mirrors the first hit's height about the current
								// hit, and the item goes midway: first (100, 400) and now (600,
								// 420) give second (100, 440) and middle (350, 430).
								secondScreen.y = nowScreen.y + (nowScreen.y - firstScreen.y);

								Vector2 middleScreen = (nowScreen + secondScreen) / 2.0f;
								Vector3 middleWorld = UICamera.currentCamera.ScreenToWorldPoint(middleScreen);
							
								m_userBall.CreateItemRandomBounceLooping(middleWorld);
							}
						}
					}
				}

				// Stored on every side-wall hit, so the next hit is measured against this one.
				m_lastCollisionWallPos = m_transform.localPosition;
			}
			else {
				// Any other contact, blocks included, ends the side-wall run.
				m_collisionWallCnt = 0;
				m_lastCollisionWallPos = Vector3.zero;
			}
		}
	}

	// 무작위 각도 계산
	public void ShotRandomForce(int ballIdx, bool checkCollisionCount) {
		// The angle in degrees is drawn between angleMin and 180 - angleMin, then converted to
		// radians; angleMin 15 gives a direction between 15 and 165 degrees, which always points
		// upward.
		float angleMin = CSVManager.Inst.GetSystemValue(CSVSystemValue.Key.DragAngleMin);
		float angleMax = 180.0f - angleMin;
		float angle = Random.Range(angleMin, angleMax);
		Vector2 dir = new Vector2(Mathf.Cos(2.0f * Mathf.PI * angle / 360.0f), Mathf.Sin(2.0f * Mathf.PI * angle / 360.0f));
		Shot(dir.normalized, ballIdx, checkCollisionCount);
	}

	// 횟수를 초기화
	public void ResetCollisionCnt() {
		m_collisionWallCnt = 0;
		m_collisionBlackholeCnt = 0;

		m_collisionIgnoreBlockCnt = 0;
	}

	// 블랙홀에 부딪힘
	public void CollideBlackhole() {
		// Only balls shot with checkCollisionCount count. With >=, every portal hit from the
		// target onward requests another item until a block hit or Shot resets the count.
		if(m_checkCollisionCount) {
			m_collisionBlackholeCnt++;
			if(m_collisionBlackholeCnt >= CreateRandomCollisionWallCount) {
				m_userBall.CreateItemRandomBounceLooping(transform.position);
			}
		}
	}

	// 특수 박스로 꺽임 방지에 닿음
	public void CollideIgnoreBlock() {
		// Same rule as CollideBlackhole; ResetCollideIgnoreBlock clears only this counter.
		if(m_checkCollisionCount) {
			m_collisionIgnoreBlockCnt++;
			if(m_collisionIgnoreBlockCnt >= CreateRandomCollisionWallCount) {
				m_userBall.CreateItemRandomBounceLooping(transform.position);
			}
		}
	}

	public void ResetCollideIgnoreBlock() {
		m_collisionIgnoreBlockCnt = 0;
	}

	private void FixedUpdate() {
		// Loaded lazily and shared by all balls; zero is taken to mean the value has not been read
		// yet.
		if (CreateRandomCollisionWallHeight == 0) {
			CreateRandomCollisionWallHeight = CSVManager.Inst.GetSystemValue (CSVSystemValue.Key.CreateRandomCollisionWallHeight);
		}

		// 회전
		if (m_rotation.z != 0) {
			m_transBallSprite.Rotate(m_rotation);
		}

		// Skill - 점액볼 (일정 위치를 넘어가면 충돌이 다시 가능하도록)
		if(currSkillType == Const.SkillType.JumpBall) {
			// JumpBall colliders are switched back on once the ball rises past this fixed local
			// height, and the UserBall is notified on every step while the ball stays above it.
			if(m_transform.localPosition.y >= 1037) {
				SetCollisionEnable(true);
				m_userBall.CheckGuideBarJumpBallEnable(m_ballIdx);
			}
		}
	}

	private void LateUpdate() {
		// A zero timestamp means the ball is not in flight; otherwise, more than ten seconds
		// without a collision ends it through CollisionWallBottom.
		if (m_collisionLastTime > 0) {
			if(Time.time - m_collisionLastTime > CollisionNoTime) {
				CollisionWallBottom();
			}
		}
	}

	// 발사하기 전에 도달할 위치를 예상해서 보여주기만 하는 볼을 초기화
	public void InitPreviewBall(int idx) {
		// Preview balls are skipped by the portal colliders.
		m_isPreviewBall = true;
		m_previewIdx = idx;
	}

	private Color m_originColor = Color.white;
}
