// The game's server stand-in: the chat's paths (the login hash the chat server checks).
using System;
using System.Collections.Generic;

namespace GameServer
{
    public sealed partial class GameApi
    {
        private void AddChat()
        {
            Add("getchatloginhash", GetChatLoginHash);
        }

        // getchatloginhash?sid=: a new key for KBLogin on the chat server, its timestamp, and the player's open id ("oid").
        private Answer GetChatLoginHash(Request r)
        {
            Account a = r.User;
            if (!a.IsCreated) return Answer.Error("chat-no-account");
            long now = GameState.Now;
            a.ChatLoginKey = Guid.NewGuid().ToString("N");
            a.ChatLoginTimestamp = now.ToString();
            a.ChatLoginExpiresAt = now + Settings.ChatLoginKeySeconds;
            return Answer.Json(new Dictionary<string, object>
            {
                ["chat_login_key"] = a.ChatLoginKey,
                ["chat_login_timestamp"] = a.ChatLoginTimestamp,
                ["oid"] = a.OpenId,
            });
        }
    }
}
