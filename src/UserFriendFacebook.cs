// The Facebook friend area of the saved user data; none of its values is used by the game yet, so it stores nothing.
public class UserFriendFacebook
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
