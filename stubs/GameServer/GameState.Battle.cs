// The game's server stand-in: per-user state of the battles: the game in play and the scores.
using System.Collections.Generic;

namespace GameServer
{
    public sealed partial class Account
    {
        // The game that startgame/survivalstart/bossstart/pvpstart opened (its key and stage); null when none is open.
        public string GameKey;
        public int GameStage;
        // Stages cleared (stage -> best score), and the last game's result as the server took it.
        public Dictionary<int, int> StageScores = new Dictionary<int, int>();
        public string LastResult = string.Empty;
        public int LastScore;
        // The best survival and boss games' points.
        public int SurvivalBest, BossBest;
        // The events whose rewards the user may take (geteventreward, asked after a survival game).
        public List<int> EventRewards = new List<int>();
    }
}
