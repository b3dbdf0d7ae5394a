/*
 * Paired portal skill: a ball entering one side is moved to the pair's height at its own x. Init
 * starts or extends the active time and plays the appearance effect on both sides. LateUpdate
 * watches the end time, then replays that effect and deactivates the object once it finishes.
 * TriggerBall is called by BeyondCollider and shows a brief flash, skipped while one is already
 * running.
 */
using UnityEngine;
using System.Collections;

public class Beyond : MonoBehaviour {

	public GameObject m_effectParent; // 생성되는 이펙트가 들어갈 부모
	public Transform m_beyondPair; // 연계해서 이펙트를 생성할 Beyond
	public GameObject m_effectParentPair; // 연계해서 이펙트를 생성할 Beyond의 부모
	private EffectParticle m_goEffectCreate; // 생성되는 이펙트
	private EffectParticle m_goEffectCreatePair; // 연계해서 이펙트를 생성할 Beyond 생성 이펙트

	public GameObject m_goTriggerBall;
	public GameObject m_goTriggerBallPair;

	private bool m_isPlaying;
	public bool isPlaying { get { return m_isPlaying; } }

	private float m_endTime;

	private bool m_triggerLock;

	private void OnDisable() {
		m_endTime = 0f;
		m_triggerLock = false;
	}

	public void Init(float duration, GameObject effectDepth) {
		// Casting again while active adds the duration to the remaining time; a cast after the
		// end time, even while the closing effect plays, starts from now. All times use RealTime.time.
		if (m_endTime > RealTime.time) {
			m_endTime += duration;
		}
		else {
			m_endTime = RealTime.time + duration;
		}
		m_isPlaying = true;

		if(m_goEffectCreate == null) {
			Const.Inst.LoadEffect(Const.EffectType.SkillBeyondFlash, m_effectParent, effectDepth, out m_goEffectCreate);
		}
		if(m_goEffectCreatePair == null) {
			Const.Inst.LoadEffect(Const.EffectType.SkillBeyondFlash, m_effectParentPair, effectDepth, out m_goEffectCreatePair);
		}

		m_goTriggerBall.SetActive(false);
		m_goTriggerBallPair.SetActive(false);

		StopCoroutine("CoDisableEffect");
		StopCoroutine("PlayCreateEffect");
		StartCoroutine("PlayCreateEffect");

		SoundManager.Inst.PlaySfx(Const.SoundType.SkillBeyond);
	}

	IEnumerator PlayCreateEffect() {
		m_goEffectCreate.gameObject.SetActive(true);
		m_goEffectCreatePair.gameObject.SetActive(true);

		m_goEffectCreate.Play();
		m_goEffectCreatePair.Play();

		while(m_goEffectCreate.IsPlaying() || m_goEffectCreatePair.IsPlaying()) {
			yield return null;
		}

		m_goEffectCreate.Stop();
		m_goEffectCreatePair.Stop();

		m_goEffectCreate.gameObject.SetActive(false);
		m_goEffectCreatePair.gameObject.SetActive(false);
	}

	public void TriggerBall(Ball ball) {
		if (ball != null) {
			// 공의 x위치에 이계의 y위치 설정
			float x = ball.trans.position.x;
			float y = m_beyondPair.position.y;
			Vector3 worldPos = new Vector3(x, y);

			// The target point is converted into the ball's parent space because the ball is
			// positioned through localPosition.
			Vector2 pos = ball.transform.parent.InverseTransformPoint(worldPos);
			ball.transform.localPosition = pos;

			// 공에 블랙홀에 맞았다는 정보 전송
			ball.CollideBlackhole();

			if (!m_triggerLock) {
				// 이펙트
				StartCoroutine("PlayTriggerEffect");
			}
		}
	}

	IEnumerator PlayTriggerEffect() {

		// m_triggerLock holds for the 0.1 second flash, so overlapping triggers do not start a
		// second one.
		m_triggerLock = true;
		m_goTriggerBall.SetActive(true);
		m_goTriggerBallPair.SetActive(true);

		yield return new WaitForSeconds(0.1f);

		m_goTriggerBall.SetActive(false);
		m_goTriggerBallPair.SetActive(false);
		m_triggerLock = false;
	}

	void LateUpdate() {
		if (m_endTime > 0f) {
			float seconds = m_endTime - RealTime.time;
			// m_isPlaying makes this fire once per activation.
			if (seconds <= 0 && m_isPlaying) {
				m_isPlaying = false;
				StartCoroutine("CoDisableEffect");
			}
		}
	}

	IEnumerator CoDisableEffect() {
		// 생성 이펙트가 사라지는 것을 기다린다.
		yield return StartCoroutine("PlayCreateEffect");
		gameObject.SetActive(false);
	}
}
