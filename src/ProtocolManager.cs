// The game's web API calls: builds each post, sends it through NetworkManager, reads the XML answer into UserData.
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Each public call is a coroutine the caller starts. All of them go through Request, which counts
/// pending calls in m_waitCount and keeps the last outcome for WaitProtocol.
/// </summary>
public class ProtocolManager : MonoBehaviour
{
	private static ProtocolManager m_inst = null;

	/// <summary>
	/// ret is (int)ProtocolState.Ok or (int)ProtocolState.Error; error and errorCode tell why a
	/// call failed.
	/// </summary>
	public delegate void Callback( int ret, ProtocolError error = ProtocolError.None, int errorCode = 0 );
	public delegate void CallbackWait( bool ok, ProtocolError error = ProtocolError.None, int errorCode = 0 );

	/// <summary>
	/// SendType picks which NetworkManager send method Request uses: SendGetVersion, SendLogin or
	/// Send.
	/// </summary>
	private enum SendType { Version, Login, Normal }

	private const int CodeOk = 0;
	private const int CodeDataChanged = -2;		// the server holds newer data (saved from another device)

	/// <summary>
	/// Several calls may overlap, so this is a count rather than a flag.
	/// </summary>
	private int m_waitCount;
	private bool m_isLogin;
	private string m_serverVersion = string.Empty;
	// Result of the last finished call, for WaitProtocol.
	private bool m_lastOk = true;
	private ProtocolError m_lastError = ProtocolError.None;
	private int m_lastErrorCode;

	public static ProtocolManager Inst
	{
		get
		{
			if( m_inst == null )
			{
				m_inst = FindObjectOfType( typeof( ProtocolManager ) ) as ProtocolManager;
				if( m_inst == null )
				{
					GameObject go = new GameObject();
					go.name = "ProtocolManager";
					m_inst = go.AddComponent<ProtocolManager>();
				}
			}
			return m_inst;
		}
	}

	public bool isWaiting { get { return m_waitCount > 0; } }
	public bool isLogin { get { return m_isLogin; } }
	public string serverVersion { get { return m_serverVersion; } }

	void OnDestroy()
	{
		if( m_inst == this )
			m_inst = null;
	}

	// Sends the post and hands the XML of a code-0 answer to onOk; any other outcome is reported as Error.
	private IEnumerator Request( Post post, SendType type, Callback callback, System.Action<XmlDocument> onOk )
	{
		// The count drops before the callback runs, so a WaitProtocol started from a callback does
		// not wait on the call that called it.
		m_waitCount++;
		NetworkManager net = NetworkManager.Inst;
		if( type == SendType.Version )
			yield return net.SendGetVersion( post, null );
		else if( type == SendType.Login )
			yield return net.SendLogin( post, null );
		else
			yield return net.Send( post, null );

		ProtocolError error = net.error;
		int errorCode = net.errorResponseCode;
		// The answer's code is read only when the network reported no error; otherwise the
		// network's error and code are passed on.
		if( error == ProtocolError.None )
		{
			XmlDocument xml = net.GetResponseXml();
			string code = xml.GetInnerValue( "response/code" );
			// A missing response/code element reads as an empty string and is reported as
			// Err_WWWXml.
			if( code == string.Empty )
			{
				error = ProtocolError.Err_WWWXml;
			}
			else if( code.ToInt() == CodeOk )
			{
				// onOk runs while this call still counts as waiting, before the outcome is
				// recorded.
				onOk( xml );
			}
			else
			{
				error = ProtocolError.Err_ResponseFail;
				// A code of "-2" gives Err_ResponseFail with errorCode -2, which then triggers the
				// reload below.
				errorCode = code.ToInt();
			}
		}

		m_lastOk = ( error == ProtocolError.None );
		m_lastError = error;
		m_lastErrorCode = errorCode;
		m_waitCount--;

		// The reload runs for -2 from either the answer or net.errorResponseCode, and it finishes
		// before the callback, so the callback sees the reloaded data.
		if( errorCode == CodeDataChanged )
		{
			UserData.Inst.ReloadByServer();
		}
		if( callback != null )
		{
			callback( (int)( m_lastOk ? ProtocolState.Ok : ProtocolState.Error ), error, errorCode );
		}
	}

	public IEnumerator GetVersion( Callback callback )
	{
		Post post = new Post( "version.php" );
		post.AddField( "market", NetworkManager.Inst.Market );
		yield return Request( post, SendType.Version, callback, delegate( XmlDocument xml ) {
			m_serverVersion = xml.GetInnerValue( "response/version" );
		} );
	}

	public IEnumerator Login( Callback callback )
	{
		Post post = new Post( "login.php" );
		post.AddField( "deviceid", UserData.Inst.androidUniqueID );
		post.AddField( "market", NetworkManager.Inst.Market );
		yield return Request( post, SendType.Login, callback, delegate( XmlDocument xml ) {
			NetworkManager.Inst.userKey = xml.GetInnerValue( "response/userkey" );
			// After a reset (ts -1) the account's stored data comes back before anything is saved.
			UserData user = UserData.Inst;
			if( user.isResetUserData && xml.SelectSingleNode( "response/userdata" ) != null )
			{
				user.dynamic.SetByServer( xml );
				user.pvp.SetByServer( xml );
				user.userEvent.SetByServer( xml );
				user.stage.SetByServer( xml );
				user.UpdateClearStageNum();
			}
			// A missing ts element parses as 0.
			UserData.Inst.timestamp = xml.GetInnerValue( "response/ts" ).ToInt();
			UserData.Inst.account.memberNo = xml.GetInnerValue( "response/memberno" ).ToInt();
			// Any value but "0" counts as true, including an empty string from a missing element.
			UserData.Inst.account.isLogger = ( xml.GetInnerValue( "response/logger" ) != "0" );
			UserData.Inst.dynamic.isGuestID = ( xml.GetInnerValue( "response/guest" ) != "0" );
			m_isLogin = true;
			// The save comes after every field above is set, so it stores the whole login result.
			UserData.Inst.Save();
		} );
	}

	public IEnumerator GetUserFriend( Callback callback )
	{
		yield return Request( new Post( "getfriend.php" ), SendType.Normal, callback, delegate( XmlDocument xml ) {
			UserData.Inst.friend.SetByServer( xml );
			UserData.Inst.friend.Save();
		} );
	}

	// Sends the dynamic, PvP and event values when any of them changed; nothing to send counts as Ok.
	public IEnumerator SaveUserDataModified( Callback callback )
	{
		UserData user = UserData.Inst;
		// With nothing changed, no post is sent, and the wait count and the last outcome stay as
		// they were.
		if( user.isModifiedNormal == false )
		{
			if( callback != null )
				callback( (int)ProtocolState.Ok );
			yield break;
		}

		UserDynamic dynamic = user.dynamic;
		// The diffs are taken before sending, so ApplyServerSave gets exactly what was sent even
		// if the diffs grow during the wait.
		int coinDiff = dynamic.coinDiff;
		int cashDiff = dynamic.cashDiff;
		Post post = new Post( "saveuserdata.php" );
		AddUserData( post, user );
		// The parameter string is kept as a snapshot of what was sent, for the comparison after
		// the answer.
		string sent = post.GetAllParams();
		yield return Request( post, SendType.Normal, callback, delegate( XmlDocument xml ) {
			user.timestamp = xml.GetInnerValue( "response/ts" ).ToInt();
			// Values changed while the post was pending stay marked for the next save.
			Post now = new Post( "saveuserdata.php" );
			AddUserData( now, user );
			// Rebuilding the post and comparing strings detects any change. If coin went from 100
			// to 120 during the wait, the strings differ, so the PvP and event values stay marked.
			bool changed = ( now.GetAllParams() != sent );
			dynamic.ApplyServerSave( coinDiff, cashDiff, changed );
			if( changed == false )
			{
				user.pvp.ClearModified();
				user.userEvent.ClearModified();
			}
			user.Save();
		} );
	}

	private static void AddUserData( Post post, UserData user )
	{
		UserDynamic dynamic = user.dynamic;
		post.AddField( "coin", dynamic.coin );
		post.AddField( "coindiff", dynamic.coinDiff );
		post.AddField( "cash", dynamic.cash );
		post.AddField( "cashdiff", dynamic.cashDiff );
		post.AddField( "freepremiumpack", dynamic.freePremiumPack );
		post.AddField( "tutorial", (int)dynamic.tutorialStep );
		post.AddField( "clearstage", dynamic.clearStageNum );
		post.AddField( "skillslot", dynamic.GetSkillSlot( 0 ) + "," + dynamic.GetSkillSlot( 1 ) + "," + dynamic.GetSkillSlot( 2 ) );
		post.AddField( "showadleft", dynamic.showAdLeftCount );
		post.AddField( "nickname", user.nickName );
		post.AddField( "elo", user.eloNum );
		post.AddField( "playcount", user.pvp.playCount );
		user.userEvent.AddFields( post );
	}

	// Sends each changed stage as field "stage_<num>"; a stage changed again meanwhile stays marked.
	public IEnumerator SaveUserStageModified( Callback callback )
	{
		UserData user = UserData.Inst;
		// An empty list still sends the post, with no stage fields.
		List<StageData> stages = user.stage.GetModifiedStages();
		int[] sentPoint = new int[ stages.Count ];
		Post post = new Post( "saveuserstage.php" );
		for( int ii = 0; ii < stages.Count; ii++ )
		{
			sentPoint[ ii ] = stages[ ii ].gamePoint;
			post.AddField( "stage_" + stages[ ii ].stageNum, sentPoint[ ii ] );
		}
		yield return Request( post, SendType.Normal, callback, delegate( XmlDocument xml ) {
			user.timestamp = xml.GetInnerValue( "response/ts" ).ToInt();
			for( int ii = 0; ii < stages.Count; ii++ )
			{
				// A stage sent with 120 points that reached 150 during the wait stays marked for
				// the next save.
				if( stages[ ii ].gamePoint == sentPoint[ ii ] )
					stages[ ii ].isModified = false;
			}
			user.Save();
		} );
	}

	// Sends the stored logs one per line; logs added meanwhile stay for the next call.
	public IEnumerator SaveActionLog( Callback callback )
	{
		UserLog userLog = UserData.Inst.userLog;
		// The count is taken before sending, so RemoveSent drops only the logs this post carried.
		int count = userLog.logs.Count;
		Post post = new Post( "saveactionlog.php" );
		post.AddField( "count", count );
		post.AddField( "log", string.Join( "\n", userLog.logs ) );
		yield return Request( post, SendType.Normal, callback, delegate( XmlDocument xml ) {
			userLog.RemoveSent( count );
			userLog.Save();
			SecurityPlayerPrefs.Save();
		} );
	}

	// Waits until no call is pending, then reports how the last one ended.
	public IEnumerator WaitProtocol( CallbackWait callback )
	{
		// This checks once per frame and also waits on calls started after WaitProtocol began.
		while( isWaiting )
		{
			yield return null;
		}
		if( callback != null )
		{
			// This reports the call that finished last, not a particular one.
			callback( m_lastOk, m_lastError, m_lastErrorCode );
		}
	}
}
