// The PvP area of the saved user data: nick name, Elo number with its grade, and the number of games played.
using System;
using System.Xml;

public class UserPVP
{
	private bool m_isModified;
	private string m_nickName = string.Empty;
	private int m_eloNum;
	private int m_playCount;

	public bool isModified { get { return m_isModified; } }
	public string nickName { get { return m_nickName; } set { m_nickName = value; SetModified(); } }
	public int eloNum { get { return m_eloNum; } set { m_eloNum = value; SetModified(); } }
	public int playCount { get { return m_playCount; } set { m_playCount = value; SetModified(); } }

	// The lowest grade whose maximum Elo reaches the player's Elo.
	public Const.EloGrade eloGrade
	{
		get
		{
			foreach( Const.EloGrade grade in Enum.GetValues( typeof( Const.EloGrade ) ) )
			{
				if( m_eloNum <= Const.Inst.GetEloGradeMax( grade ) )
				{
					return grade;
				}
			}
			return Const.EloGrade.Master;
		}
	}

	public void Load()
	{
		m_nickName = SecurityPlayerPrefs.GetString( "PVP_NickName", string.Empty );
		m_eloNum = SecurityPlayerPrefs.GetInt( "PVP_EloNum", 0 );
		m_playCount = SecurityPlayerPrefs.GetInt( "PVP_PlayCount", 0 );
		m_isModified = SecurityPlayerPrefs.GetBool( "PVP_Modified", false );
	}

	// The values saveuserdata.php stored, as the login after a reset brings them back.
	public void SetByServer( XmlDocument xml )
	{
		m_nickName = xml.GetInnerValue( "response/userdata/nickname" );
		m_eloNum = xml.GetInnerValue( "response/userdata/elo" ).ToInt();
		m_playCount = xml.GetInnerValue( "response/userdata/playcount" ).ToInt();
	}

	public void Save()
	{
		SecurityPlayerPrefs.SetString( "PVP_NickName", m_nickName );
		SecurityPlayerPrefs.SetInt( "PVP_EloNum", m_eloNum );
		SecurityPlayerPrefs.SetInt( "PVP_PlayCount", m_playCount );
		SecurityPlayerPrefs.SetBool( "PVP_Modified", m_isModified );
	}

	public void Reset()
	{
		m_nickName = string.Empty;
		m_eloNum = 0;
		m_playCount = 0;
		m_isModified = false;
	}

	public void SetModified()
	{
		m_isModified = true;
	}

	public void ClearModified()
	{
		m_isModified = false;
	}
}
