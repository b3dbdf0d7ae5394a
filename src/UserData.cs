/*
 * Holds the player's saved state as one scene object that owns a data object per area (account,
 * dynamic values, PvP, inventory, quests, stage rewards, stages, rank, friends, achievements, misc
 * settings, logs) and passes Load, Save and Reset on to them. Load must run before Save writes
 * anything, since Save falls back to Load while m_isLoad is false. Coin, cash, skill, stage and
 * purchase changes go through here so that Tapjoy events and action logs are written next to the
 * data change. Server sync runs as ProtocolManager coroutines: a user-data save is followed by a
 * stage save while stages have pending changes, and the SaveUserDataAndReq coroutines wait for
 * that sync before they call the game server. In-app purchases pass through one pending slot until
 * local and server data are saved.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using TapjoyUnity;

/// <summary>
/// Reached through Inst, which looks up a GameObject named "UserData" in the scene. All data
/// objects are created in Start, so their fields are null until Start has run.
/// </summary>
public class UserData : MonoBehaviour
{
	/// <summary>
	/// Cached on the first Inst access and reused after that.
	/// </summary>
	private static UserData m_inst = null;		// Singleton Instance

	private const string ProfileIconDefaultName = "lobby_chapter_myprofile_pic";
	
	public UserAccount m_account;
	private UserDynamic m_dynamic;		// 자주 바뀌는 영역의 Data
	private UserPVP m_pvp;
	private UserInven m_inven;			// 스킬, 아이템 인벤
	private UserEvent m_event;
	private UserStageReward m_stageReward;
	private UserStage m_stage;
	private UserRank m_rank;			// Elo등급, 기록 (주간PVP랭킹, 전체PVP랭킹, 챕터클리어수, 별개수)
	private UserFriend m_friend;
	private UserFriendFacebook m_friendFacebook;
	private UserAchievement m_achievement;
	private UserStuff m_userStuff;
	private UserLog m_userLog;

	public bool m_isGuestID;
	public bool m_isLoad = false;

	/// <summary>
	/// Result of the last sign-in attempt: true after OnSuccessPlatformSignin keeps the ID, false
	/// after OnFailPlatformSignin; handed to the pending sign-in callback.
	/// </summary>
	private bool m_retForAuth = false;
	/// <summary>
	/// Pending sign-in callback; it is invoked at most once and cleared right after it fires.
	/// </summary>
	private CallbackPlatformSignin m_callbackPlatformSignin = null;
	
	/// <summary>
	/// The single in-app purchase waiting to reach the market. A new PurchaseInApp is refused while
	/// this is non-null; it is cleared once the market is shown or the pre-purchase save fails.
	/// </summary>
	private CSVInAppPurchaseInfo m_csvPurchaseTarget;

	/// <summary>
	/// Stage modified count recorded when a stage save request is sent; CallbackSaveStage compares
	/// it with the current count to decide whether another round is needed.
	/// </summary>
	private int m_stageModifiedCount;

	/// <summary>
	/// Starts at -1; LateUpdate moves it to 0 after the first dynamic change, server responses set
	/// it, and Reset puts it back to -1. Stored under "TimeStamp".
	/// </summary>
	private int m_timestamp = -1;
	/// <summary>
	/// Mirrors NetworkManager's user key; LateUpdate copies the key whenever it is non-empty and
	/// differs.
	/// </summary>
	public string m_uniqueID = string.Empty;

	private List<int> m_heartRequest = new List<int>();		// 하트보내기 해야하는 목록 (서버에 저장되있음)
	private List<int> m_heartReceive = new List<int>();		// 하트 받은 목록 (로컬에만 저장됨) 

	public delegate void CallbackPlatformSignin(bool retForAuth);
	
	public delegate void CallbackDownloadProfile(string facebookId, WWW www);

	// Singleton Instance
	public static UserData Inst
	{
		get
		{
			// Looked up only until an instance is cached; the lookup needs a GameObject named
			// "UserData" that carries this component.
			if( m_inst == null )
			{
				GameObject gameObject = GameObject.Find("UserData");
				m_inst = gameObject.GetComponent<UserData>();
			}
			return m_inst;
		}
	}
	
	/// 게임 내 닉네임
	public string nickName
	{
		get
		{
			return m_pvp.nickName;
		}
		
		set
		{
			m_pvp.nickName = value;
		}
	}

	public string iconName
	{
		get
		{
			// Every player gets the same default icon name; nothing in the stored data changes it.
			return ProfileIconDefaultName;
		}
	}

	public string countryCode
	{
		get
		{
			return GeoData.Inst.countryCode;
		}
	}

	public string iOSUniqueID
	{
		get
		{
			return m_account.iOSUniqueID;
		}
		set
		{
			m_account.iOSUniqueID = value;
		}
	}

	public string androidUniqueID
	{
		get
		{
			return m_account.androidUniqueID;
		}
		set
		{
			m_account.androidUniqueID = value;
		}
	}

	public string facebookUniqueID
	{
		get
		{
			return m_account.facebookUniqueID;
		}
	}

	public bool isFacebookId
	{
		get
		{
			return m_account.isFacebookId;
		}
	}

	/// 트래킹을 위한 멤버 번호 (유저생성할 때만 발급되고 못바뀜)
	public int memberNo
	{
		get
		{
			return m_account.memberNo;
		}
	}

	/// action Log 발생시키는지 유뮤 판단
	public bool isLogger
	{
		get
		{
			return m_account.isLogger;
		}
	}

	/// 마지막 동기화 시간이 -1이면 서버와 연동이 되지 않은 상태임 (리셋됌)
	public bool isResetUserData
	{
		get
		{
			return ( m_timestamp == -1 );
		}
	}

	/// 마지막 동기화 시간
	public int timestamp
	{
		get
		{
			return m_timestamp;
		}
		
		set
		{
			// An older value is only logged as an error and is still stored, so the timestamp can
			// move backward.
			if( m_timestamp > value )
			{
				Debug.LogError( string.Format( "[UserData] TimeStamp is Error!!, {0} / {1}", m_timestamp, value ) );
			}
			
			m_timestamp = value;
		}
	}	

	/// UserAccount
	public UserAccount account
	{
		get
		{
			return m_account;
		}
	}

	public UserDynamic dynamic
	{
		get
		{
			return m_dynamic;
		}
	}

	public UserPVP pvp
	{
		get
		{
			return m_pvp;
		}
	}

	public UserInven inven
	{
		get
		{
			return m_inven;
		}
	}
	
	public UserEvent userEvent
	{
		get
		{
			return m_event;
		}
	}

	public UserStageReward stageReward
	{
		get
		{
			return m_stageReward;
		}
	}
	
	public UserStage stage
	{
		get
		{
			return m_stage;
		}
	}

	public UserRank rank
	{
		get
		{
			return m_rank;
		}
	}

	public UserFriend friend
	{
		get
		{
			return m_friend;
		}
	}

	public UserFriendFacebook friendFacebook
	{
		get
		{
			return m_friendFacebook;
		}
	}

	/// UserAchievement
	public UserAchievement achievement
	{
		get
		{
			return m_achievement;
		}
	}

	/// UserStuff
	public UserStuff userStuff
	{
		get
		{
			return m_userStuff;
		}
	}

	public UserLog userLog
	{
		get
		{
			return m_userLog;
		}
	}

	public bool isModified
	{
		get
		{
			// Only these four areas count as unsynced changes; inventory, rank, friend,
			// achievement, log and misc changes do not make this true.
			return m_dynamic.isModified || 
				   m_pvp.isModified || 
				   m_event.isModified ||
				   m_stage.isModified;
		}
	}
	
	public bool isModifiedNormal
	{
		get
		{
			// Same as isModified except that stage changes are left out.
			return m_dynamic.isModified || 
				   m_pvp.isModified || 
				   m_event.isModified;
		}
	}

	// 간단 보유 정보
	public int coin
	{
		get
		{
			return m_dynamic.coin;
		}
	}

	public int cash
	{
		get
		{
			return m_dynamic.cash;
		}
	}

	public int freePremiumPack
	{
		get
		{
			return m_dynamic.freePremiumPack;
		}
	}

	public int eloNum
	{
		get
		{
			return m_pvp.eloNum;
		}
		set
		{
			m_pvp.eloNum = value;
		}
	}

	public int ballId
	{
		get
		{
			// Every player uses ball 1.
			return 1;
		}
	}

	public int clearStageNum
	{
		get
		{
			return m_dynamic.clearStageNum;
		}

		set
		{
			m_dynamic.clearStageNum = value;
		}
	}

	/// 출력할 마지막 스테이지 번호
	public int lastStageNum
	{
		get
		{
			return m_dynamic.lastStageNum;
		}

		set
		{
			m_dynamic.lastStageNum = value;
		}
	}

	public List<int> heartRequest 		// 요청
	{
		get
		{
			return m_heartRequest;
		}
	}

	public List<int> heartReceive 		// 받은
	{
		get
		{
			return m_heartReceive;
		}
	}

	public bool retForAuth
	{
		get
		{
			return m_retForAuth;
		}
	}


	// -------------------------------------------------------------------------------
	
	void Start()
	{
		// Each data area is created once here; Load then fills them from stored values.
		m_account = new UserAccount();
		m_dynamic = new UserDynamic();
		m_pvp = new UserPVP();
		m_inven = new UserInven();
		m_event = new UserEvent();
		m_stageReward = new UserStageReward();
		m_stage = new UserStage();
		m_rank = new UserRank();
		m_friend = new UserFriend();
		m_friendFacebook = new UserFriendFacebook();
		m_achievement = new UserAchievement();
		m_userLog = new UserLog();
		m_userStuff = new UserStuff();
	}
	
	void LateUpdate()
	{		
		// The first change to dynamic data in the unsynced state sets the timestamp to 0, so
		// isResetUserData turns false before any server sync.
		if( m_timestamp == -1 && m_dynamic.isModified )
		{
			m_timestamp = 0;
		}
		
		if( NetworkManager.Inst.isUserKeyEmpty == false && NetworkManager.Inst.userKey != m_uniqueID )
		{
			m_uniqueID = NetworkManager.Inst.userKey;
		}

		// Keeps the public guest flag in step with the dynamic data each frame.
		if( m_dynamic.isGuestID != m_isGuestID )
		{
			m_isGuestID = m_dynamic.isGuestID;
		}
	}

	/// 유저데이터 불러오기
	public void Load()
	{
		// A missing key gives -1, which is the unsynced state.
		m_timestamp = SecurityPlayerPrefs.GetInt( "TimeStamp", -1 );
		
		m_userStuff.Load();
		m_account.Load();
		m_pvp.Load();
		m_inven.Load();
		m_event.Load();
		m_stageReward.Load();
		m_dynamic.Load();
		m_stage.Load();
		m_rank.Load();
		m_friend.Load();
		m_friendFacebook.Load();
		m_achievement.Load();
		m_userLog.Load();

		// Test setting that overrides the stored tutorial step before InitTutorialStep runs on it.
		if( Const.Inst.testTutorial )
		{
			m_dynamic.tutorialStep = Const.Inst.tutorialStartStep;
		}

		m_dynamic.InitTutorialStep();

		// Runs after stage and dynamic data are loaded, because it compares the stored clear
		// number with the stages' maximum.
		UpdateClearStageNum();

		m_isLoad = true;
	}
	
	/// 유저데이터 저장하기
	public void Save()
	{
		Debug.Log( "[UserData] ----------------------UserData Save--------------------" );
		
		// Before the first Load a call only loads stored data and writes nothing.
		if( m_isLoad == false )
		{
			Load();
			return;
		}
		
		SecurityPlayerPrefs.SetInt( "TimeStamp", m_timestamp );
		
		m_account.Save();
		m_dynamic.Save();
		m_pvp.Save();
		m_inven.Save();
		m_event.Save();
		m_stageReward.Save();
		m_stage.Save();
		m_rank.Save();
		m_friend.Save();
		m_friendFacebook.Save();
		m_achievement.Save();
		m_userLog.Save();
		m_userStuff.Save();
		
		// Commits all values set above in one call.
		SecurityPlayerPrefs.Save();
	}

	public void SaveToServer()
	{
		// A save while another protocol call is pending is logged as an error but still sent.
		if( ProtocolManager.Inst.isWaiting )
		{
			Debug.LogError( "[UserData] UserData Save To Server Waiting!!" );
		}

		SaveDataToServer();
	}
	
	/// 초기화
	public void Reset()
	{
		m_account.Reset();
		m_dynamic.Reset();
		m_pvp.Reset();
		m_inven.Reset();
		m_event.Reset();
		m_stageReward.Reset();
		m_stage.Reset();
		m_rank.Reset();
		m_friend.Reset();
		m_friendFacebook.Reset();
		m_achievement.Reset();
		m_userLog.Reset();
		m_userStuff.Reset();

		// Returns to the unsynced state and writes the cleared data, so it also replaces what was
		// stored on the device.
		m_timestamp = -1;
		Save();
	}
	
	/// 채팅 등으로 다른 계정으로 강제 변경될 때
	public void ResetForOtherAuthID()
	{
		Debug.Log( "[UserAccount] ResetByOtherAuthID" );

		Reset();
	}

	// AutoStageClear가 있기 때문에, 직접 클리어스테이지번호를 조작하는게 아닌 여기로..
	// 실제 값보다 높게 들어갈 수 없다.
	public void UpdateClearStageNum()
	{
		// Only ever raises the number: stored 12 with stage max 15 becomes 15, while stored 20
		// with max 15 stays 20.
		if( m_dynamic.clearStageNum < m_stage.GetStageNumMax() )
		{
			m_dynamic.clearStageNum = m_stage.GetStageNumMax();
		}

		m_dynamic.InitLastStageNum();
	}

	/// 스킬카드 인벤 상태
	public Const.InvenSkillStatus GetInvenSkillStatus( int skillId, out SkillData skillData )
	{
		// A skill not in the inventory gets a fresh SkillData from Init( skillId, 0, 1 ), so
		// callers always get a non-null skillData back.
		skillData = m_inven.GetSkillData( skillId );
		
		if( skillData == null )
		{
			skillData = new SkillData();
			skillData.Init( skillId, 0, 1 );
			return Const.InvenSkillStatus.NoPurchased;
		}

		// 착용
		for( int ii = 0; ii < 3; ii++ )
		{
			int currSkillId = GetSkillSlot( ii );
			if( currSkillId == -1 )
			{
				continue;
			}

			if( currSkillId == skillId )
			{
				if( skillData.isLevelMax )
				{
					return Const.InvenSkillStatus.LevelMaxAndEquip;
				}
				else
				{
					return Const.InvenSkillStatus.LevelUpAndEquip;
				}
			}
		}
		
		if( skillData.isLevelMax )
		{
			return Const.InvenSkillStatus.LevelMaxAndUnequip;
		}
		
		return Const.InvenSkillStatus.LevelUpAndUnequip;
	}

	/// 스킬카드 얻기
	public bool PurchaseSkillByServer( CSVSkillInfo csv, int count )
	{
		int skillId = csv.key;
		// Read before AddSkill, so null means the skill is new to the inventory and the skill page
		// needs a full Reload instead of a single-entry update.
		SkillData skillData = m_inven.GetSkillData( skillId );

		int unixTime = Help.GetUnixTimeNow();
		// The card log is written before the inventory changes; the method reports true in every
		// case.
		UserData.Inst.userLog.AddCardPackLog( unixTime, skillId, count );

		m_inven.AddSkill( skillId, count );
		
		if( skillData == null )
		{
			// skillCard 목록에 새로추가된 것이니깐 리로드.
			PageSkill.Inst.Reload();
		}
		else
		{
			PageSkill.Inst.UpdateSkillUI( skillId );
		}
		
		return true;
	}
	
	public void SetSkillSlot( int index, int skillId )
	{
		m_dynamic.SetSkillSlot( index, skillId );
	}

	public void ResetSkillSlot( int index )
	{
		// -1 marks an empty slot, the value that GetInvenSkillStatus skips.
		m_dynamic.SetSkillSlot( index, -1 );
	}

	/// 스킬슬롯 정보 받아오기
	public int GetSkillSlot( int index )
	{
		return m_dynamic.GetSkillSlot( index );
	}
	
	public SkillData GetSkillSlotSkillData( int index )
	{
		int skillId = GetSkillSlot( index );

		SkillData skillData;
		// The status is thrown away; only the out SkillData is kept, which is the placeholder when
		// the skill isn't owned.
		GetInvenSkillStatus( skillId, out skillData );
		return skillData;
	}

	/// 스테이지정보 얻기
	public Const.StageInfoStatus GetStageStatus( int stageNum )
	{
		// With clearStageNum 7: stage 9 and above is Locked, stage 8 is Open, and 7 or below is
		// Clear.
		if( stageNum > m_dynamic.clearStageNum + 1 )
		{
			return Const.StageInfoStatus.Locked;
		}
		
		if( stageNum == m_dynamic.clearStageNum + 1 )
		{
			return Const.StageInfoStatus.Open;
		}
		
		return Const.StageInfoStatus.Clear;
	}

	/// 스테이지 정보 얻기
	public StageData GetStageData( int stageNum )
	{
		return m_stage.GetStageData( stageNum );
	}
	
	public void UpdateGamePoint( int stageNum, int gamePoint )
	{
		m_stage.UpdateGamePoint( stageNum, gamePoint );
	}

	/// 코인처리
	private void LogCoin( int count, Const.LogCoin log )
	{
		// The action code is 50 plus the LogCoin value, and the amount is stored unsigned, so
		// spending 30 and gaining 30 log the same magnitude. Only spending (count below zero) sets
		// Tapjoy cohort variable 3 to that reason's tag.
		if( Inst.isLogger )
		{
			int unixTime = Help.GetUnixTimeNow();
			Inst.userLog.AddActionLog( unixTime, 50 + (int)log, Mathf.Abs( count ), 0, 0 ); 
		}

		if( count < 0 )
		{
			string tag = Const.LogCoinTag[ (int)log ];
		
			Tapjoy.SetUserCohortVariable( 3, tag );
		}
	}
	
	/// 캐쉬처리
	private void LogCash( int count, Const.LogCash log )
	{
		// Unlike LogCoin this logs whether or not isLogger is set (code 80 plus the LogCash
		// value), then saves the log and sends it to the server right away.
		int unixTime = Help.GetUnixTimeNow();
		Inst.userLog.AddActionLog( unixTime, 80 + (int)log, Mathf.Abs( count ), 0, 0 ); 


		Inst.userLog.Save();
		SaveServerActionLog();


		if( count < 0 )
		{
			string tag = Const.LogCashTag[ (int)log ];

			Tapjoy.SetUserCohortVariable( 2, tag );
		}
	}

	/// 코인
	public void UpdateCoin( int count, Const.LogCoin log )
	{
		// Local changes add to coinDiff, while server grants go through m_dynamic.UpdateCoin; the
		// coin achievement is checked only on gains.
		m_dynamic.coinDiff += count;

		if( count > 0 )
		{
			m_achievement.CheckAndUpdate( Const.AchievementType.Coin );
		}
		
		LogCoin( count, log );
	}

	/// 캐쉬
	public void UpdateCash( int count, Const.LogCash log )
	{
		// Local cash changes add to cashDiff; cash has no achievement check.
		m_dynamic.cashDiff += count;
		
		LogCash( count, log );
	}

	/// 코인 - 서버에서 받을 때
	public void UpdateCoinByServer( int count, Const.LogCoin log )
	{
		m_dynamic.UpdateCoin( count );

		if( count > 0 )
		{
			m_achievement.CheckAndUpdate( Const.AchievementType.Coin );
		}
		
		LogCoin( count, log );
	}

	/// 캐쉬 - 서버에서 받을 때
	public void UpdateCashByServer( int count, Const.LogCash log )
	{
		m_dynamic.UpdateCash( count );
		
		LogCash( count, log );
	}

	public void UpdateFreePremiumPack( int count )
	{
		m_dynamic.UpdateFreePremiumPack( count );
	}

	/// 게임진행상황 로그
	/// PVP 는 스테이지 이후 의미 없음. 
	public void AddProgressLog( int step )
	{
		// Steps below 10 are tutorial steps, tracked as "Tutorial" plus the step and logged as
		// action 20 plus the step (step 3 gives "Tutorial3" and code 23). Steps of 10 and above
		// are tracked only as "PvP" with no action log.
		if( step < 10 )
		{
			Tapjoy.TrackEvent( "Progress", "Tutorial" + step, (long)step );
			
			if( Inst.isLogger )
			{
				int unixTime = Help.GetUnixTimeNow();
				Inst.userLog.AddActionLog( unixTime, 20 + step, 0, 0, 0 ); 
			}
		}
		else
		{
			Tapjoy.TrackEvent( "Progress", "PvP", (long)step );
		}
	}
	
	/// ELO 등급
	public void AddEloNum( int count )
	{
		// The result is clamped to the range from 0 to the Master grade maximum: current 100 with
		// count -150 gives -50, which is stored as 0.
		int eloNum = m_pvp.eloNum + count;
		
		int eloNumMax = Const.Inst.GetEloGradeMax( Const.EloGrade.Master );
		if( eloNum > eloNumMax )
		{
			eloNum = eloNumMax;
		}
		else if( eloNum < 0 )
		{
			eloNum = 0;
		}
	
		m_pvp.eloNum = eloNum;
	}

	public void OnSuccessPlatformSignin( string uniqueID )
	{
		Tapjoy.SetUserID( uniqueID );
		
		// A stored Android ID that differs from the new one means another account: local data is
		// wiped and saved, scene 0 reloads, and the pending callback is not called. An empty
		// stored ID is replaced by the new one.
		if( androidUniqueID != string.Empty && androidUniqueID != uniqueID )
		{
			Inst.Reset();
			Inst.Save();
			
			UnityEngine.SceneManagement.SceneManager.LoadScene( 0 );		// 리셋한 후 로비로 보낼 수 없기 때문에 씬초기화..
		}
		else
		{
			androidUniqueID = uniqueID;
			
			m_retForAuth = true;
			Debug.Log( "Authentication successful " + uniqueID );
			
			if( m_callbackPlatformSignin != null )
			{
				m_callbackPlatformSignin( m_retForAuth );
				m_callbackPlatformSignin = null;
			}
		}
	}

	public void OnPlatformSignout( string uniqueID )
	{
		// Any sign-out wipes and saves local data and reloads scene 0, whatever ID is passed.
		Inst.Reset();
		Inst.Save();
		
		UnityEngine.SceneManagement.SceneManager.LoadScene( 0 );		// 리셋한 후 로비로 보낼 수 없기 때문에 씬초기화..
	}
	
	public void OnFailPlatformSignin()
	{
		m_retForAuth = false;

		if( m_callbackPlatformSignin != null )
		{
			m_callbackPlatformSignin( m_retForAuth );
			m_callbackPlatformSignin = null;
		}
	}

	public void PlatformSignin( CallbackPlatformSignin callback )
	{
		m_callbackPlatformSignin = callback;

		// Sign-in uses the device identifier and reports success at once, so the callback runs
		// before this method returns unless the stored ID differs.
		string uuid = SystemInfo.deviceUniqueIdentifier;
		OnSuccessPlatformSignin( uuid );
	}

	private void PlatformSignout()
	{

	}

	public void PlatformAchievement( CSVAchievementInfo csv )
	{
		
	}
	
	public void PlatformIncremental( CSVAchievementInfo csv, int step )
	{
		Debug.LogError( "[Achievement] Invalid PlatformIncremental Function!!" );
	}

	public void PlatformLeaderBoard( long score, string leaderboard )
	{
	}

	public void PlatformLeaderBoardShow( string leaderboard = null )
	{

	}
	
	public void PlatformAchievementShow()
	{
		Debug.Log( "PlatformAchievementShow" + UnityEngine.Social.localUser.authenticated );
	}

	// -1 캐쉬 구매
	// 0 기타 (GEM 구매)
	// 1 스킬 카드팩
	// -2 코인 구매
	public void TrackPurchase( string productId, string currencyCode, double productPrice, int itemCategory, int itemAmount, int marketCode )
	{
		// Each purchase sends a Tapjoy event, a Tapjoy purchase and cohort variable 1 set to the
		// product ID.
		Tapjoy.TrackEvent( "IAP", productId, currencyCode, "$" + productPrice, 0 );
		Tapjoy.TrackPurchase( productId, currencyCode, productPrice, null );

		Tapjoy.SetUserCohortVariable( 1, productId );

		if( Inst.isLogger )
		{
			int unixTime = Help.GetUnixTimeNow();

			// The action code is 200 plus itemCategory (a cash purchase, -1, gives 199; a skill
			// card pack, 1, gives 201). The price param is productPrice in cents, so 4.99
			// gives 499.
			Inst.userLog.AddActionLog( unixTime, 200 + itemCategory, itemCategory, itemAmount, (int)System.Math.Round( productPrice * 100 ) ); 
			Inst.userLog.Save();

			SaveServerActionLog();
		}
	}

	/// 게임 결과
	public void GameResult( GameSlotType.SlotType slotType, int gameTurn, string gameResult, GameUserInfo[] gameUserInfo )
	{
		// Both labels stay "Error" when no entry is marked as the player or the slot type matches
		// no case.
		string type = "Error";
		int ii = 0;
		string elo = "Error";

		// Reads exactly four entries, so gameUserInfo needs at least four. The player's Elo maps
		// to bands: up to 1300 Bronze, 1301-1500 Silver, 1501-1700 Gold, 1701-1900 Diamond,
		// 1901-2100 Platinum, 2101 and above Master; 1650 gives Gold.
		for( ii = 0; ii < 4; ii++ )
		{
			// 나
			if( gameUserInfo[ ii ].isMySelf )
			{
				// 브론즈
				if( gameUserInfo[ ii ].eloNum <= 1300 )
				{
					elo = "Bronze";
				}
				else if( 1301 <= gameUserInfo[ ii ].eloNum && gameUserInfo[ ii ].eloNum <= 1500 )
				{
					elo = "Silver";
				}
				else if( 1501 <= gameUserInfo[ ii ].eloNum && gameUserInfo[ ii ].eloNum <= 1700 )
				{
					elo = "Gold";
				}
				else if( 1701 <= gameUserInfo[ ii ].eloNum && gameUserInfo[ ii ].eloNum <= 1900 )
				{
					elo = "Diamond";
				}
				else if( 1901 <= gameUserInfo[ ii ].eloNum && gameUserInfo[ ii ].eloNum <= 2100 )
				{
					elo = "Platinum";
				}
				else if( 2101 <= gameUserInfo[ ii ].eloNum )
				{
					elo = "Master";
				}
			}
		}

		// FFA1 and FFA2 both count as two-player games.
		switch ( slotType )
		{
		case GameSlotType.SlotType.FFA1:
		case GameSlotType.SlotType.FFA2:
			{
				type = "PvP-2P";
			}
			break;
		case GameSlotType.SlotType.FFA3:
			{
				type = "PvP-3P";
			}
			break;
		case GameSlotType.SlotType.FFA4:
			{
				type = "PVP-4P";
			}
			break;
		case GameSlotType.SlotType.Team4:
			{
				type = "PVP-Team";

			}
			break;
		}

		// AI?
		if( GameStage.Inst.isPVPAI )
		{
			type += "-AI";
			
			Tapjoy.TrackEvent( "GameResult", type, elo, gameResult, 1 );
			
			Tapjoy.TrackEvent( "GameResult", "PvP-AI", type, gameResult, 1 );
		}
		else
		{
			Tapjoy.TrackEvent( "GameResult", type, elo, gameResult, 1 );
			
			Tapjoy.TrackEvent( "GameResult", "PvP", type, gameResult, 1 );
		}

		// actionLog
		if( Inst.isLogger )
		{
			int unixTime = Help.GetUnixTimeNow();
			
			// "Win" maps to 0, "Lose" to 1, and any other result to -1.
			int resType = -1;
			switch( gameResult )
			{
			case "Win":
				resType = 0;
				break;
			case "Lose":
				resType = 1;
				break;
			}
			
			Inst.userLog.AddActionLog( unixTime, 30, (int)slotType, resType, gameTurn ); 
			
			for( ii = 0; ii < 4; ii++ )
			{
				// Empty seats are skipped; each filled seat logs its Elo and three skill slots, so
				// skillId and skillLevel need three entries.
				if( gameUserInfo[ ii ].isEmpty )
				{
					continue;
				}
				
				Inst.userLog.AddGameLog( unixTime, gameUserInfo[ ii ].nid, (int)slotType, resType, gameTurn, gameUserInfo[ ii ].eloNum, 
					                     gameUserInfo[ ii ].skillId[ 0 ], gameUserInfo[ ii ].skillLevel[ 0 ],
					                     gameUserInfo[ ii ].skillId[ 1 ], gameUserInfo[ ii ].skillLevel[ 1 ],
					                     gameUserInfo[ ii ].skillId[ 2 ], gameUserInfo[ ii ].skillLevel[ 2 ] );
			}
			
			Inst.userLog.Save();
		}
	}

	/// 챕터명 얻기
	private string GetChapterName( int stageNum )
	{
		if( stageNum < 1 || stageNum > CSVManager.Inst.stageNumMax )
		{
			return "챕터에러";
		}

		// Five stages per chapter: stages 1-5 are chapter 1, stage 6 is chapter 2, and stage 12
		// gives (11/5)+1 = 3.
		int chapter = ( (stageNum-1) / 5 ) + 1;

		return "챕터" + chapter;
	}

	private string GetStageNum( int stageNum )
	{
		if( stageNum < 1 || stageNum > CSVManager.Inst.stageNumMax )
		{
			return "StageError";
		}

		// Single digits are zero-padded: 7 gives "Stage07", 12 gives "Stage12".
		if( stageNum >= 1 && stageNum < 10 )
		{
			return "Stage0" + stageNum;
		}

		return "Stage" + stageNum;
	}

	// 스테이지 평균별
	public int GetAverageStar()
	{
		return m_stage.GetAverageStar();
	}

	public bool IsEnableRatingPopup()
	{
		// The prompt needs three things: the player hasn't chosen to ignore it, the PvP play count
		// has reached the system value, and at least 24 hours (86400 s) have passed since it was
		// last shown.
		if( m_userStuff.showRatingIgnore )
		{
			return false;
		}

		int ratingPopupPlayCount = (int)CSVManager.Inst.GetSystemValue( CSVSystemValue.Key.RatingPopupPlayCount );
		if( m_pvp.playCount < ratingPopupPlayCount )
		{
			return false;
		}

		int unixTime = Help.GetUnixTimeNow();
		if( (unixTime - m_userStuff.showRatingTime) < 24*60*60 )
		{
			return false;
		}

		return true;
	}

	public void ShowRatingPopup()
	{
		int unixTime = Help.GetUnixTimeNow();
		// The time is stamped before the popup is queued, so the 24-hour gap starts even if the
		// popup is never answered.
		m_userStuff.showRatingTime = unixTime;
		
		PopupParam param = new PopupParam( PopupManager.PopupType.Rating, null );
		PopupManager.Inst.AddPopup( param, false );
	}

	// 스테이지 클리어
	public void SetStageClear( int stageNum )
	{
		m_dynamic.SetStageClear( stageNum );

		if( Inst.isLogger )
		{
			int unixTime = Help.GetUnixTimeNow();
			// Action 90 carries the cleared stage number.
			Inst.userLog.AddActionLog( unixTime, 90, stageNum, 0, 0 ); 
		}
	}
	
	public void SetModifiedAll()
	{
		// Marks the four areas that isModified checks, so the next server save sends all of them.
		m_dynamic.SetModified();
		m_pvp.SetModified();
		m_event.SetModified();
		m_stage.SetModified();
	}
	
	void SaveDataToServer()
	{
		// Without login nothing is sent and no callback runs.
		if( !ProtocolManager.Inst.isLogin )
		{
			Debug.LogError( "[UserData] Error SaveDataToServer NotLogin!!" );
			return;
		}
		
		StartCoroutine( ProtocolManager.Inst.SaveUserDataModified( CallbackSaveData ) );
	}

	// ::: 유저 데이터를 서버에 저장할 때 호출되는 콜백
	public static void CallbackSaveData( int ret, ProtocolError error = ProtocolError.None, int errorCode = 0 )
	{
		switch( (ProtocolState)ret )
		{
		case ProtocolState.Ok:
			{
				// After user data saves, pending stage changes go out in a second request, and the
				// count at send time is recorded for CallbackSaveStage.
				int stageModifiedCount = UserData.Inst.stage.GetModifiedCount();
				if( stageModifiedCount > 0 )
				{
					UserData.Inst.stageModifiedCount = UserData.Inst.stage.GetModifiedCount();

					UserData.Inst.StartCoroutine( ProtocolManager.Inst.SaveUserStageModified( CallbackSaveStage ) );
				}
			}
			break;
			
		case ProtocolState.Error:
			break;
			
		default:
			Debug.LogError( "[CallbackSaveData] Invalid Ret : " + ret );
			break;
		}
	}

	public int stageModifiedCount
	{
		get{ return m_stageModifiedCount; }
		set{ m_stageModifiedCount = value; }
	}
	
	// ::: 유저 스테이지를 서버에 저장할 때 호출되는 콜백
	public static void CallbackSaveStage( int ret, ProtocolError error = ProtocolError.None, int errorCode = 0 )
	{
		switch( (ProtocolState)ret )
		{
		case ProtocolState.Ok:
			{
				// If stages changed during the request, another round starts: 3 sent and now 5
				// resets the record and calls CallbackSaveData, which records 5 and sends again. A
				// count of 0, or an unchanged count, ends the chain.
				int stageModifiedCount = UserData.Inst.stage.GetModifiedCount();
				if( stageModifiedCount > 0 && stageModifiedCount != UserData.Inst.stageModifiedCount )
				{
					UserData.Inst.stageModifiedCount = 0;
					CallbackSaveData( (int)ProtocolState.Ok );
				}
				else
				{
					UserData.Inst.stageModifiedCount = 0;
				}
			}
			break;
			
		case ProtocolState.Error:
			// On error the record is cleared and no retry is made.
			UserData.Inst.stageModifiedCount = 0;
			break;
			
		default:
			Debug.LogError( "[CallbackSaveStage] Invalid Ret : " + ret );
			break;
		}
	}
	
	public IEnumerator LoadProfile( string url, string facebookId, CallbackDownloadProfile callback )
	{
		WWW www = new WWW( url );
		// Polls once per frame until the download finishes. The callback gets the WWW whether or
		// not it failed, so callers must check it for errors.
		while( www.isDone == false )
		{
			yield return null;
		}

		if( callback != null )
		{
			callback( facebookId, www );
		}
	}

	public void ShowAdLog()
	{
		// Skipped until Load has run, because isLogger and the log come from loaded data.
		if( !m_isLoad )
		{
			return;
		}

	
		Tapjoy.SetUserCohortVariable( 4, "ShowAd" );


		if( Inst.isLogger )
		{
			int unixTime = Help.GetUnixTimeNow();
			Inst.userLog.AddActionLog( unixTime, 60, 0, 0, 0 ); 
		}
	}

	/// 실행 - 접속 중 Connect(1), Disconnect(2)
	public void ConnectLog( bool connected )
	{
		if( !m_isLoad )
		{
			return;
		}

		// Log 처리
		if( Inst.isLogger )
		{
			int unixTime = Help.GetUnixTimeNow();
			// Action 10 with param 1 for connect and 2 for disconnect.
			int param = ( connected ) ? 1 : 2;
			Inst.userLog.AddActionLog( unixTime, 10, param, 0, 0 ); 
		}
	}

	public static void Callback_SaveActionLog( int ret, ProtocolError error = ProtocolError.None, int errorCode = 0 )
	{
		// Every result is ignored.
		switch( (ProtocolState)ret )
		{
		case ProtocolState.Ok:
			break;
			
		case ProtocolState.Error:
			break;
			
		default:
			break;
		}
	}
	
	public static void Callback_SavePurchaseLog( int ret, ProtocolError error = ProtocolError.None, int errorCode = 0 )
	{
		// Every result is ignored.
		switch( (ProtocolState)ret )
		{
		case ProtocolState.Ok:
			break;
			
		case ProtocolState.Error:
			break;
			
		default:
			break;
		}
	}

	/// 결제 시도
	public void PurchaseInApp( CSVInAppPurchaseInfo csv )
	{
		// Only one purchase can be pending; a second request is logged and dropped.
		if( m_csvPurchaseTarget != null )
		{
			Debug.LogError( string.Format( "[UserData] Already Purchase InApp, Curr : {0} Request : {1}", m_csvPurchaseTarget.key, csv.key ) );
			return;
		}

		m_csvPurchaseTarget = csv;

		DoPurchase();
	}

	private void DoPurchase()
	{
		if( m_csvPurchaseTarget == null )
		{
			Debug.LogError( "[UserData] Invalid m_csvPurchaseTarget" );
			return;
		}
		
		Debug.Log( "[PageShop] OnClickedPurchaseInApp" + m_csvPurchaseTarget.googleKey );
		
		// Unsynced changes or no login trigger a local save, a server save and a ProtocolManager
		// wait, and CallbackSaveToPurchase carries on. Otherwise the market opens at once and the
		// slot is cleared.
		if( Inst.isModified || !ProtocolManager.Inst.isLogin )
		{
			Inst.Save();
			Inst.SaveToServer();
			ProtocolManager.Inst.StartCoroutine( ProtocolManager.Inst.WaitProtocol( CallbackSaveToPurchase ) );
		}
		else
		{
			ShowPurchaseMarket( m_csvPurchaseTarget );
			m_csvPurchaseTarget = null;
		}
	}

	public void CallbackSaveToPurchase( bool ok, ProtocolError error = ProtocolError.None, int errorCode = 0 )
	{
		// The market opens only if the save succeeded and nothing changed in the meantime.
		// Otherwise the loading popup closes, the slot clears and a protocol error notice shows
		// with the given error and code.
		if( ok && !Inst.isModified )
		{
			ShowPurchaseMarket( m_csvPurchaseTarget );
			m_csvPurchaseTarget = null;
		}
		else
		{
			Debug.Log( "[PageShop] CloseLoading in CallbackSaveToPurchase : " + m_csvPurchaseTarget.googleKey );
			PopupManager.Inst.CloseLoading();

			m_csvPurchaseTarget = null;
			PopupManager.Inst.AddProtocolErrorNotice( Notice.Type.Ok, (int)error, errorCode );
		}
	}

	private void ShowPurchaseMarket( CSVInAppPurchaseInfo csv )
	{
	}
	
	/// 페이스북 닉네임
	public void SetFacebookName( string name )
	{
	}
	
	/// 페이스북 친구
	public void SetFacebookFriend( List<FriendFacebookData> list )
	{
	}

	public void TestChangeClearStageNum( int stageNum )
	{
		// Sets the value directly instead of going through UpdateClearStageNum, so it can lower
		// the number; only dynamic and stage data are saved.
		m_dynamic.clearStageNum = stageNum;
		m_stage.TestChangeClearStageNum( stageNum );

		m_dynamic.Save();
		m_stage.Save();
	}

	/// 서버로 로그 보내기
	public void SaveServerActionLog()
	{
		// Sends only when the log holds unsent changes.
		if( m_userLog.isModified )
		{
			StartCoroutine( ProtocolManager.Inst.SaveActionLog( Callback_SaveActionLog ) );
		}
	}

	/// 다른 기기에서 서버 데이터가 바꼈을 때
	public void ReloadByServer()
	{
		// Shows an Ok notice (string key 98) that runs StageManager's CallbackResetAndGotoLogin
		// when confirmed.
		PopupManager.Inst.AddNoticeSimple( Notice.Type.Ok, Const.StringKey( 98 ), StageManager.Inst.CallbackResetAndGotoLogin );
	}

	/// 퀘스트 추가
	public void AddQuest( Const.QuestType questType, int addCount, int param00 = 0, int param01 = 0, int param02 = 0, int param03 = 0 )
	{
		m_event.AddQuest( questType, addCount, param00, param01, param02, param03 );
	}

	public void CheckTodayDate()
	{
		// 오늘의 미션
		m_dynamic.CheckTodayDate();
		m_event.CheckTodayDateForQuest();
	}

	// =================================================================
	// :: Logic Send
	// =================================================================
	public IEnumerator SaveUserDataAndReqSkillPackGacha( Const.SkillPackType skillPackType, int param, GameServerManager.Callback callback )
	{
		// Shows loading, saves locally and to the server, and waits while ProtocolManager is busy
		// before calling the game server. No save result is checked before the request goes out,
		// and loading closes once the request call returns.
		PopupManager.Inst.AddLoading();
		
		Save();
		SaveToServer();
		
		while( ProtocolManager.Inst.isWaiting )
		{
			yield return null;
		}
		
		GameServerManager.Inst.OnReqSkillPackGacha( skillPackType, param, callback );
		PopupManager.Inst.CloseLoading();
	}

	public IEnumerator SaveUserDataAndReqSkillLevelUp( int skillId, GameServerManager.Callback callback )
	{
		// Same save, wait and send order as SaveUserDataAndReqSkillPackGacha, for a skill
		// level-up.
		PopupManager.Inst.AddLoading();
		
		Save();
		SaveToServer();
		
		while( ProtocolManager.Inst.isWaiting )
		{
			yield return null;
		}
		
		GameServerManager.Inst.OnReqSkillLevelUp( skillId, callback );
		
		PopupManager.Inst.CloseLoading();
	}
	
	public IEnumerator SaveUserDataAndReqMatching( GameSlotType.SlotType slotType, GameServerMatch.MatchType matchType, int groupIdx, GameServerManager.Callback callback )
	{
		// Same save, wait and send order, for a match request.
		PopupManager.Inst.AddLoading();
		
		Save();
		SaveToServer();
		while( ProtocolManager.Inst.isWaiting )
		{
			yield return null;
		}
		
		GameServerManager.Inst.OnMatchGame( slotType, matchType, groupIdx, callback );
		
		PopupManager.Inst.CloseLoading();
	}
	
	public IEnumerator SaveUserDataAndReqAttendReward( int attendReward, GameServerManager.Callback callback )
	{
		// Same save, wait and send order, for an attendance reward.
		PopupManager.Inst.AddLoading();
		
		Save();
		SaveToServer();
		while( ProtocolManager.Inst.isWaiting )
		{
			yield return null;
		}
		
		GameServerManager.Inst.OnReqAttendReward( attendReward, callback );
		
		PopupManager.Inst.CloseLoading();
	}

	public IEnumerator SaveUserDataAndReqQuestReward( int nQuestIdx, int nQuestId, int date, GameServerManager.Callback callback )
	{
		// Same save, wait and send order, for a quest reward.
		PopupManager.Inst.AddLoading();
		
		Save();
		SaveToServer();
		while( ProtocolManager.Inst.isWaiting )
		{
			yield return null;
		}
		
		GameServerManager.Inst.OnReqQuestReward( nQuestIdx, nQuestId, date, callback );
		
		PopupManager.Inst.CloseLoading();
	}


	public void UpdateNickNameByServer( XmlDocument xml, string name, bool isFreeChange )
	{
		// A free change uses up one free-change count; both paths set the new name.
		if( !isFreeChange )
		{
			nickName = name;
		}
		else
		{
			m_dynamic.UpdateNickNameFreeChangeCount( -1 );
			nickName = name;
		}

		// Takes the server's response/ts as the new sync time before saving.
		Inst.timestamp = Extension.ToInt( Extension.GetInnerValue( xml, "response/ts" ) );
		Inst.Save();
	}

	public void UpdateItemByServer( XmlDocument xml, XmlNodeList nodeItemList, Const.LogCash logCash, Const.LogCoin logCoin )
	{
		// Each item node gives category, id and count attributes. Cash and coin go through the
		// server update paths; skills need an entry in the skill CSV and also add a SkillCardGet
		// quest; Package and CardPack are logged as not grantable.
		foreach( XmlNode nodeItem in nodeItemList )
		{
			int itemCategory = Extension.ToInt( Extension.GetAttrValue( nodeItem, "category" ) );
			int itemId = Extension.ToInt( Extension.GetAttrValue( nodeItem, "id" ) );
			int itemCount = Extension.ToInt( Extension.GetAttrValue( nodeItem, "count" ) );

			switch( (Const.ItemCategory)itemCategory )
			{
			case Const.ItemCategory.Cash:
				Inst.UpdateCashByServer( itemCount, logCash );
				break;

			case Const.ItemCategory.Coin:
				Inst.UpdateCoinByServer( itemCount, logCoin );
				break;

			case Const.ItemCategory.Skill:
				CSVSkillInfo csvSkillInfo;
				if( CSVManager.Inst.skillInfo.TryGetValue( itemId, out csvSkillInfo ) )
				{
					Inst.PurchaseSkillByServer( csvSkillInfo, itemCount );
					Inst.AddQuest( Const.QuestType.SkillCardGet, itemCount, csvSkillInfo.skillType, csvSkillInfo.grade );
				}
				else
				{
					Debug.LogError( "[IABManager] OnResGetUserPurchaseItem Invalid ItemIdx in Skill Category : " + itemId );
				}
				break;

			case Const.ItemCategory.PremiumPack:
				Inst.UpdateFreePremiumPack( itemCount );
				break;

			case Const.ItemCategory.Package:
				Debug.LogError( string.Format( "[IABManager] Logic Error ItemCategory.Package can not Reward!! itemCategory={0}, itemId={1}, itemCount={2}", 
				                               itemCategory, itemId, itemCount ) );
				break;

			case Const.ItemCategory.CardPack:
				Debug.LogError( string.Format( "[IABManager] Logic Error ItemCategory.Package can not Reward!! itemCategory={0}, itemId={1}, itemCount={2}", 
				                               itemCategory, itemId, itemCount ) );
				break;

			default:
				Debug.LogError( string.Format( "[IABManager] Invalid reward itemCategory, itemCategory={0}, itemId={1}, itemCount={2}", 
				                               itemCategory, itemId, itemCount ) );
				break;
			}
		}

		// Only when at least one item came back are the timestamp, the local save and the server
		// sync updated.
		if( nodeItemList.Count > 0 )
		{
			Inst.timestamp = Extension.ToInt( Extension.GetInnerValue( xml, "response/ts" ) );
			Inst.Save();

			Inst.SaveToServer();
		}
	}

	public int GetSkillCount()
	{
		// Counts the entries in the skill inventory, not the total number of cards.
		return m_inven.skillData.Count;
	}

	public int GetSkillLevelMaxCount()
	{
		// Counts inventory entries whose isLevelMax is true.
		int max = 0;
		for( int ii = 0; ii < m_inven.skillData.Count; ii++ )
		{
			if( m_inven.skillData[ ii ].isLevelMax )
			{
				max++;
			}
		}

		return max;
	}
}
