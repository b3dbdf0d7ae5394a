// The inventory area of the saved user data: the skill cards owned, with their card count and level.
using System.Collections.Generic;

public class UserInven
{
	public List<SkillData> skillData = new List<SkillData>();

	// null when the skill isn't owned.
	public SkillData GetSkillData( int skillId )
	{
		for( int ii = 0; ii < skillData.Count; ii++ )
		{
			if( skillData[ ii ].skillId == skillId )
			{
				return skillData[ ii ];
			}
		}
		return null;
	}

	// A new skill starts at level 1; more cards of an owned skill add to its count.
	public void AddSkill( int skillId, int count )
	{
		SkillData data = GetSkillData( skillId );
		if( data == null )
		{
			data = new SkillData();
			data.Init( skillId, count, 1 );
			skillData.Add( data );
		}
		else
		{
			data.count += count;
		}
	}

	public void Load()
	{
		Reset();
		// "id:count:level" per skill, comma separated.
		string saved = SecurityPlayerPrefs.GetString( "Inven_Skill", string.Empty );
		foreach( string entry in saved.Split( ',', System.StringSplitOptions.RemoveEmptyEntries ) )
		{
			string[] part = entry.Split( ':' );
			SkillData data = new SkillData();
			data.Init( part[ 0 ].ToInt(), part[ 1 ].ToInt(), part[ 2 ].ToInt() );
			skillData.Add( data );
		}
	}

	public void Save()
	{
		List<string> entries = new List<string>();
		foreach( SkillData data in skillData )
		{
			entries.Add( data.skillId + ":" + data.count + ":" + data.level );
		}
		SecurityPlayerPrefs.SetString( "Inven_Skill", string.Join( ",", entries ) );
	}

	public void Reset()
	{
		skillData.Clear();
	}
}
