using System;
using System.IO;
using GameServer;
using Player;
using Xunit;

// Friends and messages, run as the player runs them: Tester (this device) and Ann (made by the test) on one server stand-in.
public class FriendTests : ServerTest
{
	// Starts the game on this device and goes on to the lobby's sub-scene; `before` runs between a first visit
	// (which creates Tester) and the start that reads the friend list, as for a player who played before.
	private string Open(LobbyScene scene, Action before = null)
	{
		// Without a callback there is no separate first visit, so a test that needs more accounts
		// creates them after Open returns, as the search test does.
		if (before != null)
		{
			// FirstVisit has to come first because the callbacks change Tester's lists, so
			// Tester's account must already exist.
			FirstVisit();
			before();
		}
		host_ = Host.Start(new HostOptions { Server = server_.Url, Prefs = prefs_, StartSeconds = 0.1f });
		Lobby.Enter(host_);
		// The click must return an empty reply; any other text fails the test here, before the
		// sub-scene is checked.
		Assert.Equal("", host_.Execute("click LobbyMain/Camera/" + scene + "Button"));
		// The wait gives the sub-scene time to load before "show" reads it.
		host_.Execute("wait 1");
		return host_.Execute("show");
	}

	/// <summary>
	/// Creates an account whose open id is "p-" plus the nick, so User("Ann") gives "p-Ann"; friend
	/// links both accounts, and requests adds the account only to Tester's incoming requests.
	/// </summary>
	private Account User(string nick, bool friend = false, bool requests = false)
	{
		Account f = server_.State.CreateAccount("p-" + nick, nick);
		// Puts the last login 7200 seconds, two hours, before now, which is why the list test
		// expects a "Last login 2" label.
		f.LoginAt = GameState.Now - 7200;
		if (friend) { Tester.Friends.Add(f.OpenId); f.Friends.Add(Tester.OpenId); }
		if (requests) Tester.RequestsIn.Add(f.OpenId);
		return f;
	}

	private const string List = "FriendMain/Camera/listPanel/friendList";
	private const string Ok = "PopupUI(Clone)/rootCamera/TwinButton/okButton";

	[Fact]
	public void FriendListShowsFriendsWithLastLogin()
	{
		Open(LobbyScene.Friend, () => User("Ann", friend: true));
		host_.Execute("click FriendMain/Camera/tab_Game_Friend");
		string slot = host_.Execute("show " + List + "/friendSlot(Clone)");
		Assert.Contains("nameLabel label=\"Ann\"", slot);
		Assert.Contains("timeLabel label=\"Last login 2", slot);
	}

	[Fact]
	public void SearchAndRequestAFriendUnknownNickFindsNobody()
	{
		Open(LobbyScene.Friend);
		Account f = User("Ann");
		// A nick with no account leaves the random user list without any userSlot.
		host_.Execute("type " + List + " Nobody");
		Assert.DoesNotContain("userSlot(Clone)", host_.Execute("show " + "FriendMain/Camera/listPanel/randomUserList"));

		host_.Execute("type " + List + " Ann");
		Assert.Contains("nameLabel label=\"Ann\"", host_.Execute("show " + "FriendMain/Camera/listPanel/randomUserList/userSlot(Clone)"));
		host_.Execute("click " + "FriendMain/Camera/listPanel/randomUserList/userSlot(Clone)/addBtn");
		host_.Execute("click " + Ok);
		Assert.Contains("A friend request was sent to Ann.", host_.Execute("show PopupUI(Clone)"));
		// The request is checked on Ann's server account, not only in the popup.
		Assert.Contains(Tester.OpenId, f.RequestsIn);
	}

	[Fact]
	public void AcceptRefuseAndDelete()
	{
		Account f2 = null, f3 = null;
		// f2 and f3 start as null because they are assigned inside the callback, which Open runs
		// before the host starts.
		Open(LobbyScene.Friend, () => { f2 = User("Ann", requests: true); f3 = User("Bob", requests: true); });
		host_.Execute("click FriendMain/Camera/tab_Requested");
		Assert.Contains("Ann", host_.Execute("show " + List));
		host_.Execute("click " + List + "/friendSlot(Clone)/acceptBtn");
		host_.Execute("click " + Ok);
		// Accepting links the two accounts in both directions.
		Assert.Contains(f2.OpenId, Tester.Friends);
		Assert.Contains(Tester.OpenId, f2.Friends);

		string rest = host_.Execute("show " + List);
		Assert.DoesNotContain("Ann", rest);
		Assert.Contains("Bob", rest);
		// Bob is the only slot left, so his deleteBtn refuses his request: the incoming requests
		// empty and no friendship is added.
		host_.Execute("click " + List + "/friendSlot(Clone)/deleteBtn");
		host_.Execute("click " + Ok);
		Assert.Empty(Tester.RequestsIn);
		Assert.DoesNotContain(f3.OpenId, Tester.Friends);
		Assert.DoesNotContain("friendSlot(Clone)", host_.Execute("show " + List));

		host_.Execute("click FriendMain/Camera/tab_Game_Friend");
		Assert.Contains("Ann", host_.Execute("show " + List));
		// Deleting a game friend removes the link from both accounts.
		host_.Execute("click " + List + "/friendSlot(Clone)/deleteBtn");
		host_.Execute("click " + Ok);
		Assert.Empty(Tester.Friends);
		Assert.Empty(f2.Friends);
	}

	// The hour's cooltime just after sending: a second may pass between the send and the label.
	private const string Cooltime = "Label label=\"(1시간|59분)\"";

	[Fact]
	public void SendFriendshipPointsShowsTheCooltime()
	{
		Account f2 = null, f3 = null;
		Open(LobbyScene.Friend, () => { f2 = User("Ann", friend: true); f3 = User("Bob", friend: true); });
		host_.Execute("click FriendMain/Camera/tab_Game_Friend");
		// Only the first slot's button is clicked, so Bob's message box stays empty below.
		host_.Execute("click " + List + "/friendSlot(Clone)/sendBtn");
		Assert.Matches(Cooltime, host_.Execute("show " + List + "/friendSlot(Clone)/timeObjectPoint"));
		// One send gives Tester 10 friendship points, shown as "10/1000".
		Assert.Equal(10, Tester.Friendship);
		Assert.Contains("friendPointLabel label=\"10/1000\"", host_.Execute("show FriendMain/Camera"));
		Assert.Equal(6, f2.Messages.Find(m => m.SendOpenId == Tester.OpenId).MsgType);

		Assert.Empty(f3.Messages);
	}

	[Fact]
	public void SendFriendshipPointsToAllThenNobodyIsLeft()
	{
		Account f2 = null, f3 = null;
		Open(LobbyScene.Friend, () => { f2 = User("Ann", friend: true); f3 = User("Bob", friend: true); });
		host_.Execute("click FriendMain/Camera/tab_Game_Friend");
		host_.Execute("click FriendMain/Camera/listPanel/btn_AllFriendSendHeart");
		Assert.Contains("Send friendship points to all your friends?", host_.Execute("show PopupUI(Clone)"));
		host_.Execute("click " + Ok);
		host_.Execute("wait 1");
		// Send-all to two friends gives 2 × 10 = 20 points.
		Assert.Equal(20, Tester.Friendship);
		Assert.Contains(f2.Messages, m => m.SendOpenId == Tester.OpenId && m.MsgType == 6);
		Assert.Contains(f3.Messages, m => m.SendOpenId == Tester.OpenId && m.MsgType == 6);
		Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(host_.Execute("show " + List), Cooltime).Count);

		// Both friends are now in cooltime, so a second send-all gets the "no friend" popup and
		// Ann still has exactly one message.
		host_.Execute("click FriendMain/Camera/listPanel/btn_AllFriendSendHeart");
		Assert.Contains("There is no friend to send friendship points to now.", host_.Execute("show PopupUI(Clone)"));
		Assert.Single(f2.Messages);
	}

	// Points sent before this login to Ann, none yet to Bob: the new login shows the user's points, Ann's cooltime only, and send-all reaches Bob.
	[Fact]
	public void FriendshipPointsAndSendTimesAreKeptAcrossLogins()
	{
		Account f2 = null, f3 = null;
		Open(LobbyScene.Friend, () =>
		{
			f2 = User("Ann", friend: true);
			f3 = User("Bob", friend: true);
			// A send 60 seconds ago is still inside the hour's cooltime, so Ann's slot must show
			// the timer and no send button.
			Tester.SentPointAt[f2.OpenId] = GameState.Now - 60;
			// Setting both point counters to 10 is what the "10/1000" label is checked against
			// after login.
			Tester.Friendship = Tester.TodayFriendship = 10;
		});
		host_.Execute("click FriendMain/Camera/tab_Game_Friend");
		Assert.Contains("friendPointLabel label=\"10/1000\"", host_.Execute("show FriendMain/Camera"));
		// The [1] and [2] suffixes pick slots by position, with Ann first and Bob second.
		string ann = host_.Execute("show " + List + "/friendSlot(Clone)[1]"), bob = host_.Execute("show " + List + "/friendSlot(Clone)[2]");
		Assert.Contains("Ann", ann);
		Assert.Contains("timeObjectPoint", ann);
		Assert.DoesNotContain("sendBtn", ann);
		Assert.Contains("sendBtn", bob);
		host_.Execute("click FriendMain/Camera/listPanel/btn_AllFriendSendHeart");
		host_.Execute("click " + Ok);
		Assert.Contains(f3.Messages, m => m.SendOpenId == Tester.OpenId && m.MsgType == 6);
		Assert.Empty(f2.Messages);
	}

	// The device's Facebook account lists these friends (the sign-in stand-in's state in the device's storage).
	private void FacebookFriends(params string[] nameAndIds)
	{
		// Arguments come in pairs of name and channelID; an odd count makes nameAndIds[i + 1]
		// throw IndexOutOfRangeException.
		string file = Path.Combine(prefs_, "sdk_state.json");
		var state = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(file));
		var friends = new Newtonsoft.Json.Linq.JArray();
		for (int i = 0; i < nameAndIds.Length; i += 2)
			friends.Add(new Newtonsoft.Json.Linq.JObject { ["name"] = nameAndIds[i], ["channelID"] = nameAndIds[i + 1] });
		state["FacebookFriends"] = friends;
		File.WriteAllText(file, state.ToString());
	}

	[Fact]
	public void FacebookFriendsWhoPlayAreListedAndInvited()
	{
		Open(LobbyScene.Friend, () =>
		{
			// Only Ann has an account with a matching Facebook id, so Carl, a Facebook friend
			// without one, must not be listed.
			User("Ann").FacebookId = "fb-ann";
			FacebookFriends("Ann Lee", "fb-ann", "Carl Doe", "fb-carl");
		});
		Assert.DoesNotContain("friendSlot(Clone)", host_.Execute("show " + List));
		host_.Execute("click FriendMain/Camera/listPanel/noFriendFacebook/loginButton");
		string list = string.Empty;
		// Polls at most 20 times, one wait each, until a friend slot shows up after the Facebook
		// login.
		for (int i = 0; i < 20 && !list.Contains("friendSlot(Clone)"); i++) { host_.Execute("wait 1"); list = host_.Execute("show " + List); }
		// The listed name joins the game nick with the Facebook name in brackets.
		Assert.Contains("nameLabel label=\"Ann (Ann Lee)\"", list);
		Assert.DoesNotContain("Carl", list);
		Assert.False(string.IsNullOrEmpty(Tester.FacebookId));
		// Console output is captured to read the invite log line, and the finally block restores
		// it even if the click throws.
		TextWriter stdout = Console.Out;
		var log = new StringWriter();
		Console.SetOut(log);
		try { host_.Execute("click FriendMain/Camera/listPanel/uiButtonFacebookInvite"); host_.Execute("wait 1"); }
		finally { Console.SetOut(stdout); }
		Assert.Contains("[FenretoS] invite dialog", log.ToString());
		Assert.False(ProgressUI.IsVisible());
	}

	// A box of five messages (the login adds the day's attendance gift) lists all five.
	[Fact]
	public void MessageBoxListsEveryMessage()
	{
		// Adds GM messages until Tester has four; the login's attendance gift then makes five.
		Open(LobbyScene.Message, () => { while (Tester.Messages.Count < 4) Tester.AddMessage(new Message { SendNick = "GM", SendType = 5, MsgType = 2, Qty = 10, KeepUntil = GameState.Now + 86400 }); });
		Assert.Equal(5, Tester.Messages.Count);
		// Splitting on the slot name gives one more piece than there are slots, hence the minus
		// one.
		Assert.Equal(5, host_.Execute("show MessageList").Split("messageSlot(Clone)").Length - 1);
	}

	[Fact]
	public void ReadAMessageGivesItsReward()
	{
		Open(LobbyScene.Message);
		// Coin and message count are read before the click so the reward can be compared against
		// them.
		int coin = Tester.Coin, count = Tester.Messages.Count;
		Assert.Contains("descLabel label=\"A gift from the GM: coins x500\"", host_.Execute("show MessageList"));
		host_.Execute("click MessageList/Camera/listPanel/grid/messageSlot(Clone)/readBtn");
		Assert.Equal(count - 1, Tester.Messages.Count);
		Assert.True(Tester.Coin > coin);
		// The client's cached coin must equal the server's value after the reward.
		Assert.Equal(Tester.Coin, FriendManager.myData.coin);
		Assert.Equal(count - 1, host_.Execute("show MessageList").Split("messageSlot(Clone)").Length - 1);
	}
}
