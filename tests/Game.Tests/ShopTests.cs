using System;
using System.IO;
using System.Reflection;
using com.galnevia.unityplugins;
using GameServer;
using Player;
using Xunit;

// The shop and the point shop, run as the player runs them: the lobby's sub-scene, then clicks on tabs, slots and popups.
public class ShopTests : IDisposable
{
	/// <summary>
	/// A folder unique to each test instance, so tests share no prefs; Dispose deletes it.
	/// </summary>
	private readonly string prefs_ = Path.Combine(Path.GetTempPath(), "shop-test-" + Guid.NewGuid().ToString("N"));
	private readonly Server server_ = Server.Start(new ServerSettings { RegisterNick = "Tester", DataFolder = DataFolder() });
	private Host host_;

	public void Dispose()
	{
		// The paid flag is static, so it is reset here to keep it from reaching other tests.
		UnityPluginFenretoSIAP.PaidForTest = false;
		host_?.Dispose();
		server_.Dispose();
		// Only an IOException from the delete is ignored, so a leftover folder never fails a test.
		try { Directory.Delete(prefs_, true); } catch (IOException) { }
	}

	// The data folder the player reads (its build names it), for the server stand-in's tables too.
	private static string DataFolder()
	{
		foreach (var meta in typeof(Host).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>())
			if (meta.Key == "DataFolder") return meta.Value;
		// Without that metadata the folder is "data".
		return "data";
	}

	private Account Tester => server_.State.ByNick("Tester");

	private const string Shop = "ShopMain/Camera/";
	private const string Slot = Shop + "itemList/ShopItemSlot(Clone)/";
	private const string Ok = "PopupUI(Clone)/rootCamera/TwinButton/okButton";

	// Starts the game and goes on to the lobby's sub-scene by its button; `before` runs between a
	// first visit (which creates Tester) and the start that reads the friend list, as for a player who played before.
	private void Open(LobbyScene scene, Action before = null)
	{
		if (before != null)
		{
			// This first host is disposed at once; `before` then changes the server or prefs
			// before the next start reads them.
			using (Host first = Host.Start(new HostOptions { Server = server_.Url, Prefs = prefs_, StartSeconds = 6f })) { }
			before();
		}
		host_ = Host.Start(new HostOptions { Server = server_.Url, Prefs = prefs_, StartSeconds = 0.1f });
		Lobby.Enter(host_);
		Assert.Equal("", host_.Execute("click LobbyMain/Camera/" + scene + "Button"));
		host_.Execute("wait 1");
	}

	[Fact]
	public void TabsShowTheTablesItemsAndPrices()
	{
		Open(LobbyScene.Shop);
		host_.Execute("click " + Shop + "tabs/tab1");
		string list = host_.Execute("show " + Shop + "itemList");
		Assert.Contains("nameLabel label=\"Hero Summon\"", list);
		Assert.Contains("priceLabel label=\"1,000\"", list);
		host_.Execute("click " + Shop + "tabs/tab3");
		list = host_.Execute("show " + Shop + "itemList");
		Assert.Contains("nameLabel label=\"12,000 Gold\"", list);
		Assert.DoesNotContain("Hero Summon", list);
	}

	// 1,000 gold for 10 crystals: the server takes the price and grants the gold; the top labels show both.
	[Fact]
	public void BuyWithCrystals()
	{
		Open(LobbyScene.Shop);
		host_.Execute("click " + Shop + "tabs/tab3");
		host_.Execute("click " + Slot + "buyButton");
		host_.Execute("click " + Ok);
		// 30 crystals - 10 = 20, and 3,000 gold + 1,000 = 4,000.
		Assert.Equal(20, Tester.Cash);
		Assert.Equal(4000, Tester.Coin);
		string screen = host_.Execute("show " + Shop);
		Assert.Contains("cashLabel label=\"20\"", screen);
		Assert.Contains("coinLabel label=\"4,000\"", screen);
		Assert.Contains("countLabel label=\"1,000 Gold\"", host_.Execute("show RewardItemUI(Clone)"));
	}

	// The shop's events (the server's ShopEvent): the gold's event price shows on its slot and buying pays it; back in the
	// lobby, the first-buy notice is up.
	[Fact]
	public void ShopEventShowsAndItsPriceIsPaid()
	{
		// Set before Open so the shop reads the event when it opens; paying the event price of 8
		// leaves 30 - 8 = 22.
		server_.Settings.ShopEvent = "{\"discount_list\":[{\"category\":3,\"goods_index\":1,\"price\":8}],\"first_buy_event\":true}";
		Open(LobbyScene.Shop);
		host_.Execute("click " + Shop + "tabs/tab3");
		Assert.Contains("label label=\"8\"", host_.Execute("show " + Slot + "discount/discountPrice"));
		host_.Execute("click " + Slot + "buyButton");
		host_.Execute("click " + Ok);
		Assert.Equal(22, Tester.Cash);
		Assert.Contains("cashLabel label=\"22\"", host_.Execute("show " + Shop));
		host_.Execute("click RewardItemUI(Clone)/closeButton");
		host_.Execute("click TopBar/backButton");
		host_.Execute("wait 2");
		Assert.Contains("popupObject", host_.Execute("show LobbyMain/shopBuyEvent"));
	}

	// A hero for 1,000 gold: the new character is on the server and in the game's list.
	[Fact]
	public void BuyAHeroWithCoins()
	{
		Open(LobbyScene.Shop);
		int before = Tester.Characters.Count;
		host_.Execute("click " + Shop + "tabs/tab1");
		host_.Execute("click " + Slot + "buyButton");
		host_.Execute("click " + Ok);
		// 3,000 gold - 1,000 = 2,000.
		Assert.Equal(2000, Tester.Coin);
		Assert.Equal(before + 1, Tester.Characters.Count);
		// The new character is appended, so it sits at the old count's index.
		Assert.Equal(1, Tester.Characters[before].Ctype);
		Assert.Equal(before + 1, FriendManager.myData.character_list.Count);
		Assert.Contains("coinLabel label=\"2,000\"", host_.Execute("show " + Shop));
		Assert.Contains("gachaNameLabel label=\"Pudding\"", host_.Execute("show RewardCharacterUI(Clone)"));
	}

	// Too few crystals: the game's "not enough" popup (with the way to the crystal shop), and nothing is bought.
	[Fact]
	public void TooLittleMoneyShowsNotEnough()
	{
		// 5 crystals, below the gold's price of 10.
		Open(LobbyScene.Shop, () => Tester.Cash = 5);
		host_.Execute("click " + Shop + "tabs/tab3");
		host_.Execute("click " + Slot + "buyButton");
		Assert.Contains("msgLabel label=\"SHOP3\"", host_.Execute("show PopupUI(Clone)"));
		Assert.Equal(5, Tester.Cash);
		Assert.Equal(3000, Tester.Coin);
	}

	// The player connects Facebook (the friend screen's login button); a Facebook friend who plays is then in the gift list
	// under the Facebook name; buyitem for that friend: the buyer pays, the friend's message box holds the gold.
	[Fact]
	public void GiftGoldToAFacebookFriend()
	{
		Account buddy = null;
		Open(LobbyScene.Friend, () =>
		{
			buddy = server_.State.CreateAccount("p-Buddy", "Buddy");
			buddy.FacebookId = "fb-buddy";
			// The first visit wrote this SDK state into the prefs folder; its friends are replaced
			// before the next start reads it.
			string file = Path.Combine(prefs_, "sdk_state.json");
			var state = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(file));
			state["FacebookFriends"] = Newtonsoft.Json.Linq.JArray.Parse("[{\"name\":\"Bud Smith\",\"channelID\":\"fb-buddy\"}]");
			File.WriteAllText(file, state.ToString());
		});
		host_.Execute("click FriendMain/Camera/listPanel/noFriendFacebook/loginButton");
		host_.Execute("wait 3");
		host_.Execute("click TopBar/backButton");
		host_.Execute("wait 1");
		host_.Execute("click LobbyMain/Camera/ShopButton");
		host_.Execute("wait 1");
		host_.Execute("click " + Shop + "tabs/tab3");
		host_.Execute("click " + Slot + "giftButton");
		const string Friend = Shop + "giftFriendListCamera/friendList/GiftFriendListSlot(Clone)";
		Assert.Contains("nameLabel label=\"Bud Smith\"", host_.Execute("show " + Friend));
		host_.Execute("click " + Friend + "/giftButton");
		host_.Execute("click " + Ok);
		// The gift costs the buyer 10 of 30 crystals.
		Assert.Equal(20, Tester.Cash);
		// Exactly one message from the buyer, holding the 1,000 gold.
		Assert.Single(buddy.Messages, m => m.Qty == 1000 && m.SendOpenId == Tester.OpenId);
		Assert.Contains("cashLabel label=\"20\"", host_.Execute("show " + Shop));
	}

	// A hero for crystals, then the reward's rebuy at the cheaper price (the table's reference row): both heroes arrive.
	[Fact]
	public void RebuyAHeroAfterAPurchase()
	{
		Open(LobbyScene.Shop, () => Tester.Cash = 60);
		int before = Tester.Characters.Count;
		host_.Execute("click " + Shop + "tabs/tab1");
		// [2] picks the second slot of the list.
		host_.Execute("click " + Shop + "itemList/ShopItemSlot(Clone)[2]/buyButton");
		host_.Execute("click " + Ok);
		const string Reward = "RewardCharacterUI(Clone)/rootCamera/discount";
		// Rebuy at 27: 60 - 30 - 27 = 3 crystals left.
		Assert.Contains("label label=\"27\"", host_.Execute("show " + Reward));
		host_.Execute("click " + Reward + "/rebuyButton");
		host_.Execute("wait 1");
		Assert.Equal(3, Tester.Cash);
		Assert.Equal(before + 2, Tester.Characters.Count);
		Assert.Contains("cashLabel label=\"3\"", host_.Execute("show " + Shop));
	}

	// Marks of strength for gold, from the league modes' shop button: the server takes the points and puts the goods in the
	// message box; the screen shows the points left. Then too few points: the server refuses and the game says so.
	[Fact]
	public void ExchangeHonorPointsInThePointShop()
	{
		Open(LobbyScene.GameMode, () => Tester.ConquestPnt = 250);
		host_.Execute("click GameModeMain/Camera/ButtonSurvivalShop");
		Assert.Contains("point_ label=\"250\"", host_.Execute("show PointShopMain"));
		int messages = Tester.Messages.Count;
		const string Item = "PointShopMain/Camera/itemPanel/itemGrid_/PointShopItemSlot(Clone)";
		Assert.Contains("priceLabel_ label=\"100\"", host_.Execute("show " + Item));
		host_.Execute("click " + Item + "/buyButton");
		host_.Execute("click " + Ok);
		Assert.Equal(150, Tester.ConquestPnt);
		Assert.Equal(messages + 1, Tester.Messages.Count);
		Assert.Equal(1000, Tester.Messages[messages].Qty);
		Assert.Contains("point_ label=\"150\"", host_.Execute("show PointShopMain"));

		host_.Execute("click RewardItemUI(Clone)/closeButton");
		// 50 points, below the price of 100, so the next exchange is refused.
		Tester.ConquestPnt = 50;
		host_.Execute("click " + Item + "/buyButton");
		host_.Execute("click " + Ok);
		Assert.Contains("msgLabel label=\"ERROR105\"", host_.Execute("show PopupUI(Clone)"));
		Assert.Equal(50, Tester.ConquestPnt);
	}

	// A crystal pack goes through the in-app purchase plugin, which answers unpaid: cancelled, nothing granted.
	[Fact]
	public void CashItemUnpaidIsCancelled()
	{
		Open(LobbyScene.Shop);
		host_.Execute("click " + Shop + "tabs/tab5");
		host_.Execute("click " + Slot + "buyButton");
		host_.Execute("click " + Ok);
		Assert.Contains("msgLabel label=\"SHOP9\"", host_.Execute("show PopupUI(Clone)"));
		Assert.Equal(30, Tester.Cash);
	}

	// This test's own call marks the store's purchases paid: billingverify then grants the crystals once.
	[Fact]
	public void CashItemPaidIsGrantedByBillingVerify()
	{
		Open(LobbyScene.Shop);
		// Set after Open and before the purchase; Dispose resets it.
		UnityPluginFenretoSIAP.PaidForTest = true;
		host_.Execute("click " + Shop + "tabs/tab5");
		host_.Execute("click " + Slot + "buyButton");
		host_.Execute("click " + Ok);
		host_.Execute("wait 1");
		// 30 + 10 crystals, and no open billing is left, so the purchase is not granted twice.
		Assert.Equal(40, Tester.Cash);
		Assert.Empty(Tester.OpenBillings);
		Assert.Contains("cashLabel label=\"40\"", host_.Execute("show " + Shop));
	}
}
