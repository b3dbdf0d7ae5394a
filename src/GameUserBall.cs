/*
 * The UserBall of the game board: once a shot's volleys have all been fired, the skill used for
 * that shot is spent. Balls still in flight keep the skill they were given in Init. The first ball
 * down marks where the next shot starts; a ball caught in a loop gets a random-bounce item.
 */
using UnityEngine;

public class GameUserBall : UserBall {

	private bool m_firstLanded = false;
	private float m_nextShotX;

	protected override void EndShotBall() {
		m_gameSlot.lastUseSkillData = null;
	}

	// The marker moves at the first landing; the pool follows when the last ball is down, so no ball in flight moves.
	public override void OnSetNextBallShotPos(Ball ball) {
		if (m_firstLanded == false) {
			m_firstLanded = true;
			m_nextShotX = ball.trans.position.x;
			m_trans.position = new Vector3(m_nextShotX, m_trans.position.y, m_trans.position.z);
		}
		if (shotBall == false && GetEnableBallCount() <= 1) {
			m_firstLanded = false;
			Transform pool = m_parentBall.transform;
			pool.position = new Vector3(m_nextShotX, pool.position.y, pool.position.z);
		}
	}

	public override void CreateItemRandomBounceLooping(Vector3 worldPos) {
		GameObject go = new GameObject("ItemRandomBounce");
		go.transform.SetParent(m_gameSlot.m_blockList.transform);
		go.transform.position = worldPos;
	}
}
