/*
 * A start with a null tutorial step registers a new server account and opens the lobby on the
 * tutorial page.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void NewUserLogsInAndReachesTheLobbyOnTheTutorialPage()
	{
		TestGame.Start(null);
		Assert.True(ProtocolManager.Inst.isLogin);
		Assert.NotNull(TestGame.server.GetUser(NetworkManager.Inst.userKey));
		Assert.Equal(LobbyStage.Page.Tutorial, LobbyStage.Inst.page);
		Assert.True(TestGame.Find("PageTutorial").activeSelf);
		Assert.False(TestGame.Find("MenuButton2").activeSelf);
	}
}
