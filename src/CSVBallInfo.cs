/*
 * One row of BallInfo.csv: a ball's sprite, size (diameter), launch speed and spin per fixed step.
 */
public class CSVBallInfo {
	public int key;
	public string ballSpriteName;
	public int size;
	public float speed;
	public float rotation;
}
