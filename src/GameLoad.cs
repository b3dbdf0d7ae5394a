/// <summary>What a match starts from: mode, seats and the player's slot and turn.</summary>
public class GameLoad
{
	public GameMode gameMode;
	public int roomIdx, playerSlotIdx, playerTurnIdx;
	public GameSlotType.SlotType slotType;
	public GameUserInfo[] gameUserInfos;

	public GameLoad( GameMode gameMode, int roomIdx, int playerSlotIdx, GameSlotType.SlotType slotType, int playerTurnIdx, GameUserInfo[] gameUserInfos )
	{
		this.gameMode = gameMode;
		this.roomIdx = roomIdx;
		this.playerSlotIdx = playerSlotIdx;
		this.slotType = slotType;
		this.playerTurnIdx = playerTurnIdx;
		this.gameUserInfos = gameUserInfos;
	}
}
