/*
 * The UserBall of the game board: once a shot's volleys have all been fired, the skill used for
 * that shot is spent. Balls still in flight keep the skill they were given in Init.
 */
using UnityEngine;

public class GameUserBall : UserBall {

	protected override void EndShotBall() {
		m_gameSlot.lastUseSkillData = null;
	}
}
