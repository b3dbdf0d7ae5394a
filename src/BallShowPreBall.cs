/*
 * Invisible preview ball that predicts a shot. It stops at the floor, or once it has touched more
 * distinct blocks than SetCollisionBoxMax allows, without notifying UserBall.
 */
using UnityEngine;
using System.Collections.Generic;

public class BallShowPreBall : Ball {

	private int m_collisionBoxMax = 0;
	// 부딪힌 블럭 리스트
	private List<int> m_collisionBoxPosInt = new List<int>();
	public int collisionBoxCount { get{ return m_collisionBoxPosInt.Count; } }

	protected override void Awake() {
		base.Awake();
		m_goBallSprite.gameObject.SetActive(false);
	}

	public void SetCollisionBoxMax(int collisionBoxMax) {
		m_collisionBoxMax = collisionBoxMax;
		m_collisionBoxPosInt.Clear();
	}

	// 충돌 바닥
	public override void CollisionWallBottom() {
		base.CollisionWallBottom();
		Stop();
	}

	// 충돌
	public override void CollisionGameObject(Collision2D other) {
		// 벽
		if (other.gameObject.tag == "WallBottom") {
			if (m_ignoreCollisionWallBottom) {
				return;
			}
			CollisionWallBottom();
		}

		if (other.gameObject.tag == "BlockBox") {
			// Repeat hits on a block already listed are ignored, so only distinct blocks count;
			// with a max of 2, the third new block stops the ball.
			BlockBox blockBox = other.transform.parent.gameObject.GetComponent<BlockBox>();
			int posInt = ConvertToPosInt(blockBox.posInBlockList);
			for(int i = 0; i < m_collisionBoxPosInt.Count; ++i) {
				if(m_collisionBoxPosInt[i] == posInt) {
					return;
				}
			}
			m_collisionBoxPosInt.Add(posInt);
			if(m_collisionBoxPosInt.Count > m_collisionBoxMax) {
				CollisionWallBottom();
			}
		}
	}

	private static int ConvertToPosInt(Vector2 pos) {
		// Packs a grid position into one key, e.g. (3, 5) becomes 3005.
		return (int)(pos.x * 1000 + pos.y);
	}
}
