// The game's server stand-in: the game modes and dungeons: progress and clear times, rank summary and lists, league game starts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public sealed partial class GameApi
    {
        private void AddModes()
        {
            LoginFields.Add(ModesLoginFields);
            Add("getmydungeoncleartime", GetMyDungeonClearTime);
            Add("getranksummary", GetRankSummary);
            Add("getsurvivalrank", r => MyRank(r, "survival"));
            Add("getpvprank", r => MyRank(r, "pvp"));
            Add("getbossrank", r => MyRank(r, "boss"));
            Add("getsurvivalranklist", r => RankList(r, "survival"));
            Add("getpvpranklist", r => RankList(r, "pvp"));
            Add("getbossranklist", r => RankList(r, "boss"));
            Add("survivalstart", SurvivalStart);
            Add("pvpstart", PvpStart);
            Add("bossstart", BossStart);
            Add("getbuddyrandomdungeonlist", GetBuddyRandomDungeonList);
            Add("getweekdaydungeon", GetWeekdayDungeon);
            Add("geteventdungeongateinfo", GetEventDungeonGateInfo);
            // The friendlist answer (whoever registered it) also tells the event dungeon on now and whether daily dungeons are open.
            if (paths_.TryGetValue("friendlist", out Func<Request, Answer> friendList))
                Add("friendlist", r => WithFields(friendList(r), new Dictionary<string, object>
                    { ["event_dungeon"] = Settings.EventDungeon, ["weekday_dungeon"] = DailyGroups().Length > 0 }));
            // The dungeons' plays are counted before the stage's own start (startgame, GameApi.Battle.cs).
            if (paths_.TryGetValue("startgame", out Func<Request, Answer> startGame)) Add("startgame", r => DungeonStart(r, startGame));
            // A cleared world stage may open a random event dungeon (gameover's random_dungeon, after the stage's own gameover, GameApi.Battle.cs).
            if (paths_.TryGetValue("gameover", out Func<Request, Answer> gameOver)) Add("gameover", r => GameOverOpensRandomDungeon(r, gameOver));
        }

        // A world stage's clear (10101-69999) counts; every RandomOpenClears-th clear opens a random event dungeon of the stage's
        // theme's dungeon group ((theme - 1) % 5 + 1) for RandomOpenSeconds, unless the user's own one is still open. It opens for
        // the user and for the user's friends (getbuddyrandomdungeonlist); gameover's random_dungeon tells the game it opened
        // (LevelUIManager: it then pushes to the friends who may play it).
        private Answer GameOverOpensRandomDungeon(Request r, Func<Request, Answer> gameOver)
        {
            Account a = r.User;
            int stage = a.GameStage;
            Answer answer = gameOver(r);
            if (IsError(answer) || stage < 10000 || stage >= 70000) return answer;
            a.StageClears++;
            a.RandomDungeons.RemoveAll(d => d.EndAt <= GameState.Now);
            if (a.StageClears % Math.Max(1, Settings.RandomOpenClears) != 0 || a.RandomDungeons.Any(d => d.OpenId == a.OpenId)) return answer;
            int group = (stage / 10000 - 1) % 5 + 1;
            long endAt = GameState.Now + Settings.RandomOpenSeconds;
            foreach (Account to in new[] { a }.Concat(a.Friends.Select(State.ByOpenId).Where(f => f != null)))
            {
                to.RandomDungeons.RemoveAll(d => d.OpenId == a.OpenId);
                to.RandomDungeons.Add(new RandomDungeon { OpenId = a.OpenId, Group = group, EndAt = endAt });
            }
            var opened = new Dictionary<string, object> { ["random_dungeon_openid"] = a.OpenId, ["dungeon_group_id"] = group, ["end_dt"] = endAt };
            return WithFields(answer, new Dictionary<string, object> { ["random_dungeon"] = new List<object> { opened } });
        }

        private static bool IsError(Answer answer) =>
            answer.Body != null && System.Text.Encoding.UTF8.GetString(answer.Body).Contains("\"reason\"");

        // The daily and random dungeon plays count per day: a new day starts them again.
        private static Account TodaysPlays(Account a)
        {
            long day = GameState.Now / 86400;
            if (a.PlaysDay != day) { a.PlaysDay = day; a.DailyFreeCnt = a.DailyCashCnt = a.RandomFreeCnt = a.RandomCashCnt = 0; }
            return a;
        }

        private int[] DailyGroups() =>
            Settings.DailyGroups ?? new[] { (int)DateTimeOffset.UtcNow.DayOfWeek % 5 + 1 };

        private static long Midnight() => DateTimeOffset.UtcNow.Date.AddDays(1).Subtract(DateTime.UnixEpoch).Ticks / TimeSpan.TicksPerSecond;

        // getweekdaydungeon: the daily dungeon groups open now (with their close time) and today's plays.
        private Answer GetWeekdayDungeon(Request r)
        {
            Account a = TodaysPlays(r.User);
            var open = DailyGroups().Select(g => (object)new Dictionary<string, object> { ["weekday_dungeon_group_id"] = g, ["close_datetime"] = Midnight() }).ToList();
            return Answer.Json(new Dictionary<string, object>
            {
                ["now"] = GameState.Now, ["free_play_limit"] = Settings.DailyFreeLimit, ["cash_play_limit"] = Settings.DailyCashLimit,
                ["free_play_cnt"] = a.DailyFreeCnt, ["cash_play_cnt"] = a.DailyCashCnt, ["open_dungeon"] = open,
            });
        }

        // geteventdungeongateinfo: whether the event dungeon is on, and the user's plays left of it.
        private Answer GetEventDungeonGateInfo(Request r) => Answer.Json(new Dictionary<string, object>
        {
            ["enabled"] = Settings.EventDungeon > 0, ["max_count"] = Settings.EventPlayLimit,
            ["count"] = Math.Max(0, Settings.EventPlayLimit - r.User.EventPlays),
        });

        // A daily (80000-84999) or random event (85000-89999) dungeon's play: free while the free plays last, then for crystals
        // (the first paid play costs DungeonPrice1, later ones DungeonPrice2); then the stage's start as any stage's.
        private Answer DungeonStart(Request r, Func<Request, Answer> startGame)
        {
            Account a = TodaysPlays(r.User);
            int.TryParse(r["stage"], out int stage);
            bool daily = stage >= 80000 && stage < 85000, random = stage >= 85000 && stage < 90000;
            if (stage >= 90000)
            {
                // An event dungeon's stage: one of its plays.
                if (Settings.EventDungeon == 0) return Answer.Error("closed-weekday-dungeon");
                if (a.EventPlays >= Settings.EventPlayLimit) return Answer.Error("startgame-play-limit");
                Answer started = startGame(r);
                if (!IsError(started)) a.EventPlays++;
                return started;
            }
            if (!daily && !random) return startGame(r);
            if (daily && !DailyGroups().Contains(stage % 80000 / 100)) return Answer.Error("closed-weekday-dungeon");
            if (random)
            {
                a.RandomDungeons.RemoveAll(d => d.EndAt <= GameState.Now);
                if (!a.RandomDungeons.Any(d => d.OpenId == r["random_dungeon_openid"])) return Answer.Error("closed-random-dungeon");
            }
            int free = daily ? a.DailyFreeCnt : a.RandomFreeCnt, paid = daily ? a.DailyCashCnt : a.RandomCashCnt;
            int freeLimit = daily ? Settings.DailyFreeLimit : Settings.RandomFreeLimit, cashLimit = daily ? Settings.DailyCashLimit : Settings.RandomCashLimit;
            int price = 0;
            if (free >= freeLimit)
            {
                if (paid >= cashLimit) return Answer.Error("startgame-play-limit");
                price = paid == 0 ? Settings.DungeonPrice1 : Settings.DungeonPrice2;
                if (a.Cash < price) return Answer.Error("not-enough-cash");
            }
            a.Cash -= price;
            Answer answer = startGame(r);
            if (IsError(answer)) { a.Cash += price; return answer; }
            if (price == 0) { if (daily) a.DailyFreeCnt++; else a.RandomFreeCnt++; }
            else if (daily) a.DailyCashCnt++;
            else a.RandomCashCnt++;
            return answer;
        }

        private void ModesReady(Account a)
        {
            if (a.ModesReady) return;
            a.ModesReady = true;
            a.Stage = string.IsNullOrEmpty(Settings.RegisterNick) ? Settings.StartStage : Settings.RegisterStage;
            a.SurvivalLife = Settings.MaxSurvivalLife;
            a.PvpLife = Settings.MaxPvpLife;
            a.BossLife = Settings.MaxBossLife;
        }

        // What login tells of the modes: progress, league lives and the boss.
        private void ModesLoginFields(Account a, Dictionary<string, object> answer)
        {
            ModesReady(a);
            answer["stage"] = a.Stage;
            answer["open_pvp"] = Settings.OpenPvp ? 1 : 0;
            answer["open_boss"] = Settings.OpenBoss ? 1 : 0;
            answer["open_stage"] = Settings.OpenStage;
            answer["survival_life"] = a.SurvivalLife;
            answer["max_survival_life"] = Settings.MaxSurvivalLife;
            answer["pvp_life"] = a.PvpLife;
            answer["max_pvp_life"] = Settings.MaxPvpLife;
            answer["boss_life"] = a.BossLife;
            answer["max_boss_life"] = Settings.MaxBossLife;
            answer["boss_id"] = Settings.BossId;
        }

        // getmydungeoncleartime: the user's best clear time per stage.
        private Answer GetMyDungeonClearTime(Request r)
        {
            var records = r.User.ClearTimes.OrderBy(kv => kv.Key)
                .Select(kv => (object)new Dictionary<string, object> { ["dungeon_id"] = kv.Key, ["sec"] = kv.Value }).ToList();
            return Answer.Json(new Dictionary<string, object> { ["records"] = records });
        }

        private static int Score(Account a, string mode) => mode == "pvp" ? a.PvpRating : mode == "boss" ? a.BossScore : a.SurvivalScore;
        private static int Plays(Account a, string mode) => mode == "pvp" ? a.PvpPlays : mode == "boss" ? a.BossPlays : a.SurvivalPlays;

        // The players of a mode (those who played it), best first; rank is the place in that order.
        private List<Account> Ranked(string mode) =>
            State.Accounts.Where(a => a.IsCreated && Plays(a, mode) > 0).OrderByDescending(a => Score(a, mode)).ThenBy(a => a.Nick).ToList();

        private int RankOf(Account a, string mode) => Ranked(mode).IndexOf(a) + 1;

        // getbuddyrandomdungeonlist: the random event dungeons open to the user, and today's plays of them.
        private Answer GetBuddyRandomDungeonList(Request r)
        {
            Account a = TodaysPlays(r.User);
            long now = GameState.Now;
            a.RandomDungeons.RemoveAll(d => d.EndAt <= now);
            var list = a.RandomDungeons.Select(d => (object)new Dictionary<string, object>
                { ["random_dungeon_openid"] = d.OpenId, ["dungeon_group_id"] = d.Group, ["end_dt"] = d.EndAt }).ToList();
            return Answer.Json(new Dictionary<string, object>
            {
                ["now"] = now, ["free_play_cnt"] = a.RandomFreeCnt, ["cash_play_cnt"] = a.RandomCashCnt,
                ["free_play_limit"] = Settings.RandomFreeLimit, ["cash_play_limit"] = Settings.RandomCashLimit, ["random_dungeon"] = list,
            });
        }

        // getranksummary: the user's rank, score and league in each mode.
        private Answer GetRankSummary(Request r)
        {
            Account a = r.User;
            ModesReady(a);
            var answer = new Dictionary<string, object> { ["now"] = GameState.Now, ["next_reset_time"] = GameState.Now + 7 * 24 * 3600 };
            foreach (string mode in new[] { "survival", "pvp", "boss" })
            {
                answer[mode + "_rank"] = RankOf(a, mode);
                answer[mode + "_user_cnt"] = Ranked(mode).Count;
                answer[mode + "_league"] = 1;
                answer["get_" + mode + "_reward_yn"] = true;
            }
            answer["survival_score"] = a.SurvivalScore;
            answer["pvp_rating"] = a.PvpRating;
            answer["boss_score"] = a.BossScore;
            return Answer.Json(answer);
        }

        // get<mode>rank: the user's own rank in a mode (and lives, and PVP wins).
        private Answer MyRank(Request r, string mode)
        {
            Account a = r.User;
            ModesReady(a);
            var my = new Dictionary<string, object>
            {
                ["rank"] = RankOf(a, mode), ["user_cnt"] = Ranked(mode).Count, ["play_cnt"] = Plays(a, mode),
                ["best_score"] = Score(a, mode), [mode == "pvp" ? "rating" : "score"] = Score(a, mode), ["league_forecast"] = 1,
                ["survival_life"] = a.SurvivalLife, ["boss_life"] = a.BossLife,
            };
            var answer = new Dictionary<string, object> { ["myrank"] = my, ["is_available"] = true };
            if (mode == "pvp") answer["pvp_info"] = new Dictionary<string, object> { ["pvp_win_cnt"] = a.PvpWins, ["pvp_win_st"] = a.PvpStreak };
            return Answer.Json(answer);
        }

        // get<mode>ranklist?league=&page=: 20 players a page, best first.
        private Answer RankList(Request r, string mode)
        {
            int.TryParse(r["page"], out int page);
            page = Math.Max(1, page);
            List<Account> ranked = Ranked(mode);
            var list = new List<object>();
            for (int i = (page - 1) * 20; i < Math.Min(ranked.Count, page * 20); i++)
            {
                Account a = ranked[i];
                Character leader = a.Characters.Find(c => c.Csn == a.Csn);
                list.Add(new Dictionary<string, object>
                {
                    ["rank"] = i + 1, ["nick"] = a.Nick, [mode == "pvp" ? "rating" : "score"] = Score(a, mode), ["openid"] = a.OpenId,
                    ["ctype"] = leader != null ? leader.Ctype : 0, ["block_info"] = false, ["page"] = page, ["grade"] = 1,
                });
            }
            return Answer.Json(new Dictionary<string, object> { ["ranklist"] = list });
        }

        // A league game's entry: a life, or (with confirm_use_cash=1) crystals; the error reasons ClickStartGame handles.
        private Answer TakeLeagueEntry(Request r, ref int life, int crystals, string noLife)
        {
            if (life > 0) { life--; return null; }
            if (r["confirm_use_cash"] != "1") return Answer.Error(noLife);
            if (r.User.Cash < crystals) return Answer.Error("not-enough-cash");
            r.User.Cash -= crystals;
            return null;
        }

        // survivalstart?stage=&confirm_use_cash=: opens after theme 3 (Darkness).
        private Answer SurvivalStart(Request r)
        {
            Account a = r.User;
            ModesReady(a);
            if (a.Stage < 30115) return Answer.Error("not-play-end-stage");
            Answer error = TakeLeagueEntry(r, ref a.SurvivalLife, Settings.SurvivalCrystal, "no-survival-life");
            if (error != null) return error;
            a.SurvivalPlays++;
            return Answer.Json(new Dictionary<string, object>
            {
                ["gamekey"] = OpenGame(a, 1), ["cash"] = a.Cash, ["coin"] = a.Coin, ["survival_life"] = a.SurvivalLife, ["now"] = GameState.Now,
            });
        }

        // pvpstart?mypvpscore=&strategyN=&confirm_use_cash=: opens after theme 2 (Swamp); the match is another player (or the user's own team),
        // its party's characters at their levels and enchant.
        private Answer PvpStart(Request r)
        {
            Account a = r.User;
            ModesReady(a);
            if (a.Stage < 20115) return Answer.Error("not-play-end-stage");
            Answer error = TakeLeagueEntry(r, ref a.PvpLife, Settings.PvpCrystal, "no-pvp-life");
            if (error != null) return error;
            a.PvpPlays++;
            Account enemy = State.Accounts.Where(x => x != a && x.IsCreated && x.Characters.Count > 0)
                .OrderBy(x => Math.Abs(x.PvpRating - a.PvpRating)).FirstOrDefault() ?? a;
            var match = new Dictionary<string, object> { ["openid"] = enemy.OpenId, ["nick"] = enemy.Nick };
            int[] slots = { enemy.Csn, enemy.Slot2Csn, enemy.Slot3Csn };
            for (int i = 0; i < 3; i++)
            {
                Character c = enemy.Characters.Find(x => x.Csn == slots[i]) ?? enemy.Characters[i % enemy.Characters.Count];
                match["char" + (i + 1)] = new Dictionary<string, object> { ["ctype"] = c.Ctype, ["lv"] = LevelOf(c), ["enchant"] = c.EnchantLv, ["strategy"] = 0 };
            }
            return Answer.Json(new Dictionary<string, object>
            {
                ["gamekey"] = OpenGame(a, 101), ["cash"] = a.Cash, ["coin"] = a.Coin, ["pvp_life"] = a.PvpLife, ["now"] = GameState.Now,
                ["pvp_charge_dt"] = 0, ["match_data"] = match,
            });
        }

        // bossstart?t=1&confirm_use_cash=: the boss of the week; opens after theme 5 (Star).
        private Answer BossStart(Request r)
        {
            Account a = r.User;
            ModesReady(a);
            if (a.Stage < 50115) return Answer.Error("not-play-end-stage");
            Answer error = TakeLeagueEntry(r, ref a.BossLife, Settings.BossCrystal, "no-boss-life");
            if (error != null) return error;
            a.BossPlays++;
            return Answer.Json(new Dictionary<string, object>
            {
                ["gamekey"] = OpenGame(a, Settings.BossId - 8000 + 70101), ["coin"] = a.Coin, ["cash"] = a.Cash,
                ["boss_life"] = a.BossLife, ["boss_id"] = Settings.BossId,
            });
        }
    }
}
