// The achievement area of the saved user data: the best value reached per achievement type.
using System.Collections.Generic;

public class UserAchievement
{
	private Dictionary<int, int> m_progress = new Dictionary<int, int>();

	public int GetProgress( Const.AchievementType type )
	{
		int value;
		m_progress.TryGetValue( (int)type, out value );
		return value;
	}

	// Keeps the highest coin count the player has held.
	public void CheckAndUpdate( Const.AchievementType type )
	{
		int value = 0;
		switch( type )
		{
		case Const.AchievementType.Coin:
			value = UserData.Inst.coin;
			break;
		}
		if( value > GetProgress( type ) )
		{
			m_progress[ (int)type ] = value;
		}
	}

	public void Load()
	{
		m_progress.Clear();
		foreach( string entry in SecurityPlayerPrefs.GetString( "Achievement", string.Empty ).Split( ',', System.StringSplitOptions.RemoveEmptyEntries ) )
		{
			string[] part = entry.Split( ':' );
			m_progress[ part[ 0 ].ToInt() ] = part[ 1 ].ToInt();
		}
	}

	public void Save()
	{
		List<string> entries = new List<string>();
		foreach( KeyValuePair<int, int> pair in m_progress )
		{
			entries.Add( pair.Key + ":" + pair.Value );
		}
		SecurityPlayerPrefs.SetString( "Achievement", string.Join( ",", entries ) );
	}

	public void Reset()
	{
		m_progress.Clear();
	}
}
