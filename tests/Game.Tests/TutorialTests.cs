using System;
using System.IO;
using Player;
using UnityEngine;
using Xunit;

// The tutorial's jobs, run as the player runs them: the server stand-in in-process, "title" loaded, then typed commands.
public class TutorialTests : IDisposable
{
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
		using (Host host = Host.Start(new HostOptions { Prefs = prefs_, StartSeconds = 0.1f }))
		{
			host.Execute("wait 5");
			Assert.Contains("text label=\"STORY_0-IN-1\"", host.Execute("show LoadingMain/Story"));
			Assert.True(FriendManager.IsTutorialPlaying(TUTORIAL_STEP.STAGE));
			Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(LevelManager_Tutorial)));
			Assert.Equal(0, SharedData.stageIndex);
			Assert.Null(host.Server.State.ByNick("Tester"));
		}
	}

	// The tutorial battle as a new player plays it: the guide's steps, a touch on each monster, the clear panel's next button.
	private static void PlayTutorialBattle(Host host)
	{
		host.Execute("wait 9");                                 // the story while the stage loads, then the fade
		host.Execute("click TutorialUI(Clone)");                // step 1: explanation
		host.Execute("click TutorialUI(Clone)");                // step 2: attack
		host.Execute("touch mobBase/goblin(Clone)");
		host.Execute("wait 8");
		host.Execute("touch mobBase/goblin(Clone)");
		host.Execute("wait 10");
		Assert.Contains("textLabel label=\"Well done! Clear the stage.\"", host.Execute("show TutorialUI(Clone)"));
		host.Execute("click TutorialUI(Clone)");                // step 3, then the stage's end
		host.Execute("wait 8");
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
			host.Execute("click PopupUI(Clone)/rootCamera/TwinButton/okButton");
			host.Execute("wait 8");
			Assert.Equal("lobby_main", Application.loadedLevelName);
			Assert.Contains("nickLabel label=\"Hero\"", host.Execute("show LobbyMain"));
			Assert.NotNull(host.Server.State.ByNick("Hero"));
			Assert.True(FriendManager.CheckTutorialCleared(TUTORIAL_STEP.STAGE));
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
