/*
 * Relays each physics collision on a child collider to the Ball found among its parents, and
 * carries the portal-entry flag that BeyondCollider reads; the flag clears whenever the collider
 * is disabled.
 */
using UnityEngine;

public class BallCollider : MonoBehaviour {

	protected Ball m_ball;
	public Ball ball { get { return m_ball; } }

	private bool m_isHitBeyond;
	public bool isHitBeyond {
		get { return m_isHitBeyond; }
		set { m_isHitBeyond = value; }
	}

	protected virtual void Awake() {
		m_ball = gameObject.GetComponentInParent<Ball>();
		if(m_ball == null) {
			Debug.LogError("[BallCollider] Parent is not Ball : " + name);
		}
	}

	private void OnDisable() {
		m_isHitBeyond = false;
	}

	private void OnCollisionEnter2D(Collision2D other) {
		m_ball.CollisionGameObject(other);
	}
}
