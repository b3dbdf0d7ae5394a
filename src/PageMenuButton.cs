/*
 * Drives one lobby menu button. A click asks LobbyStage to switch to the button's page with a
 * transition, and selection swaps the enabled and disabled icons. Each LateUpdate shows the "new"
 * badges only outside the tutorial.
 */
using UnityEngine;

public class PageMenuButton : MonoBehaviour 
{
	public LobbyStage.Page m_page;
	public GameObject m_goIconEnable;
	public GameObject m_goIconDisable;
	public GameObject[] m_goIconNew;
	public UIButton m_goBtDisable;
	public GameObject m_goEffect;		// 깜빡이는 이펙트
	public TweenController[] m_goTweenEffect;
	
	private bool m_selected = false;

	private void Awake()
	{
		m_selected = false;
	}

	public void OnClicked()
	{
		LobbyStage.Inst.SetPage( m_page, true );
	}

	public void SetSelected( bool selected )
	{
		m_selected = selected;
		m_goIconEnable.SetActive( m_selected );
		m_goIconDisable.SetActive( !m_selected );
	}

	public void SetEnable( bool show )
	{
		m_goBtDisable.isEnabled = show;
	}

	public void SetShowEffect( bool show )
	{
		m_goEffect.SetActive( show );

		// The tweens replay on every call, even when show is false.
		for( int i=0; i<m_goTweenEffect.Length; i++ )
		{
			m_goTweenEffect[i].PlayTweenOpenAnim();
		}
	}

	private void LateUpdate()
	{
		bool isNew = false;

		if( UserData.Inst.dynamic.isTutorial == false )
		{
			// The CardPack page shows a badge while coin card packs remain; the Skill page
			// shows one while a new skill is flagged.
			if( m_page == LobbyStage.Page.CardPack )
				isNew = UserData.Inst.dynamic.cardPackCoinLeftCount > 0;       
			else if( m_page == LobbyStage.Page.Skill )
				isNew = UserData.Inst.userStuff.isNewSkill;
		}

		for( int i=0; i<m_goIconNew.Length; i++ )
			m_goIconNew[i].SetActive( isNew );
	}
}
