/*
 * One player's place on the game board: its UserBall, its block board, the parents for skill
 * effects and its three skills. UseSkill makes a skill the last used one, which the next shot
 * reads, and starts the board skills (Blade, UFO, Beyond); Aim launches the preview ball and
 * Shot fires the slot's balls.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameSlot : MonoBehaviour {

	public UserBall m_userBall;
	public BlockList m_blockList;
	public GameObject m_parentSkillEffect;
	public GameObject m_effectDepth;
	// Layer for the ball colliders; -1 keeps the prefab's layer.
	public int m_layerBall = -1;
	// Ball id and volley count of a shot without skill.
	public int m_charId = 1;
	public int m_ballCount = 1;
	public Blade m_blade;
	public UFO m_ufo;
	public Beyond m_beyond;
	// The aiming preview ball and how many distinct blocks it may pass before it stops.
	public BallShowPreBall m_preBall;
	public int m_preBallCollisionBoxMax;

	private SkillData[] m_skillDatas = new SkillData[3];
	private SkillData m_lastUseSkillData;
	private CSVAILevelInfo m_aiLevelInfo;

	public UserBall userBall { get { return m_userBall; } }
	public GameObject parentSkillEffect { get { return m_parentSkillEffect; } }
	public GameObject effectDepth { get { return m_effectDepth; } }
	public SkillData[] skillDatas { get { return m_skillDatas; } }
	public CSVAILevelInfo aiLevelInfo { get { return m_aiLevelInfo; } }
	public SkillData lastUseSkillData {
		get { return m_lastUseSkillData; }
		set { m_lastUseSkillData = value; }
	}

	void Awake() {
		m_userBall.InitGameSlot(this);
	}

	public int GetLayerBall() {
		return m_layerBall;
	}

	public void InitSkillData(SkillData[] skillDatas) {
		m_skillDatas = skillDatas;
		m_lastUseSkillData = null;
	}

	/// <summary>
	/// An AI slot takes three different skills at random from the level's list, at the level's
	/// skill level. Without enableOptionSkill, skills of specialType 2 or 3 are passed over, so
	/// the list must hold at least three others.
	/// </summary>
	public SkillData[] InitAILevelInfo(CSVAILevelInfo aiLevelInfo, bool enableOptionSkill) {
		m_aiLevelInfo = aiLevelInfo;

		List<int> ids = new List<int>(aiLevelInfo.skillIds);
		SkillData[] skillDatas = new SkillData[3];
		for (int n = 0; n < 3 && ids.Count > 0; ) {
			int i = Random.Range(0, ids.Count);
			SkillData skillData = new SkillData();
			skillData.Init(ids[i], 1, aiLevelInfo.skillLevel);
			ids.RemoveAt(i);
			if (enableOptionSkill == false && (skillData.csv.specialType == 2 || skillData.csv.specialType == 3)) {
				continue;
			}
			skillDatas[n++] = skillData;
		}

		InitSkillData(skillDatas);
		return skillDatas;
	}

	public void UseSkill(int idx) {
		SkillData skillData = m_skillDatas[idx];
		if (skillData == null || skillData.skillType == Const.SkillType.None) {
			return;
		}

		m_lastUseSkillData = skillData;

		switch (skillData.skillType) {
		case Const.SkillType.Blade:
			m_blade.gameObject.SetActive(true);
			m_blade.Init(m_blockList, skillData.GetParam(0), skillData.GetParam(1));
			break;
		case Const.SkillType.UFO:
			// GetParam(0) different columns at random.
			List<int> lines = new List<int>();
			for (int x = 0; x < GameValue.BBTAN_BLOCK_COUNT_X; ++x) lines.Add(x);
			while (lines.Count > skillData.GetParam(0)) lines.RemoveAt(Random.Range(0, lines.Count));
			m_ufo.gameObject.SetActive(true);
			m_ufo.Init(m_blockList, m_blockList.transform.position, lines, skillData.GetParam(1));
			break;
		case Const.SkillType.Beyond:
			m_beyond.gameObject.SetActive(true);
			m_beyond.Init(skillData.GetParam(0), m_effectDepth);
			break;
		}
	}

	/// <summary>
	/// Shoots at angle degrees from the +x axis (90 is straight up). After MultiShot the balls fan
	/// out in GetParam(0) / 100 directions, GetParam(1) degrees apart.
	/// </summary>
	public void Shot(int angle) {
		int directions = 1;
		float spread = 0f;
		if (m_lastUseSkillData != null && m_lastUseSkillData.skillType == Const.SkillType.MultiShot) {
			directions = m_lastUseSkillData.GetParam(0) / 100;
			spread = m_lastUseSkillData.GetParam(1);
		}

		List<Vector2> force = new List<Vector2>();
		for (int i = 0; i < directions; ++i) {
			float rad = (angle + (i - (directions - 1) / 2f) * spread) * Mathf.Deg2Rad;
			force.Add(new Vector2(Mathf.Cos(rad), Mathf.Sin(rad)));
		}

		m_userBall.SetForce(force, 1f);
		m_userBall.ShotBall(m_charId, m_ballCount);
	}

	/// <summary>
	/// Aims at angle degrees, as the drag before a shot does: the preview ball flies from the shot
	/// position in that direction, and UserBall does not move.
	/// </summary>
	public void Aim(int angle) {
		m_preBall.gameObject.SetActive(true);
		m_preBall.Init(CSVManager.Inst.ballInfo[m_charId], 1, null);
		m_preBall.SetCollisionBoxMax(m_preBallCollisionBoxMax);
		m_preBall.trans.position = m_userBall.parentBall.transform.position;
		m_preBall.Shot(new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad)), 0, false);
	}
}
