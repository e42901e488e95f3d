using System;
using System.IO;
using GameServer;
using Player;
using Xunit;

// Mission training, run as the player runs it: a friendship point sent to a friend reports the accomplished missions; the mission
// success popup's button opens the training, whose list (getmissionlist) shows the current mission and receives its reward (getmissionreward),
// then the next accomplished mission's.
public class MissionTrainingTests : ServerTest
{
	// A first visit creates Tester; Ann becomes a friend; the second start goes to the friend list and sends Ann a friendship point.
	private string SendPointToFriend()
	{
		FirstVisit();
		Account ann = server_.State.CreateAccount("p-Ann", "Ann");
		// Ann's last login is set 7200 seconds, two hours, before now.
		ann.LoginAt = GameState.Now - 7200;
		// Both sides of the friendship are set, so each account lists the other before the second
		// start reads the friend list.
		Tester.Friends.Add(ann.OpenId);
		ann.Friends.Add(Tester.OpenId);
		host_ = Host.Start(new HostOptions { Server = server_.Url, Prefs = prefs_, StartSeconds = 6f });
		LobbySceneBase.SwitchSceneAsync(LobbyScene.Friend);
		host_.Execute("wait 1");
		host_.Execute("click FriendMain/Camera/tab_Game_Friend");
		host_.Execute("click FriendMain/Camera/listPanel/friendList/friendSlot(Clone)/sendBtn");
		return host_.Execute("show MissionSuccessPopupUI(Clone)");
	}

	[Fact]
	public void TrainingShowsTheMissionAndGivesItsReward()
	{
		string popup = SendPointToFriend();
		Assert.Contains("goButton", popup);
		int coin = Tester.Coin;
		// The click must answer with an empty string; any text it returns makes the test fail.
		Assert.Equal("", host_.Execute("click MissionSuccessPopupUI(Clone)/rootCamera/goButton"));
		host_.Execute("wait 2");
		string screen = host_.Execute("show MissionTraningMain");
		Assert.Contains("m_missionTitle label=\"Training 1: your team\"", screen);
		Assert.Contains("m_missionCount label=\"Progress 2/2\"", screen);
		Assert.Contains("titleLabel label=\"Mission reward\"", host_.Execute("show RewardItemUI(Clone)"));
		// The first mission's reward is 100 coins on top of the balance read before the click.
		Assert.Equal(coin + 100, Tester.Coin);
		Assert.Contains(3000001, Tester.MissionRewarded);

		// Closing it scrolls on to the next mission, already accomplished (a friend): its reward arrives in the same visit.
		host_.Execute("click RewardItemUI(Clone)/closeButton");
		host_.Execute("wait 2");
		// The next mission is already accomplished, so the total moves to 2 of 3 without another
		// friendship point.
		Assert.Contains("m_totalProgressLabel label=\"Training 2/3\"", host_.Execute("show MissionTraningMain"));
		Assert.Contains(3000002, Tester.MissionRewarded);
		Assert.Contains("titleLabel label=\"Mission reward\"", host_.Execute("show RewardItemUI(Clone)"));
	}
}
