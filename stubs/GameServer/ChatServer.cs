// The game's chat server stand-in: ProudNet-stand-in servers on 127.0.0.1 (one per server list entry) that receive the game's
// RMIs through the project's own PVPServerC2S.Stub and answer through a PVPServerS2C proxy: LoginResult, JoinChannelResult, Chat.
using System;
using System.Collections.Generic;
using System.Text.Json;
using Nettention.Proud;

namespace GameServer
{
    // One chat server of the server list: the nation it serves and its channel range.
    public sealed class ChatServerSetting
    {
        public string Nation;
        public int MinChannel, MaxChannel;
        public ChatServerSetting(string nation, int min, int max) { Nation = nation; MinChannel = min; MaxChannel = max; }
    }

    public sealed partial class ServerSettings
    {
        // The chat servers, each on its own port: the first on ChatPort (0: a free one), the others on free ports.
        public ChatServerSetting[] ChatServers =
        {
            new ChatServerSetting("en", 1, 100), new ChatServerSetting("tr", 101, 200), new ChatServerSetting("arab", 201, 300),
        };
        public int ChannelCapacity = 50;        // members per channel; a full channel answers -1
        public int ChatLoginKeySeconds = 600;   // how long a getchatloginhash key logs in
    }

    public sealed class ChatServer : IDisposable
    {
        // The game's protocol version (PluginsNetwork.protocolVersion): other clients are refused.
        public static readonly Guid ProtocolVersion = new Guid(0x5f090c82, 0x22ca, 0x4bf0, 0xa2, 0x2d, 0xb7, 0xe1, 0xbb, 0x08, 0xac, 0xdb);

        public sealed class Member
        {
            public HostID Host;
            public string OpenId;
            public string Nick;       // as the client sent it (URI-escaped)
            public int Channel;       // 0: in none
        }

        // A chat line the server passed on.
        public sealed class Line
        {
            public int Channel;
            public string OpenId, Nick, Type, Message;
        }

        public sealed class Node
        {
            public ChatServerSetting Range;
            public int Index;
            public int Port;
            internal NetServer Net;
            internal PVPServerS2C.Proxy Proxy;
            internal readonly Dictionary<HostID, Member> Members = new Dictionary<HostID, Member>();
        }

        private readonly Server server_;
        private readonly object lock_ = new object();
        private readonly List<Node> nodes_ = new List<Node>();
        private readonly List<Line> lines_ = new List<Line>();

        public IReadOnlyList<Node> Nodes => nodes_;
        public bool Running { get; private set; }

        public ChatServer(Server server)
        {
            server_ = server;
            ChatServerSetting[] ranges = server.Settings.ChatServers ?? new ChatServerSetting[0];
            for (int i = 0; i < ranges.Length; i++)
            {
                var node = new Node { Range = ranges[i], Index = i, Port = i == 0 ? server.Settings.ChatPort : 0 };
                node.Net = new NetServer();
                node.Proxy = new PVPServerS2C.Proxy();
                var stub = new PVPServerC2S.Stub();
                stub.KBLogin = (remote, ctx, hash, gid, openid, nick, timestamp) => KBLogin(node, remote, hash, openid, nick, timestamp);
                stub.JoinChannel = (remote, ctx, channel) => JoinChannel(node, remote, channel);
                stub.SendChat = (remote, ctx, type, msg) => SendChat(node, remote, type, msg);
                node.Net.AttachStub(stub);
                node.Net.AttachProxy(node.Proxy);
                node.Net.ClientLeaveHandler = (remote, info) => { lock (lock_) node.Members.Remove(remote); };
                nodes_.Add(node);
            }
            Start();
            if (nodes_.Count > 0) server.Settings.ChatPort = nodes_[0].Port;
        }

        // (Re)starts every chat server on its port.
        public void Start()
        {
            lock (lock_)
            {
                if (Running) return;
                foreach (Node n in nodes_)
                {
                    n.Net.Start(n.Port, ProtocolVersion);
                    n.Port = n.Net.Port;
                }
                Running = true;
            }
        }

        // Stops every chat server: each client's connection closes (the server is lost).
        public void Stop()
        {
            lock (lock_)
            {
                if (!Running) return;
                Running = false;
                foreach (Node n in nodes_) { n.Members.Clear(); n.Net.Stop(); }
            }
        }

        public void Dispose() => Stop();

        public List<Line> Lines { get { lock (lock_) return new List<Line>(lines_); } }

        // The members of a channel (open ids), on whichever server.
        public List<string> ChannelMembers(int channel)
        {
            var list = new List<string>();
            lock (lock_)
                foreach (Node n in nodes_)
                    foreach (Member m in n.Members.Values)
                        if (m.Channel == channel) list.Add(m.OpenId);
            return list;
        }

        // The server list's chat_server_list and chat_nation_list (ServerInfo's sChatServerInfo, sChatNationInfo).
        public List<object> ServerList()
        {
            var list = new List<object>();
            foreach (Node n in nodes_)
                list.Add(new Dictionary<string, object>
                {
                    ["min_channel"] = n.Range.MinChannel, ["max_channel"] = n.Range.MaxChannel, ["server_ip"] = "127.0.0.1",
                    ["server_port"] = n.Port, ["nation"] = n.Range.Nation, ["index"] = n.Index,
                });
            return list;
        }

        public List<object> NationList()
        {
            var list = new List<object>();
            foreach (Node n in nodes_)
                list.Add(new Dictionary<string, object> { ["nation"] = n.Range.Nation, ["min_channel"] = n.Range.MinChannel, ["max_channel"] = n.Range.MaxChannel });
            return list;
        }

        // ---- the RMIs (on the node's worker thread) ----

        // KBLogin: the key and timestamp getchatloginhash gave this open id. Answers the channel to join (the first with room).
        private bool KBLogin(Node node, HostID remote, string hash, string openid, string nick, string timestamp)
        {
            Account a = server_.State.ByOpenId(openid);
            bool ok;
            lock (server_.State.Lock)
                ok = a != null && !string.IsNullOrEmpty(hash) && hash == a.ChatLoginKey && timestamp == a.ChatLoginTimestamp
                    && GameState.Now <= a.ChatLoginExpiresAt;
            if (!ok)
            {
                node.Proxy.LoginResult(remote, RmiContext.ReliableSend, 0, 0, "hash-check-fail");
                return true;
            }
            int recommended;
            lock (lock_)
            {
                node.Members[remote] = new Member { Host = remote, OpenId = openid, Nick = nick };
                recommended = node.Range.MinChannel;
                while (recommended < node.Range.MaxChannel && Count(node, recommended) >= server_.Settings.ChannelCapacity) recommended++;
            }
            node.Proxy.LoginResult(remote, RmiContext.ReliableSend, 1, recommended, string.Empty);
            return true;
        }

        // JoinChannel: 1 joined; -1 the channel is full; 0 not logged in or the channel is not on this server.
        private bool JoinChannel(Node node, HostID remote, int channel)
        {
            int result;
            lock (lock_)
            {
                node.Members.TryGetValue(remote, out Member m);
                if (m == null || channel < node.Range.MinChannel || channel > node.Range.MaxChannel) result = 0;
                else if (m.Channel != channel && Count(node, channel) >= server_.Settings.ChannelCapacity) result = -1;
                else { m.Channel = channel; result = 1; }
            }
            node.Proxy.JoinChannelResult(remote, RmiContext.ReliableSend, result, channel);
            return true;
        }

        // SendChat: passed on as Chat (the JSON ChatClient.ProcessChatMessage reads) to every member of the sender's channel.
        private bool SendChat(Node node, HostID remote, string type, string msg)
        {
            var to = new List<HostID>();
            string json;
            lock (lock_)
            {
                if (!node.Members.TryGetValue(remote, out Member m) || m.Channel == 0) return true;
                lines_.Add(new Line { Channel = m.Channel, OpenId = m.OpenId, Nick = m.Nick, Type = type, Message = msg });
                foreach (Member other in node.Members.Values)
                    if (other.Channel == m.Channel) to.Add(other.Host);
                json = JsonSerializer.Serialize(new Dictionary<string, string> { ["nick"] = m.Nick, ["msg"] = msg, ["msg_type"] = type, ["openid"] = m.OpenId });
            }
            node.Proxy.Chat(to.ToArray(), RmiContext.ReliableSend, json);
            return true;
        }

        private static int Count(Node node, int channel)
        {
            int n = 0;
            foreach (Member m in node.Members.Values) if (m.Channel == channel) n++;
            return n;
        }
    }
}
