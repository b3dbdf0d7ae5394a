/*
 * Exercises UserData from a started game: local saves across restarts, coin, cash and Elo
 * bookkeeping with their log lines, skill and stage status, and the sync with the web API server.
 * Server reads back the user's stored fields, Synced waits until no request is pending and no
 * stage is modified, and Xml builds server-shaped responses with a timestamp 10 ahead. Because
 * saves run in coroutines, most tests change data, start a save and then run frames before reading
 * the server side.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;
using Xunit;

// The saved user data and its sync with the web API stand-in, from the program's start.
public class UserDataTests
{
	/// <summary>
	/// The signed-in user's fields as the server stores them, keyed by name, with every value a
	/// string.
	/// </summary>
	static Dictionary<string, string> Server() { return TestGame.server.GetUser(NetworkManager.Inst.userKey); }
	/// <summary>
	/// Allows up to 600 frames for both no pending protocol request and no unsaved stage changes;
	/// the Until assertion fails the test otherwise.
	/// </summary>
	static void Synced() { TestGame.Until(() => !ProtocolManager.Inst.isWaiting && !UserData.Inst.stage.isModified, 600); }
	static string LastLog() { return UserData.Inst.userLog.logs.Last(); }

	static XmlDocument Xml(string body)
	{
		XmlDocument xml = new XmlDocument();
		// Code 0 marks success and ts is the current timestamp plus 10, which lets a test see
		// whether a response's timestamp was applied.
		xml.LoadXml("<response><code>0</code><ts>" + (UserData.Inst.timestamp + 10) + "</ts>" + body + "</response>");
		return xml;
	}

	[Fact]
	public void SavedDataSurvivesARestartAndResetWipesIt()
	{
		TestGame.Start();
		UserData user = UserData.Inst;
		Assert.Equal(5, user.dynamic.showAdLeftCount);	// the day's ads (DateInitShowAdLeftCount)
		string key = NetworkManager.Inst.userKey;
		Assert.Equal(key, user.m_uniqueID);
		Assert.True(user.m_isGuestID);
		// Only what Save stored survives; the later 5 coins are unsaved, so the restart reads back
		// 40, not 45, and coin achievement progress matches the 40.
		user.UpdateCoin(40, Const.LogCoin.GetReward);
		user.SetSkillSlot(0, 4);
		user.nickName = "Kim";
		user.Save();
		user.UpdateCoin(5, Const.LogCoin.GetReward);
		TestGame.Restart();
		user = UserData.Inst;
		Assert.Equal(40, user.coin);
		Assert.Equal(40, user.achievement.GetProgress(Const.AchievementType.Coin));
		Assert.Equal(4, user.GetSkillSlot(0));
		Assert.Equal("Kim", user.nickName);
		Assert.Equal(key, NetworkManager.Inst.userKey);	// the same device keeps its account
		// Before the first Load a Save only loads.
		user.UpdateCoin(7, Const.LogCoin.GetReward);
		// With m_isLoad cleared, Save loads instead, which drops the unsaved 7 coins and sets
		// m_isLoad again.
		user.m_isLoad = false;
		user.Save();
		Assert.Equal(40, user.coin);
		Assert.True(user.m_isLoad);
		// Reset clears coin and androidUniqueID and on the next frame sets timestamp -1; a change
		// after that moves it to 0, and a restart then finds no coins.
		user.Reset();
		Assert.True(user.isResetUserData);
		Assert.Equal(0, user.coin);
		Assert.Equal(string.Empty, user.androidUniqueID);
		Engine.RunFrames(1);
		Assert.Equal(-1, user.timestamp);
		user.UpdateCoin(1, Const.LogCoin.GetReward);
		Engine.RunFrames(1);
		Assert.Equal(0, user.timestamp);	// a first change leaves the reset state
		TestGame.Restart();
		Assert.Equal(0, UserData.Inst.coin);
	}

	[Fact]
	public void CoinsAndCashKeepTheirDiffsLogsAndReachTheServer()
	{
		TestGame.Start();
		UserData user = UserData.Inst;
		int logs = user.userLog.logs.Count;
		// A change of 30 then -10 leaves coin 20; the 100 from the server brings coin to 120 while
		// coinDiff stays 20, so only local changes count toward the diff.
		user.UpdateCoin(30, Const.LogCoin.GetReward);
		Assert.EndsWith(",51,30,0,0", LastLog());
		user.UpdateCoin(-10, Const.LogCoin.UseSkillPack);
		Assert.EndsWith(",54,10,0,0", LastLog());
		user.UpdateCoinByServer(100, Const.LogCoin.GetQuest);
		Assert.Equal(120, user.coin);
		Assert.Equal(20, user.dynamic.coinDiff);
		user.UpdateCash(-3, Const.LogCash.UseNickName);	// logged and sent at once
		Assert.Equal(-3, user.cash);
		Synced();
		// logcount grows by 4, for the two local coin logs, the server coin log and the cash log,
		// and the local log list empties once they are sent.
		Assert.Equal("" + (logs + 4), Server()["logcount"]);
		Assert.Empty(user.userLog.logs);
		// Cash -3 then +8 from the server gives 5; SaveToServer sends coin 120 and coinDiff 20,
		// after which coinDiff is 0 and the local timestamp equals the server's ts.
		user.UpdateCashByServer(8, Const.LogCash.GetReward);
		Synced();
		Assert.Equal("" + (logs + 5), Server()["logcount"]);
		user.SaveToServer();
		Synced();
		Assert.Equal("120", Server()["coin"]);
		Assert.Equal("20", Server()["coindiff"]);
		Assert.Equal("5", Server()["cash"]);
		Assert.Equal(0, user.dynamic.coinDiff);
		Assert.Equal(120, user.coin);
		Assert.False(user.isModified);
		Assert.Equal(Server()["ts"], "" + user.timestamp);
	}

	[Fact]
	public void EloIsClampedAndLogsCarryTheirCodes()
	{
		TestGame.Start();
		UserData user = UserData.Inst;
		user.eloNum = 100;
		// 100 - 150 would be -50 and is clamped to 0; 5000 is clamped to the Master maximum.
		user.AddEloNum(-150);
		Assert.Equal(0, user.eloNum);
		user.AddEloNum(5000);
		Assert.Equal(Const.Inst.GetEloGradeMax(Const.EloGrade.Master), user.eloNum);
		// Adding the difference sets Elo to exactly 1650.
		user.AddEloNum(1650 - user.eloNum);
		Assert.Equal(Const.EloGrade.Gold, user.pvp.eloGrade);	// the band GameResult logs for 1650
		user.AddProgressLog(3);
		Assert.EndsWith(",23,0,0,0", LastLog());
		int logs = user.userLog.logs.Count;
		// A progress log is written for 3 but none is added for 12.
		user.AddProgressLog(12);
		Assert.Equal(logs, user.userLog.logs.Count);
		user.SetStageClear(7);
		Assert.EndsWith(",90,7,0,0", LastLog());
		user.TrackPurchase("gem_1", "USD", 4.99, -1, 10, 0);
		// The price 4.99 appears in the log as 499.
		Assert.EndsWith(",199,-1,10,499", LastLog());
		// A game result: one action log, then one game log per filled seat.
		GameUserInfo[] seats = { new GameUserInfo(0, 0, 0, true, "Me", "KR", 1650, new[] { 1, 4, 7 }, new[] { 1, 2, 3 }),
			new GameUserInfo(1), new GameUserInfo(2, 1, 1, false, "AI", "KR", 900, new[] { 2, 3, 4 }, new[] { 1, 1, 1 }), new GameUserInfo(3) };
		logs = user.userLog.logs.Count;
		// The two seats built from an index only are empty and get no log, so the result adds 3
		// lines.
		user.GameResult(GameSlotType.SlotType.FFA2, 12, "Lose", seats);
		Assert.Equal(logs + 3, user.userLog.logs.Count);
		Assert.EndsWith(",30,1,1,12", user.userLog.logs[logs]);
		// Each seat's line ends with its Elo and then pairs taken from its two arrays, so {1,4,7}
		// with {1,2,3} gives 1,1,4,2,7,3, and the AI's {2,3,4} with {1,1,1} gives 2,1,3,1,4,1.
		Assert.EndsWith(",0,1,1,12,1650,1,1,4,2,7,3", user.userLog.logs[logs + 1]);
		Assert.EndsWith(",0,1,1,12,900,2,1,3,1,4,1", user.userLog.logs[logs + 2]);
	}

	[Fact]
	public void SkillStatusFollowsInventoryAndSlots()
	{
		TestGame.Start();
		UserData user = UserData.Inst;
		SkillData data;
		// An unowned skill reports NoPurchased with a zero count.
		Assert.Equal(Const.InvenSkillStatus.NoPurchased, user.GetInvenSkillStatus(9, out data));
		Assert.Equal(0, data.count);
		int owned = user.GetSkillCount();
		// Bought while PageSkill is hidden, the card appears once the page opens, counted once in
		// shownSkill, and the owned count grows by one.
		user.PurchaseSkillByServer(CSVManager.Inst.skillInfo[9], 2);	// while the skill page is hidden
		Assert.EndsWith(",9,2", LastLog());
		TestGame.Find("MenuButton1").SendMessage("OnClicked");
		Engine.RunFrames(10);
		Assert.Equal(1, TestGame.Get<PageSkill>("Lobby/PageSkill").shownSkill[9]);
		Assert.Equal(owned + 1, user.GetSkillCount());
		Assert.Equal(Const.InvenSkillStatus.LevelUpAndUnequip, user.GetInvenSkillStatus(9, out data));
		// Equipping skill 9 in slot 1 turns the Unequip status into Equip.
		user.SetSkillSlot(1, 9);
		Assert.Equal(Const.InvenSkillStatus.LevelUpAndEquip, user.GetInvenSkillStatus(9, out data));
		int max = user.GetSkillLevelMaxCount();
		// Changes made through data show up in the next status call: level 5 gives LevelMax and
		// raises GetSkillLevelMaxCount by one, and the later purchase of 1 makes the same data's
		// count 3.
		data.level = 5;
		Assert.Equal(Const.InvenSkillStatus.LevelMaxAndEquip, user.GetInvenSkillStatus(9, out data));
		Assert.Equal(max + 1, user.GetSkillLevelMaxCount());
		// With shownSkill cleared, a purchase refreshes only skill 9's card.
		PageSkill.Inst.shownSkill.Clear();
		user.PurchaseSkillByServer(CSVManager.Inst.skillInfo[9], 1);	// only its card is updated
		Assert.Equal(new[] { 9 }, PageSkill.Inst.shownSkill.Keys.ToArray());
		Assert.Equal(3, data.count);
		user.ResetSkillSlot(1);
		Assert.Equal(Const.InvenSkillStatus.LevelMaxAndUnequip, user.GetInvenSkillStatus(9, out data));
	}

	[Fact]
	public void StageStatusFollowsTheClearedStage()
	{
		TestGame.Start();
		UserData user = UserData.Inst;
		// Clear stage 7 leaves stage 8 open and stage 9 locked.
		user.TestChangeClearStageNum(7);
		Assert.Equal(Const.StageInfoStatus.Locked, user.GetStageStatus(9));
		Assert.Equal(Const.StageInfoStatus.Open, user.GetStageStatus(8));
		Assert.Equal(Const.StageInfoStatus.Clear, user.GetStageStatus(7));
		user.UpdateGamePoint(3, 3);
		// The lower point 2 for stage 3 is ignored and 3 stays.
		user.UpdateGamePoint(3, 2);	// only a better point stays
		Assert.Equal(3, user.GetStageData(3).gamePoint);
		// 9 / 7 is integer division, so the expected average star is 1.
		Assert.Equal(9 / 7, user.GetAverageStar());
		// A point on stage 12 lets UpdateClearStageNum raise the cleared stage to 12, while a
		// value already set above that, 20, is kept.
		user.UpdateGamePoint(12, 2);
		user.UpdateClearStageNum();
		Assert.Equal(12, user.clearStageNum);
		user.TestChangeClearStageNum(4);	// the test cheat may lower it
		Assert.Equal(4, user.clearStageNum);
		Assert.Null(user.GetStageData(12));
		user.clearStageNum = 20;
		user.UpdateClearStageNum();
		Assert.Equal(20, user.clearStageNum);
	}

	[Fact]
	public void SaveSendsUserDataThenEachRoundOfChangedStages()
	{
		TestGame.Start();
		UserData user = UserData.Inst;
		user.UpdateCoin(5, Const.LogCoin.GetReward);
		user.UpdateGamePoint(3, 2);
		user.UpdateGamePoint(4, 1);
		user.SaveToServer();
		// Waits until the two changed stages are counted for the stage save, by which time coin 5
		// is on the server.
		TestGame.Until(() => user.stageModifiedCount == 2);
		Assert.Equal("5", Server()["coin"]);
		user.UpdateGamePoint(6, 3);	// during the stage save: another round follows
		Synced();
		Assert.Equal("2", Server()["stage_3"]);
		Assert.Equal("1", Server()["stage_4"]);
		Assert.Equal("3", Server()["stage_6"]);
		// After every round, stages 3, 4 and 6 are on the server and the count is back to 0.
		Assert.Equal(0, user.stageModifiedCount);
		// Stages alone still go, after an empty user-data save.
		user.UpdateGamePoint(5, 2);
		user.SaveToServer();
		Synced();
		Assert.Equal("2", Server()["stage_5"]);
	}

	[Fact]
	public void AChangeDuringTheSaveGoesWithTheNextSave()
	{
		TestGame.Start();
		UserData user = UserData.Inst;
		user.UpdateCoin(5, Const.LogCoin.GetReward);
		user.SaveToServer();
		user.AddEloNum(50);	// saveuserdata.php is pending
		Synced();
		Assert.Equal("5", Server()["coin"]);
		// The Elo change made while the save was pending stays marked modified and goes with the
		// next save.
		Assert.True(user.isModified);
		user.SaveToServer();
		Synced();
		Assert.Equal("" + user.eloNum, Server()["elo"]);
		Assert.False(user.isModified);
	}

	[Fact]
	public void TheEventAreaGoesWithTheUserData()
	{
		TestGame.Start();
		UserData user = UserData.Inst;
		// Quest progress, the quest reward and today's attendance reach the server with the user
		// data and clear isModified.
		user.AddQuest(Const.QuestType.SkillCardGet, 1);
		user.userEvent.SetQuestRewarded(Const.QuestType.SkillCardGet);
		user.userEvent.SetAttendRewarded();
		user.SaveToServer();
		Synced();
		Assert.Equal("1:1", Server()["quest"]);
		Assert.Equal("1", Server()["questrewarded"]);
		Assert.Equal("" + Help.GetTodayDateUtc(), Server()["attenddate"]);
		Assert.False(user.isModified);
	}

	[Fact]
	public void RequestsToTheGameServerWaitForTheSave()
	{
		TestGame.Start();
		UserData user = UserData.Inst;
		user.UpdateCoin(9, Const.LogCoin.GetReward);
		string coinAtCall = null;
		// The callback records the server's coin at the moment of the game server request; ?? ""
		// keeps it non-null when no coin is stored, so the wait still ends, and 9 shows the save
		// came first.
		user.StartCoroutine(user.SaveUserDataAndReqSkillLevelUp(9, ok => coinAtCall = Server()["coin"] ?? ""));
		Assert.NotNull(TestGame.Find("PopupManager/Loading"));
		TestGame.Until(() => coinAtCall != null);
		Assert.Equal("9", coinAtCall);
		Assert.Null(TestGame.Find("PopupManager/Loading"));
	}

	[Fact]
	public void ServerItemsAndNickNamesApply()
	{
		TestGame.Start();
		UserData user = UserData.Inst;
		int ts = user.timestamp;
		XmlDocument none = Xml("");
		// An empty item list leaves the timestamp unchanged.
		user.UpdateItemByServer(none, none.SelectNodes("response/item"), Const.LogCash.GetReward, Const.LogCoin.GetReward);
		Assert.Equal(ts, user.timestamp);	// nothing came back
		XmlDocument xml = Xml("<item category='0' id='0' count='7'/><item category='1' id='0' count='20'/><item category='2' id='16' count='1'/><item category='4' id='1' count='1'/>");
		// Categories 0, 1 and 2 here give cash 7, coin 20 and skill 16, and the response's ts, 10
		// ahead, is taken.
		user.UpdateItemByServer(xml, xml.SelectNodes("response/item"), Const.LogCash.GetReward, Const.LogCoin.GetReward);
		Assert.Equal(7, user.cash);
		Assert.Equal(20, user.coin);
		Assert.NotNull(user.inven.GetSkillData(16));
		Assert.Equal(ts + 10, user.timestamp);
		Synced();
		Assert.Equal("20", Server()["coin"]);
		int free = user.dynamic.nickNameFreeChangeCount;
		// A change passed false leaves the free count, one passed true uses one, and the new name
		// survives a restart.
		user.UpdateNickNameByServer(Xml(""), "Lee", false);
		Assert.Equal(free, user.dynamic.nickNameFreeChangeCount);
		user.UpdateNickNameByServer(Xml(""), "Park", true);
		Assert.Equal(free - 1, user.dynamic.nickNameFreeChangeCount);
		Assert.Equal("Park", user.nickName);
		TestGame.Restart();
		Assert.Equal("Park", UserData.Inst.nickName);
	}

	[Fact]
	public void DataSavedFromAnotherDeviceResetsAndGoesBackToLogin()
	{
		TestGame.Start();
		UserData user = UserData.Inst;
		user.UpdateCoin(5, Const.LogCoin.GetReward);
		user.AddEloNum(70);
		user.TestChangeClearStageNum(9);
		user.UpdateGamePoint(3, 3);
		user.userEvent.SetAttendRewarded();
		user.SaveToServer();
		Synced();
		user.UpdateCoin(5, Const.LogCoin.GetReward);
		// Timestamp 1 is older than the server's, so the server refuses the save: coin stays 5 and
		// one notice opens, and answer 2 resets and logs in again.
		user.timestamp = 1;	// older than the server's
		user.SaveToServer();
		TestGame.Until(() => PopupManager.Inst.notices.Count == 1);
		Assert.Equal("5", Server()["coin"]);
		PopupManager.Inst.Answer(2);
		TestGame.Until(() => !TestGame.Find("Lobby").activeSelf);
		TestGame.Until(() => TestGame.Find("Lobby").activeSelf);
		// The login after the reset brings back the server's data, and the next save keeps it.
		Assert.Equal(Server()["ts"], "" + user.timestamp);
		user.SaveToServer();
		Synced();
		// After the re-login, coins, Elo, clear stage, stage point and attendance are the server's
		// values.
		Assert.Equal(5, user.coin);
		Assert.Equal(70, user.eloNum);
		Assert.Equal(9, user.clearStageNum);
		Assert.Equal(3, user.GetStageData(3).gamePoint);
		Assert.False(user.userEvent.IsEnableAttendReward());
		Assert.Equal("5", Server()["coin"]);
		Assert.Equal("9", Server()["clearstage"]);
	}

	/// <summary>
	/// Written by the GetUserFriend callback in GetFriend and read by the network test.
	/// </summary>
	static ProtocolError s_error;
	static int s_code;

	static void GetFriend(string fault)
	{
		TestGame.server.nextFault = fault;
		// s_code 1 marks no answer yet, so the wait ends only when the callback reports another
		// code, within 600 frames.
		s_code = 1;
		ProtocolManager.Inst.StartCoroutine(ProtocolManager.Inst.GetUserFriend((ret, error, code) => { s_error = error; s_code = code; }));
		TestGame.Until(() => s_code != 1, 600);
	}

	[Fact]
	public void NetworkReportsErrorsAndKeepsItsSession()
	{
		TestGame.Start();
		NetworkManager net = NetworkManager.Inst;
		Assert.Equal(TestGame.server.version, ProtocolManager.Inst.serverVersion);
		string session = GameGlobalManager.Instance.GetSessionCookie();
		Assert.StartsWith("sess", session);
		// With no nextFault the request succeeds and the session cookie is unchanged; badxml, slow
		// and an unknown userKey give Err_WWWXml, Err_TimeOut and Err_ResponseFail with code -1.
		GetFriend(null);
		Assert.Equal(ProtocolError.None, s_error);
		Assert.True(net.Success());
		Assert.Equal(session, GameGlobalManager.Instance.GetSessionCookie());
		GetFriend("badxml");
		Assert.Equal(ProtocolError.Err_WWWXml, s_error);
		GetFriend("slow");
		Assert.Equal(ProtocolError.Err_TimeOut, s_error);
		string key = net.userKey;
		net.userKey = "nobody";
		GetFriend(null);
		Assert.Equal(ProtocolError.Err_ResponseFail, s_error);
		Assert.Equal(-1, s_code);
		Assert.False(net.Success());
		net.userKey = key;
		// A post to an unknown page ends with Err_WWWErr, and a later request with the right key
		// succeeds again.
		net.StartCoroutine(net.Send(new Post("nothing.php"), null));
		TestGame.Until(() => !net.IsWaiting);
		Assert.Equal(ProtocolError.Err_WWWErr, net.error);
		GetFriend(null);
		Assert.Equal(ProtocolError.None, s_error);
	}

	[Fact]
	public void SignInWithAnotherAccountWipesAndReloadsTheScene()
	{
		TestGame.Start();
		UserData user = UserData.Inst;
		bool? signedIn = null;
		// With the same account PlatformSignin reports true; after androidUniqueID changes it
		// never calls back, loads scene 0 and wipes the coins.
		user.PlatformSignin(ret => signedIn = ret);
		Assert.True(signedIn);
		user.UpdateCoin(5, Const.LogCoin.GetReward);
		user.androidUniqueID = "another";
		signedIn = null;
		user.PlatformSignin(ret => signedIn = ret);
		Assert.Null(signedIn);
		Assert.Equal(0, UnityEngine.SceneManagement.SceneManager.loadedSceneIndex);
		Assert.Equal(0, user.coin);
		// loadedSceneIndex is static, so it is put back to -1 for the tests that follow.
		UnityEngine.SceneManagement.SceneManager.loadedSceneIndex = -1;
	}

	[Fact]
	public void RatingPopupWaitsForPlaysAndADay()
	{
		TestGame.Start();
		UserData user = UserData.Inst;
		user.pvp.playCount = 9;
		// 9 plays are not enough and 10 are; showing the popup stamps showRatingTime, which
		// disables it again.
		Assert.False(user.IsEnableRatingPopup());
		user.pvp.playCount = 10;	// RatingPopupPlayCount
		Assert.True(user.IsEnableRatingPopup());
		user.ShowRatingPopup();
		Assert.Equal(PopupManager.PopupType.Rating, PopupManager.Inst.popups.Last().popupType);
		Assert.False(user.IsEnableRatingPopup());
		// Moving the time back a day less 60 seconds is not enough, another 60 seconds completes
		// the day, and showRatingIgnore turns the popup off.
		user.userStuff.showRatingTime -= 24 * 60 * 60 - 60;
		Assert.False(user.IsEnableRatingPopup());
		user.userStuff.showRatingTime -= 60;
		Assert.True(user.IsEnableRatingPopup());
		user.userStuff.showRatingIgnore = true;
		Assert.False(user.IsEnableRatingPopup());
	}

	[Fact]
	public void PurchaseSavesFirstAndReportsAFailedSave()
	{
		TestGame.Start();
		UserData user = UserData.Inst;
		CSVInAppPurchaseInfo csv = new CSVInAppPurchaseInfo { key = 1, googleKey = "gem_1" };
		user.UpdateCoin(3, Const.LogCoin.GetReward);
		// The purchase saves pending data first, so coin 3 reaches the server and no notice opens.
		user.PurchaseInApp(csv);
		Synced();
		Engine.RunFrames(2);
		Assert.Equal("3", Server()["coin"]);
		Assert.Empty(PopupManager.Inst.notices);
		user.UpdateCoin(1, Const.LogCoin.GetReward);
		// With badxml set the save fails, and two purchases in a row leave only one notice naming
		// Err_WWWXml.
		TestGame.server.nextFault = "badxml";
		user.PurchaseInApp(csv);
		user.PurchaseInApp(csv);	// one at a time
		TestGame.Until(() => PopupManager.Inst.notices.Count > 0);
		Engine.RunFrames(30);
		Assert.Single(PopupManager.Inst.notices);
		Assert.Contains("Err_WWWXml", PopupManager.Inst.notices[0].message);
	}

	[Fact]
	public void PushRegistrationIdIsKept()
	{
		TestGame.Start();
		// An empty registration id does not replace reg-1.
		TestGame.Find("GCMManager").SendMessage("SetRegistrationId", "reg-1");
		TestGame.Find("GCMManager").SendMessage("SetRegistrationId", "");
		Assert.Equal("reg-1", GCMManager.Instance.RegId);
	}
}
