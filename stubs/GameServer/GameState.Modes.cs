// The game's server stand-in: per-user state of the game modes and dungeons: stage progress, clear times, league lives and scores.
using System.Collections.Generic;

namespace GameServer
{
    public sealed partial class ServerSettings
    {
        // A new account's stage progress (the last cleared stage, e.g. 30115 = all of theme 3; 0 = none), and that of
        // a player who has played before (RegisterNick): themes 1 to 3 cleared, so PVP and survival are open.
        public int StartStage, RegisterStage = 30115;
        // The contents open on this server (login's open_pvp, open_boss, open_stage: the last playable stage).
        public bool OpenPvp = true, OpenBoss = true;
        public int OpenStage = 60115;
        // League lives (full at the start) and the boss of the week (boss_id; its stage is boss_id - 8000 + 70101).
        public int MaxSurvivalLife = 3, MaxPvpLife = 5, MaxBossLife = 3;
        public int BossId = 8001;
        // Crystals a league game costs with no life left (the game's CommonData survivorStartCrystal, newbiepvpStartCrystal, bossStartCrystal).
        public int SurvivalCrystal = 5, PvpCrystal = 3, BossCrystal = 5;
        // Plays a day of the random event dungeons and of the daily (weekday) dungeons: free, then for crystals.
        public int RandomFreeLimit = 1, RandomCashLimit = 2, DailyFreeLimit = 1, DailyCashLimit = 2;
        // Crystals of the first and of the later paid plays (the game's CommonData DailyDungeonPrice1/2, RandomEventDungeonPrice1/2).
        public int DungeonPrice1 = 5, DungeonPrice2 = 10;
        // The daily dungeon groups (1 to 5) open today; none: the group of the weekday ((day of week) % 5 + 1), open until midnight (UTC).
        public int[] DailyGroups;
        // The event dungeon on now (login's event_dungeon: its first stage; 0 = none) and its plays per user.
        public int EventDungeon = 90101, EventPlayLimit = 3;
        // A random event dungeon opens at every RandomOpenClears-th world stage clear of a user (none of the user's own open), for RandomOpenSeconds.
        public int RandomOpenClears = 1, RandomOpenSeconds = 3600;
    }

    // A random event dungeon the user's or a friend's game opened for the user: its opener's open id, dungeon group (1-based) and end time.
    public sealed class RandomDungeon
    {
        public string OpenId;
        public int Group;
        public long EndAt;
    }

    public sealed partial class Account
    {
        public bool ModesReady;            // the fields below set from the settings (at its first login)
        public int Stage;                  // the last cleared stage
        public Dictionary<int, int> ClearTimes = new Dictionary<int, int>();   // stage -> best clear time (seconds)
        public int SurvivalLife, PvpLife, BossLife;
        public int SurvivalScore, PvpRating = 1000, BossScore;
        public int SurvivalPlays, PvpPlays, BossPlays;
        public int PvpWins, PvpStreak;
        public List<RandomDungeon> RandomDungeons = new List<RandomDungeon>();
        public int StageClears;            // world stages cleared (gameover), counted for opening random event dungeons
        public int RandomFreeCnt, RandomCashCnt, DailyFreeCnt, DailyCashCnt, EventPlays;
        public long PlaysDay;              // the day (unix days) the daily and random dungeon plays above count for
    }
}
