/*
 * Iron-ball variant of Ball that flies with a trail and explodes on walls. Init loads the bomb
 * effect once and puts the trail behind the effect depth, and Shot restarts the trail.
 * CollideWall, called by BallIronCollider, stops the ball, plays the bomb at its position and
 * deactivates the ball 1.5 seconds later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BallIron : Ball {

	private EffectParticle m_effectSkillIronBallBomb;
	public TrailRenderer m_goTrail;

	RenderQueueModifier m_trailRenderQ;

	public override void Init (CSVBallInfo csv, int power, SkillData skillData, float speedScale = 1.0f) {
		base.Init(csv, power, skillData, speedScale);

		if(m_effectSkillIronBallBomb == null) {
			Const.Inst.LoadEffect(Const.EffectType.SkillIronBallBomb, m_userBall.gameSlot.parentSkillEffect, m_userBall.gameSlot.effectDepth, out m_effectSkillIronBallBomb);
		}

		// The render-queue modifier is set up only once per pooled ball, reusing one already on
		// the trail object if present.
		if (m_trailRenderQ == null) {
			m_trailRenderQ = m_goTrail.gameObject.GetComponent<RenderQueueModifier>();

			if(m_trailRenderQ == null) {
				m_trailRenderQ = m_goTrail.gameObject.AddComponent<RenderQueueModifier>();
			}

			m_trailRenderQ.target = m_userBall.gameSlot.effectDepth;
			m_trailRenderQ.type = RenderQueueModifier.renderType.back;
		}

		m_goBallSprite.gameObject.SetActive(true);
		
		m_goTrail.gameObject.SetActive(true);
		m_goTrail.Clear();
	}

	public override void Shot(Vector2 force, int ballIdx, bool checkCollisionCount) {
		base.Shot(force, ballIdx, checkCollisionCount);

		m_goTrail.Clear();

		StartCoroutine("UpdateTrail");
	}

	// 트레일이 앞에 있는 것을 뒤에 있게 하기 위해서 [SortingLayer+2]에서 [SortingLayer+1]로 변경할 때
	// 초기 한 프레임에 길어지는 것을 방지하기 위해 한 프레임 쉼.
	private IEnumerator UpdateTrail() {
		// Trail time is zeroed for one frame and then restored, so the trail starts empty after
		// launch instead of stretching across the first frame.
		yield return null;
		
		float time = m_goTrail.time;
		m_goTrail.time = 0f;
		m_goTrail.Clear();

		yield return null;

		m_goTrail.time = time;
	}

	// 벽에 부딪혀서 없어짐
	public void CollideWall() {
		Stop();
		StartCoroutine("UpdateCollisionWall");
	}

	private IEnumerator UpdateCollisionWall() {
		// 이펙트 발생
		//  -> 스프라이브가 안보이고, 트레일이 꺼지고,
		//	-> 이펙트 발생 가능 경우 시도,
		// -> 몇초동안 대기한 후 삭제

		m_goBallSprite.gameObject.SetActive(false);
		m_goTrail.gameObject.SetActive(false);

		Vector3 worldPos = transform.position;
		// The ball's world position is converted into the effect parent's local space so the bomb
		// appears where the ball stopped.
		Vector3 pos = m_effectSkillIronBallBomb.transform.parent.InverseTransformPoint(worldPos);
		m_effectSkillIronBallBomb.transform.localPosition = pos;
		m_effectSkillIronBallBomb.gameObject.SetActive(true);
		m_effectSkillIronBallBomb.Play();

		SoundManager.Inst.PlaySfx(Const.SoundType.SkillIronBallBomb);

		yield return new WaitForSeconds(0.5f);

		yield return new WaitForSeconds(1f);
		gameObject.SetActive(false);
	}
}
