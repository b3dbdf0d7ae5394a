/*
 * One row of SystemValue.csv: a named game setting and its value.
 */
public class CSVSystemValue {

	public enum Key {
		CreateRandomCollisionWallCount, CreateRandomCollisionWallHeight, DragAngleMin, LobbyMenuTweenDuration,
		RewardCoinCountByAd, DateInitShowAdLeftCount, BallWaitTick, RatingPopupPlayCount, StageNumMax
	}

	public Key key;
	public float value;
}
