using System;
using System.IO;
using Player;
using UnityEngine;
using Xunit;

// The tutorial's jobs, run as the player runs them: the server stand-in in-process, "title" loaded, then typed commands.
public class TutorialTests : IDisposable
{
	/// <summary>
	/// This is the same per-test prefs folder and cleanup as DeviceTest, kept here separately.
	/// </summary>
	private readonly string prefs_ = Path.Combine(Path.GetTempPath(), "tutorial-test-" + Guid.NewGuid().ToString("N"));

	public void Dispose()
	{
		FriendManager.SetTutorialPlay(TUTORIAL_STEP.NONE);   // the game's statics outlive a test
		try { Directory.Delete(prefs_, true); } catch (IOException) { }
	}

	// A new player (no nickname yet): the title sends them to the tutorial battle, its story shown while the stage loads.
	[Fact]
	public void NewPlayerIsSentToTheTutorialBattle()
	{
		// No Nick is given, so this device's player has no nickname. That is what makes the player
		// new.
		using (Host host = Host.Start(new HostOptions { Prefs = prefs_, StartSeconds = 0.1f }))
		{
			host.Execute("wait 5");
			Assert.Contains("text label=\"STORY_0-IN-1\"", host.Execute("show LoadingMain/Story"));
			Assert.True(FriendManager.IsTutorialPlaying(TUTORIAL_STEP.STAGE));
			Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(LevelManager_Tutorial)));
			Assert.Equal(0, SharedData.stageIndex);
			// The account is only made by the login that follows the nickname, so none exists yet.
			Assert.Null(host.Server.State.ByNick("Tester"));
		}
	}

	// The tutorial battle as a new player plays it: the guide's steps, a touch on each monster, the clear panel's next button.
	private static void PlayTutorialBattle(Host host)
	{
		host.Execute("wait 9");                                 // the story while the stage loads, then the fade
		host.Execute("click TutorialUI(Clone)");                // step 1: explanation
		host.Execute("click TutorialUI(Clone)");                // step 2: attack
		// Between touches, the waits let each attack play out. The label checked below only shows
		// once the guide has moved on.
		host.Execute("touch mobBase/goblin(Clone)");
		host.Execute("wait 8");
		host.Execute("touch mobBase/goblin(Clone)");
		host.Execute("wait 10");
		Assert.Contains("textLabel label=\"Well done! Clear the stage.\"", host.Execute("show TutorialUI(Clone)"));
		host.Execute("click TutorialUI(Clone)");                // step 3, then the stage's end
		host.Execute("wait 8");
		// The clear panel's next button ends the tutorial battle and returns to the title.
		host.Execute("click LevelUIManager/levelClear/clearedResult/bottomButtons/nextStageButton");
		host.Execute("wait 6");
	}

	// The tutorial battle runs to its end and back to the title, whose steps 30/31 ask the nickname; its login creates the account.
	[Fact]
	public void TutorialBattleEndsAtTheNicknameAndTheLobby()
	{
		using (Host host = Host.Start(new HostOptions { Prefs = prefs_, StartSeconds = 0.1f }))
		{
			PlayTutorialBattle(host);
			Assert.Equal("title", Application.loadedLevelName);
			Assert.Contains("textLabel label=\"Welcome, hero! What shall we call you?\"", host.Execute("show TutorialUI(Clone)"));
			host.Execute("click TutorialUI(Clone)");
			host.Execute("type TitleMain/nicknameCamera/nicknamePanel/nicknameInput Hero");
			host.Execute("click TitleMain/nicknameCamera/nicknamePanel/createButton");
			// Confirms the nickname in the two-button popup. The login after it creates the
			// account.
			host.Execute("click PopupUI(Clone)/rootCamera/TwinButton/okButton");
			host.Execute("wait 8");
			Assert.Equal("lobby_main", Application.loadedLevelName);
			Assert.Contains("nickLabel label=\"Hero\"", host.Execute("show LobbyMain"));
			Assert.NotNull(host.Server.State.ByNick("Hero"));
			// Clearing the stage step is recorded on the device, separately from the account on
			// the server.
			Assert.True(FriendManager.CheckTutorialCleared(TUTORIAL_STEP.STAGE));
		}
	}

	// A new player from the battle and the nickname to the lobby.
	private static void NewPlayerToLobby(Host host)
	{
		// These are the same steps as the test above, without its checks. Keep the two in step
		// when the tutorial changes.
		PlayTutorialBattle(host);
		host.Execute("click TutorialUI(Clone)");
		host.Execute("type TitleMain/nicknameCamera/nicknamePanel/nicknameInput Hero");
		host.Execute("click TitleMain/nicknameCamera/nicknamePanel/createButton");
		host.Execute("click PopupUI(Clone)/rootCamera/TwinButton/okButton");
		host.Execute("wait 8");
	}

	// The lobby's tutorial steps before the reward: the shop's free hero summon, back, then Manage's team.
	private static void LobbySteps(Host host)
	{
		// The numbers in these comments are the guide's step ids.
		host.Execute("click TutorialUI(Clone)");                // 2800: to the shop's summon tab
		host.Execute("wait 2");
		host.Execute("click TutorialUI(Clone)");                // 2801 -> 2802: the summon
		host.Execute("wait 2");
		host.Execute("click RewardCharacterUI(Clone)/rootCamera/okButton");
		host.Execute("click TutorialUI(Clone)");                // 2805 -> 2806: back to the lobby
		host.Execute("click TutorialUI(Clone)");
		host.Execute("wait 2");
		host.Execute("click TutorialUI(Clone)");                // 500: to Manage
		host.Execute("wait 2");
		// The slot index picks the summoned hero among the list's slots.
		host.Execute("click ManageMain/Camera/characterPanel/characterList/characterSlot(Clone)[2]");
		host.Execute("click ManageMain/Camera/infoCamera/characterInfo/selectBtn");
		host.Execute("click ManageMain/Camera/teamPanel/selectButton1");
		host.Execute("wait 1");
		host.Execute("click TutorialUI(Clone)");                // 4: the hero joined the team
		host.Execute("click TopBar/backButton");
		host.Execute("wait 2");
	}

	// A new user in the lobby: the arrow at the shop, the free summon (its card shows the hero the server granted), back, the arrow at
	// Manage, the hero into the team; each step reported (tutorialend). Only then the tutorial's reward, then the message check step.
	[Fact]
	public void LobbyStepsThenRewardThenMessageCheck()
	{
		using (Host host = Host.Start(new HostOptions { Prefs = prefs_, StartSeconds = 0.1f }))
		{
			NewPlayerToLobby(host);
			GameServer.Account hero = host.Server.State.ByNick("Hero");
			Assert.Contains("textLabel label=\"Let's summon your first hero! Touch the Shop.\"", host.Execute("show TutorialUI(Clone)"));
			// The tutorial's reward popup stays away until the lobby steps are done.
			Assert.StartsWith("no object", host.Execute("show TutorialRewardPopupUI"));
			host.Execute("click TutorialUI(Clone)");
			host.Execute("wait 2");
			host.Execute("click TutorialUI(Clone)");
			host.Execute("wait 2");
			Assert.Contains("gachaNameLabel label=\"Pudding\"", host.Execute("show RewardCharacterUI(Clone)"));
			Assert.Equal(2, hero.Characters.Count);
			// TutorialStep holds one bit per step. A nonzero AND means the server has been told
			// this step ended.
			Assert.NotEqual(0, hero.TutorialStep & (long)TUTORIAL_STEP.GATCHA);
			host.Execute("click RewardCharacterUI(Clone)/rootCamera/okButton");
			host.Execute("click TutorialUI(Clone)");
			host.Execute("click TutorialUI(Clone)");
			host.Execute("wait 2");
			Assert.Contains("textLabel label=\"Put your new hero in your team. Touch Manage!\"", host.Execute("show TutorialUI(Clone)"));
			host.Execute("click TutorialUI(Clone)");
			host.Execute("wait 2");
			host.Execute("click ManageMain/Camera/characterPanel/characterList/characterSlot(Clone)[2]");
			host.Execute("click ManageMain/Camera/infoCamera/characterInfo/selectBtn");
			host.Execute("click ManageMain/Camera/teamPanel/selectButton1");
			host.Execute("wait 1");
			Assert.Contains("textLabel label=\"Your new hero joined your team!\"", host.Execute("show TutorialUI(Clone)"));
			Assert.NotEqual(0, hero.TutorialStep & (long)TUTORIAL_STEP.CHARACTER);
			host.Execute("click TutorialUI(Clone)");
			host.Execute("click TopBar/backButton");
			host.Execute("wait 2");

			// Read before the reward, so the label can be checked as coin plus TutorialRewardCoin.
			int coin = hero.Coin;
			host.Execute("click TutorialRewardPopupUI/rootCamera/rewardButton");
			// N0 groups thousands with the current culture's separator. For example, 1234 shows as
			// "1,234" in the invariant culture.
			Assert.Contains("coinLabel label=\"" + (coin + GameServer.GameApi.TutorialRewardCoin).ToString("N0") + "\"", host.Execute("show LobbyMain"));
			// Comparing the masked value to the whole mask checks that every bit in
			// TutorialRewardStep is set.
			Assert.Equal(GameServer.GameApi.TutorialRewardStep, hero.TutorialStep & GameServer.GameApi.TutorialRewardStep);
			// The lobby's entry popups only come up after the reward. The message check step waits
			// until they are closed.
			host.Execute("click LobbyNoticePopupUI/Camera/closeButton");
			host.Execute("click AttendancePopupUI(Clone)/rootCamera/okButton");
			host.Execute("click LobbyMain/Camera/rewardPanel/closeButton");
			Assert.Contains("textLabel label=\"You have a message. Open your mailbox!\"", host.Execute("show TutorialUI(Clone)"));
			host.Execute("click TutorialUI(Clone)");
			host.Execute("wait 2");
			Assert.True(LobbySceneBase.IsCurrentScene(LobbyScene.Message));
			Assert.NotEqual(0, hero.TutorialStep & (long)TUTORIAL_STEP.MESSAGE_CHECK);
		}
	}

	// After the summon, the world map's first visit (DUNGEON_WORLD): the arrow on the current stage, then the stage's info;
	// its enter goes to the ready screen and reports the step (tutorialend DUNGEON_WORLD).
	[Fact]
	public void WorldMapTutorialAfterTheSummon()
	{
		using (Host host = Host.Start(new HostOptions { Prefs = prefs_, StartSeconds = 0.1f }))
		{
			NewPlayerToLobby(host);
			LobbySteps(host);
			host.Execute("click TutorialRewardPopupUI/rootCamera/rewardButton");
			host.Execute("click LobbyNoticePopupUI/Camera/closeButton");
			host.Execute("click AttendancePopupUI(Clone)/rootCamera/okButton");
			host.Execute("click LobbyMain/Camera/rewardPanel/closeButton");
			// The message check step opens the mailbox. Back returns to the lobby.
			host.Execute("click TutorialUI(Clone)");
			host.Execute("wait 2");
			host.Execute("click TopBar/backButton");
			host.Execute("wait 2");
			host.Execute("click LobbyMain/Camera/DungeonButton");
			host.Execute("wait 2");
			string guide = host.Execute("show TutorialUI(Clone)");
			Assert.Contains("textLabel label=\"This is the world map. Touch the stage to go on with your adventure!\"", guide);
			// The arrow is listed under the guide, pointing at the current stage.
			Assert.Contains("  arrow", guide);
			host.Execute("click TutorialUI(Clone)");
			Assert.Contains("textLabel label=\"Press Enter to start the stage!\"", host.Execute("show TutorialUI(Clone)"));
			GameServer.Account hero = host.Server.State.ByNick("Hero");
			// The step is not yet reported when the stage info shows. Only Enter reports it.
			Assert.Equal(0, hero.TutorialStep & (long)TUTORIAL_STEP.DUNGEON_WORLD);
			host.Execute("click TutorialUI(Clone)");
			host.Execute("wait 2");
			Assert.Contains("label label=\"READY1\"", host.Execute("show ReadyMain"));
			Assert.NotEqual(0, hero.TutorialStep & (long)TUTORIAL_STEP.DUNGEON_WORLD);
		}
	}

	// The same device signs in again: the finished steps (summon, team, reward, message check) are not shown, the reward not granted twice.
	[Fact]
	public void FinishedTutorialStepsAreNotShownAgain()
	{
		// The first host stays open, so the second start can use its server and find Hero's state
		// there. The shared prefs folder makes it the same device.
		using (Host first = Host.Start(new HostOptions { Prefs = prefs_, StartSeconds = 0.1f }))
		{
			NewPlayerToLobby(first);
			LobbySteps(first);
			first.Execute("click TutorialRewardPopupUI/rootCamera/rewardButton");
			first.Execute("click LobbyNoticePopupUI/Camera/closeButton");
			first.Execute("click AttendancePopupUI(Clone)/rootCamera/okButton");
			first.Execute("click LobbyMain/Camera/rewardPanel/closeButton");
			first.Execute("click TutorialUI(Clone)");
			GameServer.Account hero = first.Server.State.ByNick("Hero");
			// Read before the second start, so a reward granted twice would show in the coin.
			int coin = hero.Coin;

			using (Host again = Host.Start(new HostOptions { Prefs = prefs_, Server = first.ServerUrl, StartSeconds = 0.1f }))
			{
				// Without a short start, the game runs through the title. Eight seconds covers the
				// login and the lobby load.
				again.Execute("wait 8");
				Assert.Equal("lobby_main", Application.loadedLevelName);
				Assert.StartsWith("no object", again.Execute("show TutorialRewardPopupUI"));
				again.Execute("click LobbyNoticePopupUI/Camera/closeButton");
				// With the notice closed, no guide comes up, because every step is already
				// finished.
				Assert.StartsWith("no object", again.Execute("show TutorialUI(Clone)"));
				Assert.Equal(coin, hero.Coin);
			}
		}
	}

	// A nickname of one letter: the title says why (TITLE9) and no account is made.
	[Fact]
	public void TooShortNicknameIsRefused()
	{
		using (Host host = Host.Start(new HostOptions { Prefs = prefs_, StartSeconds = 0.1f }))
		{
			PlayTutorialBattle(host);
			host.Execute("click TutorialUI(Clone)");
			// One letter is below the allowed nickname length.
			host.Execute("type TitleMain/nicknameCamera/nicknamePanel/nicknameInput A");
			host.Execute("click TitleMain/nicknameCamera/nicknamePanel/createButton");
			Assert.Contains("msgLabel label=\"TITLE9\"", host.Execute("show PopupUI(Clone)"));
			Assert.Equal("title", Application.loadedLevelName);
			Assert.Null(host.Server.State.ByNick("A"));
		}
	}

	// The league modes' guide button opens the battle guide; its page tabs page through; close takes it away.
	[Fact]
	public void BattleGuideOpensAndPagesThrough()
	{
		// A Nick is given, so this player skips the tutorial and goes straight to the lobby.
		using (Host host = Host.Start(new HostOptions { Prefs = prefs_, Nick = "Tester", StartSeconds = 0.1f }))
		{
			host.Execute("wait 6");
			host.Execute("click LobbyNoticePopupUI/Camera/closeButton");
			host.Execute("wait 1");
			host.Execute("click AttendancePopupUI(Clone)/rootCamera/okButton");
			host.Execute("wait 1");
			host.Execute("click LobbyMain/Camera/GameModeButton");
			host.Execute("wait 2");
			host.Execute("click GameModeMain/Camera/guideButton");
			// Two frames are enough for the guide to build or tear down its page. No game time is
			// needed.
			host.Execute("frames 2");
			string page1 = host.Execute("show GuideBattle");
			Assert.Contains("_descTitle label=\"SURVIVOR_DESC_1_0\"", page1);
			Assert.Contains("_descSprite sprite=survivor_img_1", page1);

			host.Execute("click GuideBattle/rootCamera/pages/page3");
			host.Execute("frames 2");
			string page3 = host.Execute("show GuideBattle");
			Assert.Contains("_descTitle label=\"SURVIVOR_DESC_3_0\"", page3);
			Assert.Contains("_rewardSprite sprite=icon_honor_UPs03", page3);

			host.Execute("click GuideBattle/rootCamera/closeButton");
			host.Execute("frames 2");
			Assert.StartsWith("no object", host.Execute("show GuideBattle"));
		}
	}
}
