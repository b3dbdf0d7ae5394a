/*
 * Plays the game's sound effects; keeps the last effect played and how many were played.
 */
using UnityEngine;

public class SoundManager {

	private static SoundManager m_inst = null;
	public static SoundManager Inst {
		get {
			if (m_inst == null) m_inst = new SoundManager();
			return m_inst;
		}
	}

	private Const.SoundType m_lastSfx;
	private int m_playCount;
	public Const.SoundType lastSfx { get { return m_lastSfx; } }
	public int playCount { get { return m_playCount; } }

	public void PlaySfx(Const.SoundType type) {
		m_lastSfx = type;
		m_playCount++;
	}
}
