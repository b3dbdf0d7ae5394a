// The rank area (Elo grade records, weekly and total PvP ranks) of the saved user data; none of its values is used by the game yet, so it stores nothing.
public class UserRank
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
