// The friend area of the saved user data: the friend list and pending requests as the web API last sent them.
using System.Collections.Generic;
using System.Xml;

public class UserFriend
{
	// "id:new" per friend (new = 1 until the player has seen the friend).
	private List<string> m_friends = new List<string>();
	private int m_requestCount;

	public int friendCount { get { return m_friends.Count; } }

	public bool IsFriendNew()
	{
		foreach( string friend in m_friends )
		{
			if( friend.EndsWith( ":1" ) )
			{
				return true;
			}
		}
		return false;
	}

	public bool HasRequest()
	{
		return m_requestCount > 0;
	}

	// Reads <friend id=".." new="0|1"/> and <request/> nodes of the answer.
	public void SetByServer( XmlDocument xml )
	{
		m_friends.Clear();
		foreach( XmlNode node in xml.SelectNodes( "response/friends/friend" ) )
		{
			m_friends.Add( node.GetAttrValue( "id" ) + ":" + ( node.GetAttrValue( "new" ) == "1" ? "1" : "0" ) );
		}
		m_requestCount = xml.SelectNodes( "response/friends/request" ).Count;
	}

	public void Load()
	{
		m_friends = new List<string>( SecurityPlayerPrefs.GetString( "Friend_List", string.Empty ).Split( ',', System.StringSplitOptions.RemoveEmptyEntries ) );
		m_requestCount = SecurityPlayerPrefs.GetInt( "Friend_Request", 0 );
	}

	public void Save()
	{
		SecurityPlayerPrefs.SetString( "Friend_List", string.Join( ",", m_friends ) );
		SecurityPlayerPrefs.SetInt( "Friend_Request", m_requestCount );
	}

	public void Reset()
	{
		m_friends.Clear();
		m_requestCount = 0;
	}
}
