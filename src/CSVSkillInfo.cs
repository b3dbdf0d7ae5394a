/*
 * One row of SkillInfo.csv. skillType holds a Const.SkillType value; param holds the three skill
 * parameters at level 1 and paramUp what each level above 1 adds to them.
 */
public class CSVSkillInfo {
	public int key;
	public int skillType;
	public int grade;
	public int specialType;
	public int levelMax;
	public int[] param = new int[3];
	public int[] paramUp = new int[3];
}
