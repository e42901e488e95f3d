// Stand-in for Unity's UnityEngine.Resources, TextAsset and PlayerPrefs (engine stand-in): text from the data folder, placeholder art and prefabs, prefs in a file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] m_bytes;

        internal TextAsset(string name, byte[] bytes)
        {
            this.name = name;
            m_bytes = bytes;
        }

        public byte[] bytes => m_bytes;

        // UTF-8, without a byte order mark.
        public string text
        {
            get
            {
                int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
            }
        }
    }

    public static class Resources
    {
        private static readonly string[] s_textExtensions = { ".txt", ".json", ".csv", ".bytes", ".xml" };
        private static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        public static Object Load(string path) => Load(path, typeof(Object));

        // A TextAsset is read from EngineHost.DataFolder; a GameObject or component type gives a placeholder
        // prefab (holding that component); other asset types a blank instance named after the file.
        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance ?? typeof(Object);
            if (string.IsNullOrEmpty(path) || !typeof(Object).IsAssignableFrom(type)) return null;
            // Unity returns null when no asset exists at the path; here Prefab falls back to a
            // placeholder, so a path with no matching text file still gives a GameObject rather
            // than null.
            if (type == typeof(Object)) return (Object)LoadText(path) ?? Prefab(path);
            if (type == typeof(TextAsset)) return LoadText(path);
            if (type == typeof(GameObject)) return Prefab(path);
            if (typeof(Component).IsAssignableFrom(type)) return Prefab(path).GetComponent(type);
            if (type.IsAbstract) return null;
            string key = type.FullName + "|" + path;
            // Unity returns null for a missing asset; here any concrete type gets a blank
            // instance, made once per type and path and reused until it is destroyed.
            if (!s_assets.TryGetValue(key, out Object asset) || Object.IsNull(asset))
            {
                asset = NewAsset(type);
                asset.name = Path.GetFileName(path);
                s_assets[key] = asset;
            }
            return asset;
        }

        private static Object NewAsset(Type type)
        {
            try { return (Object)Activator.CreateInstance(type, true); }
            catch (MissingMethodException) { return (Object)RuntimeHelpers.GetUninitializedObject(type); }
        }

        private static TextAsset LoadText(string path)
        {
            string key = "text|" + path;
            if (s_assets.TryGetValue(key, out Object cached) && !Object.IsNull(cached)) return (TextAsset)cached;
            foreach (string ext in s_textExtensions)
            {
                string file = Path.Combine(EngineHost.DataFolder, path + ext);
                if (!File.Exists(file)) continue;
                var asset = new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file));
                s_assets[key] = asset;
                return asset;
            }
            return null;
        }

        private static GameObject Prefab(string path)
        {
            if (!s_prefabs.TryGetValue(path, out GameObject go) || Object.IsNull(go))
                s_prefabs[path] = go = SceneTable.Prefabs.TryGetValue(path, out SceneObject entry)
                    ? Engine.BuildPlaceholder(entry) : Engine.CreatePlaceholder(Path.GetFileName(path));
            return go;
        }

        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            List<Object> found = Engine.FindLive(type, true);
            Array arr = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
            return (Object[])arr;
        }

        // Editor-only in Unity: a player build gets null.
        public static Object LoadAssetAtPath(string assetPath, Type type) => null;

        /// <summary>
        /// Nothing is unloaded here, and the operation is already complete on return; Unity's call
        /// runs asynchronously and can span several frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1f };

        internal static IEnumerable<Object> Assets(Type type)
        {
            foreach (Object o in s_assets.Values)
                if (!Object.IsNull(o) && type.IsInstanceOfType(o)) yield return o;
        }

        internal static void Clear()
        {
            s_prefabs.Clear();
            s_assets.Clear();
        }
    }

    // Kept in one file in EngineHost.PrefsFolder, read when first needed, written on every change.
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> s_values;
        private static string s_file;

        private static Dictionary<string, object> Values
        {
            get
            {
                string file = Path.Combine(EngineHost.PrefsFolder, "playerprefs.txt");
                if (s_values != null && s_file == file) return s_values;
                s_file = file;
                s_values = new Dictionary<string, object>();
                if (File.Exists(file))
                    foreach (string line in File.ReadAllLines(file))
                    {
                        string[] p = line.Split('\t');
                        if (p.Length != 3) continue;
                        string key = Uri.UnescapeDataString(p[0]), value = Uri.UnescapeDataString(p[2]);
                        if (p[1] == "i" && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) s_values[key] = i;
                        else if (p[1] == "s") s_values[key] = value;
                    }
                return s_values;
            }
        }

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);

        /// <summary>
        /// Unity keeps changes in memory until Save is called or the application quits; here each
        /// SetInt, SetString or successful DeleteKey rewrites the whole file at once.
        /// </summary>
        public static void SetInt(string key, int value) { Values[key] = value; Save(); }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; Save(); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }

        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var kv in Values)
                sb.Append(Uri.EscapeDataString(kv.Key)).Append('\t').Append(kv.Value is int ? "i" : "s").Append('\t')
                  .Append(Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))).Append('\n');
            Directory.CreateDirectory(Path.GetDirectoryName(s_file));
            File.WriteAllText(s_file, sb.ToString());
        }

        // Forgets the values read (the file stays); the next call reads the file again.
        internal static void Clear() => s_values = null;
    }
}
