// Stand-in for the Java class com.galnevia.unityplugins.UnityPluginFenretoS (the FenretoS platform SDK: sign-in, channels, views, push).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.galnevia.unityplugins
{
    public static class UnityPluginFenretoS
    {
        // Channel codes as the game's PluginsFenretoS.Channel numbers them.
        const int Facebook = 1;

        static string language, zone, gameToken = string.Empty;
        static int lastPushId;
        static readonly Dictionary<int, string> localNotifications = new Dictionary<int, string>();
        // The local notifications set and not cancelled (push id -> message), as the device's notification list holds them.
        public static IReadOnlyDictionary<int, string> LocalNotifications => localNotifications;

        public static void setLanguage(string value) { language = value; Debug.Log("[FenretoS] language " + language); }
        public static void setZone(string value) { zone = value; Debug.Log("[FenretoS] zone " + zone); }

        // Signs in the local player with no check: the id in device.json, else one generated on first sign-in and kept.
        public static void signIn()
        {
            SdkState state = AndroidDevice.LoadState();
            if (string.IsNullOrEmpty(state.PlayerId))
            {
                string configured = (string)AndroidDevice.Setting("playerId");
                state.PlayerId = !string.IsNullOrEmpty(configured) ? configured
                    : new System.Random().NextInt64(100000000000, 999999999999).ToString();
                AndroidDevice.SaveState(state);
            }
            gameToken = Guid.NewGuid().ToString("N");
            Debug.Log("[FenretoS] signed in " + state.PlayerId);
            AndroidDevice.SendToGame("OnSignIn", state.PlayerId);
        }

        public static string getGameToken() => gameToken;

        // Links the channel to this player with a local channel id; no service is asked.
        public static void connectToChannel(int channel)
        {
            SdkState state = AndroidDevice.LoadState();
            if (string.IsNullOrEmpty(state.PlayerId))
            {
                AndroidDevice.SendToGame("OnConnectToChannelFailed", AndroidDevice.Json(new { result = -1, playerId = "" }));
                return;
            }
            state.Channels[channel] = "c" + channel + state.PlayerId;
            AndroidDevice.SaveState(state);
            AndroidDevice.SendToGame("OnConnectToChannel", null);
        }

        public static void disconnectFromChannel(int channel)
        {
            SdkState state = AndroidDevice.LoadState();
            state.Channels.Remove(channel);
            AndroidDevice.SaveState(state);
            AndroidDevice.SendToGame("OnDisconnectFromChannel", null);
        }

        // Answers the game's choice after a channel conflict (this device never reports one).
        public static void selectChannelConnectOption(int option)
        {
            Debug.Log("[FenretoS] channel connect option " + option);
            AndroidDevice.SendToGame("OnSelectChannelConnectOption", null);
        }

        public static string getChannelId(int channel) =>
            AndroidDevice.LoadState().Channels.TryGetValue(channel, out string id) ? id : string.Empty;

        // The linked channel's profile and its friends who play (the device's Facebook friends; none on Game Center).
        public static void requestChannelProfile(int channel)
        {
            SdkState state = AndroidDevice.LoadState();
            string id = getChannelId(channel);
            if (id.Length == 0) return;
            string kind = channel == Facebook ? "Facebook" : "GameCenter";
            string name = Uri.EscapeDataString((string)AndroidDevice.Setting("playerName"));
            AndroidDevice.SendToGame("OnRequest" + kind + "Profile", AndroidDevice.Json(new { channelID = id, name, imageURL = "" }));
            AndroidDevice.SendToGame("OnRequest" + kind + "Friends", AndroidDevice.Json(new { gamefriends = channel == Facebook ? state.FacebookFriends : new List<Dictionary<string, string>>() }));
        }

        // No Facebook friends here to pick: nobody is invited or asked.
        public static void inviteFacebookFriends(string title, string message)
        {
            Debug.Log("[FenretoS] invite dialog: " + title + " / " + message);
            AndroidDevice.SendToGame("OnInviteFacebookFriends", AndroidDevice.Json(new { result = 0, invitefids = new string[0] }));
        }

        public static void FacebookRequest(string fbid, string title, string message)
        {
            Debug.Log("[FenretoS] request to " + fbid + ": " + title + " / " + message);
            AndroidDevice.SendToGame("OnFacebookRequest", AndroidDevice.Json(new { result = 0, to = fbid }));
        }

        // The Facebook feed (message and picture URL) as the share dialog posts it: kept in the device's list of shares and logged; no service is asked.
        static readonly List<KeyValuePair<string, string>> feeds = new List<KeyValuePair<string, string>>();
        public static IReadOnlyList<KeyValuePair<string, string>> Feeds => feeds;

        public static void facebookFeed(string message, string picture)
        {
            feeds.Add(new KeyValuePair<string, string>(message, picture));
            Debug.Log("[FenretoS] facebook feed: " + message + " / " + picture);
            AndroidDevice.SendToGame("OnFacebookFeed", AndroidDevice.Json(new { result = 0, message, picture }));
        }

        public static void getUsePushNotification() =>
            AndroidDevice.SendToGame("OnGetUsePushNotification", AndroidDevice.LoadState().PushEnabled ? "1" : "0");

        public static void setUsePushNotification(bool use)
        {
            SdkState state = AndroidDevice.LoadState();
            state.PushEnabled = use;
            AndroidDevice.SaveState(state);
            getUsePushNotification();
        }

        public static void getUsePushNotificationList()
        {
            foreach (KeyValuePair<int, bool> entry in AndroidDevice.LoadState().PushById)
                Debug.Log("[FenretoS] push " + entry.Key + ": " + (entry.Value ? "on" : "off"));
        }

        public static void setUsePushNotificationWithNotificationID(int notificationID, bool use)
        {
            SdkState state = AndroidDevice.LoadState();
            state.PushById[notificationID] = use;
            AndroidDevice.SaveState(state);
        }

        public static void sendPushNotification(string[] playerIds, string message, int notificationID)
        {
            Debug.Log("[FenretoS] push " + notificationID + " to " + string.Join(",", playerIds) + ": " + message);
        }

        public static void sendLog(int logId, int detailId, string pcSeq, string logJson)
        {
            Debug.Log("[FenretoS] log " + logId + "/" + detailId + " " + pcSeq + " " + logJson);
        }

        // Web views (review, customer service, coupon, notice, promotion, guide): logged, then reported opened.
        static void OpenView(string name)
        {
            Debug.Log("[FenretoS] view " + name);
            AndroidDevice.SendToGame("OnViewOpened", name);
        }

        public static void showReviewView() => OpenView("review");
        public static void showCSView() => OpenView("cs");
        public static void showCouponView() => OpenView("coupon");
        public static void showGuideView() => OpenView("guide");
        public static void showNoticeView(int location) => OpenView("notice " + location);
        public static void showPromotionView(int location) => OpenView("promotion " + location);

        // Local notifications are kept until cancelled; returns the push id.
        public static int setLocalNotification(int sec, string message, int notificationID)
        {
            localNotifications[++lastPushId] = message;
            Debug.Log("[FenretoS] local notification " + lastPushId + " in " + sec + "s (" + notificationID + "): " + message);
            return lastPushId;
        }

        public static void cancelLocalNotification(int pushID)
        {
            if (localNotifications.Remove(pushID)) Debug.Log("[FenretoS] local notification " + pushID + " cancelled");
        }

        public static void cancelAllLocalNotifications()
        {
            localNotifications.Clear();
            Debug.Log("[FenretoS] local notifications cancelled");
        }
    }
}
