// Stand-in for Unity's UnityEngine.Application and Debug (engine stand-in): scene loading from the scene table, paths, log lines.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        // Loads happen at the start of the next frame: a non-additive load destroys every root object
        // not marked DontDestroyOnLoad, then the scene's objects are created from SceneTable.
        public static void LoadLevel(string name) => Engine.RequestLoad(name, false, new AsyncOperation());
        public static void LoadLevelAdditive(string name) => Engine.RequestLoad(name, true, new AsyncOperation());
        public static AsyncOperation LoadLevelAsync(string name) => Request(name, false);
        public static AsyncOperation LoadLevelAdditiveAsync(string name) => Request(name, true);

        private static AsyncOperation Request(string name, bool additive)
        {
            var op = new AsyncOperation();
            Engine.RequestLoad(name, additive, op);
            return op;
        }

        public static string loadedLevelName { get; internal set; } = "";
        public static bool isPlaying => true;
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

        public static string persistentDataPath => Folder("persistent");
        public static string temporaryCachePath => Folder("cache");

        private static string Folder(string name)
        {
            string path = Path.Combine(EngineHost.PrefsFolder, name);
            Directory.CreateDirectory(path);
            return path.Replace('\\', '/');
        }

        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            EngineHost.QuitRequested = true;
        }

        internal static void Clear()
        {
            loadedLevelName = "";
            targetFrameRate = -1;
            backgroundLoadingPriority = ThreadPriority.BelowNormal;
        }
    }

    // Each log call writes one line to standard output (with the context object's name when given).
    public static class Debug
    {
        private static readonly object s_lock = new object();

        public static bool isDebugBuild => true;

        public static void Log(object message) => Write("", message, null);
        public static void Log(object message, Object context) => Write("", message, context);
        public static void LogWarning(object message) => Write("Warning: ", message, null);
        public static void LogWarning(object message, Object context) => Write("Warning: ", message, context);
        public static void LogError(object message) => Write("Error: ", message, null);
        public static void LogError(object message, Object context) => Write("Error: ", message, context);

        // The exception's type, message and its innermost few game frames (reflection and engine loop frames left out), on one line.
        public static void LogException(Exception exception)
        {
            var frames = new List<string>();
            foreach (string line in (exception.StackTrace ?? "").Split('\n'))
            {
                string f = line.Trim();
                if (f.Length == 0 || f.Contains("System.Reflection.") || f.Contains("InvokeStub_")) continue;
                if (f.Contains("UnityEngine.Engine.") || frames.Count == 4) break;
                frames.Add(f);
            }
            Write("Exception: ", exception.GetType().Name + ": " + exception.Message + (frames.Count > 0 ? " " + string.Join(" <- ", frames) : ""), null);
        }

        private static void Write(string prefix, object message, Object context)
        {
            string text = message == null ? "Null" : message.ToString();
            text = text.Replace("\r\n", "\n").Replace('\r', '\n').Replace("\n", "\\n");
            if (!Object.IsNull(context)) text += " [" + context.name + "]";
            lock (s_lock) Console.Out.WriteLine(prefix + text);
        }
    }
}
