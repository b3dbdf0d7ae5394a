// Record of one stage: its best game point (the stars earned, 0..3) and whether it waits for a server save.
public class StageData
{
	public int stageNum;
	public int gamePoint;
	public bool isModified;

	public StageData( int stageNum, int gamePoint )
	{
		this.stageNum = stageNum;
		this.gamePoint = gamePoint;
	}
}
