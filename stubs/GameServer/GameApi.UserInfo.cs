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
            int league = Math.Max(1, f.LeagueGrade);
            return Answer.Json(new Dictionary<string, object>
            {
                ["detail"] = new Dictionary<string, object>
                {
                    ["csn"] = f.Csn, ["slot2_csn"] = f.Slot2Csn, ["slot3_csn"] = f.Slot3Csn, ["img_url"] = Uri.EscapeDataString(f.ImageUrl ?? string.Empty),
                    ["block_info"] = f.InfoBlocked && f != r.User, ["is_guest"] = false, ["characters"] = characters,
                    ["hunt_pnt"] = f.BossScore, ["survival_score"] = f.SurvivalScore,
                    ["pvp_league"] = league, ["survival_league"] = league, ["boss_league"] = league,
                },
            });
        }
    }
}
