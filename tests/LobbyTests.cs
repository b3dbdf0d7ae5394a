/*
 * Drives the lobby scene through TestGame as a player would, by sending the messages the UI sends
 * and running engine frames, then checks which objects are active, what labels read and what
 * UserData and PopupManager hold. Each test starts a fresh game, optionally at a tutorial step, on
 * a new data folder, so only the web API server object carries over between tests. Page switches
 * and popups that load asynchronously are observed after RunFrames or Until, so assertions placed
 * before those calls check the state during the transition.
 */
using System;
using UnityEngine;
using Xunit;

// The lobby menu and the PvP page, driven from the start as a player's clicks would.
public class LobbyTests
{
	/// <summary>
	/// Small readers over the built scene, all by object name: On reads activeSelf, Icon reads a
	/// child under MenuButtonN, Enabled reads the button's m_goBtDisable flag, and Click sends a
	/// handler name to the PagePVP object.
	/// </summary>
	static bool On(string name) { return TestGame.Find(name).activeSelf; }
	static bool Icon(int button, string icon) { return TestGame.Find("MenuButton" + button).transform.Find(icon).gameObject.activeSelf; }
	static bool Enabled(int button) { return TestGame.Get<PageMenuButton>("MenuButton" + button).m_goBtDisable.isEnabled; }
	static string Text(string name) { return TestGame.Get<UILabel>(name).text; }
	static void Click(string method) { TestGame.Find("PagePVP").SendMessage(method); }
	/// <summary>
	/// True when any open popup has that type, wherever it sits in the list.
	/// </summary>
	static bool Popup(PopupManager.PopupType type) { return PopupManager.Inst.popups.Exists(p => p.popupType == type); }
	// The intro animation after login: one second, then the (empty) tween.
	static void AfterIntro() { Engine.RunFrames(60); Assert.False(PagePVP.Inst.isPlayingLobbyFromLogin); }

	[Fact]
	public void MenuClickSwitchesPageAfterHalfTheTransition()
	{
		TestGame.Start();
		Assert.Equal(LobbyStage.Page.PVP, LobbyStage.Inst.page);
		// Outside the tutorial all six menu buttons are enabled, button 2 is the selected PVP one
		// and button 5 is hidden.
		for (int i = 0; i < 6; i++) Assert.True(Enabled(i));
		Assert.True(On("MenuButton2") && !On("MenuButton5") && Icon(2, "IconEnable"));
		TestGame.Find("MenuButton1").SendMessage("OnClicked");
		// The old button is deselected at once; the page changes half a transition later.
		Assert.Equal(LobbyStage.Page.Skill, LobbyStage.Inst.page);
		Assert.True(Icon(2, "IconDisable") && !Icon(2, "IconEnable") && On("PagePVP"));
		// Ten frames pass the half-transition point, after which PageSkill replaces PagePVP and
		// button 1 shows its enabled icon.
		Engine.RunFrames(10);
		Assert.True(On("PageSkill") && !On("PagePVP"));
		Assert.True(Icon(1, "IconEnable") && !Icon(1, "IconDisable") && Icon(2, "IconDisable"));
	}

	[Fact]
	public void TutorialMenuLetsOnlyTheTargetPageThroughAndAdvancesTheStep()
	{
		// At the LobbyRewardOk_MoveSkill step the lobby opens on the Tutorial page, button 5 shows
		// in place of button 2, and only button 1 is both enabled and showing its Effect.
		TestGame.Start("LobbyRewardOk_MoveSkill");
		Assert.Equal(LobbyStage.Page.Tutorial, LobbyStage.Inst.page);
		Assert.True(!On("MenuButton2") && On("MenuButton5"));
		for (int i = 0; i < 6; i++) Assert.Equal(i == 1, Enabled(i) && Icon(i, "Effect"));
		// A typed click on a disabled button or a hidden page is refused.
		Host.Run(new[] { "send", "MenuButton3", "OnClicked" });
		Host.Run(new[] { "send", "PagePVP", "OnClickedTrainingMode" });
		Engine.RunFrames(10);
		Assert.Equal(LobbyStage.Page.Tutorial, LobbyStage.Inst.page);
		Assert.False(Popup(PopupManager.PopupType.TrainingMode));
		// Clicking the one allowed button moves the step to LobbySkillLevelUp and turns off every
		// button and effect until the step changes again.
		Host.Run(new[] { "send", "MenuButton1", "OnClicked" });
		Engine.RunFrames(10);
		Assert.Equal(Const.TutorialStep.LobbySkillLevelUp, UserData.Inst.dynamic.tutorialStep);
		for (int i = 0; i < 6; i++) Assert.False(Enabled(i) || Icon(i, "Effect"));

		// Setting the step directly needs UpdateTutorialStep to rebuild the menu; afterwards only
		// button 5 is offered, and clicking it advances to GamePlay02 and shows PageTutorial.
		UserData.Inst.dynamic.tutorialStep = Const.TutorialStep.LobbySkillLevelUpOk_MoveTutorial;
		LobbyStage.Inst.UpdateTutorialStep();
		for (int i = 0; i < 6; i++) Assert.Equal(i == 5, Enabled(i) && Icon(i, "Effect"));
		TestGame.Find("MenuButton5").SendMessage("OnClicked");
		Engine.RunFrames(10);
		Assert.Equal(Const.TutorialStep.GamePlay02, UserData.Inst.dynamic.tutorialStep);
		Assert.True(On("PageTutorial"));
	}

	[Fact]
	public void NewBadgesShowOnlyOutsideTheTutorial()
	{
		TestGame.Start();
		// A coin card pack left to open and a new skill light the IconNew badges on buttons 0 and
		// 1 after one frame, while button 2 shows none.
		UserData.Inst.dynamic.cardPackCoinLeftCount = 1;
		UserData.Inst.userStuff.isNewSkill = true;
		Engine.RunFrames(1);
		Assert.True(Icon(0, "IconNew") && Icon(1, "IconNew") && !Icon(2, "IconNew"));
		// A tutorial step other than Complete hides both badges again on the next frame.
		UserData.Inst.dynamic.tutorialStep = Const.TutorialStep.GamePlay02;
		Engine.RunFrames(1);
		Assert.False(Icon(0, "IconNew") || Icon(1, "IconNew"));
	}

	[Fact]
	public void TutorialInputShowsOneMarkerAndTheBackdropOnlyOnTouchDown()
	{
		TestGame.Start();
		StageManager.Inst.ShowGame();
		// The marks array follows the order of the Step enum, so mark i must be the only one on
		// when (int)step equals i.
		string[] marks = { "MarkTouchDown", "MarkDragLeft", "MarkDragRight", "MarkTouchOut" };
		foreach (string m in marks) Assert.False(On(m));
		TutorialGameInput input = TestGame.Get<TutorialGameInput>("TutorialGameInput");
		foreach (TutorialGameInput.Step step in new[] { TutorialGameInput.Step.DragRight, TutorialGameInput.Step.TouchDown })
		{
			input.SetStep(step);
			for (int i = 0; i < 4; i++) Assert.Equal(i == (int)step, On(marks[i]));
			// The loop checks the backdrop off under DragRight and on under TouchDown.
			Assert.Equal(step == TutorialGameInput.Step.TouchDown, On("TouchDownBack"));
		}
	}

	[Fact]
	public void PvpPageFillsItsWidgetsOnEnable()
	{
		TestGame.Start();
		// A fresh account reads Elo 0 with the bronze grade icon, attendance available, FFA2
		// selected and the non-China FFA text.
		Assert.Equal("0", Text("EloNum"));
		Assert.Equal("icon_elo_round_bronze", TestGame.Get<UISprite>("IconEloGrade").spriteName);
		Assert.True(On("AttendEnable") && !On("Attend") && On("FFA2On") && !On("FFA4On"));
		Assert.True(On("FFAText2") && !On("FFATextChina2"));
		Assert.True(On("ShowAdEnable") && !On("ShowAdDisable"));	// the day's ads
		Assert.Equal("5/5", Text("ShowAdLeftCount"));
		// The same 50 coins are what a watched ad grants in the last test.
		Assert.Equal("+50", Text("ShowAdCoin"));
		// Back from another page it shows the new values.
		UserData.Inst.eloNum = 1234;
		UserData.Inst.nickName = "Tester";
		UserData.Inst.dynamic.showAdLeftCount = 0;
		// The labels refresh when PagePVP is enabled again, so the values are set before leaving
		// for the Skill page and coming back.
		TestGame.Find("MenuButton1").SendMessage("OnClicked");
		Engine.RunFrames(10);
		TestGame.Find("MenuButton2").SendMessage("OnClicked");
		Engine.RunFrames(10);
		Assert.True(On("PagePVP"));
		Assert.Equal("1234", Text("EloNum"));
		Assert.Equal("Tester", Text("UserName"));
		Assert.True(On("ShowAdDisable") && !On("ShowAdEnable"));
	}

	[Fact]
	public void ModeButtonsSaveTheModeAndRebuildTheHighlights()
	{
		TestGame.Start();
		// Ignored while the intro after login plays.
		Click("OnClickedSlotCountFFA_4");
		Assert.True(On("FFA2On") && !On("FFA4On"));
		// A new player starts on FFA2, with its highlight and the start guide.
		Assert.Equal(1, UserData.Inst.userStuff.lastPVPMode);
		// Once the intro has finished the mode buttons react, and the FFA2 highlight and start
		// guide show.
		AfterIntro();
		Assert.True(On("BtEffectFFA2") && On("BtEffectFFAGuide"));
		// Choosing FFA4 moves the highlight, keeps the guide and leaves the start effect off while
		// showFFAStartGuide is still false.
		Click("OnClickedSlotCountFFA_4");
		Assert.True(On("FFA4On") && !On("FFA2On") && On("BtEffectFFA4") && On("BtEffectFFAGuide") && !On("BtEffectFFAStart"));
		Assert.Equal(3, UserData.Inst.userStuff.lastPVPMode);
		// Team4 keeps the FFA toggle.
		Click("OnClickedSlotCountTeam_4");
		Assert.True(On("FFA4On") && On("BtEffectTeamStart") && !On("BtEffectFFA4"));
		Assert.Equal(4, UserData.Inst.userStuff.lastPVPMode);
		// With showFFAStartGuide set, choosing FFA2 shows the start effect instead of the guide
		// and clears the Team4 start effect.
		UserData.Inst.userStuff.showFFAStartGuide = true;
		Click("OnClickedSlotCountFFA_2");
		Assert.True(On("FFA2On") && On("BtEffectFFA2") && On("BtEffectFFAStart") && !On("BtEffectFFAGuide") && !On("BtEffectTeamStart"));
		Assert.Equal(1, UserData.Inst.userStuff.lastPVPMode);

		// The saved FFA4 comes back after a restart.
		Click("OnClickedSlotCountFFA_4");
		// Reset and Scene.Build rebuild the scene on the same data folder, as Restart does, so the
		// lastPVPMode saved by the FFA4 click is read back into matchingSlotType.
		Engine.Reset();
		Scene.Build();
		TestGame.Until(() => TestGame.Find("Lobby").activeSelf);
		Assert.True(On("FFA4On") && !On("FFA2On"));
		Assert.Equal(GameSlotType.SlotType.FFA4, PagePVP.Inst.matchingSlotType);
	}

	[Fact]
	public void StartButtonsGoToMatchmaking()
	{
		TestGame.Start();
		AfterIntro();
		// The FFA start opens the matching popup with loading on and sets showFFAStartGuide, which
		// the mode highlights depend on.
		Click("OnClickedStartFFA");
		Assert.True(Popup(PopupManager.PopupType.PvpMatching) && PopupManager.Inst.isLoading);
		Assert.True(UserData.Inst.userStuff.showFFAStartGuide);
		TestGame.Until(() => !PopupManager.Inst.isLoading);
		// No other player joins the stand-in: the matching popup stays.
		Assert.True(Popup(PopupManager.PopupType.PvpMatching));
		Assert.Empty(PopupManager.Inst.notices);
		// The Team start opens the team match popup and saves lastPVPMode 4, the value the Team4
		// button sets.
		Click("OnClickedStartTeam");
		Assert.True(Popup(PopupManager.PopupType.TeamMatch));
		Assert.Equal(4, UserData.Inst.userStuff.lastPVPMode);
	}

	[Fact]
	public void FailedMatchClosesThePopupAndALostConnectionReturnsToLogin()
	{
		TestGame.Start();
		AfterIntro();
		Click("OnClickedStartFFA");
		TestGame.Until(() => !PopupManager.Inst.isLoading);
		// With stopMatching set, a failed match result keeps the popup open; without it the same
		// result closes it and shows no notice.
		GameServerManager.Inst.stopMatching = true;
		PagePVP.CallbackMatchGame(false);
		Assert.True(Popup(PopupManager.PopupType.PvpMatching));
		GameServerManager.Inst.stopMatching = false;
		PagePVP.CallbackMatchGame(false);
		Assert.False(Popup(PopupManager.PopupType.PvpMatching));
		Assert.Empty(PopupManager.Inst.notices);

		// With the game server disconnected, starting FFA ends with one notice and no matching
		// popup; answer 2 takes the scene away from the lobby and back once login completes.
		GameServerManager.Inst.isConnected = false;
		Click("OnClickedStartFFA");
		TestGame.Until(() => !PopupManager.Inst.isLoading);
		GameServerManager.Inst.isConnected = true;
		Assert.False(Popup(PopupManager.PopupType.PvpMatching));
		Assert.Single(PopupManager.Inst.notices);
		PopupManager.Inst.Answer(2);
		Engine.RunFrames(1);
		Assert.False(On("Lobby"));
		TestGame.Until(() => TestGame.Find("Lobby").activeSelf);
	}

	[Fact]
	public void TrainingStartsAnAIGameAgainstTheEloLevel()
	{
		TestGame.Start();
		// The training popup's StartTraining closes it and opens matching; after 60 frames the
		// game scene is up and the lobby is off.
		Click("OnClickedTrainingMode");
		Assert.True(Popup(PopupManager.PopupType.TrainingMode));
		TestGame.Find("PopupManager").SendMessage("StartTraining", GameSlotType.SlotType.FFA2);
		Assert.False(Popup(PopupManager.PopupType.TrainingMode));
		Assert.True(Popup(PopupManager.PopupType.PvpMatching));
		Engine.RunFrames(60);
		GameServerManager.Inst.stopMatching = false;
		Assert.True(On("Game") && !On("Lobby") && !Popup(PopupManager.PopupType.PvpMatching));
		GameUserInfo[] seats = GameStage.Inst.strategy.gameLoad.gameUserInfos;
		// The player sits in seat 0 with turnIdx -1, one AI opponent in seat 1, and seats 2 and 3
		// are empty for FFA2.
		Assert.True(seats[0].isMySelf && seats[0].turnIdx == -1);
		Assert.Equal(Const.Inst.GetAINickName(0), seats[1].nickName);
		Assert.Equal(499, seats[1].eloNum);	// level 3: Elo 0 to 999
		Assert.True(seats[2].isEmpty && seats[3].isEmpty);
	}

	[Theory]
	[InlineData("Complete", GameSlotType.SlotType.FFA4, "0123", 4, 1199)]
	[InlineData("GamePlay01", GameSlotType.SlotType.FFA2, "01__", 1, 1200)]
	[InlineData("GamePlay02", GameSlotType.SlotType.Team4, "0011", 2, 1300)]
	public void AIGameFillsFourSeats(string step, GameSlotType.SlotType type, string teams, int level, int aiElo)
	{
		// Each row gives the tutorial step, the slot type, one character per seat for its team (a
		// digit, or _ for an empty seat), the AI level whose skill ids the AI seats draw from, and
		// the expected AI Elo; with the player at 1200, Complete expects 1199 and GamePlay02
		// expects 1300.
		TestGame.Start(step);
		UserData.Inst.eloNum = 1200;
		PagePVP.CreateGamePVPAI(GameMode.PVPAI, type);
		Assert.Equal(type, GameStage.Inst.strategy.slotType);
		GameUserInfo[] seats = GameStage.Inst.strategy.gameLoad.gameUserInfos;
		int[] skills = CSVManager.Inst.GetAILevelInfo((CSVAILevelInfo.Key)level).skillIds;
		for (int i = 0; i < 4; i++)
		{
			Assert.Equal(teams[i] == '_', seats[i].isEmpty);
			// teams[i] - '0' turns the digit character into its number, so "0011" puts seats 0 and
			// 1 on team 0 and seats 2 and 3 on team 1, and an empty seat has teamIdx -1.
			Assert.Equal(teams[i] == '_' ? -1 : teams[i] - '0', seats[i].teamIdx);
			if (i == 0 || seats[i].isEmpty) continue;
			Assert.Equal(aiElo, seats[i].eloNum);
			foreach (int id in seats[i].skillId) Assert.Contains(id, skills);
		}
		// Levels below 3 come from the tutorial steps and use tutorial names indexed from 0, so
		// GamePlay01 at level 1 uses index 0.
		string name = level < 3 ? Const.Inst.GetTutorialAINickName(level - 1) : Const.Inst.GetAINickName(0);
		Assert.Equal(name, seats[1].nickName);
	}

	[Fact]
	public void PvpButtonsOpenTheirPopupsAndFriendsFetchTheListFirst()
	{
		TestGame.Start();
		Click("OnClickedQuest");
		Click("OnClickedEloGrade");
		Click("OnClickedAttend");
		// Each popup is added as the next child of PopupManager, so the three clicks leave Quest,
		// EloGrade and Attend at children 0, 1 and 2.
		Assert.Equal(new[] { "PopupQuest", "PopupEloGrade", "PopupAttendPopup" }, Array.ConvertAll(new[] { 0, 1, 2 }, i => TestGame.Find("PopupManager").transform.GetChild(i).name));
		Click("OnClickedFriend");
		// The friend popup opens only after the friend list request returns, not on the click
		// itself.
		Assert.False(Popup(PopupManager.PopupType.Friend));
		TestGame.Until(() => Popup(PopupManager.PopupType.Friend));
		Click("OnClickedFriendlyMatch");
		TestGame.Until(() => Popup(PopupManager.PopupType.FriendFrienlyMatch));
		// popups[4] is the friendly match popup, after the three above and the friend popup, and
		// it defaults to FFA2.
		Assert.Equal(GameSlotType.SlotType.FFA2, ((FriendFriendlyMatchParam)PopupManager.Inst.popups[4]).slotType);
		// A failed friend list opens nothing.
		int count = PopupManager.Inst.popups.Count;
		// nextFault code:-1 makes the server fail the next request, so once it has finished and a
		// few frames pass the popup count is unchanged.
		TestGame.server.nextFault = "code:-1";
		Click("OnClickedFriend");
		TestGame.Until(() => !ProtocolManager.Inst.isWaiting);
		Engine.RunFrames(5);
		Assert.Equal(count, PopupManager.Inst.popups.Count);
	}

	[Fact]
	public void WatchedAdGrantsCoinsUsesOneAdCountsTheQuestAndSaves()
	{
		TestGame.Start();
		UserData.Inst.dynamic.showAdLeftCount = 5;
		int coin = UserData.Inst.coin;
		Click("OnClickedShowAd");
		// The ad click asks first; answer 1 declines and grants nothing, answer 2 accepts.
		Assert.Equal(Notice.Type.YesNo, PopupManager.Inst.notices[0].type);
		PopupManager.Inst.Answer(1);
		Assert.Equal(coin, UserData.Inst.coin);
		Click("OnClickedShowAd");
		PopupManager.Inst.Answer(2);
		// Accepting adds 50 coins, uses one of the 5 ads and leaves one notice open, and the save
		// reaches the server once the request finishes.
		Assert.Equal(coin + 50, UserData.Inst.coin);
		Assert.Equal(4, UserData.Inst.dynamic.showAdLeftCount);
		Assert.Single(PopupManager.Inst.notices);
		TestGame.Until(() => !ProtocolManager.Inst.isWaiting);
		Assert.Equal("" + (coin + 50), TestGame.server.GetUser(NetworkManager.Inst.userKey)["coin"]);
		Engine.RunFrames(1);
		// The watched ad also counts toward a quest, which the PVP page shows as one quest ready.
		Assert.True(On("QuestEnable") && !On("Quest"));
		Assert.Equal("1", Text("QuestEnableCount"));
		Assert.Equal("4/5", Text("ShowAdLeftCount"));

		// None left, also when the answer comes after the last one was used: no ad.
		PopupManager.Inst.Answer(0);
		Click("OnClickedShowAd");
		// The count drops to 0 between the click and the answer, so accepting must check again and
		// shows no ad.
		UserData.Inst.dynamic.showAdLeftCount = 0;
		PopupManager.Inst.Answer(2);
		Click("OnClickedShowAd");
		Assert.Empty(PopupManager.Inst.notices);
		Assert.Equal(coin + 50, UserData.Inst.coin);
	}
}
