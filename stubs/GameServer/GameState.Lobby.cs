// The game's server stand-in: each user's lobby side: attendance, the next-day login reward, the new-year fortunes; the event notices.
using System.Collections.Generic;

namespace GameServer
{
    // One event notice that the lobby shows on entry (FriendManager's event_popup_list).
    public sealed class EventNotice
    {
        public string Title;
        public string Text;
    }

    public sealed partial class Account
    {
        public int AttendanceCnt;          // days attended this month
        public long AttendanceDay;         // the day (unix days) last counted
        public bool AttendanceConfirmed;   // the day's attendance popup was seen
        public long CreatedDay;            // the day the account was first seen in the lobby
        public bool LoginRewardTaken;      // the next-day login reward (a character) was taken
        public int FortuneQty;             // new-year fortune tickets
        public bool FortuneGiven;          // the event's tickets were handed out
        public bool NewbiePackBought;      // the beginner's package was bought
    }

    public sealed partial class ServerSettings
    {
        // The event notices that the lobby shows on entry.
        public List<EventNotice> EventNotices = new List<EventNotice> { new EventNotice { Title = "Welcome", Text = "Log in every day for attendance rewards." } };
        // Whether the new-year fortune event runs (the lobby then offers the fortune popup to users holding tickets).
        public bool FortuneEvent;
        // The character the next-day login reward gives (CharacterId.NextdayLoginReward).
        public int NextdayRewardCtype = 5;
        public int AttendanceRewardCoin = 100;
        // The new-year fortune tickets each user gets while the event runs.
        public int FortuneTickets = 3;
        // The new-year fortune's reward for each reward_type of eventFortune.txt (NewyearEventPopupUI's FortuneRewardType: 0 hearts, 1 coins,
        // 2 a monster gacha ticket, 3 a monster, 4 an equipment gacha ticket): its message's REWARD_TYPE and quantity (a monster: its id).
        public int[][] FortuneRewards = { new[] { 5, 1 }, new[] { 2, 100 }, new[] { 101, 1 }, new[] { 1, 4 }, new[] { 103, 1 } };
        // Days the beginner's package (NewbiePackPopupUI) is offered after the account's first day in the lobby; 0: not offered.
        public int NewbiePackDays;
    }
}
