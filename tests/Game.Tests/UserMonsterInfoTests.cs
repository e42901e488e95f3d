using System;
using System.IO;
using Player;
using Xunit;

// The user's monster info sub-scene, run as the player runs it: it shows the user's crystals, money and friendship points.
public class UserMonsterInfoTests : DeviceTest
{
	[Fact]
	public void ShowsTheUsersMoney()
	{
		// Coin and cash get different values, so each label can only match its own field.
		var settings = new GameServer.ServerSettings { RegisterNick = "Tester", StartCoin = 4321, StartCash = 17 };
		using (Host host = Host.Start(new HostOptions { Prefs = prefs_, Nick = "Tester", StartSeconds = 0.1f, ServerSettings = settings }))
		{
			Lobby.Enter(host);
			GameServer.Account account = host.Server.State.ByNick("Tester");
			Assert.Equal("", host.Execute("click LobbyMain/Camera/UserMonsterInfoButton"));
			host.Execute("wait 2");
			string screen = host.Execute("show UserMonsterInfo");
			// Invariant grouping, so 4321 is checked as "4,321" whatever the machine's culture.
			Assert.Contains("coinLabel label=\"" + account.Coin.ToString("N0", System.Globalization.CultureInfo.InvariantCulture) + "\"", screen);
			Assert.Contains("cashLabel label=\"" + account.Cash + "\"", screen);
			// Only the part before "/" is checked, which is the user's current friendship points.
			Assert.Contains("friendPointLabel label=\"" + account.Friendship + "/", screen);
		}
	}
}
