// The game's server stand-in: the PVP game's end: pvpend and pvpnewbieend (LevelResultUIPanel_pvp.SendPvPEnd).
using System.Collections.Generic;

namespace GameServer
{
    public sealed partial class GameApi
    {
        private void AddPvp()
        {
            Add("pvpend", r => PvpEnd(r, false));
            Add("pvpnewbieend", r => PvpEnd(r, true));
        }

        // The game's result from its battle log: each character's last HP (H records: id 0-2 the user's party, 3-5 the opponent's);
        // more of the opponent's party down wins (1), fewer loses (2), as many is a draw (0), as LevelManager_PvP.GetResult counts.
        private static int PvpWin(string p)
        {
            var hp = new Dictionary<int, int>();
            foreach (string entry in BattleLog(p))
            {
                if (entry[0] != 'H' || !uint.TryParse(entry.Substring(1), System.Globalization.NumberStyles.HexNumber, null, out uint v)) continue;
                hp[(int)(v & 7)] = (int)(((v >> 10) & 255) | ((~(v >> 20) & 255) << 8));
            }
            int mine = 0, theirs = 0;
            foreach (KeyValuePair<int, int> kv in hp)
                if (kv.Value <= 0) { if (kv.Key < 3) mine++; else if (kv.Key < 6) theirs++; }
            return theirs > mine ? 1 : theirs < mine ? 2 : 0;
        }

        // pvpend?gamekey=&p= (pvpnewbieend: the newbie league): a win adds 20 to the rating and one to the streak, a loss takes 10
        // (not below 0) and ends the streak. The answer: what SetPvPResult reads.
        private Answer PvpEnd(Request r, bool newbie)
        {
            Account a = r.User;
            if (a.GameKey == null || r["gamekey"] != a.GameKey) return Answer.Error("invalid-gamekey");
            a.GameKey = null;
            int win = PvpWin(r["p"]);
            int prev = newbie ? a.PvpNewbieRating : a.PvpRating;
            int curr = win == 1 ? prev + 20 : win == 2 ? System.Math.Max(0, prev - 10) : prev;
            if (newbie) a.PvpNewbieRating = curr; else a.PvpRating = curr;
            if (win == 1) { a.PvpWins++; a.PvpStreak++; } else a.PvpStreak = 0;
            a.LastResult = newbie ? "pvpnewbieend" : "pvpend";
            a.LastPvpWin = win;
            return Answer.Json(new Dictionary<string, object>
            {
                ["prev_rating"] = prev, ["add_rating"] = curr - prev, ["curr_rating"] = curr, ["win"] = win, ["win_streak"] = a.PvpStreak,
                ["unread_msg_cnt"] = a.Messages.Count,
            });
        }
    }
}
