// The game's server stand-in: its in-memory state: one account per player id, and the sessions.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public sealed class Character
    {
        public int Csn;
        public int Ctype;
        public int Exp;
        public int EnchantLv;
        public long WeaponIsn, ArmorIsn, NecklaceIsn, RingIsn;
    }

    public sealed class Item
    {
        public long Isn;
        public int ItemId;
        public bool Equipped;
        public int EnchantLv;
    }

    // A player's account. It exists from the first prelogin; it is created (has a nickname) at the first login that names one.
    public sealed partial class Account
    {
        public string OpenId;
        public string PlayerId;
        public string Nick;
        public bool IsCreated => Nick != null;
        public bool IsNew;                 // created at the last login
        public bool Withdrawn;             // asked to leave; a login offers to cancel it
        public string FacebookId = string.Empty;
        public string ImageUrl = string.Empty;
        public string Locale = "en";

        public int Coin, Cash;             // money and crystals
        public int Life, MaxLife;          // hearts
        public long LifeChargeAt;          // unix time of the next heart (0: full)
        public List<Character> Characters = new List<Character>();
        public int Csn, Slot2Csn, Slot3Csn;
        public List<Item> Inventory = new List<Item>();
        public long TutorialStep;
        public List<string> Friends = new List<string>();   // open ids

        // The session that prelogin gave, and the token the client's cert answers.
        public string Sid;
        public string ApkToken;
        public long LoginAt;

        private int nextCsn_ = 1;
        private long nextIsn_ = 1;

        public Character AddCharacter(int ctype)
        {
            var c = new Character { Csn = nextCsn_++, Ctype = ctype };
            Characters.Add(c);
            return c;
        }

        public Item AddItem(int itemId)
        {
            var i = new Item { Isn = nextIsn_++, ItemId = itemId };
            Inventory.Add(i);
            return i;
        }

        // Hearts come back one per cooltime up to the maximum.
        public void RegenLife(long now, int cooltime)
        {
            while (Life < MaxLife && LifeChargeAt > 0 && now >= LifeChargeAt)
            {
                Life++;
                LifeChargeAt = Life < MaxLife ? LifeChargeAt + cooltime : 0;
            }
            if (Life >= MaxLife) LifeChargeAt = 0;
        }
    }

    public sealed partial class GameState
    {
        private readonly ServerSettings settings_;
        private readonly Dictionary<string, Account> byOpenId_ = new Dictionary<string, Account>();
        private readonly Dictionary<string, Account> byPlayerId_ = new Dictionary<string, Account>();
        private readonly Dictionary<string, Account> bySid_ = new Dictionary<string, Account>();
        private int nextOpenId_ = 100001;

        // Everything that reads or changes the state holds this lock.
        public readonly object Lock = new object();

        public GameState(ServerSettings settings) { settings_ = settings; }

        public static long Now => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        public IEnumerable<Account> Accounts
        {
            get { lock (Lock) return new List<Account>(byOpenId_.Values); }
        }

        public Account ByOpenId(string openId) { lock (Lock) return openId != null && byOpenId_.TryGetValue(openId, out Account a) ? a : null; }
        public Account ByPlayerId(string pid) { lock (Lock) return pid != null && byPlayerId_.TryGetValue(pid, out Account a) ? a : null; }
        public Account BySid(string sid) { lock (Lock) return sid != null && bySid_.TryGetValue(sid, out Account a) ? a : null; }

        public Account ByNick(string nick)
        {
            lock (Lock)
                foreach (Account a in byOpenId_.Values)
                    if (a.IsCreated && string.Equals(a.Nick, nick, StringComparison.OrdinalIgnoreCase)) return a;
            return null;
        }

        // The player's account (made, not yet created, on first sight) with a new session.
        public Account OpenSession(string playerId)
        {
            lock (Lock)
            {
                if (!byPlayerId_.TryGetValue(playerId, out Account a))
                {
                    a = new Account { PlayerId = playerId, OpenId = (nextOpenId_++).ToString() };
                    byPlayerId_[playerId] = a;
                    byOpenId_[a.OpenId] = a;
                }
                if (a.Sid != null) bySid_.Remove(a.Sid);
                a.Sid = Guid.NewGuid().ToString("N");
                a.ApkToken = Guid.NewGuid().ToString("N");
                bySid_[a.Sid] = a;
                return a;
            }
        }

        // An account that already exists for that player id (a returning player), as a test or the server's --account sets up.
        public Account CreateAccount(string playerId, string nick)
        {
            lock (Lock)
            {
                Account a = OpenSession(playerId);
                if (!a.IsCreated) Create(a, nick);
                a.IsNew = false;
                return a;
            }
        }

        // Gives the account its nickname and a new player's belongings.
        public void Create(Account a, string nick)
        {
            lock (Lock)
            {
                a.Nick = nick;
                a.IsNew = true;
                a.Coin = settings_.StartCoin;
                a.Cash = settings_.StartCash;
                a.MaxLife = settings_.MaxLife;
                a.Life = Math.Min(settings_.StartLife, a.MaxLife);
                a.LifeChargeAt = a.Life < a.MaxLife ? Now + settings_.LifeCooltime : 0;
                foreach (int ctype in settings_.StartCharacters) a.AddCharacter(ctype);
                if (a.Characters.Count > 0) a.Csn = a.Characters[0].Csn;
                if (a.Characters.Count > 1) a.Slot2Csn = a.Characters[1].Csn;
                if (a.Characters.Count > 2) a.Slot3Csn = a.Characters[2].Csn;
            }
        }
    }
}
