using UnityEngine;
using System.Collections;

/// <summary>
/// Scene flow of the game: loads the saved user data, signs in with the device id, logs in to the web API
/// (version, then login), then shows the lobby; a match shows the game board instead.
/// </summary>
public class StageManager : MonoBehaviour
{
	private static StageManager m_inst = null;

	/// <summary>Lobby screen (LobbyStage with PageMenu and the pages).</summary>
	public GameObject m_goLobby;
	/// <summary>Game board (GameStage with its slots, blocks and skills).</summary>
	public GameObject m_goGame;

	private int m_loginRet = -1;
	private ProtocolError m_loginError = ProtocolError.None;
	private int m_loginErrorCode = 0;

	public static StageManager Inst
	{
		get
		{
			if( m_inst == null )
				m_inst = FindObjectOfType( typeof(StageManager) ) as StageManager;
			return m_inst;
		}
	}

	void Start()
	{
		StartCoroutine( "GotoLogin" );
	}

	IEnumerator GotoLogin()
	{
		m_goLobby.SetActive( false );
		m_goGame.SetActive( false );

		// Loaded once: after a reset the wiped data stays unsynced (ts -1), so the login brings back the stored data.
		if( UserData.Inst.m_isLoad == false )
			UserData.Inst.Load();

		bool signin = false;
		UserData.Inst.PlatformSignin( delegate( bool ret ) { signin = ret; } );
		if( signin == false )
			yield break;

		m_loginRet = -1;
		yield return ProtocolManager.Inst.StartCoroutine( ProtocolManager.Inst.GetVersion( CallbackLogin ) );
		if( m_loginRet == (int)ProtocolState.Ok )
		{
			m_loginRet = -1;
			yield return ProtocolManager.Inst.StartCoroutine( ProtocolManager.Inst.Login( CallbackLogin ) );
		}

		if( m_loginRet != (int)ProtocolState.Ok )
		{
			PopupManager.Inst.AddProtocolErrorNotice( Notice.Type.Ok, (int)m_loginError, m_loginErrorCode );
			yield break;
		}

		Debug.Log( "[StageManager] Login ok, user " + UserData.Inst.m_uniqueID );
		UserData.Inst.CheckTodayDate();
		ShowLobby();
	}

	void CallbackLogin( int ret, ProtocolError error = ProtocolError.None, int errorCode = 0 )
	{
		m_loginRet = ret;
		m_loginError = error;
		m_loginErrorCode = errorCode;
	}

	/// <summary>Shows the lobby with the PvP page, as after login.</summary>
	public void ShowLobby()
	{
		m_goGame.SetActive( false );
		m_goLobby.SetActive( true );
		LobbyStage.Inst.Show();
	}

	/// <summary>Shows the game board of a match that GameStage has set up.</summary>
	public void ShowGame()
	{
		m_goLobby.SetActive( false );
		m_goGame.SetActive( true );
	}

	public void CallbackGotoLogin( int ret )
	{
		StopCoroutine( "GotoLogin" );
		StartCoroutine( "GotoLogin" );
	}

	public void CallbackResetAndGotoLogin( int ret )
	{
		UserData.Inst.Reset();
		CallbackGotoLogin( ret );
	}
}
