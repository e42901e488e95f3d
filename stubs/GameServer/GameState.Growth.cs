// The game's server stand-in: per-user state of character growth: summon pieces, a compose awaiting confirmation,
// and the belongings and account of a player who has played before (ServerSettings.RegisterNick).
using System.Collections.Generic;

namespace GameServer
{
    public sealed partial class Account
    {
        public Dictionary<int, int> CharSummons = new Dictionary<int, int>();   // char id -> summon pieces
        public Dictionary<int, int> ItemSummons = new Dictionary<int, int>();   // item id -> summon pieces
        public int EnhanceCount, EvolveComposeCount, CharSummonCount, ItemSummonCount;
        public int ComposeCsn;                                                  // the composed character awaiting confirmation (0: none)
        public int RandomItemId;                                                // the random one-shot item bought for the next game
        public int CharInvenCnt, ItemInvenCnt;                                  // character / item slots extended (0: ServerSettings.MaxCharacters / MaxItems)
    }

    public sealed partial class ServerSettings
    {
        // A player who has played before (RegisterNick): tutorials cleared, and these characters (ctype, level, enchant), items and summon pieces.
        public long RegisterTutorialStep = 0x7FFFF;
        public int[][] RegisterCharacters = { new[] { 2, 20, 5 }, new[] { 2, 20, 5 }, new[] { 1, 1, 0 }, new[] { 1, 1, 0 } };
        public int[] RegisterItems = { 101, 175, 101, 501 };
        public Dictionary<int, int> RegisterCharSummons = new Dictionary<int, int> { [4] = 3 };
        public Dictionary<int, int> RegisterItemSummons = new Dictionary<int, int> { [301] = 3 };
        // The registered account was withdrawn: its login offers to cancel that (withdrawcancel).
        public bool RegisterWithdrawn;
        // Days since the registered account was made: from 1 on, the lobby offers the next-day login reward (getloginreward).
        public int RegisterAgeDays;
        public int RandomItemCoin = 1000;
        public int[] RandomItemIds = { 1, 2, 3, 4, 5 };
        // extendslot: crystals per extension, slots it adds, and the most slots there can be (the game's CommonUtil.*InvenExtend*).
        public int InvenExtendCost = 10, InvenExtendCount = 5, InvenExtendMax = 200;
    }
}
