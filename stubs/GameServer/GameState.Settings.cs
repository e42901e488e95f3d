// The game's server stand-in: each user's settings side: message and info blocking, push choices, the temporary key that links another device.
using System.Collections.Generic;

namespace GameServer
{
    public sealed partial class Account
    {
        public bool MessageBlocked;        // blockmessage: no messages from others
        public bool InfoBlocked;           // blockmyinfo: my info hidden from others
        public bool CouponEnabled = true;  // the game info page offers the coupon view
        public bool PushStamina = true;    // pushsetting: pushes when hearts are full, for a friend request, for a friend who connects
        public bool PushAddFriend, PushConnectFriend;
        public string TempKey;             // linkdevicebytempkey: the key another device enters to take this account
        public long TempKeyUntil;          // unix time the key stops working
    }

    public sealed partial class GameState
    {
        // The account that the temp key names (while it works), or null.
        public Account ByTempKey(string key)
        {
            foreach (Account a in byOpenId_.Values)
                if (a.TempKey == key && Now < a.TempKeyUntil) return a;
            return null;
        }

        // The device (player id) signs in to that account from now on.
        public void LinkDevice(string playerId, Account a)
        {
            byPlayerId_[playerId] = a;
            a.TempKey = null;
        }
    }
}
