// The game's server stand-in: the lobby's paths: attendance, the next-day login reward, the new-year fortune (its reward a message), and the lobby fields
// of the login and friendlist answers (LobbyMain's entry popups read them).
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class GameApi
    {
        private void AddLobby()
        {
            LoginFields.Add(LoginLobbyFields);
            // The friendlist answer (whoever registered it) also carries the attendance and the event notices.
            Func<Request, Answer> friendList = paths_["friendlist"];
            Add("friendlist", r => WithFields(friendList(r), FriendListLobbyFields(r.User)));
            Add("attendance/confirm", AttendanceConfirm);
            Add("getloginreward", GetLoginReward);
            Add("fortuneevent", FortuneEvent);
        }

        private static long Today => GameState.Now / 86400;

        private void LoginLobbyFields(Account a, Dictionary<string, object> answer)
        {
            if (a.CreatedDay == 0) a.CreatedDay = Today;
            answer["available_login_reward"] = !a.LoginRewardTaken && Today > a.CreatedDay;
            answer["available_nextday_login_reward"] = !a.LoginRewardTaken && Today == a.CreatedDay;
            if (Settings.FortuneEvent && !a.FortuneGiven) { a.FortuneGiven = true; a.FortuneQty += Settings.FortuneTickets; }
            answer["fortune_qty"] = a.FortuneQty;
        }

        // The day's attendance is counted at the first friendlist of the day (a new month starts again at 1).
        private Dictionary<string, object> FriendListLobbyFields(Account a)
        {
            long today = Today;
            DateTime day = DateTimeOffset.FromUnixTimeSeconds(today * 86400).UtcDateTime;
            if (a.AttendanceDay != today)
            {
                DateTime last = DateTimeOffset.FromUnixTimeSeconds(a.AttendanceDay * 86400).UtcDateTime;
                a.AttendanceCnt = last.Month == day.Month && last.Year == day.Year ? a.AttendanceCnt + 1 : 1;
                a.AttendanceDay = today;
                a.AttendanceConfirmed = false;
                // The attendance reward goes to the message box (LobbyMain's reward panel says so).
                a.AddMessage(new Message { SendType = 5, MsgType = 2, Qty = Settings.AttendanceRewardCoin, KeepUntil = GameState.Now + 7 * 86400 });
            }
            var notices = new List<object>();
            foreach (EventNotice n in Settings.EventNotices)
                notices.Add(new Dictionary<string, object> { ["title"] = n.Title, ["text"] = n.Text, ["url"] = string.Empty });
            return new Dictionary<string, object>
            {
                ["attendance_cnt"] = a.AttendanceCnt, ["attendance_confirm"] = a.AttendanceConfirmed, ["attendance_month"] = day.Month,
                ["event_popup_list"] = notices, ["event_fortune"] = Settings.FortuneEvent,
                // the beginner's package's end (FriendManager.FriendList offers it while it is ahead of "now")
                ["beginner_package_dt"] = a.NewbiePackBought || Settings.NewbiePackDays <= 0 ? 0 : (a.CreatedDay + Settings.NewbiePackDays) * 86400,
            };
        }

        private static Answer WithFields(Answer answer, Dictionary<string, object> fields)
        {
            if (answer.Status != 200 || !(JsonNode.Parse(answer.Body) is JsonObject obj) || obj.ContainsKey("err")) return answer;
            foreach (KeyValuePair<string, object> kv in fields) obj[kv.Key] = JsonSerializer.SerializeToNode(kv.Value);
            return Answer.Json(obj);
        }

        // attendance/confirm: the day's attendance popup was seen.
        private Answer AttendanceConfirm(Request r)
        {
            if (r.User.AttendanceDay != Today) return Answer.Error("attendance-not-checked");
            r.User.AttendanceConfirmed = true;
            return Answer.Json(new Dictionary<string, object> { ["err"] = 0, ["attendance_cnt"] = r.User.AttendanceCnt });
        }

        // getloginreward: the next-day login reward's character, from the day after the account was made, once.
        private Answer GetLoginReward(Request r)
        {
            Account a = r.User;
            if (a.LoginRewardTaken) return Answer.Error("already-received-login-reward");
            if (Today <= a.CreatedDay) return Answer.Error("not-yet-login-reward");
            a.LoginRewardTaken = true;
            Character c = a.AddCharacter(Settings.NextdayRewardCtype);
            return Answer.Json(new Dictionary<string, object> { ["err"] = 0, ["csn"] = c.Csn, ["ctype"] = c.Ctype });
        }

        // fortuneevent: uses a fortune ticket: a row of eventFortune.txt drawn at random, its reward (ServerSettings.FortuneRewards)
        // sent to the message box (MessageSendType.FORTUNE_EVENT) and taken when read.
        private Answer FortuneEvent(Request r)
        {
            Account a = r.User;
            if (!Settings.FortuneEvent) return Answer.Error("event-closed");
            if (a.FortuneQty <= 0) return Answer.Error("not-enough-fortune_qty");
            a.FortuneQty--;
            var rows = new List<JsonElement>(Table("eventFortune.txt"));
            JsonElement row = rows[Random.Shared.Next(rows.Count)];
            int[] reward = Settings.FortuneRewards[row.GetProperty("reward_type").GetInt32()];
            bool monster = reward[0] == 1;   // REWARD_TYPE.CHARACTER: one monster of that id
            Message m = a.AddMessage(new Message { SendType = 12, MsgType = reward[0], Qty = monster ? 1 : reward[1], MsgValue = monster ? reward[1] : 0,
                KeepUntil = GameState.Now + Settings.MessageKeepSeconds });
            return Answer.Json(new Dictionary<string, object>
            {
                ["err"] = 0, ["message"] = row.GetProperty("id").GetInt32(), ["fortune_qty"] = a.FortuneQty, ["msg_type"] = m.MsgType, ["qty"] = m.Qty, ["char_id"] = m.MsgValue,
            });
        }
    }
}
