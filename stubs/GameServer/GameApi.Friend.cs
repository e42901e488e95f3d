// The game's server stand-in: the friends and messages paths (FriendManager, MyFriendList and its slots, MessageList), and the login's friendship points.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public sealed partial class GameApi
    {
        private void AddFriend()
        {
            LoginFields.Add((a, answer) => { answer["friendship"] = a.Friendship; answer["today_friendship_pnt"] = a.TodayFriendship; });
            Add("friendlist", FriendListAll);   // in place of the friends-only answer: requests and sends too
            Add("searchuser", SearchUser);
            Add("getrandombuddy", GetRandomBuddy);
            Add("addfriend", AddFriendRequest);
            Add("acceptfriend", AcceptFriend);
            Add("refusefriend", r => DropRequest(r, false));
            Add("canceladdfriend", r => DropRequest(r, true));
            Add("deletefriend", DeleteFriend);
            Add("sendfriendshippnt", SendFriendshipPoint);
            Add("sendfriendshippntmulti", SendFriendshipPointMulti);
            Add("getfriendshippnt", GetFriendshipPoint);
            Add("invitekakao", InviteKakao);
            Add("messages", Messages);
            Add("readmessage", ReadMessage);
        }

        private static bool AreFriends(Account a, Account b) => a.Friends.Contains(b.OpenId);

        // friendlist?locale=: friends (1), requests sent (2) and received (3), with login and send times.
        private Answer FriendListAll(Request r)
        {
            Account me = r.User;
            var list = new List<object>();
            foreach (Account f in State.Accounts)
            {
                if (f == me || !f.IsCreated) continue;
                int state = AreFriends(me, f) ? 1 : f.RequestsIn.Contains(me.OpenId) ? 2 : me.RequestsIn.Contains(f.OpenId) ? 3 : 0;
                if (state == 0) continue;
                Dictionary<string, object> u = UserEntry(f);
                u["buddystate"] = state;
                u["login_dt"] = f.LoginAt;
                u["locale"] = f.Locale;
                u["fbid"] = f.FacebookId;
                u["pid"] = f.PlayerId;
                u["block-message?"] = f.MessageBlocked;   // the friend's own setting (blockmessage)
                u["send_dt"] = me.SentPointAt.TryGetValue(f.OpenId, out long sent) ? sent : 0;   // 0: never sent (the game keeps the last entry's otherwise)
                list.Add(u);
            }
            return Answer.Json(new Dictionary<string, object> { ["now"] = GameState.Now, ["friendlist"] = list,
                ["honor_pnt"] = me.Honor, ["survival_honor_pnt"] = me.ConquestPnt, ["pvp_honor_pnt"] = me.VictoryPnt });   // the user's points
        }

        private static Dictionary<string, object> UserEntry(Account f)
        {
            Character leader = f.Characters.Find(c => c.Csn == f.Csn);
            return new Dictionary<string, object>
            {
                ["openid"] = f.OpenId, ["nick"] = f.Nick, ["ctype"] = leader != null ? leader.Ctype : 0, ["lv"] = 1,
            };
        }

        // searchuser?nick=: the users whose nickname holds the text ([{nick, ctype, openid}]).
        private Answer SearchUser(Request r)
        {
            string nick = (r["nick"] ?? string.Empty).Trim();
            if (nick.Length == 0) return Answer.Error("missing-nick");
            var list = new List<object>();
            foreach (Account a in State.Accounts)
                if (a.IsCreated && a.Nick.IndexOf(nick, StringComparison.OrdinalIgnoreCase) >= 0) list.Add(UserEntry(a));
            if (list.Count == 0) return Answer.Error("no-friend-found");
            return Answer.Json(list);
        }

        // getrandombuddy: a few users who are neither this user nor its friends ({buddy_list: [...]}).
        private Answer GetRandomBuddy(Request r)
        {
            var list = new List<object>();
            foreach (Account a in State.Accounts)
                if (a != r.User && a.IsCreated && !AreFriends(r.User, a) && list.Count < 5) list.Add(UserEntry(a));
            return Answer.Json(new Dictionary<string, object> { ["buddy_list"] = list });
        }

        private Account Other(Request r, out Answer error)
        {
            Account f = State.ByOpenId(r["fopenid"]);
            error = f == null || !f.IsCreated || f == r.User ? Answer.Error("no-friend-found") : null;
            return f;
        }

        // addfriend?fopenid=: a request to that user (ret 1), or friends at once when that user had asked first (ret 0).
        private Answer AddFriendRequest(Request r)
        {
            Account me = r.User, f = Other(r, out Answer error);
            if (error != null) return error;
            if (AreFriends(me, f)) return Answer.Error("already-friend");
            if (f.RequestsIn.Contains(me.OpenId)) return Answer.Error("already-request");
            if (me.Friends.Count >= Settings.MaxFriends) return Answer.Error("max-friend");
            int ret = 1;
            if (me.RequestsIn.Remove(f.OpenId))
            {
                if (f.Friends.Count >= Settings.MaxFriends) return Answer.Error("friend-cannot-recv");
                me.Friends.Add(f.OpenId);
                f.Friends.Add(me.OpenId);
                ret = 0;
            }
            else f.RequestsIn.Add(me.OpenId);
            return Answer.Json(new Dictionary<string, object> { ["ret"] = ret, ["exp"] = 0, ["f_pid"] = f.PlayerId, ["locale"] = f.Locale });
        }

        // acceptfriend?fopenid=: the request that user sent becomes a friendship.
        private Answer AcceptFriend(Request r)
        {
            Account me = r.User, f = Other(r, out Answer error);
            if (error != null) return error;
            if (!me.RequestsIn.Contains(f.OpenId)) return Answer.Error("no-friend-found");
            if (me.Friends.Count >= Settings.MaxFriends) return Answer.Error("max-friend");
            if (f.Friends.Count >= Settings.MaxFriends) return Answer.Error("friend-cannot-recv");
            me.RequestsIn.Remove(f.OpenId);
            me.Friends.Add(f.OpenId);
            f.Friends.Add(me.OpenId);
            return Answer.Json(new Dictionary<string, object> { ["err"] = 0 });
        }

        // refusefriend?fopenid= (a request received) / canceladdfriend?fopenid= (a request sent).
        private Answer DropRequest(Request r, bool sent)
        {
            Account me = r.User, f = Other(r, out Answer error);
            if (error != null) return error;
            bool removed = sent ? f.RequestsIn.Remove(me.OpenId) : me.RequestsIn.Remove(f.OpenId);
            return removed ? Answer.Json(new Dictionary<string, object> { ["err"] = 0 }) : Answer.Error("no-friend-found");
        }

        // deletefriend?fopenid=: both sides stop being friends.
        private Answer DeleteFriend(Request r)
        {
            Account me = r.User, f = Other(r, out Answer error);
            if (error != null) return error;
            if (!me.Friends.Remove(f.OpenId)) return Answer.Error("no-friend-found");
            f.Friends.Remove(me.OpenId);
            me.SentPointAt.Remove(f.OpenId);
            return Answer.Json(new Dictionary<string, object> { ["err"] = 0 });
        }

        // Sends friendship points to one friend: the friend gets them as a message, the sender as many (up to the maximum).
        private string Send(Account me, Account f, bool messenger, long now)
        {
            if (!AreFriends(me, f)) return "no-friend-found";
            if (me.SentPointAt.TryGetValue(f.OpenId, out long at) && now - at < Settings.FriendPointCooltime) return "send-friendship-cooltime";
            int pnt = messenger ? Settings.FbFriendshipPoint : Settings.GameFriendshipPoint;
            me.SentPointAt[f.OpenId] = now;
            me.FriendshipSendCnt++;
            Character leader = me.Characters.Find(c => c.Csn == me.Csn);
            f.AddMessage(new Message
            {
                SendOpenId = me.OpenId, SendNick = me.Nick, SendCtype = leader != null ? leader.Ctype : 0,
                SendType = 0, MsgType = 6, Qty = pnt, KeepUntil = now + Settings.MessageKeepSeconds,
            });
            if (me.TodayFriendship < Settings.MaxFriendshipPoint)
            {
                int add = Math.Min(pnt, Settings.MaxFriendshipPoint - me.Friendship);
                me.Friendship += Math.Max(0, add);
                me.TodayFriendship += pnt;
            }
            return null;
        }

        private Dictionary<string, object> PointAnswer(Account me) => new Dictionary<string, object>
        {
            ["friendship_pnt"] = me.Friendship, ["today_friendship_pnt"] = me.TodayFriendship, ["friendship_send_cnt"] = me.FriendshipSendCnt,
        };

        // sendfriendshippnt?fopenid=&type=(1 messenger friend, 0 game friend)
        private Answer SendFriendshipPoint(Request r)
        {
            Account me = r.User, f = Other(r, out Answer error);
            if (error != null) return error;
            string fail = Send(me, f, r["type"] == "1", GameState.Now);
            if (fail != null) return Answer.Error(fail);
            Dictionary<string, object> a = PointAnswer(me);
            a["block-message?"] = f.MessageBlocked;
            return Answer.Json(a);
        }

        // sendfriendshippntmulti?type=&fopenids=a&fopenids=b: to each friend that can be sent to; the ones sent to come back in "fopenids".
        private Answer SendFriendshipPointMulti(Request r)
        {
            Account me = r.User;
            var sent = new List<string>();
            long now = GameState.Now;
            string[] ids = r.Query.GetValues("fopenids") ?? new string[0];
            foreach (string id in ids)
            {
                Account f = State.ByOpenId(id);
                if (f != null && Send(me, f, r["type"] == "1", now) == null) sent.Add(id);
            }
            if (sent.Count == 0) return Answer.Error("no-friendship-pnt");
            Dictionary<string, object> a = PointAnswer(me);
            a["fopenids"] = string.Join(",", sent);
            return Answer.Json(a);
        }

        // getfriendshippnt?fopenid=: takes the points that friend sent (its unread point messages).
        private Answer GetFriendshipPoint(Request r)
        {
            Account me = r.User, f = Other(r, out Answer error);
            if (error != null) return error;
            List<Message> from = me.Messages.FindAll(m => m.MsgType == 6 && m.SendOpenId == f.OpenId);
            if (from.Count == 0) return Answer.Error("no-friendship-recv-cnt");
            foreach (Message m in from) TakeReward(me, m);
            return Answer.Json(PointAnswer(me));
        }

        // invitekakao?fid=: counts an invitation of a messenger friend (once per friend).
        private Answer InviteKakao(Request r)
        {
            string fid = r["fid"] ?? string.Empty;
            if (fid.Length == 0) return Answer.Error("no-friend-found");
            if (!r.User.Invited.Add(fid)) return Answer.Error("monthly-limit-same-user");
            r.User.InviteCnt++;
            return Answer.Json(new Dictionary<string, object> { ["invite_cnt"] = r.User.InviteCnt });
        }

        // messages: the user's message box (a new user finds the GM's welcome gift in it).
        private Answer Messages(Request r)
        {
            Account me = r.User;
            long now = GameState.Now;
            if (!me.WelcomeGiven && Settings.WelcomeGiftCoin > 0)
            {
                me.WelcomeGiven = true;
                me.AddMessage(new Message { SendNick = "GM", SendType = 5, MsgType = 2, Qty = Settings.WelcomeGiftCoin, KeepUntil = now + Settings.MessageKeepSeconds });
            }
            me.Messages.RemoveAll(m => m.KeepUntil <= now);
            var list = new List<object>();
            foreach (Message m in me.Messages)
                list.Add(new Dictionary<string, object>
                {
                    ["sn"] = m.Sn, ["send_openid"] = m.SendOpenId, ["send_nick"] = m.SendNick, ["send_ctype"] = m.SendCtype,
                    ["send_type"] = m.SendType, ["msg_type"] = m.MsgType, ["qty"] = m.Qty, ["msg_value"] = m.MsgValue, ["char_id"] = 0, ["keep_dt"] = m.KeepUntil,
                });
            return Answer.Json(new Dictionary<string, object> { ["now"] = now, ["messages"] = list });
        }

        // Takes the message's reward; the monster or item it gives (else null).
        private object TakeReward(Account me, Message m)
        {
            object added = null;
            switch (m.MsgType)
            {
                case 1: added = me.AddCharacter(m.MsgValue); break;
                case 2: me.Coin += m.Qty; break;
                case 4: me.Cash += m.Qty; break;
                case 5: me.Life += m.Qty; break;
                case 6: me.Friendship = Math.Min(Settings.MaxFriendshipPoint, me.Friendship + m.Qty); break;
                default:
                    if (m.MsgType % 100 == 1) added = me.AddCharacter(RandomCharacterOfGrade(m.MsgType / 100));
                    else if (m.MsgType % 100 == 3) added = me.AddItem(RandomItemOfGrade(m.MsgType / 100));
                    break;
            }
            me.Messages.Remove(m);
            return added;
        }

        // readmessage?sn=: takes one message's reward (sn -1: all gifts of coins, cash or hearts, -2: all friendship points);
        // the new totals, the monster or item it gave, and the read sns.
        private Answer ReadMessage(Request r)
        {
            Account me = r.User;
            long.TryParse(r["sn"], out long sn);
            List<Message> read = sn == -1 ? me.Messages.FindAll(m => (m.MsgType == 2 || m.MsgType == 4 || m.MsgType == 5) && m.SendType != 4)
                : sn == -2 ? me.Messages.FindAll(m => m.MsgType == 6)
                : me.Messages.FindAll(m => m.Sn == sn);
            if (read.Count == 0) return Answer.Error("no-messages");
            var sns = new List<long>();
            foreach (Message m in read)
            {
                if (m.MsgType == 6 && me.Friendship >= Settings.MaxFriendshipPoint) return Answer.Error("max-today-pnt");
                if (m.MsgType == 5 && me.Life >= me.MaxLife) return Answer.Error("already-max-life");
                if (m.MsgType % 100 == 1 && me.Characters.Count >= CharSlots(me)) return Answer.Error("not-enough-character-slot");
                if (m.MsgType % 100 == 3 && me.Inventory.Count >= ItemSlots(me)) return Answer.Error("not-enough-inventory-slot");
            }
            object added = null;
            foreach (Message m in read) { added = TakeReward(me, m) ?? added; sns.Add(m.Sn); }
            var answer = new Dictionary<string, object>
            {
                ["now"] = GameState.Now, ["coin"] = me.Coin, ["cash"] = me.Cash, ["life"] = me.Life, ["lifecharge"] = me.LifeChargeAt,
                ["friendship_pnt"] = me.Friendship, ["read_sn_list"] = sns, ["unread_msg_cnt"] = me.Messages.Count,
            };
            if (added is Character c) answer["character"] = new Dictionary<string, object> { ["csn"] = c.Csn, ["ctype"] = c.Ctype, ["exp"] = c.Exp };
            if (added is Item i) answer["item"] = new Dictionary<string, object> { ["isn"] = i.Isn, ["item_id"] = i.ItemId };
            return Answer.Json(answer);
        }
    }
}
