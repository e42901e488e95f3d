using System;
using System.IO;
using Player;
using UnityEngine;
using com.galnevia.unityplugins;
using Xunit;

// The settings' jobs, run as the player runs them: lobby, the Setting button, then the options, the account panel, ...
public class SettingsTests : DeviceTest
{
	// Reaches the lobby (entry popups closed) and opens Setting.
	private Host StartSetting(int startLife = 5)
	{
		// startLife sets the account's hearts; the stamina test passes 3 so that hearts are still
		// to charge.
		Host host = Host.Start(new HostOptions { Prefs = prefs_, Nick = "Tester", StartSeconds = 0.1f,
			ServerSettings = new GameServer.ServerSettings { StartLife = startLife } });
		Lobby.Enter(host);
		Assert.Equal("", host.Execute("click LobbyMain/Camera/SettingButton"));
		host.Execute("wait 1");
		return host;
	}

	// Music off and effects off: kept in PlayerPrefs, applied to the audio manager; the boxes show it.
	[Fact]
	public void SoundOptionsAreKeptAndApplied()
	{
		using (Host host = StartSetting())
		{
			Assert.Contains("titleLabel label=\"PREFAB7\"", host.Execute("show SettingMain/Camera"));
			Assert.Equal("", host.Execute("click SettingMain/gameOptionPanel/bgm/off"));
			Assert.Equal("", host.Execute("click SettingMain/gameOptionPanel/sfx/off"));
			Assert.Contains("off (checked)", host.Execute("show SettingMain/gameOptionPanel/bgm"));
			// A stored 1 marks the option as off, while the volume itself drops to 0.
			Assert.Equal(1, PlayerPrefs.GetInt("bgm"));
			Assert.Equal(1, PlayerPrefs.GetInt("sfx"));
			Assert.Equal(0f, AudioManager.bgmVolume);
			Assert.Equal(0f, AudioManager.sfxVolume);
			// Music turned back on restores full volume; effects stay off.
			Assert.Equal("", host.Execute("click SettingMain/gameOptionPanel/bgm/on"));
			Assert.Equal(1f, AudioManager.bgmVolume);
		}
	}

	// Blocking messages and my info: the server keeps both; once blocked, choosing "receive" shows the game's message.
	[Fact]
	public void BlockMessageAndMyInfoAreKeptByTheServer()
	{
		using (Host host = StartSetting())
		{
			GameServer.Account account = host.Server.State.ByNick("Tester");
			Assert.Equal("", host.Execute("click SettingMain/gameOptionPanel/messageBlock/block"));
			Assert.Equal("", host.Execute("click SettingMain/gameOptionPanel/showPicture/hide"));
			// One second for the server to record both choices before they are checked.
			host.Execute("wait 1");
			Assert.True(account.MessageBlocked);
			Assert.True(account.InfoBlocked);
			Assert.Contains("block (checked)", host.Execute("show SettingMain/gameOptionPanel/messageBlock"));
			// While blocked, choosing "receive" only shows ERROR28, and the server keeps the
			// block.
			Assert.Equal("", host.Execute("click SettingMain/gameOptionPanel/messageBlock/receive"));
			Assert.Contains("msgLabel label=\"ERROR28\"", host.Execute("show PopupUI(Clone)"));
			Assert.True(account.MessageBlocked);
		}
	}

	// The account tab: the player id and the linked channel; a temp key made here lets another device's key take this account.
	[Fact]
	public void LinkDeviceMakesATempKeyAndTakesAnotherAccountByItsKey()
	{
		using (Host host = StartSetting())
		{
			GameServer.Account account = host.Server.State.ByNick("Tester");
			host.Execute("click SettingMain/Camera/tabs/tab2");
			string panel = host.Execute("show SettingMain");
			Assert.Contains("uiLabelUserID label=\"" + account.OpenId + "\"", panel);
			Assert.Contains("Label_connectState label=\"ACCOUNT19\"", host.Execute("show SettingMain/accountOptionPanel/uiButtonGoogleConnect"));
			host.Execute("click SettingMain/accountOptionPanel/linkDeviceButton");
			host.Execute("click SettingMain/accountOptionPanel/linkDevicePopup/startStep/sendButton");
			host.Execute("click SettingMain/accountOptionPanel/linkDevicePopup/sendStep1/otherPlatformButton");
			host.Execute("wait 1");
			// The server made a temp key at the other-platform step, and the popup shows that same
			// key.
			Assert.NotNull(account.TempKey);
			Assert.Contains("uiLabelTempKey label=\"" + account.TempKey + "\"", host.Execute("show SettingMain/accountOptionPanel/linkDevicePopup"));

			// Another device's account made a key; this device enters it and signs in to that account from now on.
			GameServer.Account other = host.Server.State.CreateAccount("other-device", "Other");
			other.TempKey = "123456";
			// The key stays valid for 120 seconds from now, long enough for this device to enter
			// it.
			other.TempKeyUntil = GameServer.GameState.Now + 120;
			// Two steps back, from sendStep1 to startStep, where the get button is.
			host.Execute("click SettingMain/accountOptionPanel/linkDevicePopup/uiButtonPrev");
			host.Execute("click SettingMain/accountOptionPanel/linkDevicePopup/uiButtonPrev");
			host.Execute("click SettingMain/accountOptionPanel/linkDevicePopup/startStep/getButton");
			host.Execute("type SettingMain/accountOptionPanel/linkDevicePopup/getStep1/uiInputTempkey 123456");
			host.Execute("click SettingMain/accountOptionPanel/linkDevicePopup/getStep1/okButton");
			host.Execute("wait 1");
			Assert.Contains("getStep2", host.Execute("show SettingMain/accountOptionPanel/linkDevicePopup"));
			Assert.Equal("", host.Execute("click SettingMain/accountOptionPanel/linkDevicePopup/getStep2/okButton"));
			// Eight seconds for the game to sign in again; afterwards its data is Other's.
			host.Execute("wait 8");
			Assert.Equal("Other", FriendManager.myData.nick);
		}
	}

	// An empty key: the server refuses it and the game shows its message (ACCOUNT38).
	[Fact]
	public void EmptyTempKeyShowsTheGamesMessage()
	{
		using (Host host = StartSetting())
		{
			host.Execute("click SettingMain/Camera/tabs/tab2");
			host.Execute("click SettingMain/accountOptionPanel/linkDeviceButton");
			host.Execute("click SettingMain/accountOptionPanel/linkDevicePopup/startStep/getButton");
			// OK is pressed without typing, so an empty key is sent.
			host.Execute("click SettingMain/accountOptionPanel/linkDevicePopup/getStep1/okButton");
			host.Execute("wait 1");
			Assert.Contains("msgLabel label=\"ACCOUNT38\"", host.Execute("show PopupUI(Clone)"));
		}
	}

	// Korean chosen and confirmed: the game goes back to the title, and the lobby's labels come from the Korean table.
	[Fact]
	public void SwitchingTheLanguageReloadsWithItsLabels()
	{
		using (Host host = StartSetting())
		{
			host.Execute("click SettingMain/Camera/tabs/tab4");
			host.Execute("click SettingMain/languageOptionPanel/Korean");
			Assert.Equal("", host.Execute("click PopupUI(Clone)/rootCamera/TwinButton/okButton"));
			// The game goes back to the title and reaches the lobby again, so the entry popups
			// show again and are closed.
			host.Execute("wait 8");
			Assert.Equal("Korean", PlayerPrefs.GetString("Language"));
			host.Execute("click LobbyNoticePopupUI/Camera/closeButton");
			host.Execute("click NextdayRewardPopupUI/Camera/closeButton");
			Assert.Equal("", host.Execute("click LobbyMain/Camera/SettingButton"));
			host.Execute("wait 1");
			host.Execute("click SettingMain/Camera/tabs/tab4");
			string screen = host.Execute("show SettingMain");
			Assert.Contains("uiLabelLanguage label=\"언어\"", screen);
			// Carriage returns are dropped so the match holds whatever line ending show uses.
			Assert.Contains("Korean\n      Selected", screen.Replace("\r", ""));
		}
	}

	// Stamina push on (the default): going to the background with hearts still to charge sets a local notification on the
	// device, coming back cancels it; turned off on the push tab, none is set.
	[Fact]
	public void StaminaPushSetsALocalNotificationInTheBackground()
	{
		using (Host host = StartSetting(3))
		{
			host.Execute("click SettingMain/Camera/tabs/tab5");
			Assert.Equal("", host.Execute("focus off"));
			// Going to the background sets exactly one notification, the stamina push.
			Assert.Equal(new[] { "STAMINA_PUSH" }, UnityPluginFenretoS.LocalNotifications.Values);
			host.Execute("focus on");
			Assert.Empty(UnityPluginFenretoS.LocalNotifications);
			host.Execute("click SettingMain/pushOptionPanel/stamina/off");
			host.Execute("focus off");
			Assert.Empty(UnityPluginFenretoS.LocalNotifications);
			// Unlike bgm and sfx, where 1 marks off, this key stores 0 for off.
			Assert.Equal(0, PlayerPrefs.GetInt("IS_STAMINA_PUSH"));
		}
	}

	// The game info tab's copy button puts the blog address that its label shows on the device's clipboard.
	[Fact]
	public void CopyPutsTheBlogAddressOnTheClipboard()
	{
		using (Host host = StartSetting())
		{
			host.Execute("click SettingMain/Camera/tabs/tab3");
			TextWriter stdout = Console.Out;
			var log = new StringWriter();
			// Console output is captured to read the device's clipboard log; finally restores it
			// even when the click's assertion fails.
			Console.SetOut(log);
			try { Assert.Equal("", host.Execute("click SettingMain/infoPanel/copyButton")); }
			finally { Console.SetOut(stdout); }
			Assert.Contains("[Android] clipboard: http://blog.game.example", log.ToString());
		}
	}

	// Friend request pushes turned on: leaving the push tab sends the choices and the server keeps them; after a new login the tab shows them.
	[Fact]
	public void PushChoicesAreKeptByTheServer()
	{
		using (Host host = StartSetting())
		{
			GameServer.Account account = host.Server.State.ByNick("Tester");
			host.Execute("click SettingMain/Camera/tabs/tab5");
			host.Execute("click SettingMain/pushOptionPanel/friend/on");
			host.Execute("click SettingMain/Camera/tabs/tab3");
			Assert.True(account.PushAddFriend);
			// Resetting the static value makes the tab show the server's copy, not the one left
			// from this session.
			NotificationManager.m_bFriendPush = false;   // as the game starts anew
			host.Execute("click SettingMain/infoPanel/logoutButton");
			// Logout asks for two confirmations.
			host.Execute("click PopupUI(Clone)/rootCamera/TwinButton/okButton");
			host.Execute("click PopupUI(Clone)/rootCamera/TwinButton/okButton");
			Lobby.Enter(host);
			host.Execute("click LobbyMain/Camera/SettingButton");
			host.Execute("click SettingMain/Camera/tabs/tab5");
			Assert.Contains("on (checked)", host.Execute("show SettingMain/pushOptionPanel/friend"));
		}
	}

	// A withdrawn account (withdrawn by the CS page) logs out from the game info tab; at the next login the title offers to cancel the
	// withdrawal; withdrawcancel clears it on the server and the player reaches the lobby again.
	[Fact]
	public void WithdrawalIsCancelledAtTheNextLogin()
	{
		using (Host host = StartSetting())
		{
			GameServer.Account account = host.Server.State.ByNick("Tester");
			// The withdrawal is set directly on the server's account, as the CS page would set it.
			account.Withdrawn = true;
			host.Execute("click SettingMain/Camera/tabs/tab3");
			host.Execute("click SettingMain/infoPanel/logoutButton");
			host.Execute("click PopupUI(Clone)/rootCamera/TwinButton/okButton");
			host.Execute("click PopupUI(Clone)/rootCamera/TwinButton/okButton");
			host.Execute("wait 6");
			Assert.Contains("msgLabel label=\"CONFIG8\"", host.Execute("show PopupUI(Clone)"));
			host.Execute("click PopupUI(Clone)/rootCamera/TwinButton/okButton");
			host.Execute("wait 1");
			// withdrawcancel has cleared the flag on the server.
			Assert.False(account.Withdrawn);
			Assert.Contains("msgLabel label=\"CONFIG10\"", host.Execute("show PopupUI(Clone)"));
			host.Execute("click PopupUI(Clone)/rootCamera/TwinButton/okButton");
			host.Execute("wait 6");
			Assert.Equal("lobby_main", Application.loadedLevelName);
		}
	}

	// The nature theme's last stage (1-15) cleared and "next stage": the world map shows the share popup of the cleared theme; share
	// connects Facebook on the device and posts the theme's photo there (the button is then done); closing it shows the swamp's unlock panel.
	[Fact]
	public void ClearedThemeIsSharedThenItsUnlockPanelShows()
	{
		using (Host host = Host.Start(new HostOptions { Prefs = prefs_, Nick = "Tester", StartSeconds = 0.1f,
			ServerSettings = new GameServer.ServerSettings { RegisterStage = 10114 } }))
		{
			Lobby.Enter(host);
			host.Execute("click LobbyMain/Camera/DungeonButton");
			host.Execute("wait 3");
			host.Execute("click EventDungeonIntroPopupUI/rootCamera/closeButton");
			host.Execute("click DungeonGrowUpWorldMain/Camera/mapPanel/dragPanel/ground/buttonObject/stage10115");
			host.Execute("click DungeonGrowUpWorldMain/infoPanel/rootCamera/enterButton");
			host.Execute("click ReadyMain/Camera/startButton");
			host.Execute("wait 4");
			host.Execute("click LevelUIManager/autoButton");
			host.Execute("wait 60");
			host.Execute("click LevelUIManager/levelClear/clearedResult/bottomButtons/nextStageButton");
			host.Execute("wait 10");
			Assert.Contains("themeSprite sprite=ico_theme_nature", host.Execute("show ShareThemeClearPopupUI"));
			// Feeds are counted before the share, so exactly one new post is checked.
			int shares = UnityPluginFenretoS.Feeds.Count;
			Assert.Equal("", host.Execute("click ShareThemeClearPopupUI/Camera/shareButton"));
			Assert.Equal(shares + 1, UnityPluginFenretoS.Feeds.Count);
			// The photo's address is built from the server's URL.
			Assert.Equal(host.Server.Url + "SNS/theme/2.png", UnityPluginFenretoS.Feeds[shares].Value);
			Assert.Contains("shareButton (disabled)", host.Execute("show ShareThemeClearPopupUI"));
			// The unlock panel waits until the share popup is closed.
			Assert.DoesNotContain("unlockPanel", host.Execute("show DungeonGrowUpWorldMain"));
			Assert.Equal("", host.Execute("click ShareThemeClearPopupUI/Camera/closeButton"));
			host.Execute("wait 2");
			Assert.Null(Host.Find("ShareThemeClearPopupUI"));
			Assert.Contains("_themeIcon sprite=ico_theme_swamp", host.Execute("show DungeonGrowUpWorldMain/unlockPanel"));
		}
	}
}
