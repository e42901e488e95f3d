using System;
using System.IO;
using System.Text;
using Player;
using UnityEngine;
using Xunit;

// Character growth and management, run as the player runs it: title, lobby, then Manage / Enchant.
// The --nick player has played before: GameApi.Register gives the characters and items these jobs work on.
public class GrowthTests : DeviceTest
{
	private Host host_;

	public override void Dispose()
	{
		// host_ is still null when a test never started a host. The host is closed before the base
		// class's own cleanup.
		host_?.Dispose();
		base.Dispose();
	}

	// Title to lobby, then the lobby's Manage button (LobbySceneBase.SwitchSceneAsync, as ClickToSwitchScene calls it).
	private GameServer.Account StartInManage(GameServer.ServerSettings settings = null)
	{
		// settings may be null; it is passed to the host as it is. host_ is kept in a field so
		// that Dispose can close it.
		host_ = Host.Start(new HostOptions { Prefs = prefs_, Nick = "Tester", StartSeconds = 0.1f, ServerSettings = settings });
		// Six seconds covers the title and the way into the lobby; the scene switch below needs
		// the lobby loaded first.
		host_.Execute("wait 6");
		// This calls the lobby's switch directly instead of clicking Manage, so no entry popup can
		// get in the way.
		LobbySceneBase.SwitchSceneAsync(LobbyScene.Manage);
		host_.Execute("wait 2");
		// This is the server's own account object, so assertions made after a Run see what the
		// server changed.
		return host_.Server.State.ByNick("Tester");
	}

	private string Run(params string[] commands)
	{
		var sb = new StringBuilder();
		// Every reply is joined with a newline, so one Contains searches the replies of all the
		// commands.
		foreach (string c in commands) sb.Append(host_.Execute(c)).Append('\n');
		return sb.ToString();
	}

	/// <summary>
	/// Slot indexes count from 1: the Manage list starts with five slots, [1] to [5], and after one
	/// sale the list has 4.
	/// </summary>
	private const string ManageList = "ManageMain/Camera/characterPanel/characterList/characterSlot(Clone)";
	private const string Info = "ManageMain/Camera/infoCamera/characterInfo/";

	// Manage: a level-1 Pudding, Enhance; Enchant: both Mushrooms as materials (100%), Enhance: the price shown (the table's price at
	// enhance level 0 times the two-material multiplier, 100 * 180%) is what the server takes; the result panel and the server agree.
	[Fact]
	public void EnhanceCharacterUsesTheMaterialAndTakesTheMoney()
	{
		GameServer.Account a = StartInManage();
		int count = a.Characters.Count, coin = a.Coin;
		Run("click " + ManageList + "[4]", "click " + Info + "uiButtonEnhance", "wait 1",
			"click EnchantMain/listPanel/enchantCharacterList/characterSlot(Clone)[1]", "click EnchantMain/listPanel/enchantCharacterList/characterSlot(Clone)[2]");
		// The expected 180 is 100 (the price at enhance level 0) times 180% for two materials.
		Assert.Contains("label=\"180\"", Run("show EnchantMain/enhanceInfo/uiLabelEnhancePrice"));
		Run("click EnchantMain/enhanceInfo/uiButtonEnhance", "wait 8");

		// Both materials are used up, so the list shrinks by exactly 2.
		Assert.Equal(count - 2, a.Characters.Count);
		Assert.Equal(coin - 180, a.Coin);
		Assert.Contains(a.Characters, c => c.EnchantLv == 1 && c.Ctype == 1);
		Assert.Contains("label=\"ENCHANT44\"", Run("show EnchantMain/enchantResultParent/enchantResultPanel"));
		// N0 adds group separators, so the text matches the game's formatted coin label.
		Assert.Contains("label=\"" + (coin - 180).ToString("N0") + "\"", Run("show EnchantMain/coinLabel"));
	}

	// Too little money for the enhance: the game's coin-shop question, and nothing is sent.
	[Fact]
	public void EnhanceWithTooLittleMoneyAsksToBuyCoins()
	{
		// 50 coins is below the enhance price. The popup appears before any request, so the count
		// and the coins stay as they were.
		GameServer.Account a = StartInManage(new GameServer.ServerSettings { StartCoin = 50 });
		int count = a.Characters.Count;
		Run("click " + ManageList + "[4]", "click " + Info + "uiButtonEnhance", "wait 1",
			"click EnchantMain/listPanel/enchantCharacterList/characterSlot(Clone)[3]", "click EnchantMain/enhanceInfo/uiButtonEnhance");
		Assert.Contains("msgLabel label=\"SHOP1\"", Run("show PopupUI(Clone)"));
		Assert.Equal(count, a.Characters.Count);
		Assert.Equal(50, a.Coin);
	}

	// Manage: a Pudding outside the party, Sell, OK: the server pays its grade's price and the list loses it.
	[Fact]
	public void SellCharacterPaysAndRemovesIt()
	{
		GameServer.Account a = StartInManage();
		int coin = a.Coin;
		Run("click " + ManageList + "[5]", "click " + Info + "sellButton");
		Assert.Contains("msgLabel label=\"LOBBY10\"", Run("show PopupUI(Clone)"));
		Run("click PopupUI(Clone)/rootCamera/TwinButton/okButton");
		Assert.Equal(4, a.Characters.Count);
		Assert.Equal(coin + 100, a.Coin);
		Assert.Equal(4, Count(Run("show ManageMain/Camera/characterPanel/characterList"), "characterSlot(Clone)"));
	}

	// Manage: a Mushroom, Select, the party's second slot: the server's party and the party panel show it.
	[Fact]
	public void SelectCharPutsTheCharacterInTheParty()
	{
		GameServer.Account a = StartInManage();
		Run("click " + ManageList + "[2]", "click " + Info + "selectBtn", "click ManageMain/Camera/teamPanel/selectButton2");
		// The Mushroom at list index [2] has csn 2; the other tests find it by the same csn.
		Assert.Equal(2, a.Slot2Csn);
		Assert.Contains("nameLabel label=\"Mushroom\"", Run("show ManageMain/Camera/teamPanel/slot2"));
	}

	private const string Items = "ManageMain/Camera/equipCamera/equipPanel/equipmentList/";

	// Manage: a Mushroom, Equip, a Wooden Sword's Equip: the server's character wears it and the weapon slot shows it.
	[Fact]
	public void EquipPutsTheItemOnTheCharacter()
	{
		GameServer.Account a = StartInManage();
		// The slot starts without an icon, so the icon seen later can only come from the equip.
		Assert.DoesNotContain("iconTexture", Run("show " + Items + "weaponSlot"));
		Run("click " + ManageList + "[2]", "click " + Info + "uiButtonEquip", "click " + Items + "equipmentSlot(Clone)[1]/equipButton");
		// Inventory[0] is the Wooden Sword listed first, at equipmentSlot(Clone)[1].
		Assert.Equal(a.Inventory[0].Isn, a.Characters.Find(c => c.Csn == 2).WeaponIsn);
		Assert.Contains("iconTexture", Run("show " + Items + "weaponSlot"));
	}

	// Manage: a Mushroom, Equip, a Wooden Sword's Equip, then the other Wooden Sword's Equip, OK (LOBBY9): the sword it replaces is
	// used up on the server and in the game at once (del_isn), so the item count shows what the server holds.
	[Fact]
	public void EquipOverAWornItemUsesItUp()
	{
		GameServer.Account a = StartInManage();
		Run("click " + ManageList + "[2]", "click " + Info + "uiButtonEquip", "click " + Items + "equipmentSlot(Clone)[1]/equipButton");
		// The isn of the first sword is kept so we can check that it is gone after the
		// replacement.
		long first = a.Characters.Find(c => c.Csn == 2).WeaponIsn;
		Run("click " + Items + "equipmentSlot(Clone)[1]/equipButton", "click PopupUI(Clone)/rootCamera/TwinButton/okButton", "wait 1");
		Assert.NotEqual(first, a.Characters.Find(c => c.Csn == 2).WeaponIsn);
		Assert.DoesNotContain(a.Inventory, i => i.Isn == first);
		// There are 4 items to start with. One sword is used up, leaving 3, and one is worn,
		// leaving 2 unequipped. The count label counts those 2 as well.
		Assert.Equal(2, a.Inventory.FindAll(i => !i.Equipped).Count);
		Assert.Contains("countLabel label=\"2/50\"", Run("show ManageMain/Camera/itemPanel/itemList/countLabel"));
	}

	// Manage: a Mushroom, Equip, a Wooden Sword's Sell, OK: the server pays its price and the list loses it.
	[Fact]
	public void SellItemPaysAndRemovesIt()
	{
		GameServer.Account a = StartInManage();
		int coin = a.Coin, count = a.Inventory.Count;
		Run("click " + ManageList + "[2]", "click " + Info + "uiButtonEquip");
		// Before the sale both Wooden Swords are listed; the final check expects exactly one.
		Assert.Equal(2, Count(Run("show " + Items), "Wooden Sword"));
		Run("click " + Items + "equipmentSlot(Clone)[1]/sellButton", "click PopupUI(Clone)/rootCamera/TwinButton/okButton");
		Assert.Equal(count - 1, a.Inventory.Count);
		Assert.Equal(coin + 100, a.Coin);
		Assert.Equal(1, Count(Run("show " + Items), "Wooden Sword"));
	}

	private const string Result = "EnchantMain/enchantResultParent/enchantResultPanel/";

	// Manage: a max Mushroom, Evolve; Enchant: the other max Mushroom, Evolve: King Mushroom on the result and the server, no coins taken; Confirm: back in Manage.
	[Fact]
	public void EvolveCharacterTurnsItIntoItsEvolution()
	{
		GameServer.Account a = StartInManage();
		int coin = a.Coin;
		Run("click " + ManageList + "[2]", "click " + Info + "uiButtonEvolve", "wait 1",
			"click EnchantMain/listPanel/evolveCharacterList/evolveSlot(Clone)[1]", "click EnchantMain/evolveInfo/uiButtonEvolve", "wait 8");
		// Ctype 3 is King Mushroom (see Name). The material Mushroom, csn 3, no longer exists.
		Assert.Equal(3, a.Characters.Find(c => c.Csn == 2).Ctype);
		Assert.Equal(coin, a.Coin);   // the game shows no price for an evolve and reads no coins back
		Assert.Null(a.Characters.Find(c => c.Csn == 3));
		Assert.Contains("uiLableEvolveName label=\"King Mushroom\"", Run("show " + Result));
		Run("click " + Result + "uiButtonConfirm", "wait 2");
		Assert.Contains("label=\"King Mushroom\"", Run("show " + Info + "uiLabelName"));
	}

	// A max Mushroom and a max Fairy (same grade, not its evolution): Compose gives a random grade-3 character.
	private GameServer.Account Compose()
	{
		// The account holds only these two characters. StartCash of 5000 pays for one recompose,
		// after which RecomposeDrawsAgainForCrystals expects 500 left.
		GameServer.Account a = StartInManage(new GameServer.ServerSettings { RegisterCharacters = new[] { new[] { 2, 20, 5 }, new[] { 4, 20, 5 } }, StartCash = 5000 });
		// With only the two registered characters the list differs, so the Mushroom to evolve sits
		// at [3] here.
		Run("click " + ManageList + "[3]", "click " + Info + "uiButtonEvolve", "wait 1",
			"click EnchantMain/listPanel/evolveCharacterList/evolveSlot(Clone)[1]");
		// ENCHANT18 confirms that the screen offers a compose and not an evolve before the button
		// is pressed.
		Assert.Contains("label=\"ENCHANT18\"", Run("show EnchantMain/evolveInfo/uiLabelCenter"));
		Run("click EnchantMain/evolveInfo/uiButtonEvolve", "wait 8");
		return a;
	}

	/// <summary>
	/// Only the two grade-3 outcomes the tests expect have names. Any other draw gives "?", which
	/// matches no label and so fails the test.
	/// </summary>
	private static string Name(int ctype) => ctype == 3 ? "King Mushroom" : ctype == 5 ? "Wolf" : "?";

	// Compose, then Confirm: the composed character is kept (the server's compose is closed) and Manage shows it.
	[Fact]
	public void ComposeCharacterAndConfirm()
	{
		GameServer.Account a = Compose();
		GameServer.Character c = a.Characters.Find(x => x.Csn == 2);
		Assert.Contains("uiLableEvolveName label=\"" + Name(c.Ctype) + "\"", Run("show " + Result));
		// The compose stays open on the server (ComposeCsn 2) until Confirm sets it back to 0.
		Assert.Equal(2, a.ComposeCsn);
		Run("click " + Result + "uiButtonConfirmLong", "wait 2");
		Assert.Equal(0, a.ComposeCsn);
		Assert.Contains("label=\"" + Name(c.Ctype) + "\"", Run("show " + Info + "uiLabelName"));
	}

	// Compose, then Recompose, OK: crystals taken for a new draw of the grade, shown on the result.
	[Fact]
	public void RecomposeDrawsAgainForCrystals()
	{
		GameServer.Account a = Compose();
		Run("click " + Result + "uiButtonRetry");
		Assert.Contains("msgLabel label=\"ENHANCE6\"", Run("show PopupUI(Clone)"));
		Run("click PopupUI(Clone)/rootCamera/TwinButton/okButton", "wait 6");
		Assert.Equal(500, a.Cash);
		Assert.Contains("uiLableEvolveName label=\"" + Name(a.Characters.Find(x => x.Csn == 2).Ctype) + "\"", Run("show " + Result));
	}

	// Manage's item list: a Wooden Sword's Enhance; Enchant: another Wooden Sword as material, Enhance, OK: material gone, money taken,
	// result shown; Confirm: the material list (EnchantEquipmentList) lists the third Wooden Sword again.
	[Fact]
	public void EnhanceItemUsesTheMaterialItem()
	{
		// Three Wooden Swords: one is the target, one is the material, and one should be left in
		// the material list.
		GameServer.Account a = StartInManage(new GameServer.ServerSettings { RegisterItems = new[] { 101, 101, 101 } });
		int count = a.Inventory.Count, coin = a.Coin;
		Run("click ManageMain/Camera/itemPanel/itemList/itemSlot(Clone)[1]/enhanceButton", "wait 1");
		Assert.Contains("Wooden Sword", Run("show EnchantMain/listPanel/equipmentList/equipmentSlot(Clone)[1]"));
		Run("click EnchantMain/listPanel/equipmentList/equipmentSlot(Clone)[1]", "click EnchantMain/equipEnhanceInfo/uiButtonEnhance",
			"click PopupUI(Clone)/rootCamera/TwinButton/okButton", "wait 8");
		Assert.Equal(count - 1, a.Inventory.Count);
		Assert.Equal(coin - 100, a.Coin);
		// The enhance may fail, so the expected label follows what the server decided: EnchantLv 1
		// means success.
		bool success = a.Inventory.Exists(i => i.EnchantLv == 1);
		Assert.Contains(success ? "label=\"ENCHANT44\"" : "label=\"ENCHANT43\"", Run("show " + Result));
		Run("click " + Result + "uiButtonConfirm", "wait 1");
		// Only the third sword is left as a material, since the target is not listed.
		Assert.Equal(1, Count(Run("show EnchantMain/listPanel/equipmentList"), "Wooden Sword"));
	}

	private const string Summons = "ManageMain/Camera/summonPanel/";

	// Manage: the Fairy's summon (3/3 pieces), Summon: the server gives the character and takes the pieces; the result shows it.
	[Fact]
	public void SummonCharTurnsPiecesIntoTheCharacter()
	{
		GameServer.Account a = StartInManage();
		Assert.Contains("label=\"[FFFD52]3/3[-]\"", Run("show " + Summons + "summonCharacterList/summonCharSlot(Clone)[1]"));
		Run("click " + Summons + "summonCharacterList/summonCharSlot(Clone)[1]", "click ManageMain/Camera/infoSummonCamera/summonsInfo/charsummonButton", "wait 2");
		// The Fairy is ctype 4; its pieces drop back to 0 once it is summoned.
		Assert.Equal(0, a.CharSummons[4]);
		Assert.True(a.Characters.Exists(c => c.Ctype == 4));
		Assert.Contains("resultNameLabel label=\"Fairy\"", Run("show SummonsUI(Clone)"));
	}

	// Manage: the Ruby Necklace's summon button: the server gives the item; the result shows it.
	[Fact]
	public void SummonItemTurnsPiecesIntoTheItem()
	{
		GameServer.Account a = StartInManage();
		Run("click " + Summons + "summonEquipmentList/summonItemSlot(Clone)[1]/summonButton", "wait 2");
		Assert.Equal(0, a.ItemSummons[301]);
		Assert.True(a.Inventory.Exists(i => i.ItemId == 301));
		Assert.Contains("resultNameLabel label=\"Ruby Necklace\"", Run("show SummonsUI(Clone)"));
	}

	// Manage: the Silver Ring's summon with 0/5 pieces: the game's "not enough" message and no item.
	[Fact]
	public void SummonWithTooFewPiecesSaysSo()
	{
		GameServer.Account a = StartInManage();
		int count = a.Inventory.Count;
		Run("click " + Summons + "summonEquipmentList/summonItemSlot(Clone)[2]/summonButton");
		Assert.Contains("msgLabel label=\"SUMMONS_POPUP_NOT_ENOUGH\"", Run("show PopupUI(Clone)"));
		Assert.Equal(count, a.Inventory.Count);
	}

	// Ready screen: the random item's buy button, OK: the server draws a one-shot item for coins; the item's description shows it.
	[Fact]
	public void GetRandomItemBuysADrawnItem()
	{
		GameServer.Account a = StartInManage();
		LobbySceneBase.SwitchSceneAsync(LobbyScene.Ready);
		// The Ready scene needs the two seconds to load before its button exists.
		Run("wait 2", "click ReadyMain/Camera/itemPanel/randomItemButton");
		Assert.Contains("msgLabel label=\"SHOP2\"", Run("show PopupUI(Clone)"));
		Run("click PopupUI(Clone)/rootCamera/TwinButton/okButton");
		Assert.Equal(2000, a.Coin);
		// The drawn item is one of ids 1 to 5, and the description label is checked against that
		// same id.
		Assert.Contains(a.RandomItemId, new[] { 1, 2, 3, 4, 5 });
		Assert.Contains("descLabel label=\"ITEMDESC" + a.RandomItemId + "\"", Run("show ReadyMain/Camera/itemPanel"));
	}

	// Manage's item list: the Iron Sword's set button: the set popup lists the Knight Set's items (equipSetList.txt) and its ability.
	[Fact]
	public void SetButtonListsTheSetItems()
	{
		StartInManage(new GameServer.ServerSettings { RegisterItems = new[] { 102, 101 } });
		Run("click ManageMain/Camera/itemPanel/itemList/itemSlot(Clone)[1]/setButton", "wait 1");
		string set = Run("show ManageMain/Camera/setCamera");
		Assert.Contains("nameLabel label=\"Iron Sword\"", set);
		Assert.Contains("nameLabel label=\"Chain Mail\"", set);
		Assert.Contains("setDesc label=\"EQUIPABIL11 / EQUIPABIL12\"", set);
	}

	// Manage: the character count's extend button, Extend: 5 more slots for 10 crystals, on the count label and the server.
	[Fact]
	public void ExtendCharacterSlotsForCrystals()
	{
		GameServer.Account a = StartInManage();
		int cash = a.Cash;
		Run("click ManageMain/Camera/characterPanel/extendButton");
		// 55 is the current 50 plus the 5 slots one extension buys.
		Assert.Contains("uiLabelNextCount label=\"55\"", Run("show InvenExtendPopupUI"));
		Run("click InvenExtendPopupUI/rootCamera/extendButton", "wait 2");
		Assert.Equal(cash - 10, a.Cash);
		Assert.Equal(55, a.CharInvenCnt);
		// The label reads 5/55 because the 5 characters stay and only the limit grows.
		Assert.Contains("countLabel label=\"5/55\"", Run("show ManageMain/Camera/characterPanel/countLabel"));
	}

	// The item count's extend with too few crystals: the game's error popup, the count and the crystals unchanged.
	[Fact]
	public void ExtendItemSlotsWithTooFewCrystalsFails()
	{
		GameServer.Account a = StartInManage(new GameServer.ServerSettings { StartCash = 5 });
		Run("click ManageMain/Camera/itemPanel/extendButton", "click InvenExtendPopupUI/rootCamera/extendButton", "wait 2");
		// The closing quote is left off on purpose, so that any ERROR_COMMENT code matches.
		Assert.Contains("msgLabel label=\"ERROR_COMMENT", Run("show PopupUI(Clone)"));
		Assert.Equal(5, a.Cash);
		// The item count stays 4/50 as it started, so the failed extension changed nothing.
		Assert.Contains("countLabel label=\"4/50\"", Run("show ManageMain/Camera/itemPanel/itemList/countLabel"));
	}

	// The item list shows every item that its count label counts.
	[Fact]
	public void ItemListShowsEveryCountedItem()
	{
		StartInManage();
		string list = Run("show ManageMain/Camera/itemPanel/itemList");
		Assert.Contains("countLabel label=\"4/50\"", list);
		Assert.Equal(4, Count(list, "itemSlot(Clone)"));
	}

	private static int Count(string text, string what)
	{
		int n = 0;
		// The search resumes one character after each hit, so overlapping occurrences are all
		// counted.
		for (int i = text.IndexOf(what); i >= 0; i = text.IndexOf(what, i + 1)) n++;
		return n;
	}
}
