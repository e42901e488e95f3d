using System;
using System.IO;
using GameServer;
using Player;
using Xunit;

// The engine stand-in is one static world (objects, time, PlayerPrefs, the game's own statics): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Logged in and in the lobby, with the entry popups that the lobby raises on each login closed, as a user closes them.
public static class Lobby
{
	/// <summary>
	/// Each click closes the popup named in that line. The sequence lists every popup the lobby
	/// raises on each login.
	/// </summary>
	public static void Enter(Player.Host host)
	{
		// The login and the lobby load have to finish before the first of these popups exists.
		host.Execute("wait 8");
		host.Execute("click LobbyNoticePopupUI/Camera/closeButton");
		host.Execute("click AttendancePopupUI(Clone)/rootCamera/okButton");
		host.Execute("click LobbyMain/Camera/rewardPanel/closeButton");
		host.Execute("click NextdayRewardPopupUI/Camera/closeButton");
		host.Execute("click ReviewPopupUI/Camera/laterButton");
	}
}

// A test's own device: its PlayerPrefs folder, removed after the test.
public abstract class DeviceTest : IDisposable
{
	protected readonly string prefs_ = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	public virtual void Dispose()
	{
		FriendManager.SetTutorialPlay(TUTORIAL_STEP.NONE);   // the game's statics outlive a test
		// A file still held open can leave the folder behind. That is not allowed to fail the
		// test.
		try { Directory.Delete(prefs_, true); } catch (IOException) { }
	}
}

// A device and a server stand-in of the test's own, started before the game so that the test can put other users on it;
// Tester (this device's player) is registered at the first login.
public abstract class ServerTest : DeviceTest
{
	/// <summary>
	/// Started in the field initializer, so the server is up before any test code runs. Other users
	/// can then be put on it before the game starts.
	/// </summary>
	protected readonly Server server_ = Server.Start(new ServerSettings { RegisterNick = "Tester", DataFolder = Host.FindDataFolder() });
	protected Host host_;

	/// <summary>
	/// Null until the first login has registered Tester.
	/// </summary>
	protected Account Tester => server_.State.ByNick("Tester");

	// A first start of the game on this device, which creates Tester's account; the game is then left.
	protected void FirstVisit()
	{
		// Six seconds covers the first login, which registers Tester.
		using (Host.Start(new HostOptions { Server = server_.Url, Prefs = prefs_, StartSeconds = 6f })) { }
	}

	public override void Dispose()
	{
		// The game stops first, while its server is still up. The prefs folder goes last, once
		// nothing writes to it.
		host_?.Dispose();
		server_.Dispose();
		base.Dispose();
	}
}
