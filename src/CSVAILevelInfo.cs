/*
 * One row of AILevelInfo.csv: the Elo range an AI level serves, its play settings, the skill
 * level and the skills it picks from. Rows Tutorial01 and Tutorial02 serve the tutorial games.
 */
public class CSVAILevelInfo {

	public enum Key { Tutorial01 = 1, Tutorial02 = 2 }

	public int key;
	public int eloNumMin;
	public int eloNumMax;
	public int addBall;
	public int selectBallPercent;
	public int skillLevel;
	public int[] skillIds;
}
