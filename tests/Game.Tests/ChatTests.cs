using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Nettention.Proud;
using Player;
using Xunit;

// The chat's jobs, run as the player runs them: title, lobby, the chat (ChatUI) over the ProudNet stand-in to the chat server stand-in.
public class ChatTests : DeviceTest
{
	private const string Chat = "ChatUI(Clone)/rootCamera/chatObject";
	private readonly Host host_;

	public ChatTests()
	{
		// A fresh game process: no chat connection or login key left from an earlier test.
		Plugins.network.Disconnect();
		// Without a cached key, getchatloginhash is asked again, so ChatLoginKey below comes from
		// this login.
		ServerInfo.InvalidateLoginHash();
		host_ = Host.Start(new HostOptions { Prefs = prefs_, Nick = "Tester", StartSeconds = 0.1f });
		Lobby.Enter(host_);
		host_.Execute("click ChatUI(Clone)/rootCamera/chatButtonObject/openButton");
		// Each test starts already joined to channel 1.
		Until(() => host_.Execute("show " + Chat + "/channelButton").Contains("label=\"Channel 1\""));
	}

	public override void Dispose()
	{
		// The host is closed before the base class tears down the device folder it uses.
		host_.Dispose();
		base.Dispose();
	}

	private GameServer.Account Me => host_.Server.State.ByNick("Tester");

	// Runs the game until cond holds (the chat client's retries count real seconds).
	private void Until(Func<bool> cond, int seconds = 15)
	{
		var sw = Stopwatch.StartNew();
		while (!cond())
		{
			// Fails instead of looping forever; the limit is wall-clock seconds, not game time.
			Assert.True(sw.Elapsed.TotalSeconds < seconds, "timed out");
			host_.Execute("wait 0.5");
		}
	}

	// Connected to the server list's chat server with the key getchatloginhash gave, logged in, joined the recommended channel.
	[Fact]
	public void ConnectsLogsInAndJoinsTheRecommendedChannel()
	{
		Assert.NotNull(Me.ChatLoginKey);
		// Only this player is in channel 1.
		Assert.Equal(new[] { Me.OpenId }, host_.Server.Chat.ChannelMembers(1));
		Assert.Contains("label=\"Joined channel 1.\"", host_.Execute("show " + Chat + "/listPanel"));
	}

	// The channel list of the nation: another channel; then a channel of another server: the client reconnects there.
	[Fact]
	public void ChangesChannelAndReconnectsForAChannelOfAnotherServer()
	{
		host_.Execute("click " + Chat + "/channelButton");
		Assert.Contains("label=\"English channel 1\"", host_.Execute("show ChatUI(Clone)/channelInfoCamera"));
		host_.Execute("click ChatUI(Clone)/channelInfoCamera/channelPanel/channelGrid/ChatChannelSlot(Clone)[2]");
		Assert.Contains("label=\"Channel 2\"", host_.Execute("show " + Chat + "/channelButton"));
		Assert.Equal(new[] { Me.OpenId }, host_.Server.Chat.ChannelMembers(2));

		host_.Execute("type " + Chat + "/inputPanel/input/channelInput 150");
		// Channel 150 is on another server, so the reconnect takes real time and is waited for.
		Until(() => host_.Execute("show " + Chat + "/channelButton").Contains("label=\"Channel 150\""));
		Assert.Equal(new[] { Me.OpenId }, host_.Server.Chat.ChannelMembers(150));
		Assert.Contains("label=\"Turkish\"", host_.Execute("show " + Chat + "/languageLabel"));
	}

	// The channel list shows the channels that fit its screen; a drag upward brings those further down into view.
	[Fact]
	public void ChannelListShowsWhatFitsAndScrollsByDrag()
	{
		const string channels = "ChatUI(Clone)/channelInfoCamera/channelPanel";
		host_.Execute("click " + Chat + "/channelButton");
		Assert.Contains("label=\"5\"", host_.Execute("show " + channels));
		// An empty answer means the drag was done; 1500 upward scrolls well past the first slots.
		Assert.Equal("", host_.Execute("drag " + channels + "/channelGrid/ChatChannelSlot(Clone)[1] 0 1500"));
		string shown = host_.Execute("show " + channels);
		Assert.Contains("label=\"12\"", shown);
		Assert.DoesNotContain("label=\"1\"", shown);
	}

	// A line typed goes through the server to every client of the channel (a second one, the test's), and theirs comes back.
	[Fact]
	public void MessageReachesEveryClientInTheChannel()
	{
		var received = new List<string>();
		var other = host_.Server.State.CreateAccount("other-device", "Other");
		// This key and timestamp match the KBLogin call below; the expiry never passes.
		other.ChatLoginKey = "k";
		other.ChatLoginTimestamp = "1";
		other.ChatLoginExpiresAt = long.MaxValue;
		var client = new NetClient();
		var proxy = new PVPServerC2S.Proxy();
		var stub = new PVPServerS2C.Stub();
		client.AttachProxy(proxy);
		client.AttachStub(stub);
		// After login, the client joins the channel the login result gave.
		stub.LoginResult = (r, c, result, ch, msg) => proxy.JoinChannel(HostID.HostID_Server, RmiContext.ReliableSend, ch);
		stub.JoinChannelResult = (r, c, result, ch) => true;
		stub.Chat = (r, c, msg) => { lock (received) received.Add(msg); return true; };
		client.JoinServerCompleteHandler = (info, reply) => proxy.KBLogin(HostID.HostID_Server, RmiContext.SecureReliableSend, "k", 0, other.OpenId, "Other", "1");
		client.Connect(new NetConnectionParam { serverPort = (ushort)host_.Server.Chat.Nodes[0].Port, protocolVersion = GameServer.ChatServer.ProtocolVersion });
		try
		{
			// FrameMove pumps the second client's callbacks each round; two members means both
			// clients are in channel 1.
			Until(() => { client.FrameMove(); return host_.Server.Chat.ChannelMembers(1).Count == 2; });

			host_.Execute("type " + Chat + "/inputPanel/input Hello all");
			// Lines travel percent-encoded (space as %20) and are shown decoded.
			Until(() => { client.FrameMove(); lock (received) return received.Any(m => m.Contains("Hello%20all")); });
			Assert.Contains("label=\" Hello all\"", host_.Execute("show " + Chat + "/listPanel"));
			Assert.Contains("label=\" Hello all\"", host_.Execute("show ChatUI(Clone)/rootCamera/chatButtonObject/preview"));

			proxy.SendChat(HostID.HostID_Server, RmiContext.ReliableSend, "CO", "Hi%20Tester");
			Until(() => host_.Execute("show " + Chat + "/listPanel").Contains("label=\" Hi Tester\""));
			Assert.Contains("label=\"Other\"", host_.Execute("show " + Chat + "/listPanel"));
			// The server keeps both lines, in the order they were sent.
			Assert.Equal(new[] { "Hello%20all", "Hi%20Tester" }, host_.Server.Chat.Lines.Select(l => l.Message));
		}
		finally { client.Disconnect(); }
	}

	// The chat server goes away: the list says so; the client retries and is back in a channel once the server is.
	[Fact]
	public void LosingTheServerShowsItAndTheClientRetries()
	{
		host_.Server.Chat.Stop();
		Until(() => host_.Execute("show " + Chat + "/listPanel").Contains("label=\"Disconnected from the chat server.\""));
		Assert.Equal(ChatClient.State.NotConnected, ChatUI.instance.chatClient.GetConnectionStatus());

		host_.Server.Chat.Start();
		// A longer limit, since the client's retry delay counts real seconds.
		Until(() => host_.Server.Chat.ChannelMembers(1).Contains(Me.OpenId), 25);
		Until(() => ChatUI.instance.chatClient.GetConnectionStatus() == ChatClient.State.JoinChannel);
	}
}
