// The game's server stand-in: each user's history (the monsters met are the kinds the user holds; the themes whose reward was received).
using System.Collections.Generic;

namespace GameServer
{
    public sealed partial class Account
    {
        public HashSet<int> HistoryRewarded = new HashSet<int>();     // themes whose completion monster was received
    }
}
