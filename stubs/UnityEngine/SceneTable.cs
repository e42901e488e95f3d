// Stand-in for the game's Unity scene and prefab files (engine stand-in): each scene's objects, the script classes on them and their saved values.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    // One object of a scene: its name, the script classes on it (by class name, looked up in Assembly-CSharp;
    // a missing one is logged and skipped) and its child objects. Null serialized fields of the scripts are
    // filled when the scene loads (see Engine.Wire): a child with an entry's name is used for a field of that name.
    // Saved values (Set) and the active state are applied first (SceneTable.Apply), as a scene file holds them.
    public sealed class SceneObject
    {
        public readonly string Name;
        public readonly string[] Scripts;
        public readonly SceneObject[] Children;
        // Whether the object starts active (as saved in the scene or prefab).
        public bool Active = true;
        // Saved values of its components' fields or properties: ("Class.member", value); a SceneRef value names an object.
        public readonly List<KeyValuePair<string, object>> Values = new List<KeyValuePair<string, object>>();

        public SceneObject(string name, string[] scripts, params SceneObject[] children)
        {
            Name = name;
            Scripts = scripts;
            Children = children;
        }

        public SceneObject Set(string member, object value)
        {
            Values.Add(new KeyValuePair<string, object>(member, value));
            return this;
        }

        public SceneObject Inactive()
        {
            Active = false;
            return this;
        }
    }

    // A reference to another object of the same scene or prefab: "a/b" below this object, ".." its parent, "/" the root ("/a/b" below it).
    public sealed class SceneRef
    {
        public readonly string Path;
        public SceneRef(string path) { Path = path; }
    }

    public static class SceneTable
    {
        private static SceneObject O(string name, params string[] scripts) => new SceneObject(name, scripts);
        private static SceneObject N(string name, string[] scripts, params SceneObject[] children) => new SceneObject(name, scripts, children);
        private static string[] S(params string[] scripts) => scripts;
        private static SceneRef R(string path) => new SceneRef(path);

        // A button whose click sends `function` to the object at `target` (NGUI's UIButton + UIButtonMessage).
        private static SceneObject Button(string name, string target, string function, params SceneObject[] children) =>
            N(name, S("UIButton", "UIButtonMessage"), children).Set("UIButtonMessage.target", R(target)).Set("UIButtonMessage.functionName", function);

        // Scene name (as given to Application.LoadLevel*) -> its root objects.
        public static readonly Dictionary<string, SceneObject[]> Scenes = new Dictionary<string, SceneObject[]>
        {
            // LogoMain loads "title"; TitleMain runs the patch, login and then Application.LoadLevel("lobby_main").
            ["title"] = new[] { Title() },
            // The lobby: LobbySceneBase holds the sub-scenes (SceneMain<T> objects register with it).
            ["lobby_main"] = new[] { O("LobbySceneBase", "LobbySceneBase") },
            // LoadingMain.LoadLevel adds "loading", whose LoadingMain then adds the next level.
            ["loading"] = new[] { O("LoadingMain", "LoadingMain") },
            // The battle scenes: LevelBase(_pvp) adds the LevelManager for the game mode; LevelLoader builds the stage.
            ["sceneBase"] = new[] { O("LevelBase", "LevelBase", "LevelLoader"), O("LevelUIManager", "LevelUIManager") },
            ["sceneBase_pvp"] = new[] { O("LevelBase_pvp", "LevelBase_pvp", "LevelLoader"), O("LevelUIManager", "LevelUIManager") },
        };

        // The title screen: the status line and patch gauge, the BI (logo) animation whose end TitleMain waits for,
        // and the nickname panel (its camera is shown for a new user) with its input and create button.
        private static SceneObject Title() =>
            N("TitleMain", S("TitleMain"),
                N("Camera", S("UICamera"),
                    O("bgObject"),
                    N("biObj", S("TweenAlpha"), O("BI_typo", "UISprite"))
                        .Set("TweenAlpha.from", 0f).Set("TweenAlpha.duration", 1.5f).Set("TweenAlpha.enabled", false)
                        .Set("TweenAlpha.eventReceiver", R("/")).Set("TweenAlpha.callWhenFinished", "OnBIPlayEnded"),
                    N("topObj", null, O("versionLabel", "UILabel")),
                    N("buttom", null, O("label", "UILabel"), O("patchGauge", "UISlider"), O("button", "UIButton")),
                    O("noticePanel", "NoticePanel")),
                N("nicknameCamera", S("UICamera"),
                    N("nicknamePanel", null,
                        O("uiLabelNickNameFlow", "UILabel"),
                        N("nicknameInput", S("UIInput"), O("Label", "UILabel")),
                        Button("createButton", "/", "ClickCreate")).Inactive()))
            .Set("TitleMain.bgObject", R("Camera/bgObject")).Set("TitleMain.biObj", R("Camera/biObj")).Set("TitleMain.BI_typo", R("Camera/biObj/BI_typo"))
            .Set("TitleMain.topObj", R("Camera/topObj")).Set("TitleMain.versionLabel", R("Camera/topObj/versionLabel"))
            .Set("TitleMain.buttom", R("Camera/buttom")).Set("TitleMain.label", R("Camera/buttom/label"))
            .Set("TitleMain.patchGauge", R("Camera/buttom/patchGauge")).Set("TitleMain.button", R("Camera/buttom/button"))
            .Set("TitleMain.noticePanel", R("Camera/noticePanel")).Set("TitleMain.nicknameCamera", R("nicknameCamera"))
            .Set("TitleMain.nicknamePanel", R("nicknameCamera/nicknamePanel"))
            .Set("TitleMain.uiLabelNickNameFlow", R("nicknameCamera/nicknamePanel/uiLabelNickNameFlow"))
            .Set("TitleMain.nicknameInput", R("nicknameCamera/nicknamePanel/nicknameInput"));

        // Prefabs that Resources.Load builds from here (key: the Resources path without extension); any other is a blank placeholder.
        public static readonly Dictionary<string, SceneObject> Prefabs = new Dictionary<string, SceneObject>(StringComparer.OrdinalIgnoreCase)
        {
            // The busy indicator (ProgressUI adds itself): its UI camera is shown while a request is out.
            ["ui/ProgressUI"] = new SceneObject("ProgressUI", null, O("Camera", "UICamera")),
            // The generic popup: its camera holds the message and the two- and three-button rows.
            ["ui/PopupUI"] = PopupUI(),
        };

        private static SceneObject PopupUI()
        {
            const string popup = "/";
            return N("PopupUI", S("PopupUI"),
                N("rootCamera", S("UICamera"),
                    O("msgLabel", "UILabel"),
                    N("TwinButton", null,
                        Button("okButton", popup, "onPressOk"), Button("cancelButton", popup, "onPressCancel"),
                        Button("characterButton", popup, "onPressCharacter"), Button("messageButton", popup, "onPressMessage"),
                        Button("survivorButton", popup, "onPressCancel"), Button("pvpButton", popup, "onPressPvp"),
                        Button("sendButton", popup, "onPressOk"), Button("notSendButton", popup, "onPressCancel")),
                    N("TripleButton", null,
                        Button("okTripleButton", popup, "onPressOk"), Button("cancelTripleButton", popup, "onPressCancel"),
                        Button("shopTripleButton", popup, "onPressThreeButton"), Button("pvpTripleButton", popup, "onPressPvp"))))
                .Set("PopupUI.rootCamera", R("rootCamera")).Set("PopupUI.msgLabel", R("rootCamera/msgLabel"))
                .Set("PopupUI.TwinButton", R("rootCamera/TwinButton")).Set("PopupUI.TripleButton", R("rootCamera/TripleButton"))
                .Set("PopupUI.okButton", R("rootCamera/TwinButton/okButton")).Set("PopupUI.cancelButton", R("rootCamera/TwinButton/cancelButton"))
                .Set("PopupUI.characterButton", R("rootCamera/TwinButton/characterButton")).Set("PopupUI.messageButton", R("rootCamera/TwinButton/messageButton"))
                .Set("PopupUI.survivorButton", R("rootCamera/TwinButton/survivorButton")).Set("PopupUI.pvpButton", R("rootCamera/TwinButton/pvpButton"))
                .Set("PopupUI.sendButton", R("rootCamera/TwinButton/sendButton")).Set("PopupUI.notSendButton", R("rootCamera/TwinButton/notSendButton"))
                .Set("PopupUI.okTripleButton", R("rootCamera/TripleButton/okTripleButton")).Set("PopupUI.cancelTripleButton", R("rootCamera/TripleButton/cancelTripleButton"))
                .Set("PopupUI.shopTripleButton", R("rootCamera/TripleButton/shopTripleButton")).Set("PopupUI.pvpTripleButton", R("rootCamera/TripleButton/pvpTripleButton"));
        }

        // Gives a built object its saved values and active state (called while its tree is built, before its scripts are wired).
        internal static void Apply(SceneObject entry, GameObject go)
        {
            foreach (KeyValuePair<string, object> kv in entry.Values)
            {
                int dot = kv.Key.LastIndexOf('.');
                string typeName = dot > 0 ? kv.Key.Substring(0, dot) : string.Empty, member = kv.Key.Substring(dot + 1);
                Component c = null;
                foreach (Component x in go.components)
                    if (!x.destroyed && x.GetType().Name == typeName) { c = x; break; }
                if (c == null) { Debug.LogError($"Scene object '{entry.Name}': no {typeName} for {kv.Key}"); continue; }
                FieldInfo f = null;
                PropertyInfo p = null;
                for (Type t = c.GetType(); t != null && f == null && p == null; t = t.BaseType)
                {
                    const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                    f = t.GetField(member, all);
                    if (f == null) p = t.GetProperty(member, all);
                }
                Type type = f?.FieldType ?? p?.PropertyType;
                if (type == null) { Debug.LogError($"Scene object '{entry.Name}': {typeName} has no member {member}"); continue; }
                object value = kv.Value;
                if (value is SceneRef r)
                {
                    GameObject target = Resolve(go, r.Path);
                    if (target == null) { Debug.LogError($"Scene object '{entry.Name}': no object at {r.Path} for {kv.Key}"); continue; }
                    value = type == typeof(GameObject) ? target : type == typeof(Transform) ? target.transform : (object)target.FindComponent(type);
                }
                else if (value != null && !type.IsInstanceOfType(value))
                    value = type.IsEnum ? Enum.Parse(type, value.ToString()) : Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
                if (f != null) f.SetValue(c, value);
                else p.SetValue(c, value);
            }
            if (!entry.Active) go.SetActive(false);
        }

        private static GameObject Resolve(GameObject from, string path)
        {
            Transform t = from.transform;
            if (path.StartsWith("/")) while (t.parent != null) t = t.parent;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0 || part == ".") continue;
                t = part == ".." ? t.parent : t.Find(part);
                if (t == null) return null;
            }
            return t.gameObject;
        }
    }
}
