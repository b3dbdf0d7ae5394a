// The stage reward area (chapter rewards) of the saved user data; none of its values is used by the game yet, so it stores nothing.
public class UserStageReward
{
	public void Load()
	{
	}

	public void Save()
	{
	}

	public void Reset()
	{
	}
}
