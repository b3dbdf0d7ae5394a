/*
 * A particle effect. Play runs it for m_duration seconds of game time; IsPlaying reports whether
 * that time has not yet passed, and Stop ends it at once.
 */
using UnityEngine;

public class EffectParticle : MonoBehaviour {

	public float m_duration = 1f;
	private float m_endTime = -1f;

	public void Play() {
		m_endTime = Time.time + m_duration;
	}

	public void Stop() {
		m_endTime = -1f;
	}

	public bool IsPlaying() {
		return Time.time < m_endTime;
	}
}
