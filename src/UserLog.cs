// The log area of the saved user data: action, game and card pack logs kept until the web API has taken them.
using System.Collections.Generic;

public class UserLog
{
	// One line per log: "A|time,code,p0,p1,p2", "G|time,nid,slotType,..." or "C|time,skillId,count".
	private List<string> m_logs = new List<string>();

	public bool isModified { get { return m_logs.Count > 0; } }
	public List<string> logs { get { return m_logs; } }

	public void AddActionLog( int unixTime, int code, int param0, int param1, int param2 )
	{
		m_logs.Add( string.Format( "A|{0},{1},{2},{3},{4}", unixTime, code, param0, param1, param2 ) );
	}

	public void AddCardPackLog( int unixTime, int skillId, int count )
	{
		m_logs.Add( string.Format( "C|{0},{1},{2}", unixTime, skillId, count ) );
	}

	public void AddGameLog( int unixTime, object nid, int slotType, int resType, int gameTurn, int eloNum,
	                        int skillId0, int level0, int skillId1, int level1, int skillId2, int level2 )
	{
		m_logs.Add( string.Format( "G|{0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11}", unixTime, nid, slotType, resType, gameTurn, eloNum,
		                           skillId0, level0, skillId1, level1, skillId2, level2 ) );
	}

	// The first count logs reached the server.
	public void RemoveSent( int count )
	{
		m_logs.RemoveRange( 0, System.Math.Min( count, m_logs.Count ) );
	}

	public void Load()
	{
		m_logs = new List<string>( SecurityPlayerPrefs.GetString( "Log", string.Empty ).Split( '\n', System.StringSplitOptions.RemoveEmptyEntries ) );
	}

	public void Save()
	{
		SecurityPlayerPrefs.SetString( "Log", string.Join( "\n", m_logs ) );
	}

	public void Reset()
	{
		m_logs.Clear();
	}
}
