using Player;
using Xunit;

// The honor parts of a league mode's screen (GamesMain), run as the player runs them: the boss's info (BossInfo) and
// the honor exchange (HonorChanging, exchangehonorpnt): goods the user's honor pays for, and goods it does not reach.
public class HonorTests : ServerTest
{
	private const string Games = "GamesMain/Camera/";

	private void OpenLeagueMode()
	{
		FirstVisit();
		host_ = Host.Start(new HostOptions { Server = server_.Url, Prefs = prefs_, StartSeconds = 0.1f });
		Lobby.Enter(host_);
		host_.Execute("click LobbyMain/Camera/GameModeButton");
		host_.Execute("wait 2");
		host_.Execute("click GameModeMain/Camera/ButtonSurvival");
		host_.Execute("wait 2");
	}

	// The boss's info shows the boss of the week; 150 honor (of 300) buys the first goods, which go to the message box.
	[Fact]
	public void BossInfoAndHonorExchange()
	{
		OpenLeagueMode();
		host_.Execute("click " + Games + "bossInfoButton");
		Assert.Contains("nameLabel label=\"BOSS_NAME_8001\"", host_.Execute("show " + Games + "bossInfo"));
		host_.Execute("click " + Games + "honorButton");
		// The user starts with 300 honor; both following exchanges are computed from it.
		Assert.Contains("honorLabel label=\"300\"", host_.Execute("show " + Games + "honorChanging"));
		int messages = Tester.Messages.Count;
		host_.Execute("click " + Games + "honorChanging/exchange1");
		// Two frames let the confirm popup fill in its price label.
		host_.Execute("frames 2");
		Assert.Contains("changingHonorLabel label=\"150\"", host_.Execute("show " + Games + "honorChanging"));
		host_.Execute("click " + Games + "honorChanging/popupPanel/okButton");
		host_.Execute("wait 1");
		// 300 less the price of 150 leaves 150.
		Assert.Equal(150, Tester.Honor);
		Assert.Equal(messages + 1, Tester.Messages.Count);
	}

	// Choosing other goods while the confirm popup is open shows their price, which is what the exchange then takes.
	[Fact]
	public void OtherGoodsShowTheirPrice()
	{
		OpenLeagueMode();
		host_.Execute("click " + Games + "honorButton");
		host_.Execute("click " + Games + "honorChanging/exchange1");
		host_.Execute("frames 2");
		// A second choice while the popup is open replaces the price: 300 for exchange2, which
		// leaves 0 honor.
		host_.Execute("click " + Games + "honorChanging/exchange2");
		host_.Execute("frames 2");
		Assert.Contains("changingHonorLabel label=\"300\"", host_.Execute("show " + Games + "honorChanging"));
		host_.Execute("click " + Games + "honorChanging/popupPanel/okButton");
		host_.Execute("wait 1");
		Assert.Equal(0, Tester.Honor);
	}

	// Goods beyond the user's honor: the exchange closes with a notice, and nothing is asked of the server.
	[Fact]
	public void NotEnoughHonor()
	{
		OpenLeagueMode();
		host_.Execute("click " + Games + "honorButton");
		Assert.Contains("honorChanging", host_.Execute("show " + Games));
		// exchange4 costs more than 300, so the check fails in the game before any request is
		// sent.
		host_.Execute("click " + Games + "honorChanging/exchange4");
		Assert.DoesNotContain("honorChanging", host_.Execute("show " + Games));
		Assert.Contains("honor", host_.Execute("show PopupUI(Clone)"));
		Assert.Equal(300, Tester.Honor);
	}
}
