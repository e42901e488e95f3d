// Stand-in for the Android device under the Java plugins (com.galnevia.unityplugins): its settings, storage and UnitySendMessage.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace com.galnevia.unityplugins
{
    // What the SDKs keep on the device between runs (Android's shared preferences).
    internal sealed class SdkState
    {
        public string PlayerId;
        public Dictionary<int, string> Channels = new Dictionary<int, string>();
        public bool PushEnabled = true;
        public Dictionary<int, bool> PushById = new Dictionary<int, bool>();
        // The Facebook account's friends who play (as the Facebook SDK reports them): {name, channelID, playerID, imageURL}.
        public List<Dictionary<string, string>> FacebookFriends = new List<Dictionary<string, string>>();
    }

    internal static class AndroidDevice
    {
        // Device facts, read from device.json in the data folder (afresh, so a test may point elsewhere).
        public static JToken Setting(string key)
        {
            string path = Path.Combine(EngineHost.DataFolder, "device.json");
            if (!File.Exists(path)) throw new FileNotFoundException("device settings missing", path);
            return JObject.Parse(File.ReadAllText(path))[key] ?? throw new KeyNotFoundException("device.json has no " + key);
        }

        // Android's external files dir is where Unity's persistentDataPath points.
        public static string FilesDir()
        {
            string dir = Application.persistentDataPath;
            Directory.CreateDirectory(dir);
            return dir;
        }

        // Kept in the prefs folder, as Android keeps an SDK's shared preferences; read afresh each time.
        static string StatePath => Path.Combine(EngineHost.PrefsFolder, "sdk_state.json");

        public static SdkState LoadState() =>
            File.Exists(StatePath) ? JsonConvert.DeserializeObject<SdkState>(File.ReadAllText(StatePath)) : new SdkState();

        public static void SaveState(SdkState state)
        {
            Directory.CreateDirectory(EngineHost.PrefsFolder);
            File.WriteAllText(StatePath, JsonConvert.SerializeObject(state));
        }

        // UnitySendMessage(callbackName, method, message): run on the game thread at the next frame.
        // A null message calls a receiver that takes no argument.
        public static void SendToGame(string method, string message)
        {
            string target = (string)Setting("callbackName");
            EngineHost.Post(() =>
            {
                GameObject receiver = GameObject.Find(target);
                if (receiver == null) { Debug.LogError("[Android] UnitySendMessage: no object " + target + " for " + method); return; }
                if (message == null) receiver.SendMessage(method);
                else receiver.SendMessage(method, message);
            });
        }

        public static string Json(object value) => JsonConvert.SerializeObject(value);
    }
}
