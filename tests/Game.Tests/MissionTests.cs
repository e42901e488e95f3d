using System;
using System.IO;
using Player;
using Xunit;

// The missions job, run as the player runs it: the lobby's mission list with each mission's progress and a finished mission's reward.
public class MissionTests : DeviceTest
{
	private const string Slots = "MissionList/achievementPanel/achievementGrid/prefab(Clone)";

	// Lobby, entry popups closed, then the mission sub-scene (its daily tab); a new account starts with these monsters when given.
	private Host OpenMissions(params int[] startCharacters)
	{
		// With no monsters given, null keeps the server's default settings.
		var settings = startCharacters.Length > 0 ? new GameServer.ServerSettings { StartCharacters = startCharacters } : null;
		Host host = Host.Start(new HostOptions { Prefs = prefs_, Nick = "Tester", StartSeconds = 0.1f, ServerSettings = settings });
		Lobby.Enter(host);
		Assert.Equal("", host.Execute("click LobbyMain/Camera/MissionButton"));
		host.Execute("wait 3");
		return host;
	}

	// The list shows each mission's progress from the server; touching the finished one receives its reward (getmissionreward):
	// the server adds it to the user's money, the slot shows it received and the user's data holds the new money.
	[Fact]
	public void FinishedMissionRewardIsReceived()
	{
		using (Host host = OpenMissions())
		{
			GameServer.Account account = host.Server.State.ByNick("Tester");
			int coin = account.Coin;
			string list = host.Execute("show MissionList");
			Assert.Contains("titleLabel label=\"[FFA800]Make a friend\"", list);
			Assert.Contains("progressLabel label=\"0/1\"", list);
			// Slot [1] is finished while "Make a friend" still shows 0/1; they are different
			// missions.
			Assert.Contains("accomplishLabel label=\"Accomplished\"", host.Execute("show " + Slots + "[1]"));

			Assert.Equal("", host.Execute("click " + Slots + "[1]"));
			host.Execute("wait 2");
			Assert.Equal(coin + 500, account.Coin);
			// 10001 is the id of the rewarded mission, as the server records it.
			Assert.Contains(10001, account.MissionRewarded);
			Assert.Contains("titleLabel label=\"Mission reward\"", host.Execute("show RewardItemUI(Clone)"));
			Assert.Contains("rewardYObject", host.Execute("show " + Slots + "[1]"));
			// The game's own data has to match the server's new total, not only the label.
			Assert.Equal(coin + 500, FriendManager.myData.coin);
		}
	}

	// Ten monsters owned: the Continue tab's Collector is accomplished, an achievement reported to Google Play (its id from
	// ACHIEVEMENT_ID_ANDROID.txt) as the list is read; the list still shows with each mission's count.
	[Fact]
	public void AccomplishedAchievementLeavesTheListShown()
	{
		using (Host host = OpenMissions(1, 2, 3, 4, 5, 6))
		{
			string list = host.Execute("show " + Slots + "[2]") + host.Execute("show " + Slots + "[3]");
			Assert.Contains("progressLabel label=\"0/1\"", list);
			Assert.Contains("progressLabel label=\"0/2\"", list);
		}
	}

	// Touching a mission that is not finished yet sends nothing: no reward, the mission stays unrewarded.
	[Fact]
	public void UnfinishedMissionGivesNoReward()
	{
		using (Host host = OpenMissions())
		{
			GameServer.Account account = host.Server.State.ByNick("Tester");
			int coin = account.Coin, cash = account.Cash;
			// Slot [2] is unfinished at 0/1, so touching it must send nothing.
			Assert.Contains("progressLabel label=\"0/1\"", host.Execute("show " + Slots + "[2]"));
			Assert.Equal("", host.Execute("click " + Slots + "[2]"));
			host.Execute("wait 2");
			Assert.Equal(coin, account.Coin);
			Assert.Equal(cash, account.Cash);
			Assert.Empty(account.MissionRewarded);
			Assert.StartsWith("no object", host.Execute("show RewardItemUI(Clone)"));
		}
	}
}
