/// <summary>One seat of a match.</summary>
public class GameUserInfo
{
	public int idx, turnIdx, teamIdx, eloNum, nid;
	public bool isMySelf, isEmpty;
	public string nickName, countryCode;
	public int[] skillId = new int[3], skillLevel = new int[3];

	/// <summary>
	/// An empty seat has turn and team -1 and isEmpty true, so GameStrategy.Load skips it. Its
	/// skill arrays stay at three zeros.
	/// </summary>
	public GameUserInfo( int idx )
	{
		this.idx = idx;
		turnIdx = -1;
		teamIdx = -1;
		isEmpty = true;
	}

	/// <summary>
	/// The passed arrays are stored as they are, isEmpty stays false, and Load reads three entries
	/// of each for the player's seat.
	/// </summary>
	public GameUserInfo( int idx, int turnIdx, int teamIdx, bool isMySelf, string nickName, string countryCode, int eloNum, int[] skillIds, int[] skillLevels )
	{
		this.idx = idx;
		this.turnIdx = turnIdx;
		this.teamIdx = teamIdx;
		this.isMySelf = isMySelf;
		this.nickName = nickName;
		this.countryCode = countryCode;
		this.eloNum = eloNum;
		skillId = skillIds;
		skillLevel = skillLevels;
	}
}
