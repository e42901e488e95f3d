// The game's server stand-in: the game API (ServerInfo's websvr): one method per path, answering the fields the game's handlers read.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace GameServer
{
    public sealed partial class GameApi
    {
        private readonly Server server_;
        private readonly Dictionary<string, Func<Request, Answer>> paths_ = new Dictionary<string, Func<Request, Answer>>();
        // Paths that need no session ("sid").
        private readonly HashSet<string> open_ = new HashSet<string>();

        private ServerSettings Settings => server_.Settings;
        private GameState State => server_.State;

        public GameApi(Server server)
        {
            server_ = server;
            Add("getversion", GetVersion, open: true);
            Add("prelogin", PreLogin, open: true);
            Add("getnickname", GetNickname, open: true);
            Add("login", Login);
            Add("friendlist", FriendList);
            Add("getfacebookfriendlist", GetFacebookFriendList);
            Add("withdrawcancel", WithdrawCancel);
            AddFriend();
            AddChat();
            AddBattle();
            AddModes();
            AddPvp();
            AddGrowth();
            AddTutorial();
            AddLobby();
            AddShop();
            AddMission();
            AddSettings();
            AddHistory();
            AddUserInfo();
        }

        // Login answer fields that other areas add (registered in their Add<Area>).
        public readonly List<Action<Account, Dictionary<string, object>>> LoginFields = new List<Action<Account, Dictionary<string, object>>>();

        // Later paths register here the same way.
        public void Add(string path, Func<Request, Answer> handler, bool open = false)
        {
            paths_[path] = handler;
            if (open) open_.Add(path);
        }

        public Answer Handle(Request r)
        {
            if (!paths_.TryGetValue(r.Path, out Func<Request, Answer> handler)) return Answer.NotFound(r.Path);
            r.User = State.BySid(r["sid"]);
            if (r.User == null && !open_.Contains(r.Path)) return Answer.Error("expire-session");
            lock (State.Lock) return handler(r);
        }

        // ---- CDN side of the patch ----

        // getversion?platform=&ver=: the patch's file list.
        private Answer GetVersion(Request r) => Answer.Json(server_.Cdn.VersionList());

        // ---- sign-in ----

        // prelogin (POST pid, cid, usertoken, gametoken, platform): a session for the signed-in player.
        private Answer PreLogin(Request r)
        {
            string pid = r["pid"];
            if (string.IsNullOrEmpty(pid)) return Answer.Error("prelogin-missing-pid");
            if (string.IsNullOrEmpty(r["gametoken"])) return Answer.Error("prelogin-invalid-token");
            Account a = State.OpenSession(pid);
            return Answer.Json(new Dictionary<string, object>
            {
                ["sid"] = a.Sid,
                ["openid"] = a.OpenId,
                ["apk_token"] = a.ApkToken,
                ["aeskey"] = RandomHex(16),
                ["nextkey"] = RandomHex(16),
            });
        }

        // login?userid=&nick=&ver=&platform=&cert=&locale=: the account, created when it has no nickname yet and one is given.
        private Answer Login(Request r)
        {
            Account a = r.User;
            if (r["userid"] != a.OpenId) return Answer.Error("invalid-openid");
            if (CompareVersions(r["ver"], Settings.MinVersion) < 0) return Answer.Error("low-version");
            if (r["cert"] != Cert(a.ApkToken)) return Answer.Error("certification-error");
            a.IsNew = false;
            if (!a.IsCreated)
            {
                string nick = (r["nick"] ?? string.Empty).Trim();
                bool registered = nick.Length == 0 && !string.IsNullOrEmpty(Settings.RegisterNick);
                if (registered) nick = FreeNick(Settings.RegisterNick);
                if (nick.Length == 0) return Answer.Error("login-input-nick");
                if (!IsValidNick(nick)) return Answer.Error("login-bad-nick");
                if (State.ByNick(nick) != null) return Answer.Error("login-already-exist-nick");
                State.Create(a, nick);
                if (registered) Register(a);   // a player who has played before (GameApi.Growth.cs)
            }
            if (a.Withdrawn) return Answer.Error("login-withdraw");
            if (!string.IsNullOrEmpty(r["locale"])) a.Locale = r["locale"];
            if (!string.IsNullOrEmpty(r["img_url"])) a.ImageUrl = r["img_url"];
            long now = GameState.Now;
            a.LoginAt = now;
            a.RegenLife(now, Settings.LifeCooltime);

            var characters = new List<object>();
            foreach (Character c in a.Characters)
                characters.Add(new Dictionary<string, object>
                {
                    ["csn"] = c.Csn, ["ctype"] = c.Ctype, ["exp"] = c.Exp, ["enchant_lv"] = c.EnchantLv,
                    ["weapon_isn"] = c.WeaponIsn, ["armor_isn"] = c.ArmorIsn, ["necklace_isn"] = c.NecklaceIsn, ["ring_isn"] = c.RingIsn,
                });
            var inventory = new List<object>();
            foreach (Item i in a.Inventory)
                inventory.Add(new Dictionary<string, object> { ["isn"] = i.Isn, ["item_id"] = i.ItemId, ["equip_yn"] = i.Equipped, ["enchant_lv"] = i.EnchantLv });

            var answer = new Dictionary<string, object>
            {
                ["openid"] = a.OpenId,
                ["sid"] = a.Sid,
                ["nick"] = a.Nick,
                ["new-user?"] = a.IsNew,
                ["coin"] = a.Coin,
                ["cash"] = a.Cash,
                ["life"] = a.Life,
                ["max_life"] = a.MaxLife,
                ["life_cooltime"] = Settings.LifeCooltime,
                ["lifecharge"] = a.LifeChargeAt,
                ["now"] = now,
                ["csn"] = a.Csn,
                ["slot2csn"] = a.Slot2Csn,
                ["slot3csn"] = a.Slot3Csn,
                ["characters"] = characters,
                ["inventory"] = inventory,
                ["tutorial_step"] = a.TutorialStep,
                ["char_inven_cnt"] = Settings.MaxCharacters,
                ["item_inven_cnt"] = Settings.MaxItems,
            };
            foreach (Action<Account, Dictionary<string, object>> add in LoginFields) add(a, answer);   // fields other areas add
            return Answer.Json(answer);
        }

        // getnickname?pid=: the nickname of the account that player id signs in to (empty when it has none).
        private Answer GetNickname(Request r)
        {
            Account a = State.ByPlayerId(r["pid"]);
            return Answer.Json(new Dictionary<string, object> { ["nick"] = a != null && a.IsCreated ? a.Nick : string.Empty });
        }

        // withdrawcancel?userid=: keeps the account that was leaving.
        private Answer WithdrawCancel(Request r)
        {
            if (r["userid"] != r.User.OpenId) return Answer.Error("invalid-openid");
            r.User.Withdrawn = false;
            return Answer.Json(new Dictionary<string, object> { ["err"] = 0 });
        }

        // ---- friends ----

        // friendlist?locale=: the user's friends.
        private Answer FriendList(Request r)
        {
            var list = new List<Account>();
            foreach (string id in r.User.Friends)
            {
                Account f = State.ByOpenId(id);
                if (f != null && f.IsCreated) list.Add(f);
            }
            return Answer.Json(Friends(list));
        }

        // getfacebookfriendlist?my_fbid=&ffbids=a,b: the players among the user's Facebook friends.
        private Answer GetFacebookFriendList(Request r)
        {
            if (!string.IsNullOrEmpty(r["my_fbid"])) r.User.FacebookId = r["my_fbid"];
            var wanted = new HashSet<string>((r["ffbids"] ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries));
            r.User.FacebookFriendIds = wanted;   // the shop's gift goes to these too
            var list = new List<Account>();
            foreach (Account a in State.Accounts)
                if (a != r.User && a.IsCreated && wanted.Contains(a.FacebookId)) list.Add(a);
            return Answer.Json(Friends(list));
        }

        // The "friendlist" answer that FriendManager.FriendList reads.
        private Dictionary<string, object> Friends(List<Account> accounts)
        {
            var list = new List<object>();
            foreach (Account f in accounts)
            {
                Character leader = f.Characters.Find(c => c.Csn == f.Csn);
                list.Add(new Dictionary<string, object>
                {
                    ["openid"] = f.OpenId, ["nick"] = f.Nick, ["pid"] = f.PlayerId, ["fbid"] = f.FacebookId,
                    ["ctype"] = leader != null ? leader.Ctype : 0, ["lv"] = 1, ["login_dt"] = f.LoginAt,
                    ["locale"] = f.Locale, ["buddystate"] = 1,   // FRIEND_STATE.ISFRIEND
                });
            }
            return new Dictionary<string, object> { ["now"] = GameState.Now, ["friendlist"] = list };
        }

        // ---- helpers ----

        // The name, or the name with the lowest free number after it.
        private string FreeNick(string name)
        {
            string nick = name;
            for (int i = 2; State.ByNick(nick) != null; i++) nick = name + i;
            return nick;
        }

        // The nickname rule the title also checks: 2 to 14 letters or digits, spaces allowed between.
        public static bool IsValidNick(string nick)
        {
            int count = 0;
            foreach (char ch in nick)
            {
                if (char.IsLetterOrDigit(ch)) count++;
                else if (ch != ' ') return false;
            }
            return count >= 2 && count <= 14;
        }

        // The client's cert: lowercase hex SHA-256 of the token prelogin gave (what the security SDK computes).
        public static string Cert(string token) =>
            Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(token ?? string.Empty))).ToLowerInvariant();

        // "1.2.10" against "1.2.9", part by part; a missing or unreadable version is the lowest.
        public static int CompareVersions(string a, string b)
        {
            string[] x = (a ?? string.Empty).Split('.'), y = (b ?? string.Empty).Split('.');
            for (int i = 0; i < Math.Max(x.Length, y.Length); i++)
            {
                int.TryParse(i < x.Length ? x[i] : "0", NumberStyles.Integer, CultureInfo.InvariantCulture, out int p);
                int.TryParse(i < y.Length ? y[i] : "0", NumberStyles.Integer, CultureInfo.InvariantCulture, out int q);
                if (p != q) return p.CompareTo(q);
            }
            return 0;
        }

        private static string RandomHex(int bytes) => Convert.ToHexString(RandomNumberGenerator.GetBytes(bytes)).ToLowerInvariant();
    }
}
