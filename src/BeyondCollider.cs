/*
 * Portal trigger that ignores anything not tagged Ball and all preview balls. A ball's first entry
 * only sets its isHitBeyond flag, and each later entry sends it through the parent Beyond.
 */
using UnityEngine;

public class BeyondCollider : MonoBehaviour {

	private Beyond m_beyond;
	public Beyond beyond { get { return m_beyond; } }

	private void Awake() {
		m_beyond = gameObject.GetComponentInParent<Beyond>();
		if(m_beyond == null) {
			Debug.LogError("[BeyondCollider] Parent is not Beyond : " + name);
		}
	}

	private void OnTriggerEnter2D(Collider2D other) {
		if(other.gameObject.tag != "Ball") return;

		BallCollider ballCollider = other.gameObject.GetComponent<BallCollider>();
		if (ballCollider.ball.isPreviewBall) {
			return;
		}
		
		if(ballCollider.isHitBeyond) {
			m_beyond.TriggerBall(ballCollider.ball);
		}
		else {
			ballCollider.isHitBeyond = true;
		}
	}
}
