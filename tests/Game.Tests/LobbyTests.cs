using System;
using System.IO;
using Player;
using Xunit;

// The lobby's job, run as the player runs it: the main screen with the user's data, the entry popups, a sub-scene and back.
public class LobbyTests : IDisposable
{
	private readonly string prefs_ = Path.Combine(Path.GetTempPath(), "lobby-test-" + Guid.NewGuid().ToString("N"));

	public void Dispose()
	{
		try { Directory.Delete(prefs_, true); } catch (IOException) { }
	}

	private Host Start() => Host.Start(new HostOptions { Prefs = prefs_, Nick = "Tester", StartSeconds = 0.1f });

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
			Assert.Contains("coinLabel label=\"" + account.Coin.ToString("N0", System.Globalization.CultureInfo.InvariantCulture) + "\"", main);
			Assert.Contains("lifeLabel label=\"" + account.Life + "\"", main);
			Assert.Contains("keyLabel label=\"" + account.Life + "/" + account.MaxLife + "\"", host.Execute("show TopBar"));

			Assert.Contains("textLabel label=\"" + host.Server.Settings.EventNotices[0].Text + "\"", host.Execute("show LobbyNoticePopupUI"));
			Assert.Equal("", host.Execute("click LobbyNoticePopupUI/Camera/closeButton"));
			Assert.Contains("labelDay label=\"1\"", host.Execute("show AttendancePopupUI(Clone)"));
			Assert.Equal("", host.Execute("click AttendancePopupUI(Clone)/rootCamera/okButton"));
			Assert.True(account.AttendanceConfirmed);
			Assert.Equal("", host.Execute("click LobbyMain/Camera/rewardPanel/closeButton"));
			Assert.Contains("rewardButton (disabled)", host.Execute("show NextdayRewardPopupUI"));
			Assert.Equal("", host.Execute("click NextdayRewardPopupUI/Camera/closeButton"));
			Assert.Equal("", host.Execute("click ReviewPopupUI/Camera/laterButton"));

			Assert.Equal("", host.Execute("click LobbyMain/Camera/HistoryButton"));
			Assert.Equal(LobbyScene.History, LobbySceneBase.GetCurrentScene());
			Assert.Equal("", host.Execute("show LobbyMain"));
			Assert.Equal("", host.Execute("click TopBar/backButton"));
			Assert.Equal(LobbyScene.Main, LobbySceneBase.GetCurrentScene());
			Assert.True(LobbySceneBase.IsPrevScene(LobbyScene.History));
			Assert.Contains("nickLabel label=\"Tester\"", host.Execute("show LobbyMain"));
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
			account.AttendanceDay = 0;
			Assert.Equal("", host.Execute("click AttendancePopupUI(Clone)/rootCamera/okButton"));
			Assert.Contains("msgLabel label=\"ERROR_COMMENT", host.Execute("show PopupUI(Clone)"));
			Assert.False(account.AttendanceConfirmed);
		}
	}
}
