// The game's server stand-in: a user's profile (UserInfoMain): friendinfo?fopenid= answers that user's party, characters,
// scores and leagues ({detail: {...}}); the profile's own buttons use the friend paths (GameApi.Friend.cs).
using System;
using System.Collections.Generic;

namespace GameServer
{
    public sealed partial class GameApi
    {
        private void AddUserInfo()
        {
            Add("friendinfo", FriendInfo);
        }

        private Answer FriendInfo(Request r)
        {
            Account f = State.ByOpenId(r["fopenid"]);
            if (f == null) return Answer.Error("user-not-found");
            var characters = new List<object>();
            foreach (Character c in f.Characters)
            {
                var row = new Dictionary<string, object> { ["csn"] = c.Csn, ["ctype"] = c.Ctype, ["exp"] = c.Exp, ["enchant_lv"] = c.EnchantLv };
                foreach (var part in new[] { Tuple.Create("weapon", c.WeaponIsn), Tuple.Create("armor", c.ArmorIsn), Tuple.Create("necklace", c.NecklaceIsn), Tuple.Create("ring", c.RingIsn) })
                {
                    Item item = f.Inventory.Find(i => i.Isn == part.Item2 && part.Item2 != 0);
                    row[part.Item1 + "_item_id"] = item != null ? item.ItemId : 0;
                    row[part.Item1 + "_enchant_lv"] = item != null ? item.EnchantLv : 0;
                }
                characters.Add(row);
            }
            return Answer.Json(new Dictionary<string, object>
            {
                ["detail"] = new Dictionary<string, object>
                {
                    ["csn"] = f.Csn, ["slot2_csn"] = f.Slot2Csn, ["slot3_csn"] = f.Slot3Csn, ["img_url"] = Uri.EscapeDataString(f.ImageUrl ?? string.Empty),
                    ["block_info"] = f.InfoBlocked && f != r.User, ["is_guest"] = false, ["characters"] = characters,
                    ["hunt_pnt"] = f.BossScore, ["survival_score"] = f.SurvivalScore,
                    ["pvp_league"] = League(f, "pvp"), ["survival_league"] = League(f, "survival"), ["boss_league"] = League(f, "boss"),
                },
            });
        }

        // A user's league (LeagueType: 1 bronze, 2 silver, 3 gold) in a mode, from the user's standing among that mode's
        // players (GameState.Modes.cs: plays and scores): the best third gold, the next third silver, the rest and non-players bronze.
        private int League(Account a, string mode)
        {
            List<Account> ranked = Ranked(mode);
            int place = ranked.IndexOf(a);
            if (place < 0) return 1;
            return 3 - place * 3 / ranked.Count;
        }
    }
}
