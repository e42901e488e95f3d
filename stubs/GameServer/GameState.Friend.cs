// The game's server stand-in: each user's friends side: friend requests, friendship points and the message box.
using System.Collections.Generic;

namespace GameServer
{
    // One message in a user's box (MessageList reads these fields); its reward goes to the user when read.
    public sealed class Message
    {
        public long Sn;
        public string SendOpenId = string.Empty;
        public string SendNick = string.Empty;
        public int SendCtype;
        public int SendType;               // MessageSendType: 0 from a user, 5 from the GM, 12 a new-year fortune
        public int MsgType;                // REWARD_TYPE: 1 a monster, 2 coin, 4 cash, 5 hearts, 6 friendship points, x01 / x03 a grade x monster / equipment gacha ticket
        public int Qty;
        public int MsgValue;               // a monster's id
        public long KeepUntil;             // unix time it is kept until
    }

    public sealed partial class Account
    {
        public HashSet<string> RequestsIn = new HashSet<string>();               // open ids that asked to be this user's friend
        public Dictionary<string, long> SentPointAt = new Dictionary<string, long>();  // friend open id -> when points were last sent
        public int Friendship, TodayFriendship, FriendshipSendCnt;
        public int InviteCnt;
        public HashSet<string> Invited = new HashSet<string>();                 // messenger ids invited
        public List<Message> Messages = new List<Message>();
        public bool WelcomeGiven;
        private long nextSn_ = 1;

        public Message AddMessage(Message m)
        {
            m.Sn = nextSn_++;
            Messages.Add(m);
            return m;
        }
    }

    public sealed partial class ServerSettings
    {
        public int MaxFriends = 50;
        public int MaxFriendshipPoint = 1000;
        public int GameFriendshipPoint = 10;   // what sending to a game friend gives each side
        public int FbFriendshipPoint = 20;     // ... to a messenger friend
        public int FriendPointCooltime = 3600; // seconds between two sends to the same friend (CommonData.friendpointCooltime)
        public int WelcomeGiftCoin = 500;      // the GM's gift in a new user's message box
        public int MessageKeepSeconds = 7 * 24 * 3600;
    }
}
