// Stand-in for the real-time game server's client (GameServerManager): no socket is opened; each request
// answers at once from this object's own state (connected or not, matching stopped or not).
using UnityEngine;

public class GameServerManager
{
	public delegate void Callback( bool success );

	private static GameServerManager m_inst = null;
	public static GameServerManager Inst { get { if( m_inst == null ) m_inst = new GameServerManager(); return m_inst; } }

	public bool isConnected = true;
	public bool stopMatching = false;
	public GameSlotType.SlotType aiSessionSlotType = GameSlotType.SlotType.None;

	public void OnReqConnectedUserList( Callback callback ) { callback( isConnected ); }

	public void SetMatchGameCancel() { stopMatching = true; }

	public void SendAISessionCreate( GameSlotType.SlotType slotType, int[] eloNums, int[] teamIdxs )
	{
		aiSessionSlotType = slotType;
		Debug.Log( "[GameServer] AI session " + slotType + " elo " + string.Join( ",", eloNums ) + " team " + string.Join( ",", teamIdxs ) );
	}

	// No other player is connected to the stand-in, so a started match stays in the matching popup.
	public void OnMatchGame( GameSlotType.SlotType slotType, GameServerMatch.MatchType matchType, int groupIdx, Callback callback )
	{
		stopMatching = false;
		callback( isConnected );
	}

	public void OnReqSkillPackGacha( Const.SkillPackType skillPackType, int param, Callback callback ) { callback( isConnected ); }
	public void OnReqSkillLevelUp( int skillId, Callback callback ) { callback( isConnected ); }
	public void OnReqAttendReward( int attendReward, Callback callback ) { callback( isConnected ); }
	public void OnReqQuestReward( int questIdx, int questId, int date, Callback callback ) { callback( isConnected ); }
}
