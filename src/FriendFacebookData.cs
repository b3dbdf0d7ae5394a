// One Facebook friend as handed to UserData.SetFacebookFriend.
public class FriendFacebookData
{
	public string id = string.Empty;
	public string name = string.Empty;
}
