using System;
using System.IO;
using GameServer;
using Player;
using Xunit;

// The user info job, run as the player runs it: a user's profile (friendinfo) opened from the friend list or the search,
// with its party, leagues and buttons: a friendship point to a friend (sendfriendshippnt), a friend request (addfriend).
public class UserInfoTests : IDisposable
{
	private readonly string prefs_ = Path.Combine(Path.GetTempPath(), "userinfo-test-" + Guid.NewGuid().ToString("N"));
	private Host host_;
	private const string Friends = "FriendMain/Camera/listPanel/friendList";
	private const string Found = "FriendMain/Camera/listPanel/randomUserList/userSlot(Clone)";
	private const string Ok = "PopupUI(Clone)/rootCamera/TwinButton/okButton";

	public void Dispose()
	{
		host_?.Dispose();
		server_.Dispose();
		try { Directory.Delete(prefs_, true); } catch (IOException) { }
	}

	private readonly Server server_ = Server.Start(new ServerSettings { RegisterNick = "Tester", DataFolder = DataFolder() });
	private static string DataFolder()
	{
		for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
			if (File.Exists(Path.Combine(dir.FullName, "data", "device.json"))) return Path.Combine(dir.FullName, "data");
		foreach (var meta in typeof(Host).Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyMetadataAttribute), false))
			if (((System.Reflection.AssemblyMetadataAttribute)meta).Key == "DataFolder") return ((System.Reflection.AssemblyMetadataAttribute)meta).Value;
		return "data";
	}

	private Account Tester => server_.State.ByNick("Tester");

	// Tester's first start (which creates the account), Ann on the server (a party of two, a league grade), then the start that reads the friend list.
	private Account OpenFriends(bool friend)
	{
		using (Host first = Host.Start(new HostOptions { Server = server_.Url, Prefs = prefs_, StartSeconds = 6f })) { }
		Account ann = server_.State.CreateAccount("p-Ann", "Ann");
		ann.Slot2Csn = ann.AddCharacter(4).Csn;
		ann.LeagueGrade = 3;
		if (friend) { Tester.Friends.Add(ann.OpenId); ann.Friends.Add(Tester.OpenId); }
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
		int points = Tester.Friendship;
		Assert.Equal("", host_.Execute("click UserInfoMain/sendButton"));
		host_.Execute("wait 1");
		Assert.Equal(points + 10, Tester.Friendship);
		Assert.Contains(ann.Messages, m => m.SendOpenId == Tester.OpenId);
		Assert.DoesNotContain("sendButton", host_.Execute("show UserInfoMain"));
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
		ann.RequestsIn.Add(Tester.OpenId);
		host_.Execute("click UserInfoMain/addButton");
		host_.Execute("click " + Ok);
		Assert.Contains("already", host_.Execute("show PopupUI(Clone)"));
		Assert.DoesNotContain(Tester.OpenId, ann.Friends);

		ann.RequestsIn.Clear();
		host_.Execute("click " + Ok);
		host_.Execute("click UserInfoMain/addButton");
		host_.Execute("click " + Ok);
		Assert.Contains("A friend request was sent to Ann.", host_.Execute("show PopupUI(Clone)"));
		Assert.Contains(Tester.OpenId, ann.RequestsIn);
	}
}
