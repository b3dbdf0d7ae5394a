/*
 * Trigger handler for the iron ball. It explodes on the top wall, or on a side wall only while
 * moving toward it, and discounts each active, discountable block it passes by that block's full
 * duration.
 */
using UnityEngine;

public class BallIronCollider : BallCollider {

	private BallIron m_ballIron;

	protected override void Awake() {
		base.Awake();
		// The cast throws if the parent Ball is not a BallIron.
		m_ballIron = (BallIron)m_ball;
	}

	void OnTriggerEnter2D(Collider2D other) {
		if(other.gameObject.tag == "WallTop" ||
				(other.gameObject.tag == "WallLeft" && m_ball.rigid.velocity.x < 0) ||
				(other.gameObject.tag == "WallRight" && m_ball.rigid.velocity.x > 0)) {
			m_ballIron.CollideWall();
		}
		else if(other.gameObject.tag == "BlockBox") {
			BlockBoxCollider blockBoxColl = other.gameObject.GetComponent<BlockBoxCollider>();
			if (other.gameObject.activeSelf && blockBoxColl.blockBox.IsEnableDiscount()) {
				blockBoxColl.blockBox.Discount(blockBoxColl.blockBox.duration, false);
			}
		}
	}
}
