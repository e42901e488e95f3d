using System;
using System.IO;
using Player;
using Xunit;

// The history job, run as the player runs it: a theme's monsters (met or not) and the theme's reward monster (getcharacterhistoryreward).
public class HistoryTests : DeviceTest
{
	private const string Slot = "HistoryMain/listPanel/grid/historyList/themeSlot/HistoryMonsterSlot(Clone)";

	// A user holding these monsters opens history and the Nature theme (monsters 1, 2, 3 and the reward 6).
	private Host OpenNature(int maxCharacters, params int[] characters)
	{
		// An empty RegisterCharacters leaves only StartCharacters on the account. MaxCharacters
		// caps the slots that the reward needs.
		var settings = new GameServer.ServerSettings { RegisterNick = "Tester", StartCharacters = characters, MaxCharacters = maxCharacters,
			RegisterCharacters = new int[0][] };
		// The host is not kept in a field; each caller closes it with using.
		Host host = Host.Start(new HostOptions { Prefs = prefs_, Nick = "Tester", StartSeconds = 0.1f, ServerSettings = settings });
		Lobby.Enter(host);
		// The harness answers a click that went through with empty text; anything else fails here.
		Assert.Equal("", host.Execute("click LobbyMain/Camera/HistoryButton"));
		host.Execute("wait 3");
		// tab1 is the Nature theme: monsters 1, 2 and 3, then the reward 6 in slot [4].
		Assert.Equal("", host.Execute("click HistoryMain/tabs/tab1"));
		return host;
	}

	// Every other monster of the theme met: its reward monster glows; touching it gives it (the server adds it, the screen shows it).
	[Fact]
	public void CompletedThemeGivesItsRewardMonster()
	{
		using (Host host = OpenNature(50, 1, 2, 3))
		{
			GameServer.Account account = host.Server.State.ByNick("Tester");
			Assert.Contains("themeLabel label=\"Nature\"", host.Execute("show HistoryMain/listPanel"));
			Assert.Contains("rewardEffect", host.Execute("show " + Slot + "[4]"));
			Assert.Equal("", host.Execute("click " + Slot + "[4]"));
			host.Execute("wait 2");
			Assert.Contains(account.Characters, c => c.Ctype == 6);
			// The reward is recorded per theme; Nature is theme 1.
			Assert.Contains(1, account.HistoryRewarded);
			Assert.Contains("History reward", host.Execute("show RewardCharacterUI(Clone)"));
			// The game's own data gains the monster too, without a reload.
			Assert.Contains(FriendManager.myData.character_list, c => c.character == 6);
			Assert.DoesNotContain("rewardEffect", host.Execute("show " + Slot + "[4]"));
		}
	}

	// A met monster touched: its detail shows it and its sources (how it is got); left and opened again, history still shows them.
	[Fact]
	public void MetMonsterShowsItsDetailAndSources()
	{
		using (Host host = OpenNature(50, 1, 2))
		{
			const string Detail = "HistoryMain/infoCamera/characterInfo";
			Assert.Equal("", host.Execute("click " + Slot + "[2]"));
			string detail = host.Execute("show " + Detail);
			Assert.Contains("nameLabel label=\"Mushroom\"", detail);
			Assert.Contains("nameLabel label=\"Dungeon drop\"", detail);
			host.Execute("click TopBar/backButton");
			host.Execute("wait 2");
			// Going back and opening history again checks that the sources are still there.
			Assert.Equal("", host.Execute("click LobbyMain/Camera/HistoryButton"));
			host.Execute("wait 3");
			Assert.Contains("nameLabel label=\"Dungeon drop\"", host.Execute("show " + Detail));
		}
	}

	// A monster of the theme not met yet: it shows as not met and the reward monster is locked: touching it asks nothing.
	[Fact]
	public void IncompleteThemeGivesNoReward()
	{
		using (Host host = OpenNature(50, 1, 2))
		{
			GameServer.Account account = host.Server.State.ByNick("Tester");
			// Only monsters 1 and 2 are held, so slot [3] (monster 3) shows as not met.
			Assert.Contains("disabledSprite", host.Execute("show " + Slot + "[3]"));
			Assert.DoesNotContain("disabledSprite", host.Execute("show " + Slot + "[2]"));
			Assert.Equal("", host.Execute("click " + Slot + "[4]"));
			host.Execute("wait 2");
			Assert.Empty(account.HistoryRewarded);
			Assert.DoesNotContain(account.Characters, c => c.Ctype == 6);
			// The harness replies "no object" when the popup was never made.
			Assert.StartsWith("no object", host.Execute("show RewardCharacterUI(Clone)"));
		}
	}

	// Full character slots: the server refuses and the game offers the character error popup (to the manage scene); nothing is given.
	[Fact]
	public void FullSlotsRefuseTheReward()
	{
		// MaxCharacters 3 with 3 already held leaves no slot free for the reward.
		using (Host host = OpenNature(3, 1, 2, 3))
		{
			GameServer.Account account = host.Server.State.ByNick("Tester");
			Assert.Equal("", host.Execute("click " + Slot + "[4]"));
			host.Execute("wait 2");
			Assert.Empty(account.HistoryRewarded);
			Assert.DoesNotContain(account.Characters, c => c.Ctype == 6);
			Assert.Contains("characterButton", host.Execute("show PopupUI(Clone)"));
		}
	}
}
