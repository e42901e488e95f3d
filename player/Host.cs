// The start (the Unity player's part): sets the game's addresses and folders, loads "title", runs frames, and carries out typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;

namespace Player
{
    public sealed class HostOptions
    {
        // The game server's (and CDN's) base address; null: start the server stand-in in-process.
        public string Server;
        // The data folder (EngineHost.DataFolder); null: the repository's data/ folder.
        public string Data;
        // The PlayerPrefs folder; null: a folder under the user's temp folder.
        public string Prefs;
        // The in-process server registers a new player under this nickname at the first login (see ServerSettings.RegisterNick).
        public string Nick;
        // Settings for the in-process server stand-in (ignored with Server).
        public GameServer.ServerSettings ServerSettings;
        // Game seconds run right after "title" is loaded.
        public float StartSeconds = 3f;
    }

    public sealed class Host : IDisposable
    {
        // Game seconds run after each click or type, so that its answer shows.
        public float AfterInputSeconds = 1f;
        // Real time given to each frame, for the game's own threads and sockets.
        public int FrameDelayMs = 1;

        public GameServer.Server Server { get; private set; }
        public string ServerUrl { get; private set; }

        private Host() { }

        public static Host Start(HostOptions options)
        {
            options ??= new HostOptions();
            var host = new Host();
            EngineHost.Reset();
            EngineHost.DataFolder = Path.GetFullPath(options.Data ?? FindDataFolder());
            EngineHost.PrefsFolder = Path.GetFullPath(options.Prefs ?? Path.Combine(Path.GetTempPath(), "game-player"));
            Directory.CreateDirectory(EngineHost.PrefsFolder);

            if (string.IsNullOrEmpty(options.Server))
            {
                GameServer.ServerSettings settings = options.ServerSettings ?? new GameServer.ServerSettings();
                settings.DataFolder = EngineHost.DataFolder;
                if (!string.IsNullOrEmpty(options.Nick)) settings.RegisterNick = options.Nick;
                host.Server = GameServer.Server.Start(settings);
                host.ServerUrl = host.Server.Url;
                Console.WriteLine("[player] game server stand-in at " + host.ServerUrl);
            }
            else
            {
                host.ServerUrl = options.Server.EndsWith("/") ? options.Server : options.Server + "/";
            }
            // The CDN address the game reads the server list from; the list points on to the game server.
            PatchSystem.base_url = host.ServerUrl;

            Application.LoadLevel("title");
            host.RunSeconds(options.StartSeconds);
            return host;
        }

        // The data/ folder of the repository: above the program, else beside the player project it was built from, else above the working folder.
        public static string FindDataFolder()
        {
            var candidates = new List<string>();
            for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                candidates.Add(Path.Combine(dir.FullName, "data"));
            foreach (var meta in typeof(Host).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>())
                if (meta.Key == "DataFolder") candidates.Add(meta.Value);
            for (DirectoryInfo dir = new DirectoryInfo(Directory.GetCurrentDirectory()); dir != null; dir = dir.Parent)
                candidates.Add(Path.Combine(dir.FullName, "data"));
            foreach (string candidate in candidates)
                if (File.Exists(Path.Combine(candidate, "device.json"))) return candidate;
            throw new DirectoryNotFoundException("no data folder (with device.json) found; give --data DIR");
        }

        public void Dispose()
        {
            Server?.Dispose();
            Server = null;
        }

        // ---- frames ----

        // Real time a frame waits for the answers of requests in flight (a loopback server answers well within it).
        public int RequestWaitMs = 10000;

        // Runs n frames; before each, the answers of requests in flight are waited for, so the network looks fast next to the game's clock.
        public void RunFrames(int n)
        {
            for (int i = 0; i < n && !EngineHost.QuitRequested; i++)
            {
                var waited = System.Diagnostics.Stopwatch.StartNew();
                while (EngineHost.RequestsInFlight > 0 && waited.ElapsedMilliseconds < RequestWaitMs) Thread.Sleep(1);
                EngineHost.RunFrame();
                if (FrameDelayMs > 0) Thread.Sleep(FrameDelayMs);
            }
        }

        public void RunSeconds(float seconds) => RunFrames(Math.Max(1, (int)Math.Ceiling(seconds * 30f - 1e-3)));

        // ---- commands ----

        // Carries out one typed command and returns what it prints (empty when nothing).
        public string Execute(string commandLine)
        {
            string line = (commandLine ?? string.Empty).Trim();
            if (line.Length == 0) return string.Empty;
            int sp = line.IndexOf(' ');
            string cmd = sp < 0 ? line : line.Substring(0, sp);
            string rest = sp < 0 ? string.Empty : line.Substring(sp + 1).Trim();
            switch (cmd)
            {
                case "click": return Click(rest);
                case "touch": return Touch(rest);
                case "type": return Type(rest);
                case "drag": return Drag(rest);
                case "frames":
                    if (!int.TryParse(rest, NumberStyles.Integer, CultureInfo.InvariantCulture, out int n) || n < 0) return "usage: frames N";
                    RunFrames(n);
                    return string.Empty;
                case "wait":
                    if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out float s) || s < 0) return "usage: wait SECONDS";
                    RunSeconds(s);
                    return string.Empty;
                case "show": return Show(rest);
                case "focus":   // focus off: the app goes to the background (home button); focus on: it comes back
                    if (rest != "on" && rest != "off") return "usage: focus on|off";
                    EngineHost.Post(() => EngineHost.SetFocus(rest == "on"));
                    RunSeconds(AfterInputSeconds);
                    return string.Empty;
                case "quit":
                    EngineHost.Post(Application.Quit);
                    EngineHost.RunFrame();
                    return string.Empty;
                default: return "unknown command: " + cmd + " (click PATH, touch PATH, type PATH TEXT, drag PATH DX DY, frames N, wait SECONDS, show [PATH], focus on|off, quit)";
            }
        }

        public bool QuitRequested => EngineHost.QuitRequested;

        // click PATH: a touch on that object: OnClick, if it is active, its button enabled and its camera takes touches.
        private string Click(string path)
        {
            path = TakePath(ref path);
            GameObject go = Find(path);
            if (go == null) return "no object at " + path;
            if (!go.activeInHierarchy) return "not active: " + path;
            foreach (UIButton b in go.GetComponents<UIButton>())
                if (!b.isEnabled) return "button disabled: " + path;
            UICamera cam = CameraOf(go);
            if (cam != null && !cam.IsCollisionEnabled()) return "touches are off under " + cam.name + ": " + path;
            go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            RunSeconds(AfterInputSeconds);
            return string.Empty;
        }

        // touch PATH: a finger on the battle field where that object is seen (by the main camera, at its collider's middle),
        // held for a frame and lifted: what the game's own touch handling (Input, raycasts) makes of it.
        private string Touch(string path)
        {
            path = TakePath(ref path);
            GameObject go = Find(path);
            if (go == null) return "no object at " + path;
            if (!go.activeInHierarchy) return "not active: " + path;
            Camera cam = Camera.main;
            if (cam == null) return "no camera sees " + path;
            Collider col = go.GetComponent<Collider>();
            Vector3 vp = cam.WorldToViewportPoint(col != null ? col.bounds.center : go.transform.position);
            TouchScreen.Press(new Vector3(vp.x * Screen.width, vp.y * Screen.height, 0f));
            RunFrames(2);
            TouchScreen.Release();
            RunSeconds(AfterInputSeconds);
            return string.Empty;
        }

        // drag PATH DX DY: a touch pressed on that object, moved by (DX, DY) and lifted, sent as NGUI sends it: OnPress(true), OnDrag(delta), OnPress(false).
        private string Drag(string rest)
        {
            string path = TakePath(ref rest);
            string[] d = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (d.Length != 2 || !float.TryParse(d[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float dx)
                || !float.TryParse(d[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float dy)) return "usage: drag PATH DX DY";
            GameObject go = Find(path);
            if (go == null) return "no object at " + path;
            if (!go.activeInHierarchy) return "not active: " + path;
            UICamera cam = CameraOf(go);
            if (cam != null && !cam.IsCollisionEnabled()) return "touches are off under " + cam.name + ": " + path;
            go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            RunFrames(1);
            go.SendMessage("OnDrag", new Vector2(dx, dy), SendMessageOptions.DontRequireReceiver);
            RunFrames(1);
            go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            RunSeconds(AfterInputSeconds);
            return string.Empty;
        }

        // type PATH TEXT: sets that input's text and submits it.
        private string Type(string rest)
        {
            string path = TakePath(ref rest);
            GameObject go = Find(path);
            if (go == null) return "no object at " + path;
            if (!go.activeInHierarchy) return "not active: " + path;
            UIInput[] inputs = go.GetComponents<UIInput>();
            if (inputs.Length == 0) return "no input at " + path;
            inputs[0].text = rest;
            inputs[0].Submit();
            RunSeconds(AfterInputSeconds);
            return string.Empty;
        }

        // show [PATH]: the active objects under PATH (every root when none), one a line, indented, with what they show.
        private string Show(string path)
        {
            var sb = new StringBuilder();
            if (path.Length == 0)
            {
                foreach (GameObject root in EngineHost.RootObjects) ShowTree(root, 0, sb);
            }
            else
            {
                path = TakePath(ref path);
                GameObject go = Find(path);
                if (go == null) return "no object at " + path;
                ShowTree(go, 0, sb);
            }
            return sb.ToString().TrimEnd('\n');
        }

        private static void ShowTree(GameObject go, int depth, StringBuilder sb)
        {
            if (!go.activeInHierarchy) return;
            sb.Append(' ', depth * 2).Append(go.name);
            foreach (UILabel l in go.GetComponents<UILabel>()) sb.Append(" label=\"").Append(OneLine(l.text)).Append('"');
            foreach (UISprite s in go.GetComponents<UISprite>()) sb.Append(" sprite=").Append(s.spriteName);
            foreach (UIInput i in go.GetComponents<UIInput>()) sb.Append(" input=\"").Append(OneLine(i.text)).Append('"');
            foreach (UIButton b in go.GetComponents<UIButton>()) if (!b.isEnabled) sb.Append(" (disabled)");
            foreach (UICheckbox c in go.GetComponents<UICheckbox>()) if (c.isChecked) sb.Append(" (checked)");
            sb.Append('\n');
            for (int i = 0; i < go.transform.childCount; i++) ShowTree(go.transform.GetChild(i).gameObject, depth + 1, sb);
        }

        private static string OneLine(string s) => (s ?? string.Empty).Replace("\r", "").Replace("\n", "\\n");

        // A path, quoted when it holds spaces; what follows it is left in `rest`.
        private static string TakePath(ref string rest)
        {
            string path;
            if (rest.StartsWith("\""))
            {
                int end = rest.IndexOf('"', 1);
                if (end < 0) end = rest.Length;
                path = rest.Substring(1, end - 1);
                rest = end + 1 < rest.Length ? rest.Substring(end + 1).TrimStart() : string.Empty;
            }
            else
            {
                int sp = rest.IndexOf(' ');
                path = sp < 0 ? rest : rest.Substring(0, sp);
                rest = sp < 0 ? string.Empty : rest.Substring(sp + 1);
            }
            return path;
        }

        // The object at "Root/Child/..." (an active one first, when names repeat; "Child[N]" is the N-th of that name).
        public static GameObject Find(string path)
        {
            string[] names = path.Trim('/').Split('/');
            var candidates = new List<GameObject>();
            foreach (GameObject root in EngineHost.RootObjects)
                if (root.name == names[0]) candidates.Add(root);
            for (int i = 1; i < names.Length; i++)
            {
                var next = new List<GameObject>();
                // "name[N]": the N-th child of that name (from 1), for list items that share a name.
                string name = names[i];
                int nth = 0, open = name.LastIndexOf('[');
                if (open > 0 && name.EndsWith("]") && int.TryParse(name.Substring(open + 1, name.Length - open - 2), out nth)) name = name.Substring(0, open);
                foreach (GameObject c in candidates)
                    for (int k = 0, seen = 0; k < c.transform.childCount; k++)
                    {
                        GameObject child = c.transform.GetChild(k).gameObject;
                        if (child.name == name && (nth == 0 || ++seen == nth)) next.Add(child);
                    }
                candidates = next;
            }
            foreach (GameObject c in candidates) if (c.activeInHierarchy) return c;
            return candidates.Count > 0 ? candidates[0] : null;
        }

        // The UI camera that takes the touches for this object: the nearest one above it.
        private static UICamera CameraOf(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
                foreach (UICamera c in t.gameObject.GetComponents<UICamera>()) return c;
            return null;
        }
    }
}
