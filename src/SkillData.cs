/*
 * A skill card as owned or used: its id, card count and level, with its CSV row. A skill id
 * without a row (e.g. -1 for an empty slot) gives SkillType.None.
 */
using UnityEngine;

public class SkillData {

	private int m_skillId;
	private int m_count;
	private int m_level;
	private CSVSkillInfo m_csv;

	public int skillId { get { return m_skillId; } }
	public int count { get { return m_count; } set { m_count = value; } }
	public int level { get { return m_level; } set { m_level = value; } }
	public CSVSkillInfo csv { get { return m_csv; } }

	public Const.SkillType skillType {
		get { return m_csv == null ? Const.SkillType.None : (Const.SkillType)m_csv.skillType; }
	}

	public bool isLevelMax {
		get { return m_csv == null || m_level >= m_csv.levelMax; }
	}

	public void Init(int skillId, int count, int level) {
		m_skillId = skillId;
		m_count = count;
		m_level = level;
		CSVManager.Inst.skillInfo.TryGetValue(skillId, out m_csv);
	}

	/// <summary>
	/// Parameter index (0 to 2) at the current level: level 3 of a skill with param 5 and paramUp 2
	/// gives 9.
	/// </summary>
	public int GetParam(int index) {
		return m_csv.param[index] + m_csv.paramUp[index] * (m_level - 1);
	}
}
