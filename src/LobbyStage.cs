/*
 * The lobby scene's controller. It holds the page menu and one page object per menu button, and
 * switches them: SetPage selects the button in PageMenu and shows the page, after half of the
 * transition when asked for one. Show is called when the lobby comes up after login or a match.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LobbyStage : MonoBehaviour
{
	/// <summary>
	/// Values 0 to 5 follow the order of the menu buttons (PageMenu casts the button index).
	/// </summary>
	public enum Page
	{
		None = -1,
		CardPack = 0,
		Skill,
		PVP,
		Stage,
		Shop,
		Tutorial,
	}

	/// <summary>
	/// The pages whose menu buttons are enabled; filled in Show from the pages the lobby holds.
	/// </summary>
	public static List<Page> showPageList = new List<Page>();
	public static float TransitionDuration = 0.3f;

	private static LobbyStage m_inst = null;

	public PageMenu m_pageMenu;
	/// <summary>
	/// One page object per Page value 0 to 5; null for a page the lobby does not have.
	/// </summary>
	public GameObject[] m_goPages;

	private Page m_page = Page.None;
	public Page page { get { return m_page; } }

	public static LobbyStage Inst
	{
		get
		{
			if( m_inst == null )
				m_inst = FindObjectOfType( typeof(LobbyStage) ) as LobbyStage;
			return m_inst;
		}
	}

	private void Awake()
	{
		m_inst = this;
	}

	/// <summary>
	/// Brings the lobby up: the menu buttons, then the Tutorial page during the tutorial or the
	/// PvP page with its intro animation.
	/// </summary>
	public void Show()
	{
		gameObject.SetActive( true );

		showPageList.Clear();
		for( int i=0; i<m_goPages.Length; i++ )
		{
			if( m_goPages[i] != null )
				showPageList.Add( (Page)i );
		}
		m_pageMenu.Init();

		SetPage( UserData.Inst.dynamic.isTutorial ? Page.Tutorial : Page.PVP, false );

		if( m_page == Page.PVP )
			PagePVP.Inst.PlayAniLobbyFromLogin();
	}

	public void SetPage( Page page, bool showTransition )
	{
		if( m_page == page )
			return;

		m_page = page;
		m_pageMenu.SetPage( page, showTransition );

		StopCoroutine( "CoShowPage" );
		if( showTransition )
			StartCoroutine( "CoShowPage", page );
		else
			ShowPage( page );
	}

	private IEnumerator CoShowPage( Page page )
	{
		// The new page appears when the menu selects its button.
		yield return new WaitForSeconds( TransitionDuration/2.0f );
		ShowPage( page );
	}

	private void ShowPage( Page page )
	{
		for( int i=0; i<m_goPages.Length; i++ )
		{
			if( m_goPages[i] != null && i != (int)page )
				m_goPages[i].SetActive( false );
		}
		if( (int)page >= 0 && (int)page < m_goPages.Length && m_goPages[ (int)page ] != null )
			m_goPages[ (int)page ].SetActive( true );
	}

	public void UpdateTutorialStep()
	{
		m_pageMenu.UpdateTutorialStep();
	}
}
