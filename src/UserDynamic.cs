// The often-changed area of the saved user data: coins, cash, tutorial step, stage progress, skill slots, daily counts.
using System;
using System.Xml;
using UnityEngine;

public class UserDynamic
{
	private const int SkillSlotCount = 3;

	private bool m_isModified;
	private Const.TutorialStep m_tutorialStep;
	private bool m_isTutorial;
	private int m_coin, m_cash, m_freePremiumPack;
	private int m_coinDiff, m_cashDiff;		// local changes not yet taken by the server
	private int m_clearStageNum, m_lastStageNum;
	private int[] m_skillSlot = new int[ SkillSlotCount ] { -1, -1, -1 };
	private int m_nickNameFreeChangeCount = 1;
	private int m_showAdLeftCount, m_cardPackCoinLeftCount;
	private int m_todayDate;
	public bool isGuestID = true;

	public bool isModified { get { return m_isModified; } }
	public bool isTutorial { get { return m_isTutorial; } }
	public Const.TutorialStep tutorialStep { get { return m_tutorialStep; } set { m_tutorialStep = value; m_isTutorial = ( value != Const.TutorialStep.Complete ); SetModified(); } }
	// Coins and cash are the server's value plus the local changes on top.
	public int coin { get { return m_coin + m_coinDiff; } }
	public int cash { get { return m_cash + m_cashDiff; } }
	public int freePremiumPack { get { return m_freePremiumPack; } }
	public int coinDiff { get { return m_coinDiff; } set { m_coinDiff = value; SetModified(); } }
	public int cashDiff { get { return m_cashDiff; } set { m_cashDiff = value; SetModified(); } }
	public int clearStageNum { get { return m_clearStageNum; } set { m_clearStageNum = value; SetModified(); } }
	public int lastStageNum { get { return m_lastStageNum; } set { m_lastStageNum = value; } }
	public int nickNameFreeChangeCount { get { return m_nickNameFreeChangeCount; } }
	public int showAdLeftCount { get { return m_showAdLeftCount; } set { m_showAdLeftCount = value; SetModified(); } }
	public int cardPackCoinLeftCount { get { return m_cardPackCoinLeftCount; } set { m_cardPackCoinLeftCount = value; SetModified(); } }

	public void Load()
	{
		m_tutorialStep = (Const.TutorialStep)SecurityPlayerPrefs.GetInt( "Dynamic_Tutorial", 0 );
		m_coin = SecurityPlayerPrefs.GetInt( "Dynamic_Coin", 0 );
		m_cash = SecurityPlayerPrefs.GetInt( "Dynamic_Cash", 0 );
		m_freePremiumPack = SecurityPlayerPrefs.GetInt( "Dynamic_FreePremiumPack", 0 );
		m_coinDiff = SecurityPlayerPrefs.GetInt( "Dynamic_CoinDiff", 0 );
		m_cashDiff = SecurityPlayerPrefs.GetInt( "Dynamic_CashDiff", 0 );
		m_clearStageNum = SecurityPlayerPrefs.GetInt( "Dynamic_ClearStage", 0 );
		SetSkillSlots( SecurityPlayerPrefs.GetString( "Dynamic_SkillSlot", "-1,-1,-1" ) );
		m_nickNameFreeChangeCount = SecurityPlayerPrefs.GetInt( "Dynamic_NickFree", 1 );
		m_showAdLeftCount = SecurityPlayerPrefs.GetInt( "Dynamic_ShowAdLeft", 0 );
		m_cardPackCoinLeftCount = SecurityPlayerPrefs.GetInt( "Dynamic_CardPackCoinLeft", 0 );
		m_todayDate = SecurityPlayerPrefs.GetInt( "Dynamic_TodayDate", 0 );
		isGuestID = SecurityPlayerPrefs.GetBool( "Dynamic_Guest", true );
		m_isModified = SecurityPlayerPrefs.GetBool( "Dynamic_Modified", false );
	}

	// The values saveuserdata.php stored, as the login after a reset brings them back.
	public void SetByServer( XmlDocument xml )
	{
		m_coin = xml.GetInnerValue( "response/userdata/coin" ).ToInt();
		m_cash = xml.GetInnerValue( "response/userdata/cash" ).ToInt();
		m_coinDiff = m_cashDiff = 0;
		m_freePremiumPack = xml.GetInnerValue( "response/userdata/freepremiumpack" ).ToInt();
		m_tutorialStep = (Const.TutorialStep)xml.GetInnerValue( "response/userdata/tutorial" ).ToInt();
		InitTutorialStep();
		m_clearStageNum = xml.GetInnerValue( "response/userdata/clearstage" ).ToInt();
		SetSkillSlots( xml.GetInnerValue( "response/userdata/skillslot" ) );
		m_showAdLeftCount = xml.GetInnerValue( "response/userdata/showadleft" ).ToInt();
	}

	// "id,id,id"; a missing slot is empty (-1).
	private void SetSkillSlots( string value )
	{
		string[] slots = value.Split( ',' );
		for( int ii = 0; ii < SkillSlotCount; ii++ )
		{
			m_skillSlot[ ii ] = ( ii < slots.Length ) ? slots[ ii ].ToInt() : -1;
		}
	}

	public void Save()
	{
		SecurityPlayerPrefs.SetInt( "Dynamic_Tutorial", (int)m_tutorialStep );
		SecurityPlayerPrefs.SetInt( "Dynamic_Coin", m_coin );
		SecurityPlayerPrefs.SetInt( "Dynamic_Cash", m_cash );
		SecurityPlayerPrefs.SetInt( "Dynamic_FreePremiumPack", m_freePremiumPack );
		SecurityPlayerPrefs.SetInt( "Dynamic_CoinDiff", m_coinDiff );
		SecurityPlayerPrefs.SetInt( "Dynamic_CashDiff", m_cashDiff );
		SecurityPlayerPrefs.SetInt( "Dynamic_ClearStage", m_clearStageNum );
		SecurityPlayerPrefs.SetString( "Dynamic_SkillSlot", string.Join( ",", m_skillSlot ) );
		SecurityPlayerPrefs.SetInt( "Dynamic_NickFree", m_nickNameFreeChangeCount );
		SecurityPlayerPrefs.SetInt( "Dynamic_ShowAdLeft", m_showAdLeftCount );
		SecurityPlayerPrefs.SetInt( "Dynamic_CardPackCoinLeft", m_cardPackCoinLeftCount );
		SecurityPlayerPrefs.SetInt( "Dynamic_TodayDate", m_todayDate );
		SecurityPlayerPrefs.SetBool( "Dynamic_Guest", isGuestID );
		SecurityPlayerPrefs.SetBool( "Dynamic_Modified", m_isModified );
	}

	public void Reset()
	{
		m_tutorialStep = (Const.TutorialStep)0;
		m_coin = m_cash = m_freePremiumPack = m_coinDiff = m_cashDiff = 0;
		m_clearStageNum = m_lastStageNum = 0;
		m_skillSlot = new int[ SkillSlotCount ] { -1, -1, -1 };
		m_nickNameFreeChangeCount = 1;
		m_showAdLeftCount = m_cardPackCoinLeftCount = m_todayDate = 0;
		isGuestID = true;
		m_isModified = false;
	}

	public void SetModified()
	{
		m_isModified = true;
	}

	// The server took the sent values: the sent diffs move into the server's part of coin and cash.
	public void ApplyServerSave( int sentCoinDiff, int sentCashDiff, bool keepModified )
	{
		m_coin += sentCoinDiff;
		m_cash += sentCashDiff;
		m_coinDiff -= sentCoinDiff;
		m_cashDiff -= sentCashDiff;
		m_isModified = keepModified;
	}

	// A step outside the enum (an older or broken save) counts as a finished tutorial.
	public void InitTutorialStep()
	{
		if( Enum.IsDefined( typeof( Const.TutorialStep ), m_tutorialStep ) == false )
		{
			m_tutorialStep = Const.TutorialStep.Complete;
		}
		m_isTutorial = ( m_tutorialStep != Const.TutorialStep.Complete );
	}

	// The stage to show last is the one after the cleared ones, up to the last stage there is.
	public void InitLastStageNum()
	{
		m_lastStageNum = Mathf.Min( m_clearStageNum + 1, CSVManager.Inst.stageNumMax );
	}

	// A new UTC day refills the ad views.
	public void CheckTodayDate()
	{
		int today = Help.GetTodayDateUtc();
		if( m_todayDate == today )
		{
			return;
		}
		m_todayDate = today;
		showAdLeftCount = (int)CSVManager.Inst.GetSystemValue( CSVSystemValue.Key.DateInitShowAdLeftCount );
	}

	// Server grants: the server already holds these, so they are not a local change.
	public void UpdateCoin( int count )
	{
		m_coin += count;
	}

	public void UpdateCash( int count )
	{
		m_cash += count;
	}

	public void UpdateFreePremiumPack( int count )
	{
		m_freePremiumPack += count;
	}

	public void UpdateNickNameFreeChangeCount( int count )
	{
		m_nickNameFreeChangeCount += count;
		SetModified();
	}

	// Clearing a stage never lowers the clear number.
	public void SetStageClear( int stageNum )
	{
		if( stageNum > m_clearStageNum )
		{
			clearStageNum = stageNum;
			InitLastStageNum();
		}
	}

	public void SetSkillSlot( int index, int skillId )
	{
		m_skillSlot[ index ] = skillId;
		SetModified();
	}

	public int GetSkillSlot( int index )
	{
		return m_skillSlot[ index ];
	}
}
