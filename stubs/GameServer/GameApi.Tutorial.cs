// The game's server stand-in: the tutorial paths: a finished tutorial step is kept, the tutorial's end is rewarded.
using System.Collections.Generic;

namespace GameServer
{
    public sealed partial class GameApi
    {
        // TUTORIAL_STEP.TUTORIAL_REWARD: the bit whose first report grants the tutorial's reward.
        public const long TutorialRewardStep = 0x400;
        // TUTORIAL_STEP.GATCHA: until it is reported, the user's hero summon in the shop is the tutorial's, free.
        public const long TutorialGachaStep = 0x2;
        public const int TutorialRewardCoin = 3000, TutorialRewardCash = 20, TutorialRewardLife = 5;

        private void AddTutorial()
        {
            Add("tutorialend", TutorialEnd);
        }

        // tutorialend?step=: the client's whole mask of cleared steps (FriendManager.myData.tutorial_step); the answer gives what the user holds now.
        private Answer TutorialEnd(Request r)
        {
            Account a = r.User;
            if (!long.TryParse(r["step"], out long step) || step <= 0) return Answer.Error("invalid-step");
            bool rewarded = (a.TutorialStep & TutorialRewardStep) != 0;
            a.TutorialStep |= step;
            if (!rewarded && (a.TutorialStep & TutorialRewardStep) != 0)
            {
                a.Coin += TutorialRewardCoin;
                a.Cash += TutorialRewardCash;
                a.Life += TutorialRewardLife;
            }
            return Answer.Json(new Dictionary<string, object>
            {
                ["tutorial_step"] = a.TutorialStep, ["coin"] = a.Coin, ["cash"] = a.Cash, ["life"] = a.Life,
                ["unread_msg_cnt"] = a.Messages.Count,   // TutorialRewardPopupUI: the message check step follows when the box holds one
            });
        }
    }
}
