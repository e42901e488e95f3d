// The game's server stand-in: history (HistoryMonsterSlot). A theme's reward monster is the row of the game's own table
// (data/text/data/characterInfo.txt) of that theme whose type is 5; it is given once every other monster of the theme is met
// (a monster is met when the user holds one of its kind, as the client marks it at login).
using System.Collections.Generic;
using System.Text.Json;

namespace GameServer
{
    public sealed partial class GameApi
    {
        private const int HistoryRewardType = 5;

        private void AddHistory()
        {
            Add("getcharacterhistoryreward", GetCharacterHistoryReward);
            ReportMissions("getcharacterhistoryreward");
        }

        // getcharacterhistoryreward?theme=N: the theme's reward monster ({character: {ctype, csn}}).
        private Answer GetCharacterHistoryReward(Request r)
        {
            Account a = r.User;
            if (!int.TryParse(r["theme"], out int theme)) return Answer.Error("invalid-theme");
            int reward = 0;
            var others = new List<int>();
            foreach (JsonElement row in Table("characterInfo.txt"))
            {
                if (MissionInt(row, "theme") != theme) continue;
                if (MissionInt(row, "type") == HistoryRewardType) reward = MissionInt(row, "id");
                else others.Add(MissionInt(row, "id"));
            }
            if (reward == 0) return Answer.Error("history-reward-not-found");
            if (a.HistoryRewarded.Contains(theme)) return Answer.Error("history-already-rewarded");
            foreach (int id in others)
                if (!a.Characters.Exists(c => c.Ctype == id)) return Answer.Error("history-not-completed");
            if (a.Characters.Count >= CharSlots(a)) return Answer.Error("not-enough-character-slot");
            Character character = a.AddCharacter(reward);
            a.HistoryRewarded.Add(theme);
            return Answer.Json(new Dictionary<string, object>
            {
                ["character"] = new Dictionary<string, object> { ["ctype"] = character.Ctype, ["csn"] = character.Csn },
            });
        }
    }
}
