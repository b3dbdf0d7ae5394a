/*
 * A platform achievement.
 */
public class CSVAchievementInfo {
	public int key;
}
