using System;
using System.IO;
using Player;
using UnityEngine;
using Xunit;

// Game modes and dungeons, run as the player runs them: lobby, the world or a league mode, its ranks, the start of a game.
public class ModesTests : DeviceTest
{
	private const string Stages = "DungeonGrowUpWorldMain/Camera/mapPanel/dragPanel/ground/buttonObject/";

	// A player who has played before (--nick), in the lobby.
	private Host StartInLobby(GameServer.ServerSettings settings)
	{
		Host host = Host.Start(new HostOptions { Prefs = prefs_, Nick = "Tester", ServerSettings = settings, StartSeconds = 0.1f });
		Lobby.Enter(host);
		Assert.Equal("lobby_main", Application.loadedLevelName);
		return host;
	}

	// The lobby's button to a sub-scene, then the screen.
	private static string Open(Host host, LobbyScene scene, string root)
	{
		Assert.Equal(string.Empty, host.Execute("click LobbyMain/Camera/" + scene + "Button"));
		host.Execute("wait 1");
		return host.Execute("show " + root);
	}

	// The world: progress on the stage buttons, a locked stage says why, a cleared one shows its clear time; enter, start: a heart taken, the battle loads.
	[Fact]
	public void WorldShowsProgressAndStartsAStage()
	{
		using (Host host = StartInLobby(new GameServer.ServerSettings { RegisterStage = 10101 }))
		{
			GameServer.Account account = host.Server.State.ByNick("Tester");
			account.ClearTimes[10101] = 75;
			Assert.Contains("coinLabel label=\"3,000\"", Open(host, LobbyScene.Dungeon, "DungeonGrowUpWorldMain"));
			Assert.Equal("stage10101\n  indexLabel label=\"1-1\"\n  clearObject", host.Execute("show " + Stages + "stage10101"));
			Assert.Equal("stage10102\n  indexLabel label=\"1-2\"\n  currentObject", host.Execute("show " + Stages + "stage10102"));
			Assert.Equal("stage10103\n  indexLabel label=\"1-3\"\n  lockObject", host.Execute("show " + Stages + "stage10103"));

			// The event dungeon's intro popup, shown once.
			Assert.Contains("descLabel label=\"EventDungeonIntro_90101\"", host.Execute("show EventDungeonIntroPopupUI"));
			host.Execute("click EventDungeonIntroPopupUI/rootCamera/closeButton");
			host.Execute("click " + Stages + "stage10103");
			Assert.Contains("titleLabel label=\"Clear the stage before it first.\"", host.Execute("show TooltipUI(Clone)"));
			host.Execute("click " + Stages + "stage10101");
			string info = host.Execute("show DungeonGrowUpWorldMain/infoPanel");
			Assert.Contains("stageLabel label=\"1\"", info);
			Assert.Contains("timeLabel label=\"01:15\"", info);

			host.Execute("click DungeonGrowUpWorldMain/infoPanel/rootCamera/enterButton");
			Assert.Contains("label label=\"READY1\"", host.Execute("show ReadyMain"));
			int life = account.Life;
			host.Execute("click ReadyMain/Camera/startButton");
			host.Execute("wait 3");
			Assert.Equal(life - 1, account.Life);
			Assert.Equal(10101, account.GameStage);
			Assert.NotNull(Host.Find("LevelBase"));
		}
	}

	// Each screen's stage has its level: the returning player's current stage (4-1) from the world map, a daily dungeon and an
	// event dungeon (its survival stage) each reach their battle with the stage's monsters; the pause panel's exit returns to the screen.
	[Fact]
	public void CurrentDailyAndEventStagesReachTheirBattles()
	{
		using (Host host = StartInLobby(new GameServer.ServerSettings()))
		{
			Open(host, LobbyScene.Dungeon, "DungeonGrowUpWorldMain");
			host.Execute("click EventDungeonIntroPopupUI/rootCamera/closeButton");
			Assert.Contains("currentObject", host.Execute("show " + Stages + "stage40101"));
			host.Execute("click " + Stages + "stage40101");
			host.Execute("click DungeonGrowUpWorldMain/infoPanel/rootCamera/enterButton");
			AssertBattleAndLeave(host);
			host.Execute("click DungeonGrowUpWorldMain/Camera/sideButtons/dailyButton");
			host.Execute("wait 1");
			host.Execute("click DailyDungeonMain/Camera/slots/slot1/buttonGo");
			AssertBattleAndLeave(host);
			host.Execute("click TopBar/backButton");
			Open(host, LobbyScene.EventDungeon, "EventDungeonMain");
			host.Execute("click EventDungeonMain/Camera/slot1/buttonGo");
			host.Execute("click ReadyMain/Camera/startButton");
			host.Execute("wait 4");
			Assert.Equal(90101, host.Server.State.ByNick("Tester").GameStage);
			Assert.Contains("goblin(Clone)", host.Execute("show mobBase"));
		}
	}

	// The ready screen's start: the stage's battle with its monsters; then the pause panel's exit back to the lobby's screen.
	private static void AssertBattleAndLeave(Host host)
	{
		host.Execute("click ReadyMain/Camera/startButton");
		host.Execute("wait 4");
		Assert.Equal("level_nature_1", Application.loadedLevelName);
		Assert.Contains("goblin(Clone)", host.Execute("show mobBase"));
		host.Execute("click LevelUIManager/pauseButton");
		host.Execute("click LevelUIManager/pausePanel/exitButton");
		host.Execute("click PopupUI(Clone)/rootCamera/TwinButton/okButton");
		host.Execute("wait 10");
		Assert.Equal("lobby_main", Application.loadedLevelName);
	}

	// Survival: the mode screen, the ranks (a rival who played), ready, start: a survival life taken, sceneBase loads.
	[Fact]
	public void SurvivalShowsRanksAndStartsTheBattle()
	{
		using (Host host = StartInLobby(new GameServer.ServerSettings { RegisterStage = 30115 }))
		{
			GameServer.Account rival = host.Server.State.CreateAccount("rival-pid", "Rival");
			rival.SurvivalPlays = 1;
			rival.SurvivalScore = 4200;
			string modes = Open(host, LobbyScene.GameMode, "GameModeMain");
			Assert.Contains("survivorRankLabel label=\"KB_GAMEMODE1\"", modes);
			Assert.Contains("coinLabel label=\"3,000\"", modes);

			host.Execute("click GameModeMain/Camera/ButtonSurvival");
			string games = host.Execute("show GamesMain");
			Assert.Contains("nameLabel label=\"Rival\"", games);
			Assert.Contains("scoreLabel label=\"4,200\"", games);
			host.Execute("click GamesMain/Camera/modeInfoButton");
			Assert.Contains("lifeLabel label=\"3/3\"", host.Execute("show GamesMain/Camera/modeData"));

			host.Execute("click GamesMain/Camera/readyButton");
			host.Execute("click ReadyMain/Camera/startButton");
			host.Execute("wait 3");
			GameServer.Account account = host.Server.State.ByNick("Tester");
			Assert.Equal(2, account.SurvivalLife);
			Assert.Equal(1, account.GameStage);
			Assert.NotNull(Host.Find("LevelBase"));
		}
	}

	// PVP with a team of three: pvpstart takes a PVP life and the PVP battle scene loads; boss: bossstart takes a boss life, sceneBase loads; no boss this week: the boss button shows its disabled overlay.
	[Fact]
	public void PvpAndBossStartTheirBattles()
	{
		var settings = new GameServer.ServerSettings { RegisterStage = 50115, StartCharacters = new[] { 1, 2, 3 } };
		using (Host host = StartInLobby(settings))
		{
			GameServer.Account account = host.Server.State.ByNick("Tester");
			Open(host, LobbyScene.GameMode, "GameModeMain");
			host.Execute("click GameModeMain/Camera/ButtonPVP");
			host.Execute("click GamesMain/Camera/readyButton");
			host.Execute("click ReadyMain/Camera/startButton");
			host.Execute("wait 2");
			Assert.Equal(settings.MaxPvpLife - 1, account.PvpLife);
			Assert.Equal("level_pvp_1", Application.loadedLevelName);   // sceneBase_pvp kept, the arena (text/level/101.txt) loaded over it
		}
		using (Host host = StartInLobby(settings))
		{
			GameServer.Account account = host.Server.State.ByNick("Tester");
			Assert.Contains("nameLabel label=\"BOSS_NAME_8001\"", Open(host, LobbyScene.GameMode, "GameModeMain"));
			host.Execute("click GameModeMain/Camera/ButtonBoss");
			host.Execute("click GamesMain/Camera/readyButton");
			host.Execute("click ReadyMain/Camera/startButton");
			host.Execute("wait 2");
			Assert.Equal(settings.MaxBossLife - 1, account.BossLife);
			Assert.Equal(settings.BossId - 8000 + 70101, account.GameStage);
			Assert.Equal("level_nature_1", Application.loadedLevelName);   // sceneBase kept, the boss stage's level (text/level/70102.txt) loaded over it
		}
		settings.BossId = 0;
		using (Host host = StartInLobby(settings))
			Assert.Contains("bossDisabled", Open(host, LobbyScene.GameMode, "GameModeMain"));
	}

	// No survival life and too few crystals: the game asks to pay the entry, then shows its shop message; the server opens no game.
	[Fact]
	public void SurvivalWithoutLifeOrCrystalsShowsTheShopMessage()
	{
		using (Host host = StartInLobby(new GameServer.ServerSettings { RegisterStage = 30115, MaxSurvivalLife = 0, StartCash = 2 }))
		{
			Open(host, LobbyScene.GameMode, "GameModeMain");
			host.Execute("click GameModeMain/Camera/ButtonSurvival");
			host.Execute("click GamesMain/Camera/readyButton");
			host.Execute("click ReadyMain/Camera/startButton");
			Assert.Contains("msgLabel label=\"No survival entry left. Enter for 1000?\"", host.Execute("show PopupUI(Clone)"));
			host.Execute("click PopupUI(Clone)/rootCamera/TwinButton/okButton");
			Assert.Contains("msgLabel label=\"SHOP3\"", host.Execute("show PopupUI(Clone)"));
			GameServer.Account account = host.Server.State.ByNick("Tester");
			Assert.Null(account.GameKey);
			Assert.Equal(2, account.Cash);
			Assert.Equal("lobby_main", Application.loadedLevelName);
		}
	}

	// The daily dungeon of the day: its group open, the others closed, the plays left; a paid play: the game asks with its price, the server takes it.
	[Fact]
	public void DailyDungeonShowsPlaysAndTakesItsPrice()
	{
		using (Host host = StartInLobby(new GameServer.ServerSettings { DailyGroups = new[] { 1 }, DailyFreeLimit = 0, StartCash = 30 }))
		{
			GameServer.Account account = host.Server.State.ByNick("Tester");
			string daily = Open(host, LobbyScene.DailyDungeon, "DailyDungeonMain");
			Assert.Contains("label label=\"Paid plays today: 2/2\"", daily);
			Assert.DoesNotContain("tab1\n        disabled", daily);
			Assert.Contains("tab2\n        disabled", daily);

			host.Execute("click DailyDungeonMain/Camera/slots/slot1/buttonGo");
			host.Execute("click ReadyMain/Camera/startButton");
			Assert.Contains("msgLabel label=\"Play for 5 crystals? (2/2 paid plays left)\"", host.Execute("show PopupUI(Clone)"));
			host.Execute("click PopupUI(Clone)/rootCamera/TwinButton/okButton");
			host.Execute("wait 2");
			Assert.Equal(1, account.DailyCashCnt);
			Assert.Equal(25, account.Cash);
			Assert.Equal(80101, account.GameStage);
			Assert.Equal("level_nature_1", Application.loadedLevelName);
		}
	}

	// A cleared world stage opens a random event dungeon (gameover's random_dungeon): listed with its time left; chosen, its dungeons;
	// no free play left: the game asks with its price, the server takes it.
	[Fact]
	public void ClearedStageOpensARandomEventDungeonThatStartsForItsPrice()
	{
		using (Host host = StartInLobby(new GameServer.ServerSettings { RegisterStage = 10101, RandomFreeLimit = 0, StartCash = 30 }))
		{
			GameServer.Account account = host.Server.State.ByNick("Tester");
			Open(host, LobbyScene.Dungeon, "DungeonGrowUpWorldMain");
			host.Execute("click EventDungeonIntroPopupUI/rootCamera/closeButton");
			host.Execute("click " + Stages + "stage10101");
			host.Execute("click DungeonGrowUpWorldMain/infoPanel/rootCamera/enterButton");
			host.Execute("click ReadyMain/Camera/startButton");
			host.Execute("wait 4");
			host.Execute("click LevelUIManager/autoButton");
			host.Execute("click LevelUIManager/skillButtonPivot/SkillButton(Clone)");
			host.Execute("wait 60");
			host.Execute("click LevelUIManager/levelClear/clearedResult/bottomButtons/okButton");
			host.Execute("wait 8");
			Assert.Single(account.RandomDungeons);

			string list = Open(host, LobbyScene.RandomEventDungeon, "RandomEventDungeonMain");
			Assert.Contains("label label=\"Paid plays today: 2/2\"", list);
			Assert.Matches("label_dungeon_name label=\"DAILYDUNGEONSTATIC1\"\\n.*label_friend_name label=\"RANDOMEVENTDUNGEON7\"\\n.*label_remaintime label=\"(59:..|01:00:00)\"", list);
			host.Execute("click RandomEventDungeonMain/Camera/listPanel/list/prefab(Clone)/goButton");
			host.Execute("click RandomEventDungeonMain/Camera/ObjDungeonList/slot1/buttonGo");
			host.Execute("click ReadyMain/Camera/startButton");
			Assert.Contains("msgLabel label=\"Play for 5 crystals? (2/2 paid plays left)\"", host.Execute("show PopupUI(Clone)"));
			host.Execute("click PopupUI(Clone)/rootCamera/TwinButton/okButton");
			host.Execute("wait 2");
			Assert.Equal(1, account.RandomCashCnt);
			Assert.Equal(25, account.Cash);
			Assert.Equal(85101, account.GameStage);
			Assert.Equal("level_nature_1", Application.loadedLevelName);
		}
	}

	// The event dungeon: its dungeons and the plays left (geteventdungeongateinfo); started: one play used; none left: the game's message.
	[Fact]
	public void EventDungeonShowsPlaysAndStarts()
	{
		using (Host host = StartInLobby(new GameServer.ServerSettings { EventPlayLimit = 1 }))
		{
			GameServer.Account account = host.Server.State.ByNick("Tester");
			string events = Open(host, LobbyScene.EventDungeon, "EventDungeonMain");
			Assert.Contains("conditionText label=\"Event plays: 1/1\"", events);
			Assert.Contains("title label=\"EVENTDUNGEON_TITLE2\"", events);

			host.Execute("click EventDungeonMain/Camera/slot2/buttonGo");
			host.Execute("click ReadyMain/Camera/startButton");
			host.Execute("wait 2");
			Assert.Equal(1, account.EventPlays);
			Assert.Equal(90102, account.GameStage);
			Assert.Equal("level_nature_1", Application.loadedLevelName);
		}
	}
}
