// Lobby page listing the owned skill cards; keeps the level shown for each owned skill.
using UnityEngine;
using System.Collections.Generic;

public class PageSkill : MonoBehaviour
{
	private static PageSkill m_inst = null;

	// skill id -> level shown on its card
	public Dictionary<int, int> shownSkill = new Dictionary<int, int>();

	public static PageSkill Inst
	{
		get
		{
			if( m_inst == null )
				m_inst = FindObjectOfType( typeof( PageSkill ) ) as PageSkill;
			return m_inst;
		}
	}

	// The lobby's page, found while it is hidden too.
	private void Awake()
	{
		m_inst = this;
	}

	void OnDestroy()
	{
		if( m_inst == this )
			m_inst = null;
	}

	// Rebuilds the whole list from the inventory (a skill was added).
	public void Reload()
	{
		shownSkill.Clear();
		foreach( SkillData skillData in UserData.Inst.inven.skillData )
		{
			shownSkill[ skillData.skillId ] = skillData.level;
		}
	}

	public void UpdateSkillUI( int skillId )
	{
		SkillData skillData = UserData.Inst.inven.GetSkillData( skillId );
		if( skillData != null )
		{
			shownSkill[ skillId ] = skillData.level;
		}
	}
}
