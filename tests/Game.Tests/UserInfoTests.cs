using System;
using System.IO;
using GameServer;
using Player;
using Xunit;

// The user info job, run as the player runs it: a user's profile (friendinfo) opened from the friend list or the search,
// with its party, leagues and buttons: a friendship point to a friend (sendfriendshippnt), a friend request (addfriend).
public class UserInfoTests : ServerTest
{
	/// <summary>
	/// A path under FriendMain's list panel. Typing a nick into it searches for that user.
	/// </summary>
	private const string Friends = "FriendMain/Camera/listPanel/friendList";
	private const string Found = "FriendMain/Camera/listPanel/randomUserList/userSlot(Clone)";
	private const string Ok = "PopupUI(Clone)/rootCamera/TwinButton/okButton";

	// Tester's first start (which creates the account), Ann on the server (a party of two, the only PVP player), then the start that reads the friend list.
	private Account OpenFriends(bool friend)
	{
		// Tester's account has to exist before the lines below add friendship on both sides.
		FirstVisit();
		Account ann = server_.State.CreateAccount("p-Ann", "Ann");
		// A second character in slot 2 makes Ann's party two strong.
		ann.Slot2Csn = ann.AddCharacter(4).Csn;
		// One PVP play gives Ann a PVP league of her own, so her emblem differs from the survival
		// one.
		ann.PvpPlays = 1;
		// Friendship is written on both accounts, so each side lists the other.
		if (friend) { Tester.Friends.Add(ann.OpenId); ann.Friends.Add(Tester.OpenId); }
		// Started only after Ann is set up, so the login's friend list already holds her.
		host_ = Host.Start(new HostOptions { Server = server_.Url, Prefs = prefs_, StartSeconds = 0.1f });
		Lobby.Enter(host_);
		host_.Execute("click LobbyMain/Camera/FriendButton");
		host_.Execute("wait 1");
		return ann;
	}

	// A friend's profile: the friend's nick, party and leagues; a friendship point sent from it reaches the friend.
	[Fact]
	public void FriendProfileSendsAFriendshipPoint()
	{
		Account ann = OpenFriends(true);
		host_.Execute("click FriendMain/Camera/tab_Game_Friend");
		host_.Execute("click " + Friends + "/friendSlot(Clone)/visitBtn");
		host_.Execute("wait 2");
		string profile = host_.Execute("show UserInfoMain");
		Assert.Contains("nickLabel label=\"Ann\"", profile);
		Assert.Contains("name2 label=\"[EEAC4D]", profile);
		Assert.Contains("[FFFFFF]Fairy", profile);
		Assert.Contains("pvpLeague sprite=emb_3b", profile);
		Assert.Contains("survivalLeague sprite=emb_1b", profile);
		int points = Tester.Friendship;
		// An empty reply means the click found its button and raised no error.
		Assert.Equal("", host_.Execute("click UserInfoMain/sendButton"));
		host_.Execute("wait 1");
		// Sending one friendship point adds 10 to the sender's own Friendship.
		Assert.Equal(points + 10, Tester.Friendship);
		Assert.Contains(ann.Messages, m => m.SendOpenId == Tester.OpenId);
		// After sending, the button is gone, so a second point cannot be sent from this profile.
		Assert.DoesNotContain("sendButton", host_.Execute("show UserInfoMain"));
	}

	// The user's own profile from the lobby's profile button: the user's nick and party (friendinfo of the user), no request to oneself.
	[Fact]
	public void OwnProfileFromTheLobby()
	{
		// There is no FirstVisit here. This login registers Tester, and six seconds covers it.
		host_ = Host.Start(new HostOptions { Server = server_.Url, Prefs = prefs_, StartSeconds = 6f });
		Lobby.Enter(host_);
		host_.Execute("click LobbyMain/Camera/UserInfoButton");
		host_.Execute("wait 2");
		string profile = host_.Execute("show UserInfoMain");
		Assert.Contains("nickLabel label=\"Tester\"", profile);
		Assert.Contains("name1 label=\"[EEAC4D]", profile);
		Assert.Contains("addButton", profile);
		// Your own profile has no friend section.
		Assert.DoesNotContain("friendInfo", profile);
	}

	// A found user's profile: a friend request from it reaches that user; asking again when the server already holds the request shows that.
	[Fact]
	public void FoundUserProfileSendsAFriendRequestOnce()
	{
		Account ann = OpenFriends(false);
		host_.Execute("type " + Friends + " Ann");
		host_.Execute("click " + Found + "/visitBtn");
		host_.Execute("wait 2");
		Assert.Contains("nickLabel label=\"Ann\"", host_.Execute("show UserInfoMain"));
		// Put on the server after the profile is open, so the game only learns of the request when
		// the server answers.
		ann.RequestsIn.Add(Tester.OpenId);
		host_.Execute("click UserInfoMain/addButton");
		host_.Execute("click " + Ok);
		Assert.Contains("already", host_.Execute("show PopupUI(Clone)"));
		Assert.DoesNotContain(Tester.OpenId, ann.Friends);

		// With the request gone, the same button has to go through this time.
		ann.RequestsIn.Clear();
		// Closes the "already" popup before asking again.
		host_.Execute("click " + Ok);
		host_.Execute("click UserInfoMain/addButton");
		host_.Execute("click " + Ok);
		Assert.Contains("A friend request was sent to Ann.", host_.Execute("show PopupUI(Clone)"));
		Assert.Contains(Tester.OpenId, ann.RequestsIn);
	}
}
