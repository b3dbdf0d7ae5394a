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
			{
				m_inst = FindObjectOfType( typeof( PageSkill ) ) as PageSkill;
				if( m_inst == null )
				{
					GameObject go = new GameObject( "PageSkill" );
					m_inst = go.AddComponent<PageSkill>();
				}
			}
			return m_inst;
		}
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
