// The game's server stand-in: the shop paths: shop events, buying and gifting, honor exchange, store billing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace GameServer
{
    public sealed partial class GameApi
    {
        private void AddShop()
        {
            Add("getshopevent", GetShopEvent);
            Add("buyitem", BuyItem);
            Add("exchangehonorpnt", ExchangeHonorPoint);
            Add("billingstart", BillingStart);
            Add("billingverify", BillingVerify);
            Add("billingconsume", BillingConsume);
            LoginFields.Add(ShopLoginFields);
        }

        // The account that login creates for a player who has played before holds league points (the friend list reports them).
        private void ShopLoginFields(Account a, Dictionary<string, object> answer)
        {
            if (!a.IsNew || string.IsNullOrEmpty(Settings.RegisterNick)) return;
            a.ConquestPnt = Settings.RegisterConquestPnt;
            a.VictoryPnt = Settings.RegisterVictoryPnt;
            a.Honor = Settings.RegisterHonor;
        }

        // Price types (ITEM_PRICE_TYPE) and message reward types (REWARD_TYPE) the game uses.
        private const int PriceCoin = 1, PriceCash = 2, PriceFriendPoint = 3, PriceFree = 100;
        private const int RewardCoin = 2, RewardCash = 4, RewardLife = 5;

        // The game's own shop tables (data/text/data/*.txt, what ShopItemList and PointShopDataManager read).
        private JsonElement ShopTable(string file)
        {
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(Settings.DataFolder, "text", "data", file))))
                return doc.RootElement.Clone();
        }

        // The row of shopItemList.txt in tab `category` with that id (or, with category 0, the row of that store item id).
        private JsonElement? ShopRow(int category, int id, string itemId = null)
        {
            foreach (JsonElement tab in ShopTable("shopItemList.txt").GetProperty("shop").EnumerateArray())
            {
                if (itemId == null && tab.GetProperty("tab").GetInt32() != category) continue;
                foreach (JsonElement row in tab.GetProperty("list").EnumerateArray())
                    if (itemId == null ? Int(row, "id") == id : Str(row, "itemid") == itemId) return row;
            }
            return null;
        }

        // The goods of pointshopItemList.txt for that shop type and id.
        private JsonElement? PointShopRow(int shopType, int id)
        {
            foreach (JsonElement shop in ShopTable("pointshopItemList.txt").EnumerateArray())
            {
                if (Int(shop, "shop_type") != shopType) continue;
                foreach (JsonElement tab in shop.GetProperty("tabs").EnumerateArray())
                    foreach (JsonElement row in tab.GetProperty("items").EnumerateArray())
                        if (Int(row, "id") == id) return row;
            }
            return null;
        }

        private static int Int(JsonElement row, string name) => row.TryGetProperty(name, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : 0;
        private static string Str(JsonElement row, string name) => row.TryGetProperty(name, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;

        // The shop's running events (ServerSettings.ShopEvent), a JSON object; none: empty.
        private JsonElement ShopEvents()
        {
            using (JsonDocument doc = JsonDocument.Parse(string.IsNullOrEmpty(Settings.ShopEvent) ? "{}" : Settings.ShopEvent))
                return doc.RootElement.Clone();
        }

        // getshopevent: the shop's running events (bonuses, discounts, event goods, first-buy bonuses) as ShopPopupUI reads
        // them; the first-buy event only for a user who has bought nothing in the store yet.
        private Answer GetShopEvent(Request r)
        {
            var answer = new Dictionary<string, object>
            {
                ["bonus_list"] = new object[0], ["discount_list"] = new object[0], ["gacha_bonus_list"] = new object[0],
                ["shop_event_list"] = new object[0], ["buy_bonus_event_list"] = new object[0], ["luckybox"] = false,
            };
            JsonElement events = ShopEvents();
            foreach (JsonProperty p in events.EnumerateObject()) answer[p.Name] = p.Value;
            answer["first_buy_event"] = events.TryGetProperty("first_buy_event", out JsonElement first) && first.ValueKind == JsonValueKind.True && r.User.CentsSpent == 0;
            return Answer.Json(answer);
        }

        // A goods' price: its event price (a bonus_list or discount_list entry's price, the last one, as ShopPopupUI reads
        // them), or the table's.
        private int ShopPrice(int category, int index, JsonElement row)
        {
            int price = Int(row, "price");
            JsonElement events = ShopEvents();
            foreach (string list in new[] { "bonus_list", "discount_list" })
                if (events.TryGetProperty(list, out JsonElement entries))
                    foreach (JsonElement e in entries.EnumerateArray())
                        if (Int(e, "category") == category && Int(e, "goods_index") == index && Int(e, "price") > 0) price = Int(e, "price");
            return price;
        }

        // buyitem?category=&index=[&fopenid=]: pays the row's price (or its event price) and grants it (to the friend's message box with fopenid).
        private Answer BuyItem(Request r)
        {
            Account a = r.User;
            if (!int.TryParse(r["category"], out int category) || !int.TryParse(r["index"], out int index)) return Answer.Error("invalid-parameter");
            JsonElement? found = ShopRow(category, index);
            if (found == null) return Answer.Error("invalid-parameter-index");
            JsonElement row = found.Value;
            Account friend = null;
            if (!string.IsNullOrEmpty(r["fopenid"]))
            {
                friend = State.ByOpenId(r["fopenid"]);
                if (friend == null || !a.Friends.Contains(friend.OpenId) && !a.FacebookFriendIds.Contains(friend.FacebookId)) return Answer.Error("not-friend");
                if (Int(row, "grant_coin") == 0 && Int(row, "grant_cash") == 0) return Answer.Error("not-gift-item");
            }
            int price = ShopPrice(category, index, row);
            if (Int(row, "grant_ctype") != 0 && friend == null && (a.TutorialStep & TutorialGachaStep) == 0) price = 0;   // the tutorial's summon (ShopItemSlot.CheckPrice) is free
            switch (Int(row, "pricetype"))
            {
                case PriceCoin: if (a.Coin < price) return Answer.Error("not-enough-coin"); break;
                case PriceCash: if (a.Cash < price) return Answer.Error("not-enough-cash"); break;
                case PriceFriendPoint: if (a.Friendship < price) return Answer.Error("not-enough-friendship-pnt"); break;
                case PriceFree: break;
                default: return Answer.Error("invalid-price-type");   // store goods go through billing, honor goods through exchangehonorpnt
            }
            int ctype = Int(row, "grant_ctype");
            if (ctype != 0 && friend == null && a.Characters.Count >= CharSlots(a)) return Answer.Error("not-enough-character-slot");
            switch (Int(row, "pricetype"))
            {
                case PriceCoin: a.Coin -= price; break;
                case PriceCash: a.Cash -= price; break;
                case PriceFriendPoint: a.Friendship -= price; break;
            }

            var answer = new Dictionary<string, object>();
            if (friend != null)
            {
                bool coin = Int(row, "grant_coin") != 0;
                friend.AddMessage(new Message
                {
                    SendOpenId = a.OpenId, SendNick = a.Nick, SendCtype = LeaderCtype(a), SendType = 0,
                    MsgType = coin ? RewardCoin : RewardCash, Qty = coin ? Int(row, "grant_coin") : Int(row, "grant_cash"),
                    KeepUntil = GameState.Now + 7 * 24 * 3600,
                });
            }
            else
            {
                if (ctype != 0)
                {
                    Character c = a.AddCharacter(ctype);
                    answer["gacha_list"] = new object[] { new Dictionary<string, object> { ["character"] = new Dictionary<string, object> { ["csn"] = c.Csn, ["ctype"] = c.Ctype } } };
                }
                a.Coin += Int(row, "grant_coin");
                a.Cash += Int(row, "grant_cash");
                if (Int(row, "grant_coin") != 0) answer["addCoin"] = Int(row, "grant_coin");
            }
            answer["coin"] = a.Coin;
            answer["cash"] = a.Cash;
            answer["friendship_pnt"] = a.Friendship;
            answer["now"] = GameState.Now;
            return Answer.Json(answer);
        }

        private static int LeaderCtype(Account a)
        {
            Character leader = a.Characters.Find(c => c.Csn == a.Csn);
            return leader != null ? leader.Ctype : 0;
        }

        // exchangehonorpnt?category=&goods_index=: the point shop's goods for that shop's points, sent to the message box.
        // exchangehonorpnt?goods_index=: the shop's honor tab (tab 6) goods for honor, sent to the message box.
        private Answer ExchangeHonorPoint(Request r)
        {
            Account a = r.User;
            if (string.IsNullOrEmpty(r["goods_index"])) return Answer.Error("missing-goods_index");
            if (!int.TryParse(r["goods_index"], out int index)) return Answer.Error("invalid-goods_index");
            JsonElement row;
            var answer = new Dictionary<string, object>();
            if (r["category"] != null)
            {
                if (!int.TryParse(r["category"], out int shopType) || shopType < 1 || shopType > 3) return Answer.Error("invalid-parameter-category");
                JsonElement? found = PointShopRow(shopType, index);
                if (found == null) return Answer.Error("invalid-goods_index");
                row = found.Value;
                int point = Int(row, "point");
                if (Int(row, "grade") > a.LeagueGrade) return Answer.Error("low_league");
                int have = shopType == 1 ? a.ConquestPnt : shopType == 2 ? a.VictoryPnt : a.HonorPnt;
                if (have < point) return Answer.Error("low_pnt");
                if (shopType == 1) answer["survival_honor_pnt"] = a.ConquestPnt -= point;
                else if (shopType == 2) answer["pvp_honor_pnt"] = a.VictoryPnt -= point;
                else answer["honor_pnt"] = a.HonorPnt -= point;
            }
            else
            {
                JsonElement? found = ShopRow(6, index);
                if (found == null) return Answer.Error("invalid-goods_index");
                row = found.Value;
                if (a.Honor < Int(row, "price")) return Answer.Error("not-enough-honor-pnt");
                answer["honor_pnt"] = a.Honor -= Int(row, "price");
            }
            int type = Int(row, "grant_cash") != 0 ? RewardCash : Int(row, "grant_life") != 0 ? RewardLife : RewardCoin;
            a.AddMessage(new Message
            {
                SendType = 5, MsgType = type, KeepUntil = GameState.Now + 7 * 24 * 3600,
                Qty = type == RewardCash ? Int(row, "grant_cash") : type == RewardLife ? Int(row, "grant_life") : Int(row, "grant_coin"),
            });
            answer["msg_type"] = type;
            return Answer.Json(answer);
        }

        // billingstart?itemid=&openid=&storetype=: opens a store purchase of that item: its transaction id and price.
        private Answer BillingStart(Request r)
        {
            Account a = r.User;
            if (r["openid"] != a.OpenId) return Answer.Error("invalid-openid");
            JsonElement? found = ShopRow(0, 0, r["itemid"] ?? string.Empty);
            if (found == null) return Answer.Error("invalid-itemid");
            string tid = Guid.NewGuid().ToString("N");
            a.OpenBillings[tid] = r["itemid"];
            return Answer.Json(new Dictionary<string, object>
            {
                ["tid"] = tid, ["productId"] = r["itemid"], ["amount"] = Int(found.Value, "price"),
                ["regist_data"] = a.OpenId, ["block-message?"] = false,
            });
        }

        // billingverify?purchases=BASE64&storetype=&cID=: the store's paid purchases (one, or the list of unconsumed ones);
        // each one billingstart opened for this user is granted once. The answer names the granted transactions.
        private Answer BillingVerify(Request r)
        {
            Account a = r.User;
            string text;
            try { text = Encoding.UTF8.GetString(Convert.FromBase64String((r["purchases"] ?? string.Empty).Replace(' ', '+'))); }
            catch (FormatException) { return Answer.Error("invalid-purchases"); }
            var purchases = new List<JsonElement>();
            try
            {
                JsonElement root = JsonDocument.Parse(text).RootElement;
                if (root.ValueKind == JsonValueKind.Array) purchases.AddRange(root.EnumerateArray());
                else purchases.Add(root);
            }
            catch (JsonException) { return Answer.Error("invalid-purchases"); }

            var granted = new List<object>();
            var tids = new List<string>();
            foreach (JsonElement p in purchases)
            {
                string tid = Str(p, "transactionId"), item = Str(p, "itemId");
                if (tid == null || !a.OpenBillings.TryGetValue(tid, out string opened) || opened != item) continue;
                a.OpenBillings.Remove(tid);
                JsonElement row = ShopRow(0, 0, item).Value;
                a.Cash += Int(row, "grant_cash");
                a.CentsSpent += Int(row, "price");
                granted.Add(new Dictionary<string, object> { ["transactionId"] = tid });
                tids.Add(tid);
            }
            return Answer.Json(new Dictionary<string, object>
            {
                ["cash"] = a.Cash, ["verify_data"] = string.Join(",", tids), ["succ_ids"] = granted, ["total_cent_spent"] = a.CentsSpent,
            });
        }

        // billingconsume?storetype=&purchases=: the game consumed the granted purchases in the store.
        private Answer BillingConsume(Request r) => Answer.Json(new Dictionary<string, object> { ["err"] = 0 });
    }
}
