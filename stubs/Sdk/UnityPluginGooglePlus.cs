// Stand-in for the Java class com.galnevia.unityplugins.UnityPluginGooglePlus (Google Play Games): scores, achievements and events kept on the device.
using System.Collections.Generic;
using UnityEngine;

namespace com.galnevia.unityplugins
{
    public static class UnityPluginGooglePlus
    {
        static readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();
        static readonly HashSet<string> achievements = new HashSet<string>();
        static readonly Dictionary<string, int> events = new Dictionary<string, int>();

        public static void reportScore(string leaderboardId, long score)
        {
            if (!bestScores.TryGetValue(leaderboardId, out long best) || score > best) bestScores[leaderboardId] = score;
            Debug.Log("[GooglePlay] score " + score + " on " + leaderboardId + ", best " + bestScores[leaderboardId]);
        }

        public static void reportAchivement(string achievementId)
        {
            if (achievements.Add(achievementId)) Debug.Log("[GooglePlay] achievement unlocked " + achievementId);
        }

        public static void reportEvent(string eventId, int count)
        {
            events.TryGetValue(eventId, out int total);
            events[eventId] = total + count;
            Debug.Log("[GooglePlay] event " + eventId + " +" + count + " = " + events[eventId]);
        }

        // The Play Games screens list what was kept above.
        public static void showAchievements() => Debug.Log("[GooglePlay] achievements: " + string.Join(", ", achievements));
        public static void showLeaderboards()
        {
            foreach (KeyValuePair<string, long> entry in bestScores) Debug.Log("[GooglePlay] leaderboard " + entry.Key + ": " + entry.Value);
        }
        public static void showQuests() => Debug.Log("[GooglePlay] quests: " + events.Count + " events counted");
    }
}
