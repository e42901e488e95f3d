using System;
using System.IO;
using Player;
using UnityEngine;
using Xunit;

// The battle scenes' jobs, run as the player runs them: title, lobby, then the start button as the lobby's ready screen holds it.
public class BattleTests : IDisposable
{
	/// <summary>
	/// Each xUnit test gets its own instance, so each test gets its own device storage folder and
	/// no prefs carry over between tests.
	/// </summary>
	private readonly string prefs_ = Path.Combine(Path.GetTempPath(), "battle-test-" + Guid.NewGuid().ToString("N"));

	public void Dispose()
	{
		// DirectoryNotFoundException is an IOException, so a test that never created the folder
		// does not fail here.
		try { Directory.Delete(prefs_, true); } catch (IOException) { }
	}

	private Host Lobby()
	{
		Host host = Host.Start(new HostOptions { Prefs = prefs_, Nick = "Tester", StartSeconds = 0.1f });
		host.Execute("wait 6");
		// Every test that starts from Lobby() can rely on lobby_main being loaded.
		Assert.Equal("lobby_main", Application.loadedLevelName);
		return host;
	}

	// The ready screen's start button: the chosen stage (GameModeMain/StageSelect set it) and ClickStartGame on the button.
	private static void StartButton(int stage)
	{
		// This is set before the button exists, so ClickStartGame reads this stage when it is
		// clicked.
		SharedData.stageIndex = stage;
		new GameObject("StartButton").AddComponent<ClickStartGame>();
	}

	// startgame takes a heart and opens a game; sceneBase loads stage 10101's level and places the party and its monsters.
	[Fact]
	public void StageStartsAndPlacesThePartyAndMonsters()
	{
		using (Host host = Lobby())
		{
			GameServer.Account account = host.Server.State.ByNick("Tester");
			// The heart count is read before the click, so the assertion below measures exactly
			// the one heart startgame takes.
			int life = account.Life;
			StartButton(10101);
			host.Execute("click StartButton");
			host.Execute("wait 3");
			Assert.Equal("level_nature_1", Application.loadedLevelName);   // sceneBase kept, the level loaded over it
			Assert.Equal(life - 1, account.Life);
			// The client holds the same game key the server opened, which later reports must
			// carry.
			Assert.Equal(account.GameKey, SharedData.gameKey);
			Assert.Equal(10101, account.GameStage);
			string mobs = host.Execute("show mobBase");
			Assert.Contains("pudding(Clone)", mobs);
			Assert.Contains("goblin(Clone)", mobs);
		}
	}

	// The stage's battle (stage 1-2: 10101's monsters and a drop): the auto button and the skill button set the party's AI on the monsters; when they are gone the stage
	// is cleared, gameover reports it with the stage's drop, whose box opens; the result panel counts the server's coins and shows
	// the drop, and its OK button returns to the lobby.
	[Fact]
	public void StageClearedReportsGameoverAndReturnsToTheLobby()
	{
		using (Host host = Lobby())
		{
			GameServer.Account account = host.Server.State.ByNick("Tester");
			int coin = account.Coin;
			StartButton(10102);
			host.Execute("click StartButton");
			host.Execute("wait 4");
			host.Execute("click LevelUIManager/autoButton");
			host.Execute("click LevelUIManager/skillButtonPivot/SkillButton(Clone)");
			// Inventory is counted after the game opened and before the drop box, so the +1 below
			// is the stage's drop only.
			int items = account.Inventory.Count;
			host.Execute("wait 60");
			host.Execute("click LevelUIManager/levelClear/stageRewardPanel/box2");   // the stage's drop (stageDropInfo.txt) in its box
			host.Execute("wait 15");
			// A null key means gameover closed the game on the server.
			Assert.Null(account.GameKey);
			Assert.Equal("gameover", account.LastResult);
			Assert.Equal(items + 1, account.Inventory.Count);
			Assert.Equal(coin + 20, account.Coin);   // the two goblins' coins (text/level/10102.txt)
			string result = host.Execute("show LevelUIManager/levelClear/clearedResult");
			Assert.Contains("coinLabel label=\"20\"", result);
			Assert.Contains("nameLabel label=\"Wooden Sword\"", result);
			host.Execute("click LevelUIManager/levelClear/clearedResult/bottomButtons/okButton");
			host.Execute("wait 8");
			Assert.Equal("lobby_main", Application.loadedLevelName);
			// The lobby shows coins with group separators, e.g. 1000 + 20 gives "1,020".
			Assert.Contains("coinLabel label=\"" + (coin + 20).ToString("N0") + "\"", host.Execute("show LobbyMain"));
		}
	}

	// A cleared stage's time (from gameover's battle log) is kept on the server: after the next login the world's stage
	// info shows the time that the result panel showed.
	[Fact]
	public void ClearTimeShowsInTheStageInfoAfterTheNextLogin()
	{
		// The server is started here, outside both hosts, so the clear time kept by the first
		// session is still there for the second login.
		using (var server = GameServer.Server.Start(new GameServer.ServerSettings { RegisterNick = "Tester", DataFolder = Host.FindDataFolder() }))
		{
			string time;
			// No Nick is given: the account comes from RegisterNick, and the shared prefs_ makes
			// the second start log in as the same player.
			using (Host host = Host.Start(new HostOptions { Server = server.Url, Prefs = prefs_, StartSeconds = 0.1f }))
			{
				host.Execute("wait 6");
				StartButton(10102);
				host.Execute("click StartButton");
				host.Execute("wait 4");
				host.Execute("click LevelUIManager/autoButton");
				host.Execute("wait 60");
				host.Execute("click LevelUIManager/levelClear/stageRewardPanel/box2");
				host.Execute("wait 15");
				time = host.Execute("show LevelUIManager/levelClear/clearedResult/resultInfo/timeLabel");
			}
			// "00:" and two digits means the clear took under a minute and the label really holds
			// a time.
			Assert.Matches("timeLabel label=\"00:[0-9]{2}\"", time);
			Assert.True(server.State.ByNick("Tester").ClearTimes.ContainsKey(10102));
			using (Host host = Host.Start(new HostOptions { Server = server.Url, Prefs = prefs_, StartSeconds = 0.1f }))
			{
				global::Lobby.Enter(host);
				host.Execute("click LobbyMain/Camera/DungeonButton");
				host.Execute("wait 1");
				host.Execute("click EventDungeonIntroPopupUI/rootCamera/closeButton");
				host.Execute("click DungeonGrowUpWorldMain/Camera/mapPanel/dragPanel/ground/buttonObject/stage10102");
				// The whole shown node is compared, so the world map's label must read exactly
				// what the result panel read.
				Assert.Equal(time, host.Execute("show DungeonGrowUpWorldMain/infoPanel/timeLabel"));
			}
		}
	}

	// Giving up from the pause panel: its exit asks first, then gameoverfailed ends the game with no reward and the lobby returns.
	[Fact]
	public void StageGivenUpFromThePauseSendsGameoverFailed()
	{
		using (Host host = Lobby())
		{
			GameServer.Account account = host.Server.State.ByNick("Tester");
			int coin = account.Coin;
			StartButton(10101);
			host.Execute("click StartButton");
			host.Execute("wait 4");
			host.Execute("click LevelUIManager/pauseButton");
			host.Execute("click LevelUIManager/pausePanel/exitButton");
			// The exit button only asks; nothing is sent until OK is clicked.
			Assert.Contains("msgLabel label=\"GAME1\"", host.Execute("show PopupUI(Clone)"));
			host.Execute("click PopupUI(Clone)/rootCamera/TwinButton/okButton");
			host.Execute("wait 10");
			Assert.Equal("gameoverfailed", account.LastResult);
			Assert.Null(account.GameKey);
			// Coins are unchanged: giving up pays no reward.
			Assert.Equal(coin, account.Coin);
			Assert.Equal("lobby_main", Application.loadedLevelName);
		}
	}

	// The party falls (stage 1-3 from the world map: text/level/10103.txt's level-99 goblins, one group): the revival panel
	// offers to continue; reviving takes its crystals, and giving up the second time ends the game with gameoverfailed
	// (continue_cash: the crystals spent) and the failed result.
	[Fact]
	public void FallenPartyRevivesForCrystalsOrGivesUpWithGameoverFailed()
	{
		using (Host host = Host.Start(new HostOptions { Prefs = prefs_, Nick = "Tester", StartSeconds = 0.1f }))
		{
			global::Lobby.Enter(host);
			GameServer.Account account = host.Server.State.ByNick("Tester");
			int cash = account.Cash;
			host.Execute("click LobbyMain/Camera/DungeonButton");
			host.Execute("wait 1");
			host.Execute("click EventDungeonIntroPopupUI/rootCamera/closeButton");
			host.Execute("click DungeonGrowUpWorldMain/Camera/mapPanel/dragPanel/ground/buttonObject/stage10103");
			host.Execute("click DungeonGrowUpWorldMain/infoPanel/rootCamera/enterButton");
			host.Execute("click ReadyMain/Camera/startButton");
			host.Execute("wait 4");
			host.Execute("click LevelUIManager/autoButton");
			host.Execute("wait 3");
			Assert.Contains("cashLabel label=\"5\"", host.Execute("show LevelUIManager/revivalPanel"));   // the first revival's crystals
			host.Execute("click LevelUIManager/revivalPanel/revivalButton");
			// An empty show means the panel is gone once the revival is paid.
			Assert.Equal(string.Empty, host.Execute("show LevelUIManager/revivalPanel"));
			Assert.False(LevelManager.instance.GetMyPlayerAI().IsDead());
			host.Execute("wait 3");
			Assert.Contains("cashLabel label=\"10\"", host.Execute("show LevelUIManager/revivalPanel"));   // fallen again: the second revival costs more
			host.Execute("click LevelUIManager/revivalPanel/giveUpButton");
			host.Execute("wait 8");
			Assert.Equal("gameoverfailed", account.LastResult);
			Assert.Null(account.GameKey);
			// Only the first revival (5) was paid; giving up at the 10-crystal offer spends
			// nothing.
			Assert.Equal(cash - 5, account.Cash);
			string result = host.Execute("show LevelUIManager/levelClear");
			Assert.Contains("game_clear sprite=tit_end_3", result);   // the failed title
			// The indentation shows timeLabel nested in resultInfo inside failedResult.
			Assert.Contains("failedResult\n    resultInfo\n      timeLabel", result);
		}
	}

	// Leaving the battle: the roots LevelBase.Awake kept over the level's load (LevelBase, LevelUIManager, HUD) go with the battle.
	[Fact]
	public void LeavingTheBattleRemovesItsBaseScene()
	{
		using (Host host = Lobby())
		{
			StartButton(10101);
			host.Execute("click StartButton");
			host.Execute("wait 4");
			// LevelUIManager must exist here, so its absence after leaving proves the removal.
			Assert.NotNull(Host.Find("LevelUIManager"));
			host.Execute("click LevelUIManager/pauseButton");
			host.Execute("click LevelUIManager/pausePanel/exitButton");
			host.Execute("click PopupUI(Clone)/rootCamera/TwinButton/okButton");
			host.Execute("wait 10");
			Assert.Equal("lobby_main", Application.loadedLevelName);
			Assert.Null(Host.Find("LevelBase"));
			Assert.Null(Host.Find("LevelUIManager"));
			Assert.Null(Host.Find("HUD"));
			// The static instance is cleared as well, not only the scene object.
			Assert.Null(LevelBase.instance);
		}
	}

	// No heart left: startgame answers no-life, the start button's popup offers the heart shop and the lobby stays.
	[Fact]
	public void StageWithoutHeartsShowsTheHeartPopup()
	{
		using (Host host = Lobby())
		{
			// The server has no hearts but the client's own copy says 5, so the client's check
			// passes and the server's no-life answer is what gets tested.
			host.Server.State.ByNick("Tester").Life = 0;
			FriendManager.myData.life = 5;
			StartButton(10101);
			host.Execute("click StartButton");
			host.Execute("wait 2");
			Assert.Contains("msgLabel label=\"ERROR3\"", host.Execute("show PopupUI(Clone)"));
			Assert.Equal("lobby_main", Application.loadedLevelName);
			// No game was opened for the refused start.
			Assert.Null(host.Server.State.ByNick("Tester").GameKey);
		}
	}

	// Survival (GamesMain's survival button: stage 1): the player touches the monsters (no auto play in survival); when the
	// first wave of text/level/1.txt is gone the second comes (its level-99 goblins), the party falls there, survivalend takes
	// the round reached and the mode result panel shows it with the server's points; its OK (LevelResultUIPanel.ExitGame:
	// friendlist, geteventreward, the fade) returns to the lobby.
	[Fact]
	public void SurvivalGoesOnToTheNextWaveUntilThePartyFalls()
	{
		using (Host host = Lobby())
		{
			GameServer.Account account = host.Server.State.ByNick("Tester");
			StartButton(1);
			host.Execute("click StartButton");
			host.Execute("wait 4");
			// Nine touches 5 seconds apart give 45 seconds of play, enough to clear the first wave
			// and fall in the second.
			for (int k = 0; k < 9; k++) { host.Execute("touch mobBase/goblin(Clone)"); host.Execute("wait 5"); }
			Assert.Equal("survivalend", account.LastResult);
			Assert.Null(account.GameKey);
			Assert.Equal(200, account.LastScore);
			string result = host.Execute("show LevelUIManager/levelClear/gameModeResultPanel");
			Assert.Contains("roundSprite1 sprite=c_2", result);   // the second wave reached
			Assert.Contains("topLabel1 label=\"200\"", result);
			Assert.Contains("bottomLabel3 label=\"80\"", result);   // the level's coins (text/level/1.txt: 40) for each of the two rounds
			host.Execute("click LevelUIManager/levelClear/gameModeResultPanel/okButton");
			host.Execute("wait 8");
			Assert.Equal("lobby_main", Application.loadedLevelName);
		}
	}

	// Boss (GameModeMain's boss button: stage 70102, the golem king): its slam's clip event (BossAttackEventListener) lands its
	// hits until the party falls, the party's hits on the boss between its slams score; bossend reports the game's points,
	// the mode result panel shows the boss and OK returns to the lobby.
	[Fact]
	public void BossEndsWithBossendAndTheModeResult()
	{
		using (Host host = Host.Start(new HostOptions { Prefs = prefs_, Nick = "Tester", StartSeconds = 0.1f,
			ServerSettings = new GameServer.ServerSettings { RegisterStage = 50115 } }))
		{
			global::Lobby.Enter(host);
			GameServer.Account account = host.Server.State.ByNick("Tester");
			host.Execute("click LobbyMain/Camera/GameModeButton");
			host.Execute("wait 3");
			host.Execute("click GameModeMain/Camera/ButtonBoss");
			host.Execute("click GamesMain/Camera/readyButton");
			host.Execute("click ReadyMain/Camera/startButton");
			host.Execute("wait 5");
			host.Execute("touch mobBase/golem_king(Clone)");
			host.Execute("wait 30");
			Assert.Equal("bossend", account.LastResult);
			Assert.Null(account.GameKey);
			// The exact score depends on how many hits landed between slams, so only a positive
			// score is required.
			Assert.True(account.LastScore > 0);
			string result = host.Execute("show LevelUIManager/levelClear/gameModeResultPanel");
			Assert.Contains("nameLabel label=\"BOSS_NAME_8001\"", result);
			// The panel shows the server's score, not one counted by the client.
			Assert.Contains("topLabel1 label=\"" + account.LastScore + "\"", result);
			host.Execute("click LevelUIManager/levelClear/gameModeResultPanel/okButton");
			host.Execute("wait 8");
			Assert.Equal("lobby_main", Application.loadedLevelName);
		}
	}

	// PVP (a full team: slots 2 and 3): pvpstart's match_data is the opponent's party at its levels; sceneBase_pvp loads the arena
	// (text/level/101.txt) and places the user's party and the opponent's; both parties chase and fight, pvpend takes the result
	// (a party falls) and the result panel shows the server's new rating.
	[Fact]
	public void PvpFightsTheOpponentsPartyFromPvpstartToPvpend()
	{
		using (Host host = Host.Start(new HostOptions { Prefs = prefs_, Nick = "Tester", StartSeconds = 0.1f,
			ServerSettings = new GameServer.ServerSettings { RegisterStage = 50115, StartCharacters = new[] { 1, 2, 1 } } }))
		{
			global::Lobby.Enter(host);
			// Rival gets the same characters at 60 exp each, giving the levels checked below.
			foreach (GameServer.Character c in host.Server.State.CreateAccount("p-Rival", "Rival").Characters) c.Exp = 60;
			host.Execute("click LobbyMain/Camera/GameModeButton");
			host.Execute("wait 2");
			host.Execute("click GameModeMain/Camera/ButtonPVP");
			host.Execute("click GamesMain/Camera/readyButton");
			host.Execute("click ReadyMain/Camera/startButton");
			host.Execute("wait 12");
			Assert.Equal("level_pvp_1", Application.loadedLevelName);
			Assert.Equal("Rival", FriendManager.enemyData.nick);
			AI[] enemies = LevelManager.instance.GetEnemyAIList();
			Assert.Equal(new[] { 1, 2, 1 }, System.Array.ConvertAll(enemies, ai => ai.characterId));
			Assert.Equal(new[] { 4, 3, 4 }, System.Array.ConvertAll(enemies, ai => ai.status.level));   // 60 exp (text/data/levelUp.txt, by grade)
			Assert.Equal(3, LevelManager.instance.GetPvPAIList().Length);
			Assert.Contains("mushroom(Clone)", host.Execute("show mobBase"));
			// Just after the start the timer reads 4:5x, i.e. between 4:50 and 4:59.
			Assert.Contains("timerLabel label=\"4:5", host.Execute("show LevelUIManager/timerLabel"));
			GameServer.Account account = host.Server.State.ByNick("Tester");
			// Rating is read after pvpstart and before pvpend, so the change below is the fight's
			// alone.
			int rating = account.PvpRating;
			host.Execute("wait 15");
			Assert.Equal("pvpend", account.LastResult);
			Assert.InRange(account.LastPvpWin, 1, 2);   // a party fell before the timer: the fight's own result
			// A win adds 20 and a loss takes 10, e.g. 1000 becomes 1020 or 990.
			Assert.Equal(account.LastPvpWin == 1 ? rating + 20 : rating - 10, account.PvpRating);
			string result = host.Execute("show LevelUIManager/levelClear/pvpResultPanel");
			Assert.Contains("prevRatingLabel label=\"" + rating.ToString("N0") + "\"", result);
			Assert.Contains("currRatingLabel label=\"" + account.PvpRating.ToString("N0") + "\"", result);
		}
	}
}
