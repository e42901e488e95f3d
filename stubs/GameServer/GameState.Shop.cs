// The game's server stand-in: each user's shop side: honor points and the store purchases started and not yet granted; the shop's events.
using System.Collections.Generic;

namespace GameServer
{
    public sealed partial class Account
    {
        public int Honor;                      // honor (the shop's honor tab, HonorChanging)
        public int ConquestPnt, VictoryPnt, HonorPnt;   // the point shop's points: marks of strength, of victory, honor
        public int LeagueGrade;                // the league grade the point shop's graded goods ask for
        // Store purchases billingstart opened (transaction id -> store item id); billingverify grants and closes them.
        public Dictionary<string, string> OpenBillings = new Dictionary<string, string>();
        public long CentsSpent;
        // The Facebook ids of the user's Facebook friends, as the game last reported them (getfacebookfriendlist): gifts may go to those who play.
        public HashSet<string> FacebookFriendIds = new HashSet<string>();
    }

    public sealed partial class ServerSettings
    {
        // A player who has played before (RegisterNick) holds these league points: marks of strength, of victory, and honor.
        public int RegisterConquestPnt = 300, RegisterVictoryPnt = 300, RegisterHonor = 300;
        // The shop's running events (getshopevent), a JSON object of the fields ShopPopupUI reads: bonus_list and discount_list
        // ([{"category":3,"goods_index":1,"price":8,"bonus_value":500}]: a goods' event price, which buyitem takes, and bonus),
        // gacha_bonus_list, shop_event_list (the event goods on sale), buy_bonus_event_list ([{"item_id":"crystal_10"}]: store
        // goods with a first-buy bonus), first_buy_event (true: the first-buy bonus, for users who bought nothing yet), luckybox.
        public string ShopEvent = "";
    }
}
