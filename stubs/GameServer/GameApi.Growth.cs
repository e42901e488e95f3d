// The game's server stand-in: character growth and management: enhance, evolve, compose (confirm, recompose),
// enhance an item, summons, the random one-shot item, equip, sell, and the party. Prices and draws come from the game's tables (data/text/data).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace GameServer
{
    public sealed partial class GameApi
    {
        private void AddGrowth()
        {
            Add("enhancecharacter", EnhanceCharacter);
            Add("evolvecharacter", r => EvolveOrCompose(r, false));
            Add("composecharacter", r => EvolveOrCompose(r, true));
            Add("confirmcomposecharacter", ConfirmCompose);
            Add("recomposecharacter", Recompose);
            Add("enhanceitem", EnhanceItem);
            Add("summonchar", SummonChar);
            Add("summonitem", SummonItem);
            Add("getrandomitem", GetRandomItem);
            Add("equip", Equip);
            Add("sellitem", SellItem);
            Add("sellcharacter", SellCharacter);
            Add("selectchar", SelectChar);
            Add("extendslot", ExtendSlot);
            LoginFields.Add((a, answer) =>
            {
                answer["char_summon_list"] = SummonList(a.CharSummons, "charid");
                answer["item_summon_list"] = SummonList(a.ItemSummons, "itemid");
                answer["char_inven_cnt"] = CharSlots(a);
                answer["item_inven_cnt"] = ItemSlots(a);
            });
        }

        // The belongings of a player who has played before (see ServerSettings.RegisterNick).
        private void Register(Account a)
        {
            a.TutorialStep = Settings.RegisterTutorialStep;
            foreach (int[] c in Settings.RegisterCharacters)
            {
                Character ch = a.AddCharacter(c[0]);
                ch.Exp = ExpForLevel(c[0], c[1]);
                ch.EnchantLv = c[2];
            }
            foreach (int id in Settings.RegisterItems) a.AddItem(id);
            foreach (KeyValuePair<int, int> kv in Settings.RegisterCharSummons) a.CharSummons[kv.Key] = kv.Value;
            foreach (KeyValuePair<int, int> kv in Settings.RegisterItemSummons) a.ItemSummons[kv.Key] = kv.Value;
            a.Withdrawn = Settings.RegisterWithdrawn;
            a.CreatedDay = Today - Settings.RegisterAgeDays;
        }

        // ---- characters ----

        // enhancecharacter?csn=&m_csn=..: the materials are used up; success by the enhance points the materials give (TB_M_ENHANCE_POINT).
        private Answer EnhanceCharacter(Request r)
        {
            Account a = r.User;
            Character target = FindCharacter(a, r["csn"]);
            if (target == null) return Answer.Error("no-exist-char");
            var materials = new List<Character>();
            foreach (string m in r.Query.GetValues("m_csn") ?? new string[0])
            {
                Character c = FindCharacter(a, m);
                if (c == null || c == target || materials.Contains(c)) return Answer.Error("no-exist-material");
                if (IsInParty(a, c.Csn)) return Answer.Error("using-character");
                materials.Add(c);
            }
            if (materials.Count == 0) return Answer.Error("no-exist-material");
            if (target.EnchantLv >= GradeRow(Grade(target.Ctype)).GetProperty("maxenhance").GetInt32()) return Answer.Error("max-enhance");
            var (points, price) = EnhanceCost(Grade(target.Ctype), target.EnchantLv, materials.ConvertAll(m => Grade(m.Ctype)));
            if (a.Coin < price) return Answer.Error("not-enough-coin");
            a.Coin -= price;
            bool success = Random.Shared.Next(100) < points;
            if (success) target.EnchantLv++;
            var removed = new List<string>();
            foreach (Character m in materials) { RemoveCharacter(a, m); removed.Add(m.Csn.ToString()); }
            a.EnhanceCount++;
            return Answer.Json(new Dictionary<string, object>
            {
                ["detail"] = new Dictionary<string, object>
                {
                    ["success"] = success, ["enhance_cnt"] = a.EnhanceCount, ["csn"] = target.Csn.ToString(), ["m_csn"] = removed,
                    ["character"] = CharacterJson(target), ["coin"] = a.Coin,
                },
            });
        }

        // evolvecharacter / composecharacter ?csn=&m_csn=: the target (max level and enhance) and one material of its grade, for no coins
        // (the game shows no price for them and reads no coins back: EvolveInfo, EnchantMain.OnSuccessEvolve).
        // Evolve: the target becomes its evolve_id. Compose: the target becomes a random character one grade up, to be confirmed
        // (confirmcomposecharacter) or drawn again for crystals (recomposecharacter).
        private Answer EvolveOrCompose(Request r, bool compose)
        {
            Account a = r.User;
            Character target = FindCharacter(a, r["csn"]), material = FindCharacter(a, r["m_csn"]);
            if (target == null) return Answer.Error("no-exist-char");
            if (material == null || material == target) return Answer.Error("no-exist-material");
            if (IsInParty(a, material.Csn)) return Answer.Error("using-character");
            int grade = Grade(target.Ctype);
            JsonElement gradeRow = GradeRow(grade);
            if (Grade(material.Ctype) != grade) return Answer.Error("invalid-material-grade");
            if (LevelOf(target) < gradeRow.GetProperty("maxlevel").GetInt32() || target.EnchantLv < gradeRow.GetProperty("maxenhance").GetInt32())
                return Answer.Error("not-max-level");
            int next;
            if (compose)
            {
                next = RandomCharacterOfGrade(grade + 1);
                if (next == 0) return Answer.Error("max-grade");
            }
            else
            {
                next = CharacterRow(target.Ctype).GetProperty("evolve_id").GetInt32();
                if (next == 0) return Answer.Error("evolve-impossible");
            }
            RemoveCharacter(a, material);
            bool isNew = !a.Characters.Exists(c => c.Ctype == next);
            target.Ctype = next;
            target.Exp = 0;
            target.EnchantLv = 0;
            a.EvolveComposeCount++;
            a.ComposeCsn = compose ? target.Csn : 0;
            Dictionary<string, object> character = CharacterJson(target);
            character["new_char_hist"] = isNew ? 1 : 0;
            return Answer.Json(new Dictionary<string, object>
            {
                ["detail"] = new Dictionary<string, object>
                {
                    ["csn"] = target.Csn.ToString(), ["m_csn"] = material.Csn.ToString(), ["character"] = character,
                    ["evolve_compose_cnt"] = a.EvolveComposeCount, ["coin"] = a.Coin, ["cash"] = a.Cash,
                },
            });
        }

        // confirmcomposecharacter?csn=: keeps the composed character.
        private Answer ConfirmCompose(Request r)
        {
            Account a = r.User;
            Character target = FindCharacter(a, r["csn"]);
            if (target == null || a.ComposeCsn != target.Csn) return Answer.Error("no-exist-compose");
            a.ComposeCsn = 0;
            return Answer.Json(new Dictionary<string, object> { ["evolve_compose_cnt"] = a.EvolveComposeCount });
        }

        // recomposecharacter?csn=: draws the composed character again, for the compose cost in crystals (TB_M_COMPOSE_COST).
        private Answer Recompose(Request r)
        {
            Account a = r.User;
            Character target = FindCharacter(a, r["csn"]);
            if (target == null || a.ComposeCsn != target.Csn) return Answer.Error("no-exist-compose");
            int grade = Grade(target.Ctype);
            int cost = Row("TB_M_COMPOSE_COST.txt", "grade", grade).GetProperty("cost").GetInt32();   // by the composed grade, as the client shows it
            if (a.Cash < cost) return Answer.Error("not-enough-cash");
            a.Cash -= cost;
            int old = target.Ctype;
            target.Ctype = RandomCharacterOfGrade(grade);
            Dictionary<string, object> character = CharacterJson(target);
            character["delete_from_char_hist"] = old != target.Ctype && !a.Characters.Exists(c => c.Ctype == old) ? 1 : 0;
            return Answer.Json(new Dictionary<string, object>
            {
                ["detail"] = new Dictionary<string, object> { ["csn"] = target.Csn.ToString(), ["m_csn"] = "0", ["character"] = character, ["cash"] = a.Cash, ["coin"] = a.Coin },
            });
        }

        // sellcharacter?csn=: the character (not in the party) for its grade's price; its equipment goes with it.
        private Answer SellCharacter(Request r)
        {
            Account a = r.User;
            Character c = FindCharacter(a, r["csn"]);
            if (c == null) return Answer.Error("no-exist-char");
            if (IsInParty(a, c.Csn)) return Answer.Error("using-character");
            a.Coin += GradeRow(Grade(c.Ctype)).GetProperty("price").GetInt32();
            var answer = new Dictionary<string, object> { ["coin"] = a.Coin, ["csn"] = c.Csn };
            if (c.WeaponIsn != 0) answer["del_weapon_isn"] = c.WeaponIsn;
            if (c.ArmorIsn != 0) answer["del_armor_isn"] = c.ArmorIsn;
            if (c.NecklaceIsn != 0) answer["del_necklace_isn"] = c.NecklaceIsn;
            if (c.RingIsn != 0) answer["del_ring_isn"] = c.RingIsn;
            RemoveCharacter(a, c);
            return Answer.Json(answer);
        }

        // selectchar?csn=&slot2csn=&slot3csn=: the party (the leader is required; each one the user's and no one twice).
        private Answer SelectChar(Request r)
        {
            Account a = r.User;
            int[] csn = new int[3];
            string[] keys = { "csn", "slot2csn", "slot3csn" };
            for (int i = 0; i < 3; i++)
            {
                int.TryParse(r[keys[i]], out csn[i]);
                if (csn[i] != 0 && a.Characters.Find(c => c.Csn == csn[i]) == null) return Answer.Error("no-exist-char");
                for (int k = 0; k < i; k++) if (csn[i] != 0 && csn[i] == csn[k]) return Answer.Error("duplicate-character");
            }
            if (csn[0] == 0) return Answer.Error("no-leader");
            a.Csn = csn[0]; a.Slot2Csn = csn[1]; a.Slot3Csn = csn[2];
            return Answer.Json(new Dictionary<string, object> { ["csn"] = a.Csn, ["slot2csn"] = a.Slot2Csn, ["slot3csn"] = a.Slot3Csn });
        }

        // The user's character / item slots.
        private int CharSlots(Account a) => a.CharInvenCnt > 0 ? a.CharInvenCnt : Settings.MaxCharacters;
        private int ItemSlots(Account a) => a.ItemInvenCnt > 0 ? a.ItemInvenCnt : Settings.MaxItems;

        // extendslot?type=0 (characters) | 1 (items): crystals for InvenExtendCount more slots, up to InvenExtendMax.
        private Answer ExtendSlot(Request r)
        {
            Account a = r.User;
            string type = r["type"];
            if (type != "0" && type != "1") return Answer.Error("invalid-type");
            int slots = type == "0" ? CharSlots(a) : ItemSlots(a);
            if (slots >= Settings.InvenExtendMax) return Answer.Error("max-inven-slot");
            if (a.Cash < Settings.InvenExtendCost) return Answer.Error("not-enough-cash");
            a.Cash -= Settings.InvenExtendCost;
            slots = Math.Min(slots + Settings.InvenExtendCount, Settings.InvenExtendMax);
            if (type == "0") a.CharInvenCnt = slots; else a.ItemInvenCnt = slots;
            return Answer.Json(new Dictionary<string, object> { [type == "0" ? "char_inven_cnt" : "item_inven_cnt"] = slots, ["cash"] = a.Cash });
        }

        // summonchar?charid=: the character whose summon pieces are complete (summonCharacterData.txt's need_cnt).
        private Answer SummonChar(Request r)
        {
            Account a = r.User;
            if (!int.TryParse(r["charid"], out int id)) return Answer.Error("missing-charid");
            JsonElement? row = FindRow("summonCharacterData.txt", "char_id", id);
            if (row == null) return Answer.Error("no-exist-summon-char");
            a.CharSummons.TryGetValue(id, out int have);
            int need = row.Value.GetProperty("need_cnt").GetInt32();
            if (have < need) return Answer.Error("not-enough-summon-char");
            if (a.Characters.Count >= CharSlots(a)) return Answer.Error("not-enough-character-slot");
            bool isNew = !a.Characters.Exists(c => c.Ctype == id);
            a.CharSummons[id] = have - need;
            a.CharSummonCount++;
            Character ch = a.AddCharacter(id);
            Dictionary<string, object> character = CharacterJson(ch);
            character["new_char_hist"] = isNew;
            return Answer.Json(new Dictionary<string, object> { ["char_summon_cnt"] = a.CharSummons[id], ["character"] = character });
        }

        // summonitem?itemid=: the item whose summon pieces are complete (summonEquipmentData.txt's need_cnt).
        private Answer SummonItem(Request r)
        {
            Account a = r.User;
            if (!int.TryParse(r["itemid"], out int id)) return Answer.Error("missing-itemid");
            JsonElement? row = FindRow("summonEquipmentData.txt", "equip_id", id);
            if (row == null) return Answer.Error("no-exist-summon-item");
            a.ItemSummons.TryGetValue(id, out int have);
            int need = row.Value.GetProperty("need_cnt").GetInt32();
            if (have < need) return Answer.Error("not-enough-summon-item");
            if (a.Inventory.Count >= ItemSlots(a)) return Answer.Error("not-enough-inventory-slot");
            a.ItemSummons[id] = have - need;
            a.ItemSummonCount++;
            Item item = a.AddItem(id);
            return Answer.Json(new Dictionary<string, object>
            {
                ["item_summon_cnt"] = a.ItemSummons[id], ["item"] = new Dictionary<string, object> { ["isn"] = item.Isn, ["item_id"] = item.ItemId },
            });
        }

        // getrandomitem?sid=&pvp=&boss=&survivor=: a one-shot item drawn at random for the next game, for coins.
        private Answer GetRandomItem(Request r)
        {
            Account a = r.User;
            if (a.Coin < Settings.RandomItemCoin) return Answer.Error("not-enough-coin");
            a.Coin -= Settings.RandomItemCoin;
            a.RandomItemId = Settings.RandomItemIds[Random.Shared.Next(Settings.RandomItemIds.Length)];
            return Answer.Json(new Dictionary<string, object> { ["item_id"] = a.RandomItemId, ["coin"] = a.Coin });
        }

        // ---- items ----

        // enhanceitem?isn=&m_isn=..: the material items are used up; success by their grades against the item's (TB_M_ENHANCE_POINT).
        private Answer EnhanceItem(Request r)
        {
            Account a = r.User;
            Item target = FindItem(a, r["isn"]);
            if (target == null) return Answer.Error("no-exist-item");
            var materials = new List<Item>();
            foreach (string m in r.Query.GetValues("m_isn") ?? new string[0])
            {
                Item i = FindItem(a, m);
                if (i == null || i == target || i.Equipped || materials.Contains(i)) return Answer.Error("no-exist-material");
                materials.Add(i);
            }
            if (materials.Count == 0) return Answer.Error("no-exist-material");
            var (points, price) = EnhanceCost(ItemGrade(target.ItemId), target.EnchantLv, materials.ConvertAll(m => ItemGrade(m.ItemId)));
            if (a.Coin < price) return Answer.Error("not-enough-money");
            a.Coin -= price;
            bool success = Random.Shared.Next(100) < points;
            if (success) target.EnchantLv++;
            var removed = new List<string>();
            foreach (Item m in materials) { a.Inventory.Remove(m); removed.Add(m.Isn.ToString()); }
            a.EnhanceCount++;
            return Answer.Json(new Dictionary<string, object>
            {
                ["detail"] = new Dictionary<string, object>
                {
                    ["success"] = success, ["enhance_cnt"] = a.EnhanceCount, ["isn"] = target.Isn.ToString(), ["m_isn"] = removed, ["coin"] = a.Coin,
                    ["item"] = new Dictionary<string, object> { ["isn"] = target.Isn, ["item_id"] = target.ItemId, ["enchant_lv"] = target.EnchantLv, ["equip_yn"] = target.Equipped ? 1 : 0 },
                },
            });
        }

        // equip?csn=&isn=: the item goes to its part's slot (equipList's cate1: 1 weapon, 2 armor, 3 necklace, 4 ring) of the character;
        // the item it replaces is used up (del_isn, which the game's equip handler takes out of its inventory).
        private Answer Equip(Request r)
        {
            Account a = r.User;
            Character c = FindCharacter(a, r["csn"]);
            Item item = FindItem(a, r["isn"]);
            if (c == null) return Answer.Error("no-exist-char");
            if (item == null) return Answer.Error("no-exist-item");
            JsonElement? row = FindRow("equipList.txt", "id", item.ItemId);
            if (row == null) return Answer.Error("no-exist-item");
            if (row.Value.GetProperty("grade").GetInt32() > Grade(c.Ctype)) return Answer.Error("low-character-grade");
            foreach (Character other in a.Characters)   // off whoever wore it
            {
                if (other.WeaponIsn == item.Isn) other.WeaponIsn = 0;
                if (other.ArmorIsn == item.Isn) other.ArmorIsn = 0;
                if (other.NecklaceIsn == item.Isn) other.NecklaceIsn = 0;
                if (other.RingIsn == item.Isn) other.RingIsn = 0;
            }
            long old;
            switch (row.Value.GetProperty("cate1").GetInt32())
            {
                case 1: old = c.WeaponIsn; c.WeaponIsn = item.Isn; break;
                case 2: old = c.ArmorIsn; c.ArmorIsn = item.Isn; break;
                case 3: old = c.NecklaceIsn; c.NecklaceIsn = item.Isn; break;
                case 4: old = c.RingIsn; c.RingIsn = item.Isn; break;
                default: return Answer.Error("not-equipment");
            }
            item.Equipped = true;
            var answer = new Dictionary<string, object>
            {
                ["weapon_isn"] = c.WeaponIsn, ["armor_isn"] = c.ArmorIsn, ["necklace_isn"] = c.NecklaceIsn, ["ring_isn"] = c.RingIsn,
            };
            if (old != 0 && old != item.Isn && a.Inventory.RemoveAll(i => i.Isn == old) > 0) answer["del_isn"] = old;
            return Answer.Json(answer);
        }

        // sellitem?isn=: an item no one wears, for its price (equipList).
        private Answer SellItem(Request r)
        {
            Account a = r.User;
            Item item = FindItem(a, r["isn"]);
            if (item == null) return Answer.Error("no-exist-item");
            if (item.Equipped) return Answer.Error("equipped-item");
            JsonElement? row = FindRow("equipList.txt", "id", item.ItemId);
            a.Coin += row != null ? row.Value.GetProperty("price").GetInt32() : 0;
            a.Inventory.Remove(item);
            return Answer.Json(new Dictionary<string, object> { ["sell_isn"] = item.Isn, ["coin"] = a.Coin });
        }

        // ---- helpers ----

        private static Character FindCharacter(Account a, string csn) =>
            int.TryParse(csn, out int n) ? a.Characters.Find(c => c.Csn == n) : null;

        private static Item FindItem(Account a, string isn) =>
            long.TryParse(isn, out long n) ? a.Inventory.Find(i => i.Isn == n) : null;

        private static bool IsInParty(Account a, int csn) => csn != 0 && (csn == a.Csn || csn == a.Slot2Csn || csn == a.Slot3Csn);

        private static void RemoveCharacter(Account a, Character c)
        {
            a.Characters.Remove(c);
            a.Inventory.RemoveAll(i => i.Isn != 0 && (i.Isn == c.WeaponIsn || i.Isn == c.ArmorIsn || i.Isn == c.NecklaceIsn || i.Isn == c.RingIsn));
        }

        private Dictionary<string, object> CharacterJson(Character c) => new Dictionary<string, object>
        {
            ["csn"] = c.Csn, ["ctype"] = c.Ctype, ["exp"] = c.Exp, ["lv"] = LevelOf(c), ["enchant_lv"] = c.EnchantLv, ["grade"] = Grade(c.Ctype),
        };

        // Enhancing a target of this grade and enhance level with materials of these grades: the success chance in percent (TB_M_ENHANCE_POINT)
        // and the price as EnhanceDataManager.GetEnhancePrice shows it: TB_M_ENHANCE_PRICE's price at the enhance level times TB_M_ENHANCE_MULTI's
        // percent for the number of materials, rounded up.
        private (int points, int price) EnhanceCost(int grade, int enchantLv, List<int> materialGrades)
        {
            int points = 0, multi = 0;
            foreach (int mg in materialGrades)
                points += Row("TB_M_ENHANCE_POINT.txt", "grade", grade).GetProperty("source_grade" + mg).GetInt32();
            foreach (JsonElement row in Table("TB_M_ENHANCE_MULTI.txt"))
                if (row.TryGetProperty("charactercount" + materialGrades.Count, out JsonElement m)) multi = m.GetInt32();
            int price = Row("TB_M_ENHANCE_PRICE.txt", "grade", grade).GetProperty("m_grade_" + (enchantLv + 1) + "_price").GetInt32() * multi;
            return (points, (price + 99) / 100);
        }

        private static List<object> SummonList(Dictionary<int, int> have, string key)
        {
            var list = new List<object>();
            foreach (KeyValuePair<int, int> kv in have) list.Add(new Dictionary<string, object> { [key] = kv.Key, ["cnt"] = kv.Value });
            return list;
        }

        private int Grade(int ctype) => CharacterRow(ctype).GetProperty("grade").GetInt32();
        private int ItemGrade(int itemId) { JsonElement? row = FindRow("equipList.txt", "id", itemId); return row != null ? row.Value.GetProperty("grade").GetInt32() : 1; }
        private JsonElement CharacterRow(int ctype) => Row("characterList.txt", "id", ctype);
        private JsonElement GradeRow(int grade) => Row("characterGrade.txt", "grade", grade);

        private int RandomCharacterOfGrade(int grade) => RandomId("characterList.txt", row =>
            row.GetProperty("grade").GetInt32() == grade && !row.GetProperty("hidden").GetBoolean() && row.GetProperty("id").GetInt32() < 1000);

        // An equipment (equipList's cate1 1 to 4: weapon, armor, necklace, ring) of that grade.
        private int RandomItemOfGrade(int grade) => RandomId("equipList.txt", row =>
            row.GetProperty("grade").GetInt32() == grade && row.GetProperty("cate1").GetInt32() <= 4);

        // The id of a row of the table that matches, drawn at random (0: none).
        private int RandomId(string file, Func<JsonElement, bool> match)
        {
            var ids = new List<int>();
            foreach (JsonElement row in Table(file))
                if (match(row)) ids.Add(row.GetProperty("id").GetInt32());
            return ids.Count > 0 ? ids[Random.Shared.Next(ids.Count)] : 0;
        }

        // The level that exp reaches (levelUp.txt: maxExp_<grade> is the exp that ends each level), as CharacterDataManager.GetLevel reads it.
        private int LevelOf(Character c)
        {
            int grade = Grade(c.Ctype), max = GradeRow(grade).GetProperty("maxlevel").GetInt32(), level = 1;
            foreach (JsonElement row in Table("levelUp.txt"))
                if (level < max && c.Exp >= row.GetProperty("maxExp_" + grade).GetInt32()) level = row.GetProperty("level").GetInt32() + 1;
            return Math.Min(level, max);
        }

        private int ExpForLevel(int ctype, int level)
        {
            if (level <= 1) return 0;
            return Row("levelUp.txt", "level", level - 1).GetProperty("maxExp_" + Grade(ctype)).GetInt32();
        }

        private JsonElement Row(string file, string key, int value) =>
            FindRow(file, key, value) ?? throw new InvalidDataException(file + ": no row with " + key + " " + value);

        private JsonElement? FindRow(string file, string key, int value)
        {
            foreach (JsonElement row in Table(file))
                if (row.TryGetProperty(key, out JsonElement v) && v.GetInt32() == value) return row;
            return null;
        }

        // The game's tables (text/data/<file>, a JSON array), read once.
        private readonly Dictionary<string, JsonElement> tables_ = new Dictionary<string, JsonElement>();

        private JsonElement.ArrayEnumerator Table(string file)
        {
            if (!tables_.TryGetValue(file, out JsonElement table))
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(Settings.DataFolder, "text", "data", file))))
                    table = doc.RootElement.Clone();
                tables_[file] = table;
            }
            return table.EnumerateArray();
        }
    }
}
