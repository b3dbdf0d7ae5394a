/*
 * Keeps the open popups, notices and the loading screen as child objects, in the order the screen
 * stacks them. A notice's callback runs with the answer the player gives (Answer).
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupManager : MonoBehaviour
{
	public enum PopupType
	{
		Quest,
		EloGrade,
		TeamMatch,
		AttendPopup,
		Friend,
		PvpMatching,
		TrainingMode,
		FriendFrienlyMatch,
		Rating,
	}

	private static PopupManager m_inst = null;

	/// <summary>
	/// m_popups and m_goPopups are parallel lists: entry i of one belongs to entry i of the other,
	/// so every add and remove touches both at the same index.
	/// </summary>
	private List<PopupParam> m_popups = new List<PopupParam>();
	private List<GameObject> m_goPopups = new List<GameObject>();
	private List<Notice> m_notices = new List<Notice>();
	private GameObject m_goLoading = null;

	public List<PopupParam> popups { get { return m_popups; } }
	public List<Notice> notices { get { return m_notices; } }
	public bool isLoading { get { return m_goLoading != null; } }

	public static PopupManager Inst
	{
		get
		{
			if( m_inst == null )
			{
				// The scene's PopupManager is used; only when the scene has none is one created on
				// a new object.
				m_inst = FindObjectOfType( typeof(PopupManager) ) as PopupManager;
				if( m_inst == null )
					m_inst = new GameObject( "PopupManager" ).AddComponent<PopupManager>();
			}
			return m_inst;
		}
	}

	private void Awake()
	{
		m_inst = this;
	}

	private GameObject AddChild( string name )
	{
		GameObject go = new GameObject( name );
		go.transform.SetParent( transform );
		return go;
	}

	public void AddPopup( PopupParam param, bool playOpenAnim = true )
	{
		m_popups.Add( param );
		// Each popup gets an empty child named Popup plus its type, for example PopupPvpMatching.
		m_goPopups.Add( AddChild( "Popup" + param.popupType ) );
	}

	public void ClosePopup( PopupType popupType )
	{
		// The loop runs from the end so RemoveAt does not shift entries still to be checked. Every
		// popup of the type closes, and a type with none open changes nothing.
		for( int i=m_popups.Count-1; i>=0; i-- )
		{
			if( m_popups[i].popupType != popupType )
				continue;

			Destroy( m_goPopups[i] );
			m_popups.RemoveAt( i );
			m_goPopups.RemoveAt( i );
		}
	}

	public void AddLoading()
	{
		// A second AddLoading while one is shown adds nothing, so one CloseLoading removes it.
		if( m_goLoading == null )
			m_goLoading = AddChild( "Loading" );
	}

	public void CloseLoading()
	{
		if( m_goLoading != null )
			Destroy( m_goLoading );
		m_goLoading = null;
	}

	public Notice AddNoticeSimpleText( Notice.Type type, string msg, Notice.Callback callback = null )
	{
		GameObject go = AddChild( "Notice" );
		go.AddComponent<UILabel>().text = msg;
		Notice notice = go.AddComponent<Notice>();
		notice.type = type;
		notice.message = msg;
		notice.callback = callback;
		// The newest notice is last in the list, and Answer takes it as the top one.
		m_notices.Add( notice );
		return notice;
	}

	public Notice AddNoticeSimple( Notice.Type type, string key, Notice.Callback callback = null )
	{
		// A key the strings file lacks is shown as the key itself.
		return AddNoticeSimpleText( type, ExLocalization.Instance.GetString( key ), callback );
	}

	public void AddShowAdErrorNotice( string errMsg )
	{
		AddNoticeSimpleText( Notice.Type.Ok, errMsg );
	}

	public void AddProtocolErrorNotice( Notice.Type type, int error, int errorCode )
	{
		// Error 4 with code 7 gives " (Err_ResponseFail 7)", which fills the {0} of string 500.
		string detail = string.Format( " ({0} {1})", (ProtocolError)error, errorCode );
		AddNoticeSimpleText( type, string.Format( ExLocalization.Instance.GetString( Const.StringKey( 500 ) ), detail ) );
	}

	/// <summary>
	/// The player answers the top notice (2 = Yes); its callback runs with the answer.
	/// </summary>
	public void Answer( int ret )
	{
		// With no notice open, the answer is dropped.
		if( m_notices.Count > 0 )
			m_notices[ m_notices.Count-1 ].Answer( ret );
	}

	/// <summary>
	/// The TrainingMode popup's start button: an AI game of the given layout against the CSV's AI level.
	/// </summary>
	public void StartTraining( GameSlotType.SlotType slotType )
	{
		// The training popup closes before StartGame, so whatever StartGame opens sits above no
		// stale TrainingMode entry.
		ClosePopup( PopupType.TrainingMode );
		GameStage.Inst.isPVPAI = true;
		PagePVP.Inst.StartGame( slotType );
	}

	public void CloseNotice( Notice notice )
	{
		// Notice.Answer calls this before its callback, so a callback that opens a new notice
		// makes that one the top.
		m_notices.Remove( notice );
		Destroy( notice.gameObject );
	}
}
