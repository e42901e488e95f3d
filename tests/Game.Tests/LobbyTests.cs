using System;
using System.IO;
using Player;
using Xunit;

// The lobby's job, run as the player runs it: the main screen with the user's data, the entry popups, a sub-scene and back.
public class LobbyTests : IDisposable
{
	/// <summary>
	/// xUnit makes a new instance for each test, so each test gets its own prefs folder.
	/// </summary>
	private readonly string prefs_ = Path.Combine(Path.GetTempPath(), "lobby-test-" + Guid.NewGuid().ToString("N"));

	public void Dispose()
	{
		// A missing folder throws DirectoryNotFoundException, which is an IOException and is
		// ignored like the others.
		try { Directory.Delete(prefs_, true); } catch (IOException) { }
	}

	private Host Start(GameServer.ServerSettings settings = null) =>
		Host.Start(new HostOptions { Prefs = prefs_, Nick = "Tester", StartSeconds = 0.1f, ServerSettings = settings });

	// In the lobby, the entry popups closed up to the next-day reward's.
	private static void CloseEntryPopupsBeforeNextdayReward(Host host)
	{
		// The popups come in order; each click closes the one in front so that the next one shows.
		host.Execute("wait 8");
		host.Execute("click LobbyNoticePopupUI/Camera/closeButton");
		host.Execute("click AttendancePopupUI(Clone)/rootCamera/okButton");
		host.Execute("click LobbyMain/Camera/rewardPanel/closeButton");
	}

	// The lobby shows the server's data and the entry popups in turn (notice, attendance and its reward panel, next-day reward);
	// a menu button opens its sub-scene through LobbySceneBase and the top bar's back button returns.
	[Fact]
	public void LobbyShowsTheUserEntryPopupsAndSwitchesSubScenes()
	{
		using (Host host = Start())
		{
			host.Execute("wait 8");
			GameServer.Account account = host.Server.State.ByNick("Tester");
			string main = host.Execute("show LobbyMain");
			Assert.Contains("nickLabel label=\"Tester\"", main);
			// InvariantCulture is used so the expected grouping does not depend on the machine's
			// culture.
			Assert.Contains("coinLabel label=\"" + account.Coin.ToString("N0", System.Globalization.CultureInfo.InvariantCulture) + "\"", main);
			Assert.Contains("lifeLabel label=\"" + account.Life + "\"", main);
			Assert.Contains("keyLabel label=\"" + account.Life + "/" + account.MaxLife + "\"", host.Execute("show TopBar"));

			Assert.Contains("textLabel label=\"" + host.Server.Settings.EventNotices[0].Text + "\"", host.Execute("show LobbyNoticePopupUI"));
			Assert.Equal("", host.Execute("click LobbyNoticePopupUI/Camera/closeButton"));
			Assert.Contains("labelDay label=\"1\"", host.Execute("show AttendancePopupUI(Clone)"));
			Assert.Equal("", host.Execute("click AttendancePopupUI(Clone)/rootCamera/okButton"));
			Assert.True(account.AttendanceConfirmed);
			Assert.Equal("", host.Execute("click LobbyMain/Camera/rewardPanel/closeButton"));
			// The account was made today, so the next-day reward cannot be taken yet.
			Assert.Contains("rewardButton (disabled)", host.Execute("show NextdayRewardPopupUI"));
			Assert.Equal("", host.Execute("click NextdayRewardPopupUI/Camera/closeButton"));
			Assert.Equal("", host.Execute("click ReviewPopupUI/Camera/laterButton"));

			Assert.Equal("", host.Execute("click LobbyMain/Camera/HistoryButton"));
			Assert.Equal(LobbyScene.History, LobbySceneBase.GetCurrentScene());
			// While a sub-scene is open, LobbyMain reports nothing.
			Assert.Equal("", host.Execute("show LobbyMain"));
			Assert.Equal("", host.Execute("click TopBar/backButton"));
			Assert.Equal(LobbyScene.Main, LobbySceneBase.GetCurrentScene());
			Assert.True(LobbySceneBase.IsPrevScene(LobbyScene.History));
			Assert.Contains("nickLabel label=\"Tester\"", host.Execute("show LobbyMain"));
		}
	}

	// With the new-year event on and the beginner's package offered, both entry popups show the server's data; a fortune ticket's
	// reward goes to the message box as a new-year fortune message, and reading it raises the money that the lobby shows.
	[Fact]
	public void PackageAndFortunePopupsShowTheServerData()
	{
		// All five fortune rewards are the same, so whichever one is drawn gives coins x100.
		int[] coins = { 2, 100 };
		var settings = new GameServer.ServerSettings { FortuneEvent = true, NewbiePackDays = 3, FortuneRewards = new[] { coins, coins, coins, coins, coins } };
		using (Host host = Start(settings))
		{
			CloseEntryPopupsBeforeNextdayReward(host);
			host.Execute("click NextdayRewardPopupUI/Camera/closeButton");
			Assert.Contains("priceLabel label=\"4.99\"", host.Execute("show NewbiePackPopupUI(Clone)"));
			Assert.Equal("", host.Execute("click NewbiePackPopupUI(Clone)/rootCamera/closeButton"));
			GameServer.Account account = host.Server.State.ByNick("Tester");
			int coin = account.Coin;
			Assert.Equal("", host.Execute("click NewyearEventPopupUI/Camera/useFortuneButton"));
			Assert.Contains("fortuneCountLabel label=\"" + account.FortuneQty + "\"", host.Execute("show NewyearEventPopupUI"));
			Assert.Equal(settings.FortuneTickets - 1, account.FortuneQty);
			// The reward goes to the message box; the coins only change once the message is read.
			Assert.Equal(coin, account.Coin);
			Assert.Equal("", host.Execute("click NewyearEventPopupUI/Camera/closeButton"));
			host.Execute("click ReviewPopupUI/Camera/laterButton");
			host.Execute("click LobbyMain/Camera/MessageButton");
			host.Execute("wait 1");
			Assert.Contains("descLabel label=\"Your new-year fortune: coins x100\"", host.Execute("show MessageList"));
			Assert.Equal("", host.Execute("click MessageList/Camera/receiveButton"));
			Assert.DoesNotContain(account.Messages, m => m.SendType == 12);
			// The check uses >= to leave room for other rewards that may be received in the same
			// step.
			Assert.True(account.Coin >= coin + 100);
			host.Execute("click TopBar/backButton");
			Assert.Contains("coinLabel label=\"" + account.Coin.ToString("N0", System.Globalization.CultureInfo.InvariantCulture) + "\"", host.Execute("show LobbyMain"));
		}
	}

	// An account made yesterday: the next-day reward popup offers its character, and taking it adds the character on the server.
	[Fact]
	public void NextdayRewardIsTakenTheDayAfter()
	{
		// RegisterAgeDays 1 makes the account a day old, which enables the reward button.
		using (Host host = Start(new GameServer.ServerSettings { RegisterAgeDays = 1 }))
		{
			CloseEntryPopupsBeforeNextdayReward(host);
			Assert.Equal("", host.Execute("click NextdayRewardPopupUI/Camera/rewardButton"));
			Assert.Contains("msgLabel label=\"REWARDDESC10\"", host.Execute("show PopupUI(Clone)"));
			GameServer.Account account = host.Server.State.ByNick("Tester");
			Assert.True(account.LoginRewardTaken);
			Assert.Contains(account.Characters, c => c.Ctype == host.Server.Settings.NextdayRewardCtype);
		}
	}

	// The server refuses the attendance confirmation (its day was not counted): the error popup shows, attendance stays unconfirmed.
	[Fact]
	public void RefusedAttendanceConfirmShowsTheErrorPopup()
	{
		using (Host host = Start())
		{
			host.Execute("wait 8");
			GameServer.Account account = host.Server.State.ByNick("Tester");
			host.Execute("click LobbyNoticePopupUI/Camera/closeButton");
			// AttendanceDay is changed on the server's account between the popup opening and the
			// confirm, so the server refuses.
			account.AttendanceDay = 0;
			Assert.Equal("", host.Execute("click AttendancePopupUI(Clone)/rootCamera/okButton"));
			Assert.Contains("msgLabel label=\"ERROR_COMMENT", host.Execute("show PopupUI(Clone)"));
			Assert.False(account.AttendanceConfirmed);
		}
	}
}
