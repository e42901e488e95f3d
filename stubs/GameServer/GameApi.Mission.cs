// The game's server stand-in: missions (MissionList, MissionTraningMain) and the Google Play quest report (Plugins). Missions come from the game's own
// table (data/text/data/missionList.txt); a mission's progress is counted from the user's state by its mission_type:
// 1 monsters owned, 2 friends, 25 (all daily) daily rewards received.
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class GameApi
    {
        private void AddMission()
        {
            Add("getmissionlist", GetMissionList);
            Add("getmissionreward", GetMissionReward);
            foreach (string path in new[] { "sendfriendshippnt", "addfriend" }) ReportMissions(path);
            Add("quest/complete", r => { lock (State.Lock) r.User.QuestsCompleted.Add(r["questID"] ?? string.Empty); return Answer.Json(new Dictionary<string, object>()); });
        }

        // The path's answer also reports the missions accomplished since the user's last report (mission_list), as the game's handlers read it.
        private void ReportMissions(string path)
        {
            if (!paths_.TryGetValue(path, out Func<Request, Answer> handler)) return;
            Add(path, r =>
            {
                Answer answer = handler(r);
                if (answer.Status != 200 || !(JsonNode.Parse(answer.Body) is JsonObject obj)) return answer;
                var list = new List<object>();
                lock (State.Lock)
                {
                    List<JsonElement> table = MissionTable();
                    foreach (JsonElement row in table)
                    {
                        int id = MissionInt(row, "id"), count = MissionCount(r.User, row, table, out int goal);
                        if (count < goal || !r.User.MissionReported.Add(id)) continue;
                        list.Add(new Dictionary<string, object> { ["mission_id"] = id, ["accomplish_yn"] = true, ["reward_yn"] = r.User.MissionRewarded.Contains(id), ["acc_cnt"] = count });
                    }
                }
                obj["mission_list"] = JsonSerializer.SerializeToNode(list);
                return Answer.Json(obj);
            });
        }

        private List<JsonElement> MissionTable() => new List<JsonElement>(Table("missionList.txt"));

        private static int MissionInt(JsonElement row, string name) => row.TryGetProperty(name, out JsonElement v) ? v.GetInt32() : 0;

        // The mission's count so far (up to its goal) and its goal.
        private int MissionCount(Account a, JsonElement row, List<JsonElement> table, out int goal)
        {
            goal = MissionInt(row, "cond2") != 0 ? MissionInt(row, "cond2") : MissionInt(row, "cond1");
            int count = 0;
            switch (MissionInt(row, "mission_type"))
            {
                case 1: count = a.Characters.Count; break;
                case 2: count = a.Friends.Count; break;
                case 25:
                    foreach (JsonElement other in table)
                        if (MissionInt(other, "daily_type") == 1 && MissionInt(other, "mission_type") != 25 && a.MissionRewarded.Contains(MissionInt(other, "id"))) count++;
                    break;
            }
            return Math.Min(count, goal);
        }

        // getmissionlist: each mission's state ({missionlist: [{mission_id, accomplish_yn, reward_yn, acc_cnt}]}) and the reset times.
        private Answer GetMissionList(Request r)
        {
            Account a = r.User;
            var list = new List<object>();
            lock (State.Lock)
            {
                List<JsonElement> table = MissionTable();
                foreach (JsonElement row in table)
                {
                    int id = MissionInt(row, "id");
                    int count = MissionCount(a, row, table, out int goal);
                    list.Add(new Dictionary<string, object>
                    {
                        ["mission_id"] = id, ["accomplish_yn"] = count >= goal, ["reward_yn"] = a.MissionRewarded.Contains(id), ["acc_cnt"] = count,
                    });
                }
            }
            long now = GameState.Now;
            return Answer.Json(new Dictionary<string, object>
            {
                ["now"] = now, ["next_reset_time"] = now - now % 86400 + 86400, ["next_week_reset_time"] = now - now % 604800 + 604800, ["missionlist"] = list,
            });
        }

        // getmissionreward?id=..&id=..: the rewards of accomplished missions not yet received; the user's money after them.
        private Answer GetMissionReward(Request r)
        {
            Account a = r.User;
            string[] ids = r.Query.GetValues("id") ?? new string[0];
            if (ids.Length == 0) return Answer.Error("mission-not-found");
            var rewards = new List<object>();
            lock (State.Lock)
            {
                List<JsonElement> table = MissionTable();
                var rows = new List<JsonElement>();
                foreach (string s in ids)
                {
                    JsonElement? found = null;
                    foreach (JsonElement row in table) if (MissionInt(row, "id").ToString() == s) found = row;
                    if (found == null) return Answer.Error("mission-not-found");
                    if (MissionCount(a, found.Value, table, out int goal) < goal) return Answer.Error("mission-not-accomplished");
                    if (a.MissionRewarded.Contains(MissionInt(found.Value, "id"))) return Answer.Error("mission-already-rewarded");
                    rows.Add(found.Value);
                }
                foreach (JsonElement row in rows)
                {
                    int type = MissionInt(row, "reward_type"), qty = MissionInt(row, "reward_qty");
                    switch (type)
                    {
                        case 1: a.AddCharacter(qty); break;
                        case 2: a.Coin += qty; break;
                        case 4: a.Cash += qty; break;
                        case 5: a.Life += qty; break;
                        case 6: a.Friendship += qty; break;
                    }
                    a.MissionRewarded.Add(MissionInt(row, "id"));
                    rewards.Add(new Dictionary<string, object> { ["id"] = MissionInt(row, "id"), ["msg_type"] = type, ["qty"] = qty });
                }
            }
            return Answer.Json(new Dictionary<string, object>
            {
                ["coin"] = a.Coin, ["cash"] = a.Cash, ["life"] = a.Life, ["friendship_pnt"] = a.Friendship, ["send_message"] = 0,
                ["now"] = GameState.Now, ["lifeCharge"] = a.LifeChargeAt, ["reward_list"] = rewards,
            });
        }
    }
}
