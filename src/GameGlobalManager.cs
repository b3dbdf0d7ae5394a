// Values shared by the whole game for its lifetime; holds the web API's session cookie between requests.
public class GameGlobalManager
{
	private static GameGlobalManager m_instance = null;
	private string m_sessionCookie = string.Empty;

	public static GameGlobalManager Instance
	{
		get
		{
			if( m_instance == null )
			{
				m_instance = new GameGlobalManager();
			}
			return m_instance;
		}
	}

	public string GetSessionCookie()
	{
		return m_sessionCookie;
	}

	public void SetSessionCookie( string cookie )
	{
		m_sessionCookie = cookie;
	}
}
