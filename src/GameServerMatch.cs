/// <summary>Kinds of matching asked of the game server.</summary>
public class GameServerMatch
{
	public enum MatchType { Normal }
}
