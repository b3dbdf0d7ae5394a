/*
 * The collider of a block, tagged BlockBox. A ball hitting it may land on the floor from then on,
 * and a ball in play (not a preview ball) lowers the block by its power.
 */
using UnityEngine;

public class BlockBoxCollider : MonoBehaviour {

	private BlockBox m_blockBox;
	public BlockBox blockBox { get { return m_blockBox; } }

	private void Awake() {
		m_blockBox = gameObject.GetComponentInParent<BlockBox>();
	}

	private void OnCollisionEnter2D(Collision2D other) {
		BallCollider ballCollider = other.gameObject.GetComponent<BallCollider>();
		if (ballCollider == null) return;

		Ball ball = ballCollider.ball;
		ball.SetEnableCollisionWallBottom();
		if (ball.isPreviewBall == false && m_blockBox.IsEnableDiscount()) {
			m_blockBox.Discount(ball.power, true);
		}
	}
}
