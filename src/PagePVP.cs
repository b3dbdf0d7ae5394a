/*
 * Runs the versus lobby page. On enable it becomes the static instance, restores the last saved
 * mode and fills in the profile, attendance and ad widgets; LateUpdate then refreshes the badges
 * and labels every frame. The mode buttons go through SetMatchingSlotType, which saves the choice
 * and rebuilds the button highlight effects. The start buttons go through StartGame, either to
 * server matchmaking or to CoStartGameAI, which builds a local four-entry game with
 * CreateGamePVPAI. While the intro animation that plays after login is pending or playing (timed
 * in Update), mode and start clicks are ignored and highlights stay off.
 */
using UnityEngine;
using System.Collections;


public class PagePVP : PageListPage
{
	#region Static Variables
	/// <summary>
	/// Set in OnEnable, so it points to the most recently enabled page.
	/// </summary>
	private static PagePVP m_inst;
	#endregion

	#region Serialize Variables
	public TweenController m_goAniLobbyFromLogin;

	public GameObject m_goFFA2On;
	public GameObject m_goFFA2Off;
	public GameObject m_goFFA4On;
	public GameObject m_goFFA4Off;
	public GameObject[] m_goFFAText;
	/// <summary>
	/// Shown instead of m_goFFAText only when the language is Simplified Chinese.
	/// </summary>
	public GameObject[] m_goFFATextChina;

	public GameObject m_goShowAdEnable;
	public GameObject m_goShowAdDisable;
	public UILabel[] m_goShowAdCoin;
	public UILabel m_goShowAdLeftCount;
	public UILabel m_goShowAdLeftTime;
	/// <summary>
	/// The daily ad limit read from CSV, shown as the denominator of the remaining count.
	/// </summary>
	private int m_showAdLeftCountMax = 0;

	public UILabel m_goUserName;
	public IconEloGrade m_goIconEloGrade;
	public UILabel m_goEloNum;

	public GameObject m_goQuest;		// 평상시 Quest 이미지
	public GameObject m_goQuestEnable;	// 보상이 있는 Quest 이미지
	public UILabel m_goQuestEnableCount;// 받을 수 있는 Quest Count
	public GameObject m_goFriendNew;

	public GameObject m_goAttend;
	public GameObject m_goAttendEnable;

	public TweenController[] m_goBtEffects;
	#endregion

	#region Static Functions
	public static PagePVP Inst
	{
		get { return m_inst; }
	}
	#endregion

	#region Variables
	/// <summary>
	/// The mode the start flow will use, which can be Team4; m_currSlotTypeFFA separately remembers
	/// the FFA2 or FFA4 toggle.
	/// </summary>
	private GameSlotType.SlotType m_matchingSlotType = GameSlotType.SlotType.None;
	public GameSlotType.SlotType matchingSlotType
	{
		get { return m_matchingSlotType; }
	}

	private GameSlotType.SlotType m_currSlotTypeFFA = GameSlotType.SlotType.None;
	
	public bool isPlayingLobbyFromLogin
	{
		get
		{
			// True while either timer is non-zero, which covers both the one-second wait and the
			// tween itself.
			if( m_aniLobbyFromLoginStartTime == 0.0f && m_aniLobbyFromLoginEndTime == 0.0f )
				return false;
			else
				return true;
		}
	}
	#endregion

	/// <summary>
	/// Indexes into m_goBtEffects; Max is 5, so the array needs at least five entries.
	/// </summary>
	private enum BtEffect
	{
		FFAStart = 0,
		FFA2 = 1,
		FFA4 = 2,
		TeamStart = 3,
		FFAGuide = 4,
		Max = 5,
	}
	
	/// <summary>
	/// Team index per seat: in FFA every seat is its own team, while in Team4 seats 0 and 1 face
	/// seats 2 and 3.
	/// </summary>
	private static readonly int[] FFATeamIdx = { 0, 1, 2, 3 };
	private static readonly int[] TeamTeamIdx = { 0, 0, 1, 1 };
	/// <summary>
	/// Elo numbers for the tutorial AI in the first and second tutorial games.
	/// </summary>
	private static readonly int[] AIEloNum_Tutorial = { 1200, 1300 };
	private const string AIName_TutorialGamePlay = "PLAYER{0}";
	
	private void OnEnable()
	{
		m_inst = this;

		// Runs before the labels are filled in, so the highlight state is restored first.
		InitMatchingSlotCount();

		m_goAniLobbyFromLogin.SetEndOpenAnim();
		m_goUserName.text = UserData.Inst.nickName;
		m_goIconEloGrade.Init( IconEloGrade.State.Round, UserData.Inst.pvp.eloGrade );
		m_goEloNum.text = UserData.Inst.eloNum.ToString();

		InitAttend();
		InitShowAd();

		// Waits one frame, then until the intro animation finishes, then one more frame.
		StartCoroutine( "CoLobbyPopup" );

		UpdateFFAText();
	}

	/// <summary>
	/// Starts as Invalid; the labels are toggled only when the current language differs from this
	/// cached value.
	/// </summary>
	private ExLocalization.Language m_lastLang = ExLocalization.Language.Invalid;
	private void UpdateFFAText()
	{
		if( m_lastLang != ExLocalization.Instance.CurrentLanguage )
		{
			m_lastLang = ExLocalization.Instance.CurrentLanguage;

			for( int i=0; i<m_goFFAText.Length; i++ )
				m_goFFAText[ i ].SetActive( m_lastLang != ExLocalization.Language.ChineseSimplified );

			for( int i=0; i<m_goFFATextChina.Length; i++ )
				m_goFFATextChina[ i ].SetActive( m_lastLang == ExLocalization.Language.ChineseSimplified );
		}
	}

	private IEnumerator CoLobbyPopup()
	{
		yield return null;

		while( isPlayingLobbyFromLogin == true )
			yield return null;

		yield return null;
	}

	private void InitMatchingSlotCount()
	{
		if( m_currSlotTypeFFA == GameSlotType.SlotType.None )
		{
			// First enable only: a stored mode of 3 starts the toggle on FFA4, and any other value
			// starts it on FFA2.
			if( UserData.Inst.userStuff.lastPVPMode == 3 )
				m_currSlotTypeFFA = GameSlotType.SlotType.FFA4;
			else
				m_currSlotTypeFFA = GameSlotType.SlotType.FFA2;
		}

		if( m_matchingSlotType == GameSlotType.SlotType.None )
		{
			for( int i=0; i<(int)BtEffect.Max; i++ )
				m_goBtEffects[i].gameObject.SetActive( false );
			// lastPVPMode holds the int value of a SlotType, written by SetMatchingSlotType, and
			// is cast back here.
			m_matchingSlotType = (GameSlotType.SlotType)UserData.Inst.userStuff.lastPVPMode;
		}

		// Runs on every enable, so it also re-saves the mode and rebuilds the effects.
		SetMatchingSlotType( m_matchingSlotType, m_currSlotTypeFFA );
	}

	private void Update()
	{
		// A two-phase timer. For example, PlayAniLobbyFromLogin at t=5 makes the tween start after
		// 6; with a 0.8 s tween, the end time is about 6.8.
		if( m_aniLobbyFromLoginStartTime > 0.0f && Time.time > m_aniLobbyFromLoginStartTime )
		{
			m_goAniLobbyFromLogin.tweenOpenAnim.ResetStart();
			m_goAniLobbyFromLogin.PlayTweenOpenAnim();
			m_aniLobbyFromLoginEndTime = Time.time + m_goAniLobbyFromLogin.GetPlayingTimeOpenAnim();
			m_aniLobbyFromLoginStartTime = 0.0f;
		}
		if( m_aniLobbyFromLoginEndTime > 0.0f && Time.time > m_aniLobbyFromLoginEndTime )
		{
			// The end time is cleared before SetBtEffect, which otherwise returns early while the
			// intro counts as playing.
			m_aniLobbyFromLoginEndTime = 0.0f;
			m_goAniLobbyFromLogin.SetEndOpenAnim();
			SetBtEffect();
		}
	}

	private void LateUpdate()
	{
		if( m_goUserName.text != UserData.Inst.nickName )
		{
			m_goUserName.text = UserData.Inst.nickName;
		}

		if( UserData.Inst.friend.IsFriendNew() || UserData.Inst.friend.HasRequest() )
			m_goFriendNew.SetActive( true );
		else
			m_goFriendNew.SetActive( false );

		UpdateAttend();
		UpdateShowAd();
		UpdateDailyQuest();
		UpdateFFAText();
	}
	
	public void OnClickedQuest()
	{
		PopupManager.Inst.AddPopup( new PopupParam( PopupManager.PopupType.Quest ) );
	}

	public void OnClickedEloGrade()
	{
		PopupManager.Inst.AddPopup( new PopupParam( PopupManager.PopupType.EloGrade ) );
	}

	public void OnClickedStartTeam()
	{
		if( isPlayingLobbyFromLogin )
			return;

		// Starting any match marks the FFA guide as seen, so SetBtEffect stops showing it.
		UserData.Inst.userStuff.showFFAStartGuide = true;

		// Selects Team4 while leaving the FFA toggle as it is, and opens the TeamMatch popup
		// instead of matching directly.
		SetMatchingSlotType( GameSlotType.SlotType.Team4, m_currSlotTypeFFA );
		GameStage.Inst.isPVPAI = false;
		PopupManager.Inst.AddPopup( new PopupParam( PopupManager.PopupType.TeamMatch ) );
	}

	public void OnClickedStartFFA()
	{
		if( isPlayingLobbyFromLogin )
			return;

		UserData.Inst.userStuff.showFFAStartGuide = true;

		SetMatchingSlotType( m_currSlotTypeFFA, m_currSlotTypeFFA );
		GameStage.Inst.isPVPAI = false;
		// m_matchingSlotType was just set to the FFA toggle, so this starts FFA2 or FFA4.
		StartGame( m_matchingSlotType );
	}

	public void OnClickedShowAd()
	{
		if( UserData.Inst.dynamic.showAdLeftCount == 0 )
			return;
		
		int showAdCount = (int)CSVManager.Inst.GetSystemValue( CSVSystemValue.Key.RewardCoinCountByAd );
		string msg = string.Format( ExLocalization.Instance.GetString(Const.StringKey(77)), showAdCount );
		PopupManager.Inst.AddNoticeSimpleText( Notice.Type.YesNo, msg, CallbackShowAd );
	}
	
	public void CallbackShowAd( int ret )
	{
		// Yes
		if( ret == 2 )
		{
			// Checked again because the dialog answer arrives later than the click.
			if( UserData.Inst.dynamic.showAdLeftCount == 0 )
				return;

			AdwareManager.Inst.OnClickedShowAd( onAdCallback );
		}
	}

	/// <summary>
	/// On RewardOk it grants the CSV coin amount, uses up one ad, counts the ShowAd quest, and
	/// saves both locally and to the server. Any other result shows an error notice with errMsg.
	/// </summary>
	public static void onAdCallback( AdwareManager.AdResult ret, string errMsg )
	{
		if( ret == AdwareManager.AdResult.RewardOk )
		{
			int showAdCount = (int)CSVManager.Inst.GetSystemValue( CSVSystemValue.Key.RewardCoinCountByAd );
			UserData.Inst.UpdateCoin( showAdCount, Const.LogCoin.GetShowAd );
			UserData.Inst.dynamic.showAdLeftCount--;
			UserData.Inst.AddQuest( Const.QuestType.ShowAd, 1 );
			
			UserData.Inst.Save();
			UserData.Inst.SaveToServer();
			
			string msg = string.Format( ExLocalization.Instance.GetString(Const.StringKey(82)), showAdCount );
			PopupManager.Inst.AddNoticeSimpleText( Notice.Type.Ok, msg );
		}
		else
		{
			PopupManager.Inst.AddShowAdErrorNotice( errMsg );
		}
	}

	public void OnClickedFriend()
	{
		// The friend list is fetched first; on Ok the connected users are requested, and the
		// Friend popup opens whatever the success flag says. An Error result ends silently.
		StartCoroutine( ProtocolManager.Inst.GetUserFriend( CallbackGetUserFriend ) );
	}

	public void OnClickedAttend()
	{
		PopupManager.Inst.AddPopup( new PopupParam( PopupManager.PopupType.AttendPopup ) );
	}
	
	public void CallbackGetUserFriend( int ret, ProtocolError error, int errorCode )
	{
		switch( (ProtocolState)ret )
		{
		case ProtocolState.Ok:
			GameServerManager.Inst.OnReqConnectedUserList( CallbackRequestConnectedUserList );
			break;
		case ProtocolState.Error:
			break;
		default:
			Debug.LogError( "[CallbackGetUserFriend] Invalid Ret : " + ret );
			break;
		}
	}
	
	public void CallbackRequestConnectedUserList( bool success )
	{
		PopupManager.Inst.AddPopup( new PopupParam( PopupManager.PopupType.Friend ) );
	}

	public void StartGame( GameSlotType.SlotType slotType )
	{
		// The start buttons on this page set isPVPAI to false, so they always take the matchmaking
		// branch.
		if( GameStage.Inst.isPVPAI )
		{
			GameServerManager.Inst.SetMatchGameCancel();	// pvp 이후 AI 가능하게 돌려놓고보내기
			StartCoroutine( "CoStartGameAI", slotType );
		}
		else
		{
			// The matching popup opens before the save-and-match coroutine; its result reaches
			// CallbackMatchGame.
			PopupManager.Inst.AddPopup( new PVPMatchingParam( PopupManager.PopupType.PvpMatching, slotType, false ) );
			StartCoroutine( UserData.Inst.SaveUserDataAndReqMatching( 
				slotType, 
				GameServerMatch.MatchType.Normal, 
				0, 
				CallbackMatchGame ) );
		}
	}
	
	private IEnumerator CoStartGameAI( GameSlotType.SlotType slotType )
	{
		// Shows the matching popup in AI mode for one second, then builds the game and reports
		// success, so CallbackMatchGame returns at once.
		PopupManager.Inst.AddPopup( new PVPMatchingParam( PopupManager.PopupType.PvpMatching, slotType, true ) );
		yield return new WaitForSeconds( 1.0f );
		CreateGamePVPAI( GameMode.PVPAI, slotType );
		CallbackMatchGame( true );
	}

	/// <summary>
	/// Fills four GameUserInfo entries. The player always sits at index 0 with turn index -1, and
	/// each other seat goes to its other-slot index plus one. Seats past slotCount get placeholder
	/// entries. Tutorial steps pick fixed AI levels; otherwise the player's Elo number picks the
	/// level.
	/// </summary>
	public static void CreateGamePVPAI( GameMode gameMode, GameSlotType.SlotType slotType )
	{
		const int playerSlotIdx = 0;
		const int playerTurnIdx = -1;

		// AI Info
		CSVAILevelInfo aiInfo = null;
		if( UserData.Inst.dynamic.tutorialStep == Const.TutorialStep.GamePlay01 )
		{
			aiInfo = CSVManager.Inst.GetAILevelInfo( CSVAILevelInfo.Key.Tutorial01 );
		}
		else if( UserData.Inst.dynamic.tutorialStep == Const.TutorialStep.GamePlay02 )
		{
			aiInfo = CSVManager.Inst.GetAILevelInfo( CSVAILevelInfo.Key.Tutorial02 );
		}
		else
		{
			int myEloNum = UserData.Inst.eloNum;
			aiInfo = CSVManager.Inst.GetAILevelInfo( myEloNum );
		}
		// aiInfo is used without a null check, so the lookup must find a row.
		Debug.LogWarning( string.Format("[Debug] [AI] CSVAILevelInfo Key({0}), EloNum({1}~{2}), AddBall({3}), SelectBallPercent({4})", aiInfo.key, aiInfo.eloNumMin, aiInfo.eloNumMax, aiInfo.addBall, aiInfo.selectBallPercent) );

		// Game User Info
		GameUserInfo[] gameUserInfos = new GameUserInfo[ 4 ];
		CSVAIName[] randomName = null;

		if( gameMode == GameMode.PVPUserAI )
		{
			if( Content.isAINameChinaOnly == true )
				randomName = CSVManager.Inst.GetAINameRandomChina( 4 );
			else
				randomName = CSVManager.Inst.GetAINameRandom( 4 );
		}

		// In Team4 the player's team is 0, and seat 1 shares it.
		int[] teamIdxs = ( slotType == GameSlotType.SlotType.Team4 ) ? TeamTeamIdx : FFATeamIdx;
		int slotCount = GameSlotType.SlotCount[ (int)slotType ];

		int[] slotIdxOthers = GameSlotType.Inst.GetGameOtherSlotIdx( slotType, teamIdxs[playerSlotIdx] );
		bool hasOptionCSV = false;
		// Counts non-player seats (0 to 2); it indexes slotIdxOthers and the PVPAI nicknames.
		int otherIdx = 0;

		for( int i=0; i<4; i++ )
		{
			int teamIdx = teamIdxs[ i ];

			if( i == playerSlotIdx )
			{
				// My Slot
				int[] skillIds = new int[3];
				int[] skillLevels = new int[3];
				for( int ii=0; ii<3; ii++ )
				{
					SkillData skillData = UserData.Inst.GetSkillSlotSkillData( ii );
					skillIds[ ii ] = skillData.skillId;
					skillLevels[ ii ] = skillData.level;
				}

				gameUserInfos[ i ] = new GameUserInfo( i, playerTurnIdx, teamIdx,
				                                       true, UserData.Inst.nickName, UserData.Inst.countryCode, UserData.Inst.eloNum,
				                                       skillIds, skillLevels );
			}
			else
			{
				int otherSlotIdx = slotIdxOthers[ otherIdx ];
				// For example, if slotIdxOthers is {0,1,2}, the second seat goes to index 2.
				int otherTurnIdx = otherSlotIdx + 1;

				// For example, with slotCount 2, only seat 1 gets an AI, and seats 2 and 3 get
				// placeholder entries.
				if( i < slotCount )
				{
					// Other Slot and Used Slot
					SkillData[] skillDatas = GameStage.Inst.gameSlotOthers[otherSlotIdx].InitAILevelInfo( aiInfo, hasOptionCSV == false );
					int[] skillIds = new int[3];
					int[] skillLevels = new int[3];
					for( int ii=0; ii<3; ii++ )
					{
						skillIds[ ii ] = skillDatas[ ii ].skillId;
						skillLevels[ ii ] = skillDatas[ ii ].level;

						if( skillDatas[ ii ].csv.specialType == 2 || skillDatas[ ii ].csv.specialType == 3 )
						{
							hasOptionCSV = true;
						}
					}
					// These defaults remain, with the error logged, when no branch below matches.
					string nickName = string.Empty;
					int eloNum = 0;
					string countryCode = "none";
					if( UserData.Inst.dynamic.tutorialStep == Const.TutorialStep.GamePlay01 )
					{
						nickName = Const.Inst.GetTutorialAINickName( 0 );
						eloNum = AIEloNum_Tutorial[ 0 ];
						countryCode = "none";
					}
					else if( UserData.Inst.dynamic.tutorialStep == Const.TutorialStep.GamePlay02 )
					{
						nickName = Const.Inst.GetTutorialAINickName( 1 );
						eloNum = AIEloNum_Tutorial[ 1 ];
						countryCode = "none";
					}
					else if( gameMode == GameMode.PVPUserAI )
					{
						// randomName is indexed by the seat (1 to 3), so its entry 0 is never
						// used.
						nickName = ExLocalization.Instance.GetString( Const.StringKey( randomName[i].nickNameKey ) );
						countryCode = randomName[i].countryCode;
						// Unity's integer Random.Range excludes the maximum, so eloNumMax itself
						// is never picked.
						eloNum = UnityEngine.Random.Range( aiInfo.eloNumMin, aiInfo.eloNumMax );
					}
					else if( gameMode == GameMode.PVPAI )
					{
						nickName = Const.Inst.GetAINickName( otherIdx );
						// For example, a range of 1000 to 1400 gives every AI 1200.
						eloNum = ( aiInfo.eloNumMin + aiInfo.eloNumMax ) / 2;
					}
					else
					{
						Debug.LogError( string.Format("[PagePVP] Invalid GameMode : {0}", gameMode ) );
					}

					gameUserInfos[ otherTurnIdx ] = new GameUserInfo( otherTurnIdx, -1, teamIdx,
					                                       false, nickName, countryCode, eloNum,
					                                       skillIds, skillLevels );
				}
				else
				{
					// Invalid Slot
					gameUserInfos[ otherTurnIdx ] = new GameUserInfo( otherTurnIdx );
				}

				otherIdx++;
			}
		}

		// GamePVPStrategy
		GameStrategy strategy = GameStage.Inst.InitMode( gameMode, slotType );
		strategy.Load( new GameLoad( gameMode, 
		                             -1, playerSlotIdx,
		                             slotType, playerTurnIdx,
		                             gameUserInfos ) );

		if( gameMode == GameMode.PVPUserAI )
		{
			int[] aiEloNums = new int[ 4 ];
			int[] aiTeamIdxs = new int[ 4 ];

			for( int i=0; i<4; i++ )
			{
				aiEloNums[ i ] = gameUserInfos[ i ].eloNum;
				// A team index of -1 is sent as 255.
				aiTeamIdxs[ i ] = ( gameUserInfos[ i ].teamIdx == -1 ) ? 255 : gameUserInfos[ i ].teamIdx;
			}
			GameServerManager.Inst.SendAISessionCreate( slotType, aiEloNums, aiTeamIdxs );
		}
	}

	public static void CallbackMatchGame( bool success )
	{
		if( success )
			return;

		// A failure closes the matching popup unless matching was stopped; if the server
		// connection is gone, the notice sends the player back to login.
		if( GameServerManager.Inst.stopMatching == false )
		{
			PopupManager.Inst.ClosePopup( PopupManager.PopupType.PvpMatching );

			if( GameServerManager.Inst.isConnected == false )
			{
				string sendMsg = string.Format( ExLocalization.Instance.GetString(Const.StringKey(500) ), string.Empty );
				PopupManager.Inst.AddNoticeSimpleText( Notice.Type.Ok, sendMsg, StageManager.Inst.CallbackGotoLogin );
			}
		}
	}

	/// <summary>
	/// FFA1, FFA3 and Team4 pass themselves as the FFA argument, which SetMatchingSlotType skips,
	/// so the FFA toggle keeps its state.
	/// </summary>
	public void OnClickedSlotCountFFA_1()
	{
		if( isPlayingLobbyFromLogin )
			return;

		SetMatchingSlotType( GameSlotType.SlotType.FFA1, GameSlotType.SlotType.FFA1 );
	}
	
	public void OnClickedSlotCountFFA_2()
	{
		if( isPlayingLobbyFromLogin )
			return;

		SetMatchingSlotType( GameSlotType.SlotType.FFA2, GameSlotType.SlotType.FFA2 );
	}
	
	public void OnClickedSlotCountFFA_3()
	{
		if( isPlayingLobbyFromLogin )
			return;

		SetMatchingSlotType( GameSlotType.SlotType.FFA3, GameSlotType.SlotType.FFA3 );
	}

	public void OnClickedSlotCountFFA_4()
	{
		if( isPlayingLobbyFromLogin )
			return;
		
		SetMatchingSlotType( GameSlotType.SlotType.FFA4, GameSlotType.SlotType.FFA4 );
	}

	public void OnClickedSlotCountTeam_4()
	{
		if( isPlayingLobbyFromLogin )
			return;

		SetMatchingSlotType( GameSlotType.SlotType.Team4, GameSlotType.SlotType.Team4 );
	}
	
	private void ResetBtEffect()
	{
		for( int i=0; i<(int)BtEffect.Max; i++ )
			m_goBtEffects[i].gameObject.SetActive( false );
	}

	/// <summary>
	/// While playCount is 0 and the guide is unseen, FFA modes show the guide instead of the start
	/// glow; Team4 shows both the guide and its start glow.
	/// </summary>
	private void SetBtEffect()
	{
		ResetBtEffect();

		if( isPlayingLobbyFromLogin )
			return;

		switch( m_matchingSlotType )
		{
		case GameSlotType.SlotType.FFA1:
		case GameSlotType.SlotType.FFA3:
			// Skip
			break;

		case GameSlotType.SlotType.Team4:
			m_goBtEffects[ (int)BtEffect.TeamStart ].gameObject.SetActive( true );
			m_goBtEffects[ (int)BtEffect.TeamStart ].PlayTweenOpenAnim();
			
			if( UserData.Inst.pvp.playCount == 0 && UserData.Inst.userStuff.showFFAStartGuide == false )
			{
				m_goBtEffects[ (int)BtEffect.FFAGuide ].gameObject.SetActive( true );
				m_goBtEffects[ (int)BtEffect.FFAGuide ].PlayTweenOpenAnim();
			}
			break;

		case GameSlotType.SlotType.FFA2:
			m_goBtEffects[ (int)BtEffect.FFA2 ].gameObject.SetActive( true );
			m_goBtEffects[ (int)BtEffect.FFA2 ].PlayTweenOpenAnim();

			if( UserData.Inst.pvp.playCount == 0 && UserData.Inst.userStuff.showFFAStartGuide == false )
			{
				m_goBtEffects[ (int)BtEffect.FFAGuide ].gameObject.SetActive( true );
				m_goBtEffects[ (int)BtEffect.FFAGuide ].PlayTweenOpenAnim();
			}
			else
			{
				m_goBtEffects[ (int)BtEffect.FFAStart ].gameObject.SetActive( true );
				m_goBtEffects[ (int)BtEffect.FFAStart ].PlayTweenOpenAnim();
			}
			break;

		case GameSlotType.SlotType.FFA4:
			m_goBtEffects[ (int)BtEffect.FFA4 ].gameObject.SetActive( true );
			m_goBtEffects[ (int)BtEffect.FFA4 ].PlayTweenOpenAnim();

			if( UserData.Inst.pvp.playCount == 0 && UserData.Inst.userStuff.showFFAStartGuide == false )
			{
				m_goBtEffects[ (int)BtEffect.FFAGuide ].gameObject.SetActive( true );
				m_goBtEffects[ (int)BtEffect.FFAGuide ].PlayTweenOpenAnim();
			}
			else
			{
				m_goBtEffects[ (int)BtEffect.FFAStart ].gameObject.SetActive( true );
				m_goBtEffects[ (int)BtEffect.FFAStart ].PlayTweenOpenAnim();
			}
			break;

		default:
			Debug.LogError( "[PagePVP] Invalid SlotType : " + m_matchingSlotType );
			break;
		}
	}

	public void SetMatchingSlotType( GameSlotType.SlotType slotTypeMatching, GameSlotType.SlotType slotTypeFFA )
	{
		m_matchingSlotType = slotTypeMatching;

		// Only FFA2 and FFA4 change the toggle visuals and m_currSlotTypeFFA; an unknown value
		// logs an error, but the mode is still saved below.
		switch( slotTypeFFA )
		{
		case GameSlotType.SlotType.FFA1:
		case GameSlotType.SlotType.FFA3:
		case GameSlotType.SlotType.Team4:
			// Skip
			break;

		case GameSlotType.SlotType.FFA2:
			m_goFFA2On.SetActive( true );
			m_goFFA2Off.SetActive( false );
			m_goFFA4On.SetActive( false );
			m_goFFA4Off.SetActive( true );
			m_currSlotTypeFFA = slotTypeFFA;
			break;

		case GameSlotType.SlotType.FFA4:
			m_goFFA2On.SetActive( false );
			m_goFFA2Off.SetActive( true );
			m_goFFA4On.SetActive( true );
			m_goFFA4Off.SetActive( false );
			m_currSlotTypeFFA = slotTypeFFA;
			break;

		default:
			Debug.LogError( "[PagePVP] Invalid SlotType : " + slotTypeFFA );
			break;
		}

		// 기본 저장후
		UserData.Inst.userStuff.lastPVPMode = (int)m_matchingSlotType;
		UserData.Inst.userStuff.Save();

		// Slot 버튼 Tween 회복시키고 Tween 초기화
		SetBtEffect();
	}

	#region Lobby From Login
	private const float AniLobbyFromLoginTimeWait = 1.0f;
	private float m_aniLobbyFromLoginEndTime = 0.0f;
	private float m_aniLobbyFromLoginStartTime = 0.0f;

	public void PlayAniLobbyFromLogin()
	{
		// The tween waits one second before Update starts it, and the slide sound plays after 1.1
		// s.
		m_aniLobbyFromLoginStartTime = Time.time + AniLobbyFromLoginTimeWait;
		m_goAniLobbyFromLogin.SetStartOpenAni();

		ResetBtEffect();

		StartCoroutine( "PlayAniLobbySfx" );
	}

	private IEnumerator PlayAniLobbySfx()
	{
		yield return new WaitForSeconds( 1.1f );
		SoundManager.Inst.PlaySfx( Const.SoundType.MainFrameSlide );
	}
	#endregion

	#region Daily Quest
	private void UpdateDailyQuest()
	{
		int rewardEnableCount = UserData.Inst.userEvent.GetEnableQuestRewardCount();
		// The reward variant with its count replaces the plain quest icon while any reward can be
		// claimed.
		if( rewardEnableCount > 0 )
		{
			m_goQuest.SetActive( false );
			m_goQuestEnable.SetActive( true );
			m_goQuestEnableCount.text = rewardEnableCount.ToString();
		}
		else
		{
			m_goQuest.SetActive( true );
			m_goQuestEnable.SetActive( false );
		}
	}
	#endregion

	#region Training Mode
	public void OnClickedTrainingMode()
	{
		PopupManager.Inst.AddPopup( new PopupParam( PopupManager.PopupType.TrainingMode ) );
	}
	#endregion

	#region Friendly Match
	public void OnClickedFriendlyMatch()
	{
		StartCoroutine( ProtocolManager.Inst.GetUserFriend( CallbackGetUserFriendForFriendlyMatch ) );
	}
	
	public void CallbackGetUserFriendForFriendlyMatch( int ret, ProtocolError error, int errorCode )
	{
		switch( (ProtocolState)ret )
		{
		case ProtocolState.Ok:
			GameServerManager.Inst.OnReqConnectedUserList( CallbackRequestConnectedUserListForFriendlyMatch );
			break;
		case ProtocolState.Error:
			break;
		default:
			Debug.LogError( "[CallbackGetUserFriend] Invalid Ret : " + ret );
			break;
		}
	}
	
	public void CallbackRequestConnectedUserListForFriendlyMatch( bool success )
	{
		// A friendly match always opens with FFA2.
		PopupManager.Inst.AddPopup( new FriendFriendlyMatchParam( PopupManager.PopupType.FriendFrienlyMatch, GameSlotType.SlotType.FFA2 ) );
	}
	#endregion
	
	#region Attend
	private void InitAttend()
	{
		UpdateAttend();
	}

	private void UpdateAttend()
	{
		if( CSVManager.Inst.attendInfo.Count == 0 )
		{
			m_goAttend.SetActive( false );
			return;
		}
		
		int today = Help.GetTodayDateUtc();
		// Only the first attendInfo row's date range is checked; outside it, m_goAttend is hidden
		// and m_goAttendEnable keeps its last state.
		if( CSVManager.Inst.attendInfo[0].startDate <= today && today <= CSVManager.Inst.attendInfo[0].endDate )
		{
			m_goAttend.SetActive( !UserData.Inst.userEvent.IsEnableAttendReward() );
			m_goAttendEnable.SetActive( UserData.Inst.userEvent.IsEnableAttendReward() );
		}
		else
		{
			m_goAttend.SetActive( false );
		}
	}
	#endregion

	#region Show Ad
	private void InitShowAd()
	{
		// The coin amount and the maximum count are read once per enable, not every frame.
		int showAdCount = (int)CSVManager.Inst.GetSystemValue( CSVSystemValue.Key.RewardCoinCountByAd );
		for( int i=0; i<m_goShowAdCoin.Length; i++ )
			m_goShowAdCoin[ i ].SetParam( showAdCount );

		m_showAdLeftCountMax = (int)CSVManager.Inst.GetSystemValue( CSVSystemValue.Key.DateInitShowAdLeftCount );
		UpdateShowAd();
	}

	private void UpdateShowAd()
	{
		// With ads turned off, both variants are hidden.
		if( Content.isEnableShowAd )
		{
			if( UserData.Inst.dynamic.showAdLeftCount > 0 )
			{
				m_goShowAdEnable.SetActive( true );
				m_goShowAdDisable.SetActive( false );
				m_goShowAdLeftCount.SetParam( UserData.Inst.dynamic.showAdLeftCount, m_showAdLeftCountMax );
			}
			else
			{
				m_goShowAdEnable.SetActive( false );
				m_goShowAdDisable.SetActive( true );
				// The value is treated as seconds: 3725 gives 1 hour, 2 minutes and 5 seconds.
				int leftSeconds = Help.GetTomorrowLeftTimeUtc();
				int hour = leftSeconds / 60 / 60;
				int min = leftSeconds / 60 % 60 ;
				int sec = leftSeconds % 60;
				m_goShowAdLeftTime.SetParam( hour, min, sec );
			}
		}
		else
		{
			m_goShowAdEnable.SetActive( false );
			m_goShowAdDisable.SetActive( false );
		}
	}
	#endregion
}
