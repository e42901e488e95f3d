// The game's server stand-in: the settings' paths: blockmessage, blockmyinfo, pushsetting, linkdevicebytempkey, and the login's setting fields.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace GameServer
{
    public sealed partial class GameApi
    {
        private const int TempKeySeconds = 120;   // LinkDevicePopup.limitTimeSecond

        private void AddSettings()
        {
            LoginFields.Add((a, answer) =>
            {
                answer["block-message?"] = a.MessageBlocked;
                answer["block_info"] = a.InfoBlocked;
                answer["enabled_coupon"] = a.CouponEnabled;
                answer["push_add_friend"] = a.PushAddFriend;
                answer["push_connect_friend"] = a.PushConnectFriend;
            });
            Add("blockmessage", r => { r.User.MessageBlocked = r["block"] == "1"; return SettingsOk(); });
            Add("blockmyinfo", r => { r.User.InfoBlocked = r["block"] == "1"; return SettingsOk(); });
            Add("pushsetting", PushSetting);
            Add("linkdevicebytempkey", LinkDeviceByTempKey);
        }

        private static Answer SettingsOk() => Answer.Json(new Dictionary<string, object> { ["err"] = 0 });

        // pushsetting?push_stamina=&push_add_friend=&push_connect_friend= (1 on, 0 off): the user's push choices.
        private Answer PushSetting(Request r)
        {
            r.User.PushStamina = r["push_stamina"] == "1";
            r.User.PushAddFriend = r["push_add_friend"] == "1";
            r.User.PushConnectFriend = r["push_connect_friend"] == "1";
            return SettingsOk();
        }

        // cmd_type=1: a new temp key for this account; cmd_type=2 (temp_key, cn): this device (cn) takes the key's account.
        private Answer LinkDeviceByTempKey(Request r)
        {
            if (r["cmd_type"] == "1")
            {
                r.User.TempKey = RandomNumberGenerator.GetInt32(100000, 1000000).ToString();
                r.User.TempKeyUntil = GameState.Now + TempKeySeconds;
                return Answer.Json(new Dictionary<string, object>
                {
                    ["err"] = 0,
                    ["detail"] = new Dictionary<string, object> { ["temp_key"] = r.User.TempKey, ["openid"] = r.User.OpenId },
                });
            }
            string key = r["temp_key"] ?? string.Empty;
            if (key.Length == 0) return Answer.Error("temp-key-is-empty");
            Account a = State.ByTempKey(key);
            if (a == null) return Answer.Error("temp-key-not-found");
            State.LinkDevice(r["cn"], a);
            return Answer.Json(new Dictionary<string, object>
            {
                ["err"] = 0,
                ["detail"] = new Dictionary<string, object> { ["temp_key"] = key, ["openid"] = a.OpenId },
            });
        }
    }
}
