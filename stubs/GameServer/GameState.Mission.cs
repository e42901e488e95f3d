// The game's server stand-in: each user's missions (the rewards received) and the quests reported complete.
using System.Collections.Generic;

namespace GameServer
{
    public sealed partial class Account
    {
        public HashSet<int> MissionRewarded = new HashSet<int>();     // mission ids whose reward was received
        public HashSet<int> MissionReported = new HashSet<int>();     // mission ids reported accomplished in an answer's mission_list
        public List<string> QuestsCompleted = new List<string>();     // Google Play quests reported complete
    }
}
