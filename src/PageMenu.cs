/*
 * Controls the lobby's page menu buttons. Init enables the first six buttons by whether their page
 * is in LobbyStage.showPageList, then InitTutorialUI overrides enabling, visibility and flashing
 * according to the current tutorial step. SetPage either selects a page at once or runs a
 * coroutine that deselects the current button, waits half of LobbyStage.TransitionDuration, and
 * then calls SetPage again without a transition. An immediate selection sets a deadline that
 * Update uses to mark the panel dirty once. Selecting the Skill or Tutorial page at particular
 * tutorial steps advances the step.
 */
using UnityEngine;
using System.Collections;

public class PageMenu : MonoBehaviour
{
	public PageMenuButton[] m_goButton;
	public UIPanel m_goPanel;
	private LobbyStage.Page m_page = LobbyStage.Page.None;
	/// <summary>
	/// Zero means no panel refresh is pending; otherwise this holds the RealTime deadline for the
	/// refresh.
	/// </summary>
	private float m_setPageTime = 0.0f;

	public void Init()
	{
		// Indexes 0 to 5 are cast straight to Page, so the button order must match the Page enum
		// order. A page is enabled if it appears anywhere in showPageList.
		for( int i=0; i<6; i++ )
		{
			bool enable = false;
			LobbyStage.Page page = (LobbyStage.Page)i;
			for( int ii=0; ii<LobbyStage.showPageList.Count; ii++ )
			{
				if( page == LobbyStage.showPageList[ii] )
				{
					enable = true;
				}
			}

			// m_goButton must have at least six entries, or this throws.
			m_goButton[i].SetEnable( enable );
		}

		// Runs last, so the tutorial step's settings override the enable flags set from
		// showPageList.
		InitTutorialUI();
	}

	private void Update()
	{
		// The panel is marked dirty once after the tween deadline passes, and then the timer is
		// cleared.
		if( m_setPageTime > 0.0f && m_setPageTime < RealTime.time )
		{
			if( m_goPanel != null )
				m_goPanel.SetDirty();

			m_setPageTime = 0.0f;
		}
	}

	public void SetPage( LobbyStage.Page page, bool showTransition )
	{
		// A request for the page already shown does nothing, including a request with a
		// transition.
		if( m_page == page )
			return;

		if( showTransition == false )
		{
			// For example, a duration of 0.3 at RealTime 10.0 schedules the panel refresh for
			// 10.3.
			float time = CSVManager.Inst.GetSystemValue( CSVSystemValue.Key.LobbyMenuTweenDuration );
			m_setPageTime = RealTime.time + time;

			// Only the button whose index equals the page value ends up selected.
			for( int i=0; i<m_goButton.Length; i++ )
				m_goButton[i].SetSelected( i == (int)page );

			m_page = page;

			// 튜토리얼일때 
			if( page == LobbyStage.Page.Skill && UserData.Inst.dynamic.tutorialStep == Const.TutorialStep.LobbyRewardOk_MoveSkill )
			{
				// Opening the Skill page while the tutorial waits for that move advances the step
				// to LobbySkillLevelUp, and LobbyStage is told to refresh.
				UserData.Inst.dynamic.tutorialStep = Const.TutorialStep.LobbySkillLevelUp;
				LobbyStage.Inst.UpdateTutorialStep();
			}
			else if( page == LobbyStage.Page.Tutorial && UserData.Inst.dynamic.tutorialStep == Const.TutorialStep.LobbySkillLevelUpOk_MoveTutorial )
			{
				// Opening the Tutorial page at this step moves the tutorial on to the second game.
				UserData.Inst.dynamic.tutorialStep = Const.TutorialStep.GamePlay02;
				LobbyStage.Inst.UpdateTutorialStep();
			}
		}
		else
		{
			StartCoroutine( "CoShowPageTransition", page );
		}
	}

	private IEnumerator CoShowPageTransition( LobbyStage.Page page )
	{
		// The old button is cleared at once, but m_page keeps the old page until the recursive
		// call below runs.
		m_goButton[ (int)m_page ].SetSelected( false );
		yield return new WaitForSeconds( LobbyStage.TransitionDuration/2.0f );
		SetPage( page, false );
	}

	/// <summary>
	/// During the early tutorial steps, the PVP button is hidden and the Tutorial button is shown;
	/// Complete reverses this. An unlisted step only logs an error and leaves the buttons as they are.
	/// </summary>
	public void InitTutorialUI()
	{
		Const.TutorialStep step = UserData.Inst.dynamic.tutorialStep;
		switch( step )
		{
		case Const.TutorialStep.GamePlay01:
		case Const.TutorialStep.LobbyRewardWait01:
		case Const.TutorialStep.LobbyRewardOk_NoticeMoveSkill:
		case Const.TutorialStep.LobbySkillLevelUp:
		case Const.TutorialStep.GamePlay02:
		case Const.TutorialStep.LobbyRewardWait02:
			m_goButton[ (int)LobbyStage.Page.PVP ].gameObject.SetActive( false );
			m_goButton[ (int)LobbyStage.Page.Tutorial ].gameObject.SetActive( true );

			for( int i=0; i<m_goButton.Length; i++ )
			{
				m_goButton[i].SetSelected( false );
				m_goButton[i].SetEnable( false );
				m_goButton[i].SetShowEffect( false );
			}
			break;

		case Const.TutorialStep.LobbyRewardOk_MoveSkill:
			m_goButton[ (int)LobbyStage.Page.PVP ].gameObject.SetActive( false );
			m_goButton[ (int)LobbyStage.Page.Tutorial ].gameObject.SetActive( true );

			LobbyStage.Page targetPage = LobbyStage.Page.Skill;
			for( int i=0; i<m_goButton.Length; i++ )
			{
				m_goButton[i].SetSelected( false );
				// Only the target page's button is clickable and flashing, which guides the player
				// to it.
				m_goButton[i].SetEnable( i == (int)targetPage );
				m_goButton[i].SetShowEffect( i == (int)targetPage );
			}
			break;

		case Const.TutorialStep.LobbySkillLevelUpOk_MoveTutorial:
			m_goButton[ (int)LobbyStage.Page.PVP ].gameObject.SetActive( false );
			m_goButton[ (int)LobbyStage.Page.Tutorial ].gameObject.SetActive( true );

			LobbyStage.Page tutorialPage = LobbyStage.Page.Tutorial;
			for( int i=0; i<m_goButton.Length; i++ )
			{
				m_goButton[i].SetSelected( false );
				m_goButton[i].SetEnable( i == (int)tutorialPage );
				m_goButton[i].SetShowEffect( i == (int)tutorialPage );
			}
			break;

		case Const.TutorialStep.Complete:
			m_goButton[ (int)LobbyStage.Page.PVP ].gameObject.SetActive( true );
			m_goButton[ (int)LobbyStage.Page.Tutorial ].gameObject.SetActive( false );

			for( int i=0; i<m_goButton.Length; i++ )
			{
				// Selection is not touched here, so the current page's highlight survives
				// completion.
				m_goButton[i].SetEnable( true );
				m_goButton[i].SetShowEffect( false );
			}
			break;

		default:
			Debug.LogError( "[PageMenu] Invalid TutorialStep : " + step );
			break;
		}
	}

	public void UpdateTutorialStep()
	{
		InitTutorialUI();
	}
}
