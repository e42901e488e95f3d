// The game's server stand-in: the battle paths: a game's start and its end.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
    public sealed partial class GameApi
    {
        private void AddBattle()
        {
            Add("startgame", StartGame);
            Add("gameover", r => GameOver(r, true));
            Add("gameoverfailed", r => GameOver(r, false));
            Add("survivallevelend", SurvivalLevelEnd);
            Add("survivalend", SurvivalEnd);
            Add("bossend", BossEnd);
            Add("geteventreward", r => Answer.Json(new Dictionary<string, object>
                { ["list"] = r.User.EventRewards.Select(id => new Dictionary<string, object> { ["event_id"] = id }).ToList() }));
        }

        // A new game for the user: its key.
        private string OpenGame(Account a, int stage)
        {
            a.GameKey = Guid.NewGuid().ToString("N");
            a.GameStage = stage;
            return a.GameKey;
        }

        // startgame?stage=: a stage costs a heart; the answer gives the game key and what the user holds now.
        private Answer StartGame(Request r)
        {
            Account a = r.User;
            if (!int.TryParse(r["stage"], out int stage)) return Answer.Error("invalid-stage");
            long now = GameState.Now;
            a.RegenLife(now, Settings.LifeCooltime);
            if (a.Life < 1) return Answer.Error("no-life");
            a.Life--;
            if (a.LifeChargeAt == 0 && a.Life < a.MaxLife) a.LifeChargeAt = now + Settings.LifeCooltime;
            return Answer.Json(new Dictionary<string, object>
            {
                ["gamekey"] = OpenGame(a, stage), ["life"] = a.Life, ["cash"] = a.Cash, ["coin"] = a.Coin,
                ["now"] = now, ["lifecharge"] = a.LifeChargeAt,
            });
        }
    
        // The stage's monsters (text/level/<stage>.txt, what LevelRoundData reads): each one's level and coin.
        private IEnumerable<(int level, int coin)> StageMobs(int stage)
        {
            string file = Path.Combine(Settings.DataFolder, "text", "level", stage + ".txt");
            if (!File.Exists(file)) yield break;
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
                foreach (JsonElement level in doc.RootElement.EnumerateArray())
                    if (level.TryGetProperty("detail", out JsonElement detail))
                        foreach (JsonElement d in detail.EnumerateArray())
                            foreach (JsonElement round in d.GetProperty("round").EnumerateArray())
                                foreach (JsonElement mob in round.GetProperty("mobs").EnumerateArray())
                                    yield return (mob.TryGetProperty("level", out JsonElement l) ? l.GetInt32() : 1, mob.TryGetProperty("coin", out JsonElement c) ? c.GetInt32() : 0);
        }

        // The stage's drops (text/data/stageDropInfo.txt, as DailyDungeonMain reads it): each one's reward type and id.
        private IEnumerable<(int type, int id)> StageDrops(int stage)
        {
            foreach (JsonElement row in Table("stageDropInfo.txt"))
                if (row.GetProperty("stage").GetInt32() == stage)
                    foreach (JsonElement d in row.GetProperty("drop").EnumerateArray())
                        yield return (d.GetProperty("type").GetInt32(), d.GetProperty("id").GetInt32());
        }

        // gameover?gamekey=&chestopencnt=&tagcnt=&autoplay=&continue_cash=&p= (cleared) and gameoverfailed? (given up or fallen):
        // the open game ends. A cleared stage pays its monsters' coins and gives the party exp (10 per monster level), opens
        // the next stage and keeps the user's best clear time of it (getmydungeoncleartime); a failed one pays nothing.
        // The answer: what the user holds now and each party character's exp.
        private Answer GameOver(Request r, bool cleared)
        {
            Account a = r.User;
            if (a.GameKey == null || r["gamekey"] != a.GameKey) return Answer.Error("invalid-gamekey");
            int stage = a.GameStage;
            a.GameKey = null;
            int addCoin = 0, exp = 0;
            var drops = new List<Dictionary<string, object>>();
            if (int.TryParse(r["continue_cash"], out int continueCash) && continueCash > 0) a.Cash = Math.Max(0, a.Cash - continueCash);   // the revivals' crystals
            if (cleared)
            {
                // The stage's drops go to the user (a character: type 1, csn; an equipment: type 3, isn), listed as StageResultRewardMain reads them.
                foreach (var drop in StageDrops(stage))
                    if (drop.type == 1) drops.Add(new Dictionary<string, object> { ["type"] = 1, ["id"] = drop.id, ["csn"] = a.AddCharacter(drop.id).Csn });
                    else if (drop.type == 3) drops.Add(new Dictionary<string, object> { ["type"] = 3, ["id"] = drop.id, ["isn"] = a.AddItem(drop.id).Isn });
                foreach (var mob in StageMobs(stage)) { addCoin += mob.coin; exp += 10 * mob.level; }
                a.Coin += addCoin;
                if (stage > a.Stage) a.Stage = stage;
                if (!a.StageScores.TryGetValue(stage, out int best) || addCoin > best) a.StageScores[stage] = addCoin;
                int sec = ClearSeconds(r["p"]);
                if (sec > 0 && (!a.ClearTimes.TryGetValue(stage, out int bestSec) || sec < bestSec)) a.ClearTimes[stage] = sec;
            }
            a.LastResult = cleared ? "gameover" : "gameoverfailed";
            a.LastScore = addCoin;
            var party = new List<Dictionary<string, object>>();
            foreach (int csn in new[] { a.Csn, a.Slot2Csn, a.Slot3Csn }.Where(c => c != 0))
            {
                Character ch = a.Characters.FirstOrDefault(c => c.Csn == csn);
                if (ch == null) continue;
                ch.Exp += exp;
                party.Add(new Dictionary<string, object> { ["csn"] = ch.Csn, ["exp"] = ch.Exp });
            }
            return Answer.Json(new Dictionary<string, object>
            {
                ["addcoin"] = addCoin, ["coin"] = a.Coin, ["cash"] = a.Cash, ["life"] = a.Life, ["max_life"] = a.MaxLife,
                ["now"] = GameState.Now, ["lifecharge"] = a.LifeChargeAt, ["updatecharacter"] = party, ["dropitemlist"] = drops,
            });
        }
    
        // survivallevelend?p=: the last round of the survival level is cleared. The next theme follows (stage_name): the survival
        // stage's own level again (no stage_data: the game reads text/level/<stage>.txt), its rounds counted on, until the party falls.
        private Answer SurvivalLevelEnd(Request r)
        {
            Account a = r.User;
            if (a.GameKey == null) return Answer.Error("invalid-gamekey");
            return Answer.Json(new Dictionary<string, object> { ["now"] = GameState.Now, ["stage_name"] = a.GameStage.ToString() });
        }

        // survivalend?gamekey=&round=&...: the survival game ends at the round reached: 100 points a round, and the level's
        // monsters' coins for each round cleared. The week's total and the best game are kept.
        private Answer SurvivalEnd(Request r)
        {
            Account a = r.User;
            if (a.GameKey == null || r["gamekey"] != a.GameKey) return Answer.Error("invalid-gamekey");
            int.TryParse(r["round"], out int round);
            round = Math.Max(0, round);
            int stage = a.GameStage;
            a.GameKey = null;
            int points = 100 * round;
            int addCoin = StageMobs(stage).Sum(m => m.coin) * round;
            a.Coin += addCoin;
            bool best = points > a.SurvivalBest;
            if (best) a.SurvivalBest = points;
            a.SurvivalScore += points;
            a.LastResult = "survivalend";
            a.LastScore = points;
            return Answer.Json(new Dictionary<string, object>
            {
                ["points"] = points, ["addcoin"] = addCoin, ["coin"] = a.Coin, ["play_cnt"] = a.SurvivalPlays,
                ["survival_score"] = a.SurvivalScore, ["best_score"] = a.SurvivalBest, ["total_score"] = a.SurvivalScore, ["best_score_yn"] = best,
            });
        }

        // The battle log (p=, CryptUtil.XOREncode: the UTF-8 bytes XOR the key, as hex): its entries ("K...", "D...", "B..."), '|' between.
        private static string[] BattleLog(string p)
        {
            if (string.IsNullOrEmpty(p) || p.Length % 2 != 0) return new string[0];
            byte[] key = System.Text.Encoding.ASCII.GetBytes("b4tTl3L0g");
            var bytes = new byte[p.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                if (!byte.TryParse(p.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber, null, out byte b)) return new string[0];
                bytes[i] = (byte)(b ^ key[i % key.Length]);
            }
            return System.Text.Encoding.UTF8.GetString(bytes).Split('|', StringSplitOptions.RemoveEmptyEntries);
        }

        // The stage's clear time from its log: from the stage's start (S<stage>,<time>) to its first end (E<time>, written when
        // the stage is cleared), in whole seconds (0: none), as LevelScoreData counts elapsedTime.
        private static int ClearSeconds(string p)
        {
            float Time(string t) => float.TryParse(t, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float v) ? v : 0f;
            float start = -1f;
            foreach (string entry in BattleLog(p))
                if (entry[0] == 'S') start = Time(entry.Substring(entry.IndexOf(',') + 1));
                else if (entry[0] == 'E' && start >= 0f) return (int)Math.Round(Time(entry.Substring(1)) - start);
            return 0;
        }

        // The boss game's points from its log: each hit on the boss (a D entry whose target is 6, the damage packed in 4-bit
        // pieces as BattleLogManager.Damage packs it) and each bonus (B) counts a tenth, as LevelManager_Boss.AddScore counts it.
        private static int BossPoints(string p)
        {
            int points = 0;
            foreach (string entry in BattleLog(p))
            {
                if (!uint.TryParse(entry.Substring(1), System.Globalization.NumberStyles.HexNumber, null, out uint v)) continue;
                if (entry[0] == 'D' && (v & 7) == 6)
                {
                    int damage = (int)(((v >> 3) & 15) | (((v >> 10) & 15) << 4) | (((v >> 17) & 15) << 8) | (((v >> 22) & 15) << 12));
                    points += (int)Math.Round(damage / 10.0, MidpointRounding.AwayFromZero);
                }
                else if (entry[0] == 'B')
                    points += (int)Math.Round(v / 10.0, MidpointRounding.AwayFromZero);
            }
            return points;
        }

        // bossend?gamekey=&chestopencnt=&tagcnt=&p=: the boss game ends; its points (from the log) add to the week's total,
        // the best game is kept. The answer: what SetBossResult reads.
        private Answer BossEnd(Request r)
        {
            Account a = r.User;
            if (a.GameKey == null || r["gamekey"] != a.GameKey) return Answer.Error("invalid-gamekey");
            a.GameKey = null;
            int points = BossPoints(r["p"]);
            bool best = points > a.BossBest;
            if (best) a.BossBest = points;
            a.BossScore += points;
            a.LastResult = "bossend";
            a.LastScore = points;
            return Answer.Json(new Dictionary<string, object>
            {
                ["now"] = GameState.Now, ["play_cnt"] = a.BossPlays, ["total_score"] = a.BossScore, ["points"] = points,
                ["best_score"] = a.BossBest, ["best_score_yn"] = best,
            });
        }
}
}
