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

    // A reference to a prefab asset (a scene file's link to a prefab): the Resources path of an entry of SceneTable.Prefabs.
    public sealed class PrefabRef
    {
        public readonly string Path;
        public PrefabRef(string path) { Path = path; }
    }

    // An array of `Count` items of a [Serializable] class, each at its field defaults (as a scene file lists them).
    public sealed class SceneItems
    {
        public readonly int Count;
        public SceneItems(int count) { Count = count; }
    }

    // A serialized value of a plain class, array or list field, as a scene file holds it: JSON (fields by name, enums as numbers,
    // an asset field as the Resources path of its placeholder).
    public sealed class SceneJson
    {
        public readonly string Text;
        public SceneJson(string text) { Text = text; }

        internal object Read(Type type)
        {
            var options = new System.Text.Json.JsonSerializerOptions { IncludeFields = true };
            options.Converters.Add(new AssetConverter());
            return System.Text.Json.JsonSerializer.Deserialize(Text, type, options);
        }

        private sealed class AssetConverter : System.Text.Json.Serialization.JsonConverter<Object>
        {
            public override bool CanConvert(Type t) => typeof(Object).IsAssignableFrom(t);
            public override Object Read(ref System.Text.Json.Utf8JsonReader reader, Type t, System.Text.Json.JsonSerializerOptions o) =>
                reader.TokenType == System.Text.Json.JsonTokenType.String ? Resources.Load(reader.GetString(), t) : null;
            public override void Write(System.Text.Json.Utf8JsonWriter writer, Object value, System.Text.Json.JsonSerializerOptions o) => writer.WriteNullValue();
        }
    }

    // A saved array of N elements of a plain serializable class, each with its default values.
    public sealed class SceneElements
    {
        public readonly int Count;
        public SceneElements(int count) { Count = count; }
    }

    public static class SceneTable
    {
        private static SceneObject O(string name, params string[] scripts) => new SceneObject(name, scripts);
        private static SceneObject N(string name, string[] scripts, params SceneObject[] children) => new SceneObject(name, scripts, children);
        private static string[] S(params string[] scripts) => scripts;
        private static SceneRef R(string path) => new SceneRef(path);
        private static SceneJson J(string json) => new SceneJson(json.Replace('\'', '"'));
        private static PrefabRef P(string path) => new PrefabRef(path);

        // A button whose click sends `function` to the object at `target` (NGUI's UIButton + UIButtonMessage).
        private static SceneObject Button(string name, string target, string function, params SceneObject[] children) =>
            N(name, S("UIButton", "UIButtonMessage"), children).Set("UIButtonMessage.target", R(target)).Set("UIButtonMessage.functionName", function);

        // A list that scrolls up and down: its panel shows 960 x 640 of it and a drag moves it vertically; its bounds count the grid's
        // hidden first and last marks (UICustomGrid), so that its start shows the first items. The grid lays them out in a column from the panel's top.
        private static SceneObject ScrollPanel(SceneObject panel) =>
            panel.Set("UIPanel.clipRange", new Vector4(0f, 0f, 960f, 640f)).Set("UIDraggablePanel.scale", new Vector3(0f, 1f, 0f)).Set("UIDraggablePanel.includeInactive", true);
        private static SceneObject Column(SceneObject grid) =>
            grid.Set("UICustomGrid.arrangement", "Vertical").Set("Transform.localPosition", new Vector3(0f, 320f, 0f));

        // Scene name (as given to Application.LoadLevel*) -> its root objects.
        public static readonly Dictionary<string, SceneObject[]> Scenes = new Dictionary<string, SceneObject[]>
        {
            // LogoMain loads "title"; TitleMain runs the patch, login and then Application.LoadLevel("lobby_main").
            ["title"] = new[] { Title() },
            // The lobby: LobbySceneBase holds the sub-scenes (SceneMain<T> objects register with it); its loading panel shows while
            // a sub-scene loads. The main screen (LobbyMain) and the top bar (hearts, back button) over every sub-scene.
            ["lobby_main"] = new[] { N("LobbySceneBase", S("LobbySceneBase"), O("loadingPanel", "UISprite").Inactive()), LobbyMain(), LobbyTopBar() },
            // Lobby sub-scenes with no entry of their own elsewhere: the main script, its first child the enabler (see SceneMain<T>).
            ["lobby_history"] = new[] { History() },
            ["lobby_userinfo"] = new[] { SubScene("UserInfoMain", LobbyCharacterView(3), O("name1", "UILabel"), O("name2", "UILabel"), O("name3", "UILabel"),
                    GradeGauge("gauge1"), GradeGauge("gauge2"), GradeGauge("gauge3"),
                    // The add button's first child pulses (TweenScale); the point cooltime's label; the league emblems (pvp, survival, boss).
                    Button("addButton", "/", "ClickAdd", O("pulse", "TweenScale")), Button("sendButton", "/", "ClickSend"), N("timeObjectPoint", null, O("Label", "UILabel")),
                    O("pvpLeague", "UISprite"), O("survivalLeague", "UISprite"), O("bossLeague", "UISprite"))
                .Set("UserInfoMain.nameLabel", new[] { R("name1"), R("name2"), R("name3") }).Set("UserInfoMain.gradeGauges", new[] { R("gauge1"), R("gauge2"), R("gauge3") })
                .Set("UserInfoMain.leagueEmblem", new[] { R("pvpLeague"), R("survivalLeague"), R("bossLeague") }) },
            ["lobby_setting"] = new[] { Setting() },
            // Missions: the mission list (MissionList) and mission training (MissionTraningMain).
            ["lobby_mission"] = new[] { MissionScene() },
            ["lobby_missiontraining"] = new[] { MissionTrainingScene() },
            ["lobby_usermonsterinfo"] = new[] { SubScene("UserMonsterInfo") },
            // LoadingMain.LoadLevel adds "loading", whose LoadingMain then adds the next level.
            // Its panels by LoadingPanelIndex (Character, Tip, Story); the story panel is shown before the tutorial battle.
            // The character panel's grade is a row of star sprites (UIImageGauge).
            ["loading"] = new[] { N("LoadingMain", S("LoadingMain", "Camera"), N("Character", S("LoadingPanelCharacter"), SkillIcons("skills"),
                    N("grade", S("UIImageGauge"), O("star1", "UISprite"), O("star2", "UISprite"), O("star3", "UISprite"), O("star4", "UISprite"), O("star5", "UISprite"), O("star6", "UISprite"))),
                O("Tip", "LoadingPanelTip"),
                N("Story", S("LoadingPanelStory"), O("textureStory", "UITexture"), O("text", "UILabel"), Button("nextButton", "/", "ClickNext")))
                .Set("LoadingMain._loadingPanels", new[] { R("Character"), R("Tip"), R("Story") }) },
            // The battle scenes: LevelBase(_pvp) adds the LevelManager for the game mode; LevelLoader builds the stage.
            ["sceneBase"] = new[] { O("LevelBase", "LevelBase", "LevelLoader"), LevelUI(), O("HUD", "HUDRoot") },
            // Growth: Manage (character list, party, character info with its enhance/evolve/equip/sell buttons) and Enchant.
            ["lobby_manage"] = new[] { Manage() },
            ["lobby_enchant"] = new[] { Enchant() },
            // Friends and messages.
            ["lobby_friend"] = new[] { Friend() },
            ["lobby_message"] = new[] { Message() },
            // A stage's level (StageDataManager's text/level/<stage>.txt names it): the party's start point and the monsters' regen points.
            ["level_nature_1"] = new[] { LevelCamera(), O("StartPoint"), Point("RegenPoint1", "Respawn", 1f, 5f), Point("RegenPoint2", "Respawn", -1f, 6f), Point("GimmickPoint1", "Gimmick", 0f, 2f) },
            ["sceneBase_pvp"] = new[] { O("LevelBase_pvp", "LevelBase_pvp", "LevelLoader"), LevelUI(PvpResult(), PvpCharacterView()), O("HUD", "HUDRoot") },
            // The PVP arena (text/level/101.txt): the user's party at regen points 1-3, the opponent's at 4-6 (LevelLoader.CreatePlayersForPvP).
            ["level_pvp_1"] = new[] { LevelCamera(), O("StartPoint"), Point("RegenPoint1", "Respawn", -1f, 0f), Point("RegenPoint2", "Respawn", 0f, 0f), Point("RegenPoint3", "Respawn", 1f, 0f),
                Point("RegenPoint4", "Respawn", -1f, 6f), Point("RegenPoint5", "Respawn", 0f, 6f), Point("RegenPoint6", "Respawn", 1f, 6f) },
            // Game modes: the league modes, the mode's ranks, the ready screen whose start button starts the game.
            ["lobby_dungeon"] = new[] { DungeonScene() },
            ["lobby_dailydungeon"] = new[] { DailyDungeonScene() },
            ["lobby_randomeventdungeon"] = new[] { RandomEventDungeonScene() },
            ["lobby_eventdungeon"] = new[] { N("EventDungeonMain", S("EventDungeonMain"), N("Camera", S("UICamera"), EventSlot("slot1"), EventSlot("slot2"), EventSlot("slot3")))
                .Set("EventDungeonMain.slot", new[] { R("Camera/slot1"), R("Camera/slot2"), R("Camera/slot3") }) },
            ["lobby_gamemode"] = new[] { GameModeScene() },
            ["lobby_games"] = new[] { GamesScene() },
            // Shop and point shop.
            ["lobby_shop"] = new[] { Shop() },
            ["lobby_pointshop"] = new[] { PointShop() },
            ["lobby_ready"] = new[] { N("ReadyMain", S("ReadyMain"), N("Camera", S("UICamera"),
                N("startButton", S("UIButton", "ClickStartGame"), O("label", "UILabel"), O("label_StageCost", "UILabel"), O("staminaSprite", "UISprite")), MyItemPanel())) },
        };

        // The title screen: the status line and patch gauge, the BI (logo) animation whose end TitleMain waits for,
        // and the nickname panel (its camera is shown for a new user) with its input and create button.
        // The world map (DungeonGrowUpWorldMain): the map panel with its stage buttons, the side buttons (hero, daily, event),
        // and the selected stage's info panel (WorldDungeonInfo) whose enter button goes on to the ready screen.
        private static SceneObject DungeonScene() =>
            N("DungeonGrowUpWorldMain", S("DungeonGrowUpWorldMain", "UIRoot"),
                N("Camera", S("UICamera"),
                    N("mapPanel", S("UIPanel"), N("dragPanel", S("UIPanel", "UIDraggablePanel", "PinchToZoomPanel"), N("ground", S("UIDragPanelContents", "BoxCollider"),
                        N("buttonObject", null, StageButton(10101), StageButton(10102), StageButton(10103), StageButton(10115), StageButton(20101), StageButton(30115), StageButton(40101), StageButton(40102))))
                        .Set("PinchToZoomPanel.groundPanel", R(".")).Set("PinchToZoomPanel.zoomObject", new[] { R("ground") })),
                    N("sideButtons", null, O("heroButton"), SwitchButton("dailyButton", "DailyDungeon"), SwitchButton("eventButton", "EventDungeon")),
                    SwitchButton("randomEventButton", "RandomEventDungeon"), O("_cloud", "UISprite")),
                N("infoPanel", S("WorldDungeonInfo"), N("rootCamera", S("UICamera"), Button("enterButton", "../..", "OnClickEnter")),
                    N("monsters", null, O("monster1", "DungeonMonsterInfo"), O("monster2", "DungeonMonsterInfo"), O("monster3", "DungeonMonsterInfo")),
                    N("dropPanel", S("UIPanel", "UIDraggablePanel"), O("itemDroplist", "DropList")))
                    .Set("WorldDungeonInfo.monsterInfo", new[] { R("monsters/monster1"), R("monsters/monster2"), R("monsters/monster3") })
                    .Set("WorldDungeonInfo.itemDroplist", R("dropPanel/itemDroplist")).Inactive(),
                N("unlockPanel", S("DungeonUnlockPanel"), N("rootCamera", S("UICamera"), Button("okButton", "../..", "OnCloseRewardPopup")),
                    O("_ThemeInfoObj", "TweenScale").Set("TweenScale.eventReceiver", R("..")).Set("TweenScale.callWhenFinished", "OnEnd"))
                    .Set("DungeonUnlockPanel.okButton", R("rootCamera/okButton")).Inactive())
            .Set("DungeonGrowUpWorldMain.mapPanel", R("Camera/mapPanel")).Set("DungeonGrowUpWorldMain.buttonObject", R("Camera/mapPanel/dragPanel/ground/buttonObject"))
            .Set("DungeonGrowUpWorldMain._sideButton", new[] { R("Camera/sideButtons/heroButton"), R("Camera/sideButtons/dailyButton"), R("Camera/sideButtons/eventButton") })
            .Set("DungeonGrowUpWorldMain._cloud", R("Camera/_cloud")).Set("DungeonGrowUpWorldMain.randomEventButton", R("Camera/randomEventButton"));

        // A button to a lobby sub-scene (ClickToSwitchScene).
        private static SceneObject SwitchButton(string name, string scene) =>
            N(name, S("UIButton", "ClickToSwitchScene")).Set("ClickToSwitchScene.scene", scene);

        // The daily dungeons (DailyDungeonMain): a tab per group (1 to 5) with its closed cover, the group's three dungeon slots
        // (info and go buttons), the free and paid play counts.
        private static SceneObject DailyDungeonScene()
        {
            var tabs = new List<SceneObject>();
            var slots = new List<SceneObject>();
            for (int i = 1; i <= 5; i++) tabs.Add(N("tab" + i, S("UICustomCheckbox"), O("disabled")).Set("UICustomCheckbox.startsChecked", false));
            for (int i = 1; i <= 3; i++) slots.Add(DungeonSlot("slot" + i));
            return N("DailyDungeonMain", S("DailyDungeonMain"),
                N("Camera", S("UICamera"), N("tabs", null, tabs.ToArray()), N("slots", null, slots.ToArray()),
                    N("FreeCountObj", null, O("label", "UILabel")), N("CashCountObj", null, O("label", "UILabel"))))
                .Set("DailyDungeonMain.uiCustomCheckBoxArr", new[] { R("Camera/tabs/tab1"), R("Camera/tabs/tab2"), R("Camera/tabs/tab3"), R("Camera/tabs/tab4"), R("Camera/tabs/tab5") })
                .Set("DailyDungeonMain.uiCustomCheckBoxArrDisable", new[] { R("Camera/tabs/tab1/disabled"), R("Camera/tabs/tab2/disabled"), R("Camera/tabs/tab3/disabled"), R("Camera/tabs/tab4/disabled"), R("Camera/tabs/tab5/disabled") })
                .Set("DailyDungeonMain.dailyDungeonSlots", new[] { R("Camera/slots/slot1"), R("Camera/slots/slot2"), R("Camera/slots/slot3") })
                .Set("DailyDungeonMain.FreeCountObj", R("Camera/FreeCountObj")).Set("DailyDungeonMain.CashCountObj", R("Camera/CashCountObj"));
        }

        // The random event dungeons (RandomEventDungeonMain): the list of open ones (a slot each, with its opener and time left),
        // the chosen one's three dungeon slots, the free and paid play counts.
        private static SceneObject RandomEventDungeonScene() =>
            N("RandomEventDungeonMain", S("RandomEventDungeonMain"),
                N("Camera", S("UICamera"),
                    ScrollPanel(N("listPanel", S("UIPanel", "UIDraggablePanel"), Column(N("list", S("UICustomGrid", "RandomEventDungeonList"),
                        N("prefab", S("RandomEventDungeonSlot", "UIDragPanelContents"), Button("goButton", "..", "OnClickGo")).Inactive()).Set("RandomEventDungeonList.grid", R("."))))),
                    N("ObjDungeonList", null, DungeonSlot("slot1"), DungeonSlot("slot2"), DungeonSlot("slot3")),
                    N("FreeCountObj", null, O("label", "UILabel")), N("CashCountObj", null, O("label", "UILabel"))))
            .Set("RandomEventDungeonMain.randomEventDungeonList", R("Camera/listPanel/list")).Set("RandomEventDungeonMain.ObjDungeonList", R("Camera/ObjDungeonList"))
            .Set("RandomEventDungeonMain.dailyDungeonSlots", new[] { R("Camera/ObjDungeonList/slot1"), R("Camera/ObjDungeonList/slot2"), R("Camera/ObjDungeonList/slot3") })
            .Set("RandomEventDungeonMain.FreeCountObj", R("Camera/FreeCountObj")).Set("RandomEventDungeonMain.CashCountObj", R("Camera/CashCountObj"));

        // An event dungeon's slot (EventDungeonSlot): its titles and go button.
        private static SceneObject EventSlot(string name) =>
            N(name, S("EventDungeonSlot"), Button("buttonGo", "..", "OnClickGo"), O("title", "UILabel"), O("subTitle", "UILabel"), O("difficulty", "UILabel"));

        // A dungeon slot of the daily and random event dungeons (DailyDungeonSlot): its reward info and go buttons.
        private static SceneObject DungeonSlot(string name) =>
            N(name, S("DailyDungeonSlot"), Button("buttonInfo", "..", "OnClickReward"), Button("buttonGo", "..", "OnClickGo"), O("textureDaily", "UITexture"));

        private static SceneObject StageButton(int stageIndex) =>
            N("stage" + stageIndex, S("UIButton", "GrowupWorldButton")).Set("GrowupWorldButton.stageIndex", stageIndex);

        // The league modes (GameModeMain): one button each; emblems and reward marks by mode (emblemSpr: survival, pvp, boss; rewardMark: pvp, survival, boss).
        private static SceneObject GameModeScene() =>
            N("GameModeMain", S("GameModeMain"),
                N("Camera", S("UICamera"),
                    Button("ButtonSurvival", "/", "ClickSurvivor", O("emblem", "UISprite"), O("rewardMark", "UISprite")),
                    Button("ButtonPVP", "/", "ClickPVP", O("emblem", "UISprite"), O("rewardMark", "UISprite")),
                    Button("ButtonBoss", "/", "ClickBoss", O("emblem", "UISprite"), O("rewardMark", "UISprite")),
                    Button("ButtonSurvivalShop", "/", "ClickSurvivorShop"), Button("ButtonPVPShop", "/", "ClickPVPShop"), Button("ButtonBossShop", "/", "ClickBossShop"),
                    O("guideButton", "GuideButton").Set("GuideButton._guideType", "GuideBattleSurvivor")))
            .Set("GameModeMain.emblemSpr", new[] { R("Camera/ButtonSurvival/emblem"), R("Camera/ButtonPVP/emblem"), R("Camera/ButtonBoss/emblem") })
            .Set("GameModeMain.rewardMark", new[] { R("Camera/ButtonPVP/rewardMark"), R("Camera/ButtonSurvival/rewardMark"), R("Camera/ButtonBoss/rewardMark") });

        // A mode's ranks (GamesMain): titles and labels by GAME_MODE (survivor, pvp, boss), the rank list (its slot prefab), the ready button.
        private static SceneObject GamesScene() =>
            N("GamesMain", S("GamesMain"),
                N("Camera", S("UICamera"),
                    N("titleSprite", null, O("survivor", "UISprite"), O("pvp", "UISprite"), O("boss", "UISprite")),
                    N("modeData", null, N("survivor", null, O("labels", "SurvivorLabel")), N("pvp", null, O("labels", "PVPLabel")), N("boss", null, O("labels", "BossModeLabel"))),
                    N("rankList", S("UIPanel", "UICustomGrid", "SurvivorRankList"), O("prefab", "SurvivorRankSlot").Inactive()).Set("SurvivorRankList.main", R("/"))
                        .Set("UICustomGrid.arrangement", "Vertical").Set("UIPanel.clipRange", new Vector4(0f, 0f, 960f, 640f)),
                    O("totalRankCheckbox", "UICustomCheckbox"),
                    Button("modeInfoButton", "/", "ClickModeInfo"), Button("leagueInfoButton", "/", "ClickLeagueInfo"),
                    N("readyButton", S("UIButton", "ClickToReady")),
                    // The boss's info (BossInfo) and the honor exchange (HonorChanging: its goods buttons, the confirm popup, GamesMain its answer's receiver).
                    N("bossInfoButton", S("UIButton", "UIButtonActivate")).Set("UIButtonActivate.target", R("../bossInfo")), N("bossInfo", S("BossInfo")).Inactive(),
                    N("honorButton", S("UIButton", "UIButtonActivate")).Set("UIButtonActivate.target", R("../honorChanging")),
                    N("honorChanging", S("HonorChanging"), Button("exchange1", "..", "SetSendId_1"), Button("exchange2", "..", "SetSendId_2"),
                        Button("exchange3", "..", "SetSendId_3"), Button("exchange4", "..", "SetSendId_4"),
                        N("popupPanel", S("UIPanel"), N("okButton", S("UIButton", "UIButtonMessage", "UIButtonActivate")).Set("UIButtonMessage.target", R("../.."))
                            .Set("UIButtonMessage.functionName", "PopupOk").Set("UIButtonActivate.target", R("..")).Set("UIButtonActivate.state", false)).Inactive())
                        .Set("HonorChanging.main", R("/")).Inactive()))
            .Set("GamesMain.titleSprite", new[] { R("Camera/titleSprite/survivor"), R("Camera/titleSprite/pvp"), R("Camera/titleSprite/boss") })
            .Set("GamesMain.modeData", new[] { R("Camera/modeData/survivor"), R("Camera/modeData/pvp"), R("Camera/modeData/boss") })
            .Set("GamesMain.rankList", R("Camera/rankList")).Set("GamesMain.totalRankCheckbox", R("Camera/totalRankCheckbox"));

        // The shop (ShopMain; its camera is the enabler): money labels, the tabs (radio checkboxes whose ClickShopTab opens
        // that SHOP_TAB in ShopItemList), the item list (ShopItemSlot prefab) and the friend list a gift goes to.
        private static SceneObject Shop()
        {
            var tabs = new List<SceneObject>();
            var refs = new List<SceneRef>();
            for (int i = 1; i <= 6; i++)
            {
                tabs.Add(N("tab" + i, S("UICustomCheckbox", "ClickShopTab")).Set("UICustomCheckbox.startsChecked", false)
                    .Set("UICustomCheckbox.radioButtonRoot", R("..")).Set("UICustomCheckbox.eventReceiver", R("."))
                    .Set("ClickShopTab.shopTab", i).Set("ClickShopTab.eventListener", R("../../itemList")));
                refs.Add(R("../tabs/tab" + i));
            }
            return N("ShopMain", S("ShopMain"),
                N("Camera", S("UICamera"),
                    O("cashLabel", "UILabel"), O("coinLabel", "UILabel"), O("friendPointLabel", "UILabel"),
                    N("tabs", null, tabs.ToArray()),
                    N("itemList", S("UIPanel", "UIDraggablePanel", "UIGrid", "ShopItemList"), O("listEndObject", "UISprite"), O("uiSpriteLastItemDim", "UISprite"))
                        .Set("UIPanel.clipRange", new Vector4(0f, 0f, 960f, 400f)).Set("ShopItemList.prefab", P("ui/ShopItemSlot")).Set("ShopItemList.checkBoxes", refs.ToArray())
                        .Set("ShopItemList.giftFriendListCamera", R("../giftFriendListCamera")),
                    N("giftFriendListCamera", S("UICamera"),
                        N("friendList", S("UIPanel", "UICustomGrid", "GiftFriendList"))
                            .Set("UIPanel.clipRange", new Vector4(0f, 0f, 960f, 640f)).Set("GiftFriendList.prefab", P("ui/GiftFriendListSlot"))
                            .Set("GiftFriendList.shopItemList", R("../../itemList"))).Inactive()))
                .Set("ShopMain.cashLabel", R("Camera/cashLabel")).Set("ShopMain.coinLabel", R("Camera/coinLabel"))
                .Set("ShopMain.friendPointLabel", R("Camera/friendPointLabel"));
        }

        // The point shop (PointShopMain; its camera is the enabler): title and points, up to three tabs (radio checkboxes that
        // tell PointShopMain their PointShopTabType), the goods grid (PointShopItemSlot prefab) in its draggable panel.
        private static SceneObject PointShop()
        {
            var tabs = new List<SceneObject>();
            var refs = new List<SceneRef>();
            for (int i = 1; i <= 3; i++)
            {
                tabs.Add(N("tab" + i, S("UICustomCheckbox", "PointShopTab"), O("baseName_", "UILabel"), O("activeName_", "UILabel"))
                    .Set("UICustomCheckbox.startsChecked", false).Set("UICustomCheckbox.radioButtonRoot", R(".."))
                    .Set("UICustomCheckbox.eventReceiver", R("/")).Set("PointShopTab.checkBox_", R(".")));
                refs.Add(R("Camera/tabs/tab" + i));
            }
            return N("PointShopMain", S("PointShopMain"),
                N("Camera", S("UICamera"),
                    O("label_Title_", "UILabel"), O("point_", "UILabel"), O("pointIcon_", "UISprite"),
                    N("tabs", null, tabs.ToArray()),
                    N("itemPanel", S("UIPanel", "UIDraggablePanel"), O("itemGrid_", "UIGrid"))))
                .Set("PointShopMain.label_Title_", R("Camera/label_Title_")).Set("PointShopMain.point_", R("Camera/point_"))
                .Set("PointShopMain.pointIcon_", R("Camera/pointIcon_")).Set("PointShopMain.tabList_", refs.ToArray())
                .Set("PointShopMain.itemGrid_", R("Camera/itemPanel/itemGrid_")).Set("PointShopMain.itemPrefab_", P("ui/PointShopItemSlot"));
        }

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

        // The lobby's main screen: LobbyMain (its first child, the camera, is the enabler) with a button per sub-scene
        // (ClickToSwitchScene), the package buttons and the reward panel; its labels are filled in by name.
        // No button to Enchant: the game opens it only from Manage, with the character (or item) to enhance set first; none to
        // PointShop: the game opens it only with the shop's type (the game mode's shop buttons).
        private static SceneObject LobbyMain()
        {
            var camera = new List<SceneObject>();
            foreach (string scene in new[] { "Dungeon", "DailyDungeon", "EventDungeon", "RandomEventDungeon", "GameMode", "Shop", "Manage",
                "Friend", "Message", "Mission", "MissionTraining", "UserMonsterInfo", "History", "Setting" })
                camera.Add(N(scene + "Button", S("UIButton", "ClickToSwitchScene")).Set("ClickToSwitchScene.scene", scene));
            camera.Add(Button("UserInfoButton", "/", "ClickProfile"));   // the user's own profile
            camera.Add(Button("newbiePackButton", "/", "ClickNewbiePack", O("sprite", "UISprite"), O("timeLabel", "UILabel")));
            camera.Add(Button("eventPackButton", "/", "ClickEventPack", O("sprite", "UISprite"), O("timeLabel", "UILabel")));
            camera.Add(N("rewardPanel", null, Button("closeButton", "/", "ClickCloseReward")).Inactive());
            return N("LobbyMain", S("LobbyMain"), N("Camera", S("UICamera"), camera.ToArray()), N("shopBuyEvent", S("ShopBuyEvent"), O("popupObject").Inactive()))
                .Set("LobbyMain.newbiePackButton", R("Camera/newbiePackButton")).Set("LobbyMain.newbiePackSprite", R("Camera/newbiePackButton/sprite"))
                .Set("LobbyMain.newbiePackTimeLabel", R("Camera/newbiePackButton/timeLabel")).Set("LobbyMain.eventPackButton", R("Camera/eventPackButton"))
                .Set("LobbyMain.eventPackSprite", R("Camera/eventPackButton/sprite")).Set("LobbyMain.eventPackTimeLabel", R("Camera/eventPackButton/timeLabel"))
                .Set("LobbyMain.rewardPanel", R("Camera/rewardPanel"));
        }

        // Lobby sub-scene "Setting": SettingMain with its tabs (1 game options, 2 account, 3 game info, 4 language, 5 push)
        // and their panels. Each option is a radio checkbox whose SelectIndexMessage sends its number to the panel (OnSelectBGM(1) ...).
        private static SceneObject Setting()
        {
            var tabs = new List<SceneObject>();
            for (int i = 1; i <= 5; i++)
                tabs.Add(N("tab" + i, S("UICustomCheckbox", "SelectIndexMessage")).Set("UICustomCheckbox.radioButtonRoot", R("..")).Set("UICustomCheckbox.eventReceiver", R("."))
                    .Set("UICustomCheckbox.startsChecked", i == 1).Set("SelectIndexMessage.target", R("/")).Set("SelectIndexMessage.functionName", "OnSelectTab")
                    .Set("SelectIndexMessage.index", i));
            return N("SettingMain", S("SettingMain"), N("Camera", S("UICamera"), N("tabs", null, tabs.ToArray()), O("titleLabel", "UILabel")),
                    N("gameOptionPanel", S("GameOptionPanel"), Options("bgm", "OnSelectBGM", "on", "off"), Options("sfx", "OnSelectSFX", "on", "off"),
                        Options("frame", "OnSelectFrame", "high", "middle", "low"), Options("quality", "OnSelectQuality", "high", "low"),
                        Options("vibration", "OnSelectVibration", "on", "off"), Options("autoScreenOff", "OnSelectAutoScreenOff", "on", "off"),
                        Options("autoCounterAttack", "OnSelectAutoCounterAttack", "off", "on"), Options("messageBlock", "OnSelectMessageBlock", "receive", "block"),
                        Options("showPicture", "OnSelectShowPicture", "show", "hide"))
                        .Set("GameOptionPanel.bgmBoxes", new[] { R("bgm/on"), R("bgm/off") }).Set("GameOptionPanel.sfxBoxes", new[] { R("sfx/on"), R("sfx/off") })
                        .Set("GameOptionPanel.frameBoxes", new[] { R("frame/high"), R("frame/middle"), R("frame/low") })
                        .Set("GameOptionPanel.qualityBoxes", new[] { R("quality/high"), R("quality/low") })
                        .Set("GameOptionPanel.vibrationBoxes", new[] { R("vibration/on"), R("vibration/off") })
                        .Set("GameOptionPanel.autoScreenOffBoxes", new[] { R("autoScreenOff/on"), R("autoScreenOff/off") })
                        .Set("GameOptionPanel.autoCounterAttackBoxes", new[] { R("autoCounterAttack/off"), R("autoCounterAttack/on") }),
                    N("accountOptionPanel", S("AccountOptionPanel"), ConnectButton("uiButtonFacebookConnect", "OnClickFacebookConnect"),
                        ConnectButton("uiButtonGoogleConnect", "OnClickGoogleConnect"), ConnectButton("uiButtonGameCenterConnect", "OnClickGameCenterConnect"),
                        N("androidObjs", null, O("Google", "UISprite")), N("iOSObjs", null, O("GameCenter", "UISprite")),
                        N("linkDeviceButton", S("UIButton", "UIButtonActivate")).Set("UIButtonActivate.target", R("../linkDevicePopup")), LinkDevicePopup()),
                    N("infoPanel", S("GameInfoPanel"), O("versionLabel", "UILabel"), O("blogLabel", "UILabel").Set("UILabel.text", "http://blog.game.example"), Button("couponButton", "..", "ClickCoupon"),
                        Button("policyButton", "..", "ClickPolicy"), Button("copyButton", "..", "ClickCopy"), Button("csButton", "/", "ClickCS"),
                        Button("logoutButton", "..", "ClickLogout")),
                    N("languageOptionPanel", null, Language("English"), Language("Korean")),
                    N("pushOptionPanel", S("PushtOptionPanel"), Options("stamina", "OnStaminaEnable", "off", "on"), Options("friend", "OnFriendEnable", "off", "on"),
                        Options("facebook", "OnFacebookEnable", "off", "on"))
                        .Set("PushtOptionPanel.uiButtonStaminaPushOn", R("stamina/on")).Set("PushtOptionPanel.uiButtonStaminaPushOff", R("stamina/off"))
                        .Set("PushtOptionPanel.uiButtonFriendPushOn", R("friend/on")).Set("PushtOptionPanel.uiButtonFriendPushOff", R("friend/off"))
                        .Set("PushtOptionPanel.uiButtonFacebookPushOn", R("facebook/on")).Set("PushtOptionPanel.uiButtonFacebookPushOff", R("facebook/off")),
                    O("uiLabelLanguage", "UILabel"), O("uiLabelLanguageFront", "UILabel"), O("uiLabelUserID", "UILabel"), Button("csCloseButton", "/", "OnBack").Inactive())
                .Set("SettingMain.uiCustomCheckBoxArr", new[] { R("Camera/tabs/tab1"), R("Camera/tabs/tab2"), R("Camera/tabs/tab3"), R("Camera/tabs/tab4"), R("Camera/tabs/tab5") })
                .Set("SettingMain.titleLabel", R("Camera/titleLabel"));
        }

        // A radio group of option checkboxes: the n-th (from 1, or from 0 when the first is "off") sends function(n) to the panel.
        private static SceneObject Options(string group, string function, params string[] names)
        {
            var boxes = new SceneObject[names.Length];
            int first = names[0] == "off" && names.Length == 2 && function.EndsWith("Enable") ? 0 : 1;
            for (int i = 0; i < names.Length; i++)
                boxes[i] = N(names[i], S("UICheckbox", "SelectIndexMessage"), O("checkSprite", "UISprite")).Set("UICheckbox.radioButtonRoot", R(".."))
                    .Set("UICheckbox.startsChecked", function == "OnSelectMessageBlock" && i == 0).Set("SelectIndexMessage.target", R("../.."))
                    .Set("SelectIndexMessage.functionName", function).Set("SelectIndexMessage.index", first + i);
            return N(group, null, boxes);
        }

        // An account channel button: its sprite (the tween target) and the connect state label.
        private static SceneObject ConnectButton(string name, string function) =>
            Button(name, "..", function, O("Background", "UISprite"), O("Label_connectState", "UILabel")).Set("UIButton.tweenTarget", R("Background"));

        // A language button (ClickToSwitchLanguage) with its "Selected" mark.
        private static SceneObject Language(string language) =>
            N(language, S("UIButton", "ClickToSwitchLanguage"), O("Selected", "UISprite")).Set("ClickToSwitchLanguage.language", language);

        // The link-device popup (LinkDevicePopup): the start step, the send steps (the temp key) and the get steps (enter a key).
        private static SceneObject LinkDevicePopup() =>
            N("linkDevicePopup", S("LinkDevicePopup"),
                N("startStep", null, Button("sendButton", "../..", "OnClickSendStepStart"), Button("getButton", "../..", "OnClickGetStep")),
                N("sendStep1", null, O("uiLabelCurrentPlatform", "UILabel"), O("uiLabelOtherPlatform", "UILabel"),
                    Button("otherPlatformButton", "../..", "OnSendOtherPlatform"), Button("currentPlatformButton", "../..", "OnSendCurrentPlatform")),
                N("sendStep2", null, O("uiLabelTempKey", "UILabel"), O("uiLabelTempKeyLimitTime", "UILabel")),
                N("linkDeviceSync", null, O("uiLabelSycPlatformDescription", "UILabel")),
                N("getStep1", null, N("uiInputTempkey", S("UIInput"), O("Label", "UILabel")), Button("okButton", "../..", "OnClickGetLinkDevice")),
                N("getStep2", null, Button("okButton", "../..", "OnLinkDeviceSuccess")),
                N("gameCenterLoginInduce", null, O("uiLabelGameCenterLoginInduce", "UILabel")),
                Button("uiButtonPrev", "..", "OnClickPrev"), Button("uiButtonClose", "..", "OnClickCancel"))
            .Set("LinkDevicePopup.parent", R(".")).Set("LinkDevicePopup.uiLabelTempKey", R("sendStep2/uiLabelTempKey"))
            .Set("LinkDevicePopup.uiLabelTempKeyLimitTime", R("sendStep2/uiLabelTempKeyLimitTime"))
            .Set("LinkDevicePopup.uiLabelSycPlatformDescription", R("linkDeviceSync/uiLabelSycPlatformDescription"))
            .Set("LinkDevicePopup.uiLabelCurrentPlatform", R("sendStep1/uiLabelCurrentPlatform")).Set("LinkDevicePopup.uiLabelOtherPlatform", R("sendStep1/uiLabelOtherPlatform"))
            .Set("LinkDevicePopup.uiInputTempkey", R("getStep1/uiInputTempkey"))
            .Set("LinkDevicePopup.uiLabelGameCenterLoginInduce", R("gameCenterLoginInduce/uiLabelGameCenterLoginInduce")).Inactive();

        // The lobby's top bar: hearts (TopBarItemKey) and the back button (ClickToSwitchScene with no scene: the previous sub-scene).
        private static SceneObject LobbyTopBar() =>
            N("TopBar", S("UICamera"), O("keyItem", "TopBarItemKey"), O("backButton", "UIButton", "ClickToSwitchScene"));

        // A lobby sub-scene with no special structure: its main script, the camera first (the enabler), fields filled in by name.
        private static SceneObject SubScene(string script, params SceneObject[] children)
        {
            var all = new List<SceneObject> { O("Camera", "UICamera") };
            all.AddRange(children);
            return N(script, S(script), all.ToArray());
        }

        // Lobby sub-scene "History": HistoryMain with a tab per theme (HistoryThemeTab), the list (HistoryList) whose theme slot
        // (HistoryThemeSlot) lays out a HistoryMonsterSlot per monster of the theme, and the touched monster's detail (closed at first):
        // its model, stats, skills, the monsters it comes from and grows into (HistoryUpgradeIcon) and its source list (HistorySourceSlot prefab),
        // whose dungeon sources open the list of the stages that give it (HistoryDungeonSlot prefab).
        private static SceneObject History()
        {
            var tabs = new List<SceneObject>();
            var refs = new List<SceneRef>();
            foreach (int theme in new[] { 1, 2, 3, 4 })
            {
                tabs.Add(N("tab" + theme, S("UIButton", "HistoryThemeTab"), O("newSprite", "UISprite")).Set("HistoryThemeTab.theme", theme));
                refs.Add(R("tabs/tab" + theme));
            }
            // The detail's parts that HistoryMain holds by name, then its upgrade icons and its source list.
            const string info = "infoCamera/characterInfo/";
            var parts = new List<SceneObject> { LobbyCharacterView(1), GradeGauge("gradeGauge"), SkillIcons("skillIcons"), O("maxLevelSprite", "UISprite"), O("SummonInfo") };
            foreach (string label in new[] { "nameLabel", "levelLabel", "atkTypeLabel", "hpLabel", "atkLabel", "defLabel" }) parts.Add(O(label, "UILabel"));
            int named = parts.Count;
            parts.AddRange(new[] { O("upgrade0", "HistoryUpgradeIcon"), O("upgrade1", "HistoryUpgradeIcon"), O("upgrade2", "HistoryUpgradeIcon"),
                N("sourcePanel", S("UIPanel", "UIDraggablePanel"), O("sourceList", "UIGrid", "HistorySourceList").Set("HistorySourceList.prefab", P("ui/HistorySourceSlot"))) });
            SceneObject main = SubScene("HistoryMain", N("tabs", null, tabs.ToArray()),
                    N("listPanel", S("UIPanel", "UIDraggablePanel"),
                        N("grid", S("UIGrid"), N("historyList", S("HistoryList"), N("themeSlot", S("HistoryThemeSlot"), O("themeLabel", "UILabel"), O("themeIcon", "UISprite"))
                            .Set("HistoryThemeSlot.prefab", P("ui/HistoryMonsterSlot"))).Set("HistoryList.panel", R("../..")))),
                    N("infoCamera", S("UICamera"), N("characterInfo", null, parts.ToArray()).Inactive()).Inactive(),
                    N("dungeonCamera", S("UICamera"), N("dungeonPanel", S("UIPanel", "UIDraggablePanel"),
                        O("dungeonList", "HistoryDungeonList").Set("HistoryDungeonList.prefab", P("ui/HistoryDungeonSlot")))).Inactive())
                .Set("HistoryMain.listPanel", R("listPanel")).Set("HistoryMain._historyList", R("listPanel/grid/historyList")).Set("HistoryMain.tabList", refs.ToArray())
                .Set("HistoryMain.characterInfo", R(info)).Set("HistoryMain.sourceList", R(info + "sourcePanel/sourceList"))
                .Set("HistoryMain.upgradeIcon", new[] { R(info + "upgrade0"), R(info + "upgrade1"), R(info + "upgrade2") })
                .Set("HistoryMain.dungeonList", R("dungeonCamera/dungeonPanel/dungeonList"));
            for (int i = 0; i < named; i++) main.Set("HistoryMain." + parts[i].Name, R(info + parts[i].Name));
            return main;
        }

        // Lobby sub-scene "Mission": MissionList (its camera the enabler) with the tabs (radio checkboxes: event, daily, continue, week),
        // the default and achievement lists (UICustomGrid of MissionListSlot), the receive-all button and the daily/weekly count mission.
        private static SceneObject MissionScene()
        {
            var tabs = new List<SceneObject>();
            var refs = new List<SceneRef>();
            foreach (string tab in new[] { "tabEvent", "tabDaily", "tabContinue", "tabWeek" })
            {
                tabs.Add(N(tab, S("UICustomCheckbox")).Set("UICustomCheckbox.startsChecked", false).Set("UICustomCheckbox.radioButtonRoot", R(".."))
                    .Set("UICustomCheckbox.eventReceiver", R("/")));
                refs.Add(R("tabs/" + tab));
            }
            SceneObject reward(string name) => N(name, null, O("label", "UILabel"));
            return N("MissionList", S("MissionList"),
                O("Camera", "UICamera"), N("tabs", null, tabs.ToArray()),
                N("defaultPanel", S("UIPanel", "UIDraggablePanel"), O("defaultGrid", "UICustomGrid").Set("UICustomGrid.arrangement", "Vertical")).Set("UIPanel.clipRange", new Vector4(0f, 0f, 960f, 640f)),
                N("achievementPanel", S("UIPanel", "UIDraggablePanel"), O("achievementGrid", "UICustomGrid").Set("UICustomGrid.arrangement", "Vertical")).Set("UIPanel.clipRange", new Vector4(0f, 0f, 960f, 640f)),
                Button("countRewardBtn", "/", "OnClickCountRewardBtn"), Button("receiveButton", "/", "SendGetAllRewards"),
                N("prefabs", null,
                    N("prefab", S("MissionListSlot"), reward("coin"), reward("cash"), reward("gacha"), reward("item"), reward("character"))
                        .Set("MissionListSlot.rewardObject", new[] { R("coin"), R("cash"), R("gacha"), R("item"), R("character") })).Inactive())
                .Set("MissionList.checkBoxes", refs.ToArray()).Set("MissionList.prefab", R("prefabs/prefab"))
                .Set("MissionList.defaultGrid", R("defaultPanel/defaultGrid")).Set("MissionList.achievementGrid", R("achievementPanel/achievementGrid"));
        }

        // Lobby sub-scene "MissionTraining": MissionTraningMain (its camera the enabler; its labels filled in by name), the quick link button
        // and the bottom view whose grid holds a MissionTraningCell per mission; its scroll tween (idle until a reward moves it on to the
        // next mission) tells the bottom view when it ends.
        private static SceneObject MissionTrainingScene() =>
            N("MissionTraningMain", S("MissionTraningMain"), O("Camera", "UICamera"),
                Button("m_quickLinkButton", "/", "OnClickLinkMission"),
                N("m_bottomView", S("MissionTraningBottomView"),
                    N("m_scrollPanel", S("UIPanel", "UIDraggablePanel", "TweenPositionTraningPanel"), O("m_grid", "UIGrid"))
                        .Set("TweenPositionTraningPanel.panel_", R(".")).Set("TweenPositionTraningPanel.eventReceiver", R(".."))
                        .Set("TweenPositionTraningPanel.callWhenFinished", "OnTweenPositionFinish").Set("TweenPositionTraningPanel.enabled", false),
                    N("m_miniPig", S("MissionCharacterAnimator"), LobbyCharacterView(1, "m_pig")), O("bg1", "UITexture"), O("bg2", "UITexture"))
                    .Set("MissionTraningBottomView.m_root", R("/")).Set("MissionTraningBottomView.m_dragPanel", R("m_scrollPanel"))
                    .Set("MissionTraningBottomView.m_tweenPos", R("m_scrollPanel"))
                    .Set("MissionTraningBottomView.m_grid", R("m_scrollPanel/m_grid")).Set("MissionTraningBottomView.m_bg", new[] { R("bg1"), R("bg2") }));

        // A reward icon (SpriteRewardIcon): the front and main sprite objects (SpriteIconObject: icon, line, summons), the item texture, the character sprite.
        private static SceneObject SpriteRewardIcon()
        {
            SceneObject icon = N("SpriteRewardIcon", S("SpriteRewardIcon"), O("m_IconTexture", "UITexture"), O("m_CharacterSprite", "UISprite"),
                N("front", null, O("icon", "UISprite"), O("line", "UISprite"), O("summons", "UISprite")), N("main", null, O("icon", "UISprite"), O("line", "UISprite"), O("summons", "UISprite")));
            foreach (string part in new[] { "front", "main" })
            {
                string field = "SpriteRewardIcon.m_" + part + "Sprite.";
                icon.Set(field + "gameObject", R(part)).Set(field + "iconSprite", R(part + "/icon")).Set(field + "lineSprite", R(part + "/line")).Set(field + "summonsSprite", R(part + "/summons"));
            }
            return icon;
        }

        // A character view (LobbyCharacterView) with that many character places, and a grade gauge (UIImageGauge) of six stars.
        private static SceneObject LobbyCharacterView(int places, string name = "characterView") =>
            N(name, S("LobbyCharacterView"), O("characterBGFx", "LobbyCharacterBackgroundFX", "UITexture").Set("LobbyCharacterBackgroundFX.spriteName", "bg_grade{0}"))
                .Set("LobbyCharacterView.dataList", new SceneItems(places));

        private static SceneObject GradeGauge(string name) =>
            N(name, S("UIImageGauge"), O("star1", "UISprite"), O("star2", "UISprite"), O("star3", "UISprite"), O("star4", "UISprite"), O("star5", "UISprite"), O("star6", "UISprite"));

        // Lobby sub-scene "Manage": ManageMain (its first child is the enabler), the character list (MyCharacterSlot items),
        // the party panel with its three slot buttons, and the character info (ManageCharacterList's Run* buttons).
        private static SceneObject Manage() =>
            N("ManageMain", S("ManageMain"),
                N("Camera", S("UICamera", "ManageCharacterList"),
                    N("characterPanel", S("UIDraggablePanel"),
                        N("characterList", S("UIGrid", "MyCharacterList")).Set("MyCharacterList.prefab", R("/prefabs/characterSlot")).Set("MyCharacterList.countLabel", R("../countLabel")),
                        O("countLabel", "UILabel"), Button("extendButton", "../characterList", "ClickExtend")),
                    N("teamPanel", S("MyTeamPanel"),
                        CharacterSlot("slot1", "TagCharacterSlot", "enchantLabel"), CharacterSlot("slot2", "TagCharacterSlot", "enchantLabel").Set("TagCharacterSlot.slotIndex", 2),
                        CharacterSlot("slot3", "TagCharacterSlot", "enchantLabel").Set("TagCharacterSlot.slotIndex", 3),
                        Button("selectButton1", "..", "ClickChangeCharacter1", O("Background")), Button("selectButton2", "..", "ClickChangeCharacter2", O("Background")),
                        Button("selectButton3", "..", "ClickChangeCharacter3", O("Background")))
                        .Set("MyTeamPanel.characterSlots", new[] { R("slot1"), R("slot2"), R("slot3") })
                        .Set("MyTeamPanel.selectButtons", new[] { R("selectButton1"), R("selectButton2"), R("selectButton3") }),
                    N("infoCamera", S("UICamera"),
                        N("characterInfo", S("MyCharacterInfo"),
                            Button("uiButtonEnhance", "/Camera", "RunEnchant", O("Label", "UILabel")), Button("uiButtonEvolve", "/Camera", "RunEvolve", O("Label", "UILabel")),
                            Button("uiButtonEquip", "/Camera", "RunEquip", O("Label", "UILabel")), Button("mixButton", "/Camera", "RunMix", O("Label", "UILabel")),
                            Button("sellButton", "/Camera", "RunSell", O("Label", "UILabel")), Button("selectBtn", "..", "ClickSelect"),
                            Button("changeBtn", "..", "ClickSelect"), Button("unselectBtn", "..", "ClickUnselect"), Button("closeButton", "..", "Close"), Gauge("gradeGauge"), Badge("enchantLabel"),
                            N("weaponSlot", S("EquipmentSlot"), Gauge("gradeGauge")), N("armorSlot", S("EquipmentSlot"), Gauge("gradeGauge")),
                            N("necklaceSlot", S("EquipmentSlot"), Gauge("gradeGauge")), N("ringSlot", S("EquipmentSlot"), Gauge("gradeGauge")), CharacterView("characterView"),
                            SkillIcons("skillIcons"))
                            .Set("MyCharacterInfo.teamPanel", R("/Camera/teamPanel")).Set("MyCharacterInfo.enchantLabel", R("enchantLabelBox/enchantLabel"))).Inactive(),
                    // The summons: characters and items whose pieces are collected (SummonsCharacterSlot / SummonsEquipmentSlot items) and the summon info.
                    N("summonPanel", S("UIDraggablePanel"),
                        N("summonCharacterList", S("UIGrid", "SummonsCharacterList")).Set("SummonsCharacterList._prefabSummonsCharSlot", R("/prefabs/summonCharSlot")),
                        N("summonEquipmentList", S("UIGrid", "SummonsEquipmentList")).Set("SummonsEquipmentList._prefabSummonsEquipmentSlot", R("/prefabs/summonItemSlot"))),
                    N("infoSummonCamera", S("UICamera"),
                        N("summonsInfo", S("SummonsInfo"), Button("charsummonButton", "/Camera", "RunSummonCharacter"), Button("equipsummonButton", "/Camera", "RunSummonEquipment"),
                            Gauge("gradeGauge"), Gauge("equipGrade"), CharacterView("characterView"), SkillIcons("skillIcons"))).Inactive(),
                    // All items (ManageEquipmentList): each with its sell, set and enhance buttons.
                    ScrollPanel(N("itemPanel", S("UIPanel", "UIDraggablePanel"), Column(N("itemList", S("UICustomGrid", "ManageEquipmentList"), O("countLabel", "UILabel"))
                        .Set("ManageEquipmentList.prefab", R("/prefabs/itemSlot"))), Button("extendButton", "../itemList", "ClickExtend"))),
                    // The set's items (SetItemList, opened by a slot's set button; its items draw themselves when shown, "OnVisible"), closed by its close button.
                    N("setCamera", S("UICamera"), N("setPanel", S("UIDraggablePanel"), N("setItemList", S("UIGrid", "SetItemList")).Set("UIGrid.usePrefabPool", true)
                        .Set("SetItemList.prefab", R("/prefabs/setItemSlot")).Set("SetItemList.setDesc", R("../../setDesc")).Set("SetItemList.equipmentList", R("/Camera/equipCamera/equipPanel/equipmentList"))),
                        O("setDesc", "UILabel"), N("closeButton", S("UIButton", "UIButtonActivate")).Set("UIButtonActivate.target", R("..")).Set("UIButtonActivate.state", false)).Inactive(),
                    // The character's equipment and the items to equip (EquipmentListSlot items with their equip/sell/set/enhance buttons).
                    N("equipCamera", S("UICamera"),
                        ScrollPanel(N("equipPanel", S("UIPanel", "UIDraggablePanel"),
                            Column(N("equipmentList", S("UICustomGrid", "EquipmentList"), Button("closeButton", "/Camera", "CloseEquipmentInfo"),
                                N("weaponSlot", S("EquipmentSlot"), Gauge("gradeGauge")), N("armorSlot", S("EquipmentSlot"), Gauge("gradeGauge")),
                                N("necklaceSlot", S("EquipmentSlot"), Gauge("gradeGauge")), N("ringSlot", S("EquipmentSlot"), Gauge("gradeGauge")))
                                .Set("EquipmentList.prefab", R("/prefabs/equipmentSlot")).Set("EquipmentList.characterList", R("/Camera"))
                                .Set("EquipmentList.equipPopup", R("/Camera/equipCamera")))))).Inactive()),
                N("prefabs", null, CharacterSlot("characterSlot", "MyCharacterSlot", "enchantLabel"), O("setItemSlot", "SetItemListSlot"),
                    N("summonCharSlot", S("SummonsCharacterSlot"), Gauge("gradeGauge")), N("summonItemSlot", S("SummonsEquipmentSlot"), Button("summonButton", "..", "OnSummonsButton")),
                    N("equipmentSlot", S("EquipmentListSlot", "UIDragPanelContents"), Button("equipButton", "..", "ClickEquip"), Button("sellButton", "..", "ClickSell"),
                        Button("setButton", "..", "ClickSet"), Button("enhanceButton", "..", "ClickEnhance")).Set("EquipmentListSlot.bEquipPopup", true),
                    // (no equip button on the item list's slot: equipping is the character's equipment list's job)
                    N("itemSlot", S("EquipmentListSlot", "UIDragPanelContents"), Button("sellButton", "..", "ClickSell"),
                        Button("setButton", "..", "ClickSet"), Button("enhanceButton", "..", "ClickEnhance")).Set("EquipmentListSlot.equipButton", null)).Inactive());

        // A character slot: its grade gauge and its enchant label in a box (the box is shown when the character is enchanted).
        private static SceneObject CharacterSlot(string name, string script, string enchantLabel, string gauge = "gradeGauge") =>
            N(name, S(script), Gauge(gauge), Badge(enchantLabel)).Set(script + "." + enchantLabel, R(enchantLabel + "Box/" + enchantLabel));

        private static SceneObject Badge(string label) => N(label + "Box", null, O(label, "UILabel"));

        // The ready screen's one-shot items: seven item checkboxes and the random item to buy (MyItemPanel).
        private static SceneObject MyItemPanel()
        {
            var children = new List<SceneObject> { Button("randomItemButton", "..", "BuyRandomItem"), O("randomItemPriceLabel", "UILabel") };
            var boxes = new SceneRef[7];
            for (int i = 0; i < 7; i++) { children.Add(O("item" + (i + 1), "UICustomCheckbox")); boxes[i] = R("item" + (i + 1)); }
            return N("itemPanel", S("MyItemPanel"), children.ToArray()).Set("MyItemPanel.checkBoxes", boxes);
        }

        // A 3D character view (LobbyCharacterView) with its character places.
        private static SceneObject CharacterView(string name) =>
            N(name, S("LobbyCharacterView"), N("characterBGFx", S("LobbyCharacterBackgroundFX", "UITexture")).Set("LobbyCharacterBackgroundFX.spriteName", "bg_grade{0}"))
                .Set("LobbyCharacterView.dataList", new SceneElements(3));

        // A grade gauge (UIImageGauge): its star sprites, one per grade.
        private static SceneObject Gauge(string name) =>
            N(name, S("UIImageGauge"), O("star1", "UISprite"), O("star2", "UISprite"), O("star3", "UISprite"), O("star4", "UISprite"), O("star5", "UISprite"), O("star6", "UISprite"), O("star7", "UISprite"));

        // Lobby sub-scene "Enchant": EnchantMain (first child the enabler), the material list (CharacterListSlot items), the five
        // material slots, the enhance/evolve/equipment-enhance panels with their start buttons, and the result panel.
        private static SceneObject Enchant()
        {
            SceneObject Source(string name) => CharacterSlot(name, "SourceCharacterSlot", "uiLabelEnhance", "uiGrade");
            SceneObject List(string name, string prefab, string script = "EnchantCharacterList") =>
                N(name, S("UIGrid", script)).Set(script + ".prefab", R("/prefabs/" + prefab)).Set(script + ".grid", R("."));
            // The enhance gauge: five rank stars and the grade gauge.
            SceneObject Progress(string name) =>
                N(name, S("EnhancePointProgress"), O("rank1", "EnhanceRankIcon"), O("rank2", "EnhanceRankIcon"), O("rank3", "EnhanceRankIcon"),
                    O("rank4", "EnhanceRankIcon"), O("rank5", "EnhanceRankIcon"), Gauge("grade"), O("arrow1"), O("arrow2"), O("arrow3"))
                    .Set("EnhancePointProgress.enhanceRankIconArr", new[] { R("rank1"), R("rank2"), R("rank3"), R("rank4"), R("rank5") })
                    .Set("EnhancePointProgress.nextInfoArrow", new[] { R("arrow1"), R("arrow2"), R("arrow3") });
            SceneObject Item(string name) => N(name, S("EquipmentItemSlotBase"), Gauge("_guageGrade"));
            // The target character: its name, level and picture in objData_Default.
            SceneObject Target(string name) =>
                N(name, S("TargetCharacterSlot"), N("objData_Default", null, O("Label_name", "UILabel"), O("Label_lv", "UILabel"), O("Texture", "UITexture")),
                    N("objData_Special", null, O("Label_name", "UILabel"), O("Label_lv", "UILabel"), O("Texture", "UITexture")), Gauge("uiGrade"));
            return N("EnchantMain", S("EnchantMain"),
                O("Camera", "UICamera"),
                // The panels of the modes start hidden (EnchantMain shows the one of its mode).
                // The material list of the mode (ToggleByEnchantMode shows one): characters to enhance with, to evolve or compose with, items (EnchantEquipmentList).
                N("listPanel", S("UIDraggablePanel", "ToggleByEnchantMode"),
                    List("enchantCharacterList", "characterSlot"), List("evolveCharacterList", "evolveSlot"), List("equipmentList", "equipmentSlot", "EnchantEquipmentList"))
                    .Set("ToggleByEnchantMode.enchantObjects", new[] { R("enchantCharacterList") })
                    .Set("ToggleByEnchantMode.evolveEnchantObjects", new[] { R("evolveCharacterList") })
                    .Set("ToggleByEnchantMode.equipmentEnchantObjects", new[] { R("equipmentList") }),
                N("sourceCharacterSlots", S("SourceCharacterSlotContainer"), Source("slot1"), Source("slot2"), Source("slot3"), Source("slot4"), Source("slot5"))
                    .Set("SourceCharacterSlotContainer.sourceCharacterSlot", new[] { R("slot1"), R("slot2"), R("slot3"), R("slot4"), R("slot5") }),
                N("enhanceInfo", S("EnhanceInfo"), Button("uiButtonEnhance", "/", "OnStartEnhanceCharacter"), Progress("enhancePointProgress"), Target("targetSlot")).Inactive(),
                N("evolveInfo", S("EvolveInfo"), Button("uiButtonEvolve", "/", "OnStartEvolveCharacter", O("Label_enhance", "UILabel")),
                    Target("targetSlotPrev"), Target("targetSlotNext"), Target("targetSlotSacrifice"), Target("clickCharacterSlot"),
                    N("evolveCharacterInfo", null, O("Sprite(enhance_plus)", "UISprite"), O("Sprite(firned_btn01)", "UISprite")),
                    N("objCenterEffect", null, O("Label_CenterShadow", "UILabel"), O("Sprite1(HUD_frame_3)", "UISprite"), O("Sprite2(HUD_frame_3)", "UISprite")), SkillIcons("skillIcons")).Inactive(),
                N("equipEnhanceInfo", S("EquipEnhanceInfo"), Button("uiButtonEnhance", "/", "OnStartEnhanceEquipment"), Progress("enhancePointProgress"), Item("targetSlot")).Inactive(),
                N("sourceEquipmentSlots", S("SourceEquipmentSlotContainer"), Item("slot1"), Item("slot2"), Item("slot3"), Item("slot4"), Item("slot5"))
                    .Set("SourceEquipmentSlotContainer.sourceEquipmentSlot", new[] { R("slot1"), R("slot2"), R("slot3"), R("slot4"), R("slot5") }),
                N("enchantResultParent", null,
                    // Its ClickToOpenPanel closes the result when the panel is hidden (EnchantResultPanel sends "Run").
                    N("enchantResultPanel", S("EnchantResultPanel", "ClickToOpenPanel"),
                        Button("uiButtonConfirm", "..", "ClosePanel"), Button("uiButtonConfirmLong", "..", "ClosePanel"), Button("uiButtonRetry", "..", "onRetry", O("Label", "UILabel")),
                        Progress("enhancePointProgress"), Progress("equipmentEnhancePointProgress"), CharacterView("characterView"), Gauge("uiImageGuageStarGrade"), Item("equipmentSlot"), SkillIcons("skillIcons"))
                        .Set("ClickToOpenPanel.closeObjectList", new[] { R("..") })).Inactive(),
                N("prefabs", null, CharacterSlot("characterSlot", "CharacterListSlot", "uiLabelEnhance", "uiGrade"), CharacterSlot("evolveSlot", "CharacterListSlot", "uiLabelEnhance", "uiGrade"),
                    N("equipmentSlot", S("EquipmentListSlot"))).Inactive())
                .Set("EnchantMain.enchantResultPanel", R("enchantResultParent/enchantResultPanel"))
                .Set("EnchantMain.enchantCharacterList", R("listPanel/enchantCharacterList")).Set("EnchantMain.evolveCharacterList", R("listPanel/evolveCharacterList"));
        }

        // Lobby sub-scene "Friend": FriendMain (first child the enabler) with the tabs (OpenFriendTab), the search input, MyFriendList
        // (a UICustomGrid of MyFriendListSlot / KakaoFriendListSlot items), the search and random user list (GameFriendInviteListSlot items).
        private static SceneObject Friend()
        {
            SceneObject Tab(string name, string tab) =>
                N(name, S("UICustomCheckbox", "OpenFriendTab")).Set("OpenFriendTab.friendTab", tab).Set("UICustomCheckbox.startsChecked", false);
            const string slots = "/Camera/prefabs/";
            return N("FriendMain", S("FriendMain"),
                N("Camera", S("UICamera"),
                    O("friendPointLabel", "UILabel"),
                    Tab("tab_Facebook_Friend", "FACEBOOK_FRIEND"), Tab("tab_Game_Friend", "FRIEND"), Tab("tab_Requested", "REQUESTED"), Tab("tab_Invite", "INVITE"),
                    N("prefabs", null,
                        N("friendSlot", S("MyFriendListSlot"), O("nameLabel", "UILabel"), O("timeLabel", "UILabel"),
                            Button("sendBtn", "..", "ClickSend"), Button("sendAndRecvBtn", "..", "ClickRecvAndSend"), Button("recvBtn", "..", "ClickRecv"),
                            Button("acceptBtn", "..", "ClickAccept"), Button("deleteBtn", "..", "ClickDelete"), Button("visitBtn", "..", "ClickVisit"),
                            N("timeObjectPoint", null, O("Label", "UILabel"))),
                        N("userSlot", S("GameFriendInviteListSlot"), O("nameLabel", "UILabel"), Button("addBtn", "..", "ClickAdd"), Button("visitBtn", "..", "ClickVisit")),
                        N("kakaoSlot", S("KakaoFriendListSlot"), O("nameLabel", "UILabel"), Button("inviteBtn", "..", "ClickInvite"))).Inactive(),
                    // The grid clears its children: what MyFriendList shows beside its slots stands before it; the search input is on it.
                    N("listPanel", S("UIPanel"),
                        Button("btn_AllFriendSendHeart", "../friendList", "OnAllSendFriendHeart"), Button("btn_AllFacebookSendHeart", "../friendList", "OnAllSendFacebookHeart"),
                        Button("uiButtonFacebookInvite", "../friendList", "OnClickFacebookInvite"),
                        N("noFriendFacebook", null, Button("loginButton", "../../friendList", "OnFacebookLogin")),
                        O("randomUserList", "UICustomGrid").Set("UICustomGrid.arrangement", "Vertical"),
                        N("friendList", S("MyFriendList", "UICustomGrid", "UIInput")).Set("UICustomGrid.arrangement", "Vertical")
                        .Set("MyFriendList.inputText", R(".")).Set("MyFriendList.randomUserList", R("../randomUserList"))
                        .Set("MyFriendList.btn_AllFriendSendHeart", R("../btn_AllFriendSendHeart")).Set("MyFriendList.btn_AllFacebookSendHeart", R("../btn_AllFacebookSendHeart"))
                        .Set("MyFriendList.uiButtonFacebookInvite", R("../uiButtonFacebookInvite")).Set("MyFriendList.noFriendFacebook", R("../noFriendFacebook"))
                        .Set("MyFriendList.friendPrefab", R(slots + "friendSlot")).Set("MyFriendList.acceptPrefab", R(slots + "friendSlot"))
                        .Set("MyFriendList.gameFriendInvitePrefab", R(slots + "userSlot")).Set("MyFriendList.kakaoPrefab", R(slots + "friendSlot"))
                        .Set("MyFriendList.invitePrefab", R(slots + "kakaoSlot")))))
                .Set("FriendMain.friendList", R("Camera/listPanel/friendList")).Set("FriendMain.tab_Facebook_Friend", R("Camera/tab_Facebook_Friend"))
                .Set("FriendMain.tab_Game_Friend", R("Camera/tab_Game_Friend")).Set("FriendMain.tab_Requested", R("Camera/tab_Requested"))
                .Set("FriendMain.friendPointLabel", R("Camera/friendPointLabel"));
        }

        // Lobby sub-scene "Message": MessageList (first child the enabler), its tabs (gifts / friendship points), the receive-all
        // button and the list (MessageListSlot items, each with its receive button).
        private static SceneObject Message() =>
            N("MessageList", S("MessageList"),
                N("Camera", S("UICamera"),
                    O("titleLabel", "UILabel"), O("newIconGift", "UISprite"), O("newIconPoint", "UISprite"),
                    N("giftTab", S("UICheckbox")).Set("UICheckbox.eventReceiver", R("/")), O("noneMsg", "UILabel"),
                    Button("receiveButton", "/", "SendReadAllMessages"),
                    ScrollPanel(N("listPanel", S("UIPanel", "UIDraggablePanel"), Column(O("grid", "UICustomGrid"))))),
                N("prefabs", null,
                    N("messageSlot", S("MessageListSlot", "UIDragPanelContents"), O("descLabel", "UILabel"), O("timeLabel", "UILabel"), Button("readBtn", "..", "OnClickRead"))).Inactive())
            .Set("MessageList.prefab", R("prefabs/messageSlot")).Set("MessageList.grid", R("Camera/listPanel/grid"))
            .Set("MessageList.titleLabel", R("Camera/titleLabel")).Set("MessageList.noneMsg", R("Camera/noneMsg"))
            .Set("MessageList.receiveButton", R("Camera/receiveButton")).Set("MessageList.newIcons", new[] { R("Camera/newIconGift"), R("Camera/newIconPoint") });

        // The battle HUD (LevelUIManager): the labels in their own groups (hidden by game mode), the skill buttons' pivot, pause and
        // its panel, and the result screen (levelClear: LevelResultUIPanel with the cleared/failed StageResult panels and their buttons).
        private static SceneObject LevelUI(SceneObject levelClear = null, SceneObject characterView = null) =>
            N("LevelUIManager", S("LevelUIManager"),
                N("stage", null, O("stageLabel", "UILabel")), N("score", null, O("scoreLabel", "UILabel"), O("scoreStaticLabel", "UILabel")),
                N("coin", null, O("coinLabel", "UILabel")), N("berserk", null, O("bossBerserkerTimer", "UILabel")),
                characterView ?? O("pvpCharacterView", "PVPCharacterView"), O("skillButtonPivot"), O("pauseButton", "UIButton", "ClickPause"), N("autoButton", S("UIButton", "ClickAutoPlay"), O("onObject", "UISprite")),
                N("pausePanel", S("UIPanel"), N("resumeButton", S("UIButton", "ClickPausePanelButton")).Set("ClickPausePanelButton.btnIndex", 1),
                    N("exitButton", S("UIButton", "ClickPausePanelButton")).Set("ClickPausePanelButton.btnIndex", 3)),
                // The revival panel (StageRevivalUIPanel, when the user's character falls): revive for crystals or give up.
                N("revivalPanel", S("StageRevivalUIPanel"), Button("revivalButton", "..", "ClickRevival"), Button("giveUpButton", "..", "ClickGiveUp")),
                levelClear ?? N("levelClear", S("Camera", "UICamera", "LevelResultUIPanel"),
                    N("stageClearPanel", S("UIPanel"), O("game_clear", "UISprite"), O("clearEffect", "CustomEffectComponent")),
                    StageResultPanel("clearedResult").Inactive(), StageResultPanel("failedResult").Inactive(),
                    // The reward boxes of a cleared stage (StageResultRewardMain: one opens per dropped reward; a box's click goes to its parent).
                    N("stageRewardPanel", S("StageResultRewardMain"), O("box1", "StageResultRewardBox"), O("box2", "StageResultRewardBox"), O("box3", "StageResultRewardBox"),
                        N("rewardItem", S("StageResultRewardItem"), GradeGauge("gradeGauge")))
                        .Set("StageResultRewardMain.boxes", new[] { R("box1"), R("box2"), R("box3") }).Inactive(),
                    // The survival and boss result (GameModeResultPanel; its labels are made from its fields) and its OK button.
                    N("gameModeResultPanel", S("GameModeResultPanel"), Button("okButton", "../..", "ExitGame")).Inactive()))
            .Set("LevelUIManager.stageLabel", R("stage/stageLabel")).Set("LevelUIManager.scoreLabel", R("score/scoreLabel"))
            .Set("LevelUIManager.scoreStaticLabel", R("score/scoreStaticLabel")).Set("LevelUIManager.coinLabel", R("coin/coinLabel"))
            .Set("LevelUIManager.bossBerserkerTimer", R("berserk/bossBerserkerTimer"));

        // The PVP characters' view (LevelUIManager.InitPvPCharacterView): a camera over each character's regen point.
        private static SceneObject PvpCharacterView() =>
            N("pvpCharacterView", S("PVPCharacterView"), O("ally1"), O("ally2"), O("ally3"), O("enemy1"), O("enemy2"), O("enemy3"))
            .Set("PVPCharacterView._transAllyCharacter", new[] { R("ally1"), R("ally2"), R("ally3") })
            .Set("PVPCharacterView._transEnemyCharacter", new[] { R("enemy1"), R("enemy2"), R("enemy3") })
            .Set("PVPCharacterView._moveUpFromTarget", new[] { 1f, 1f, 1f }).Set("PVPCharacterView._rotateFromTarget", new[] { 0f, 0f, 0f });

        // The PVP result (levelClear in sceneBase_pvp: LevelResultUIPanel_pvp): the finish banner (its text and background slide by
        // their tweens) and the result panel with the ratings, the trophy, the result text and its OK button (ExitGame).
        private static SceneObject PvpResult() =>
            N("levelClear", S("Camera", "UICamera", "LevelResultUIPanel_pvp"),
                N("pvpFinishPanel", S("UIPanel"), O("pvpFinishTextSprite", "LevelResultTextObject", "TweenPosition"), O("pvpFinishBGSprite", "UISprite", "TweenPosition"),
                    O("clearEffect", "CustomEffectComponent")),
                N("pvpResultPanel", S("UIPanel"), O("prevRatingLabel", "UILabel"), O("addRatingLabel", "UILabel"), O("currRatingLabel", "UILabel"),
                    O("curWinLabel", "UILabel"), O("resultTrophy", "UISprite"), O("pvpResultObject", "GameResultTextObject"), Button("okButton", "../..", "ExitGame")))
            .Set("LevelResultUIPanel_pvp.pvpFinishPanel", R("pvpFinishPanel")).Set("LevelResultUIPanel_pvp.pvpResultPanel", R("pvpResultPanel"))
            .Set("LevelResultUIPanel_pvp.pvpFinishTextSprite", R("pvpFinishPanel/pvpFinishTextSprite")).Set("LevelResultUIPanel_pvp.pvpFinishBGSprite", R("pvpFinishPanel/pvpFinishBGSprite"))
            .Set("LevelResultUIPanel_pvp.prevRatingLabel", R("pvpResultPanel/prevRatingLabel")).Set("LevelResultUIPanel_pvp.addRatingLabel", R("pvpResultPanel/addRatingLabel"))
            .Set("LevelResultUIPanel_pvp.currRatingLabel", R("pvpResultPanel/currRatingLabel")).Set("LevelResultUIPanel_pvp.curWinLabel", R("pvpResultPanel/curWinLabel"))
            .Set("LevelResultUIPanel_pvp.resultTrophy", R("pvpResultPanel/resultTrophy")).Set("LevelResultUIPanel_pvp.pvpResultObject", R("pvpResultPanel/pvpResultObject"));

        // A stage result panel (StageResult): time and coin, the party's exp slots, the rewards, and its buttons (to LevelResultUIPanel).
        private static SceneObject StageResultPanel(string name) =>
            N(name, S("StageResult"),
                N("resultInfo", null, O("timeLabel", "UILabel"), O("coinLabel", "UILabel"),
                    O("slot1", "StageResultCharacterSlot"), O("slot2", "StageResultCharacterSlot"), O("slot3", "StageResultCharacterSlot")),
                N("rewards", null, Reward("reward1"), Reward("reward2"), Reward("reward3")),
                N("bottomButtons", null, Button("nextStageButton", "../../..", "ClickNext"), Button("retryButton", "../../..", "ClickReplay"),
                    Button("okButton", "../../..", "MoveToLobby")),
                N("tips", null, O("tip1"), O("tip2"), O("tip3")),
                N("failObj", null, N("failTipExp", null, O("exp1"), O("exp2"), O("exp3"), O("exp4"), O("exp5"), O("exp6"))))
            .Set("StageResult.timeLabel", R("resultInfo/timeLabel")).Set("StageResult.coinLabel", R("resultInfo/coinLabel"))
            .Set("StageResult.characterSlots", new[] { R("resultInfo/slot1"), R("resultInfo/slot2"), R("resultInfo/slot3") })
            .Set("StageResult.rewardItems", new[] { R("rewards/reward1"), R("rewards/reward2"), R("rewards/reward3") })
            .Set("StageResult.nextStageButton", R("bottomButtons/nextStageButton")).Set("StageResult.retryButton", R("bottomButtons/retryButton"))
            .Set("StageResult.okButton", R("bottomButtons/okButton"))
            .Set("StageResult.buttonTooltipList", new[] { R("tips/tip1"), R("tips/tip2"), R("tips/tip3") })
            .Set("StageResult.failTipExp", new[] { R("failObj/failTipExp/exp1"), R("failObj/failTipExp/exp2"), R("failObj/failTipExp/exp3"),
                R("failObj/failTipExp/exp4"), R("failObj/failTipExp/exp5"), R("failObj/failTipExp/exp6") });

        // A reward of the stage result (StageResultCharacterInfo): the reward's picture, name and grade, and an equipment's text.
        private static SceneObject Reward(string name) =>
            N(name, S("StageResultCharacterInfo"), N("rewardItem", S("StageResultRewardItem"), GradeGauge("gradeGauge")), N("itemDesc", null, O("label", "UILabel")));

        // A level's camera (the main one): above the start point, looking down the field over the monsters' points.
        private static SceneObject LevelCamera() =>
            O("Main Camera", "Camera").Set("GameObject.tag", "MainCamera").Set("Transform.position", new Vector3(0f, 10f, -6f))
                .Set("Transform.rotation", Quaternion.Euler(50f, 0f, 0f));

        // A point of a level: a named, tagged object at (x, 0, z).
        private static SceneObject Point(string name, string tag, float x, float z) =>
            O(name).Set("GameObject.tag", tag).Set("Transform.position", new Vector3(x, 0f, z));

        // A character's skill icons (MyCharacterSkillIcons), made from the skill icon prefab.
        private static SceneObject SkillIcons(string name) => N(name, S("MyCharacterSkillIcons")).Set("MyCharacterSkillIcons.prefab", P("ui/MyCharacterSkillIcon"));

        // A character's model (ai/<prefab>): its animation and the controller that sends the clips' signals;
        // a player character's model also holds its skills (inactive), which the skill icons read.
        private static SceneObject Model(string prefab, string skills = null) => skills == null ? O(prefab, "Animation", "AnimationController")
            : N(prefab, S("Animation", "AnimationController"), O("skills", "SkillManager").Set("SkillManager.skillList", J(skills)).Inactive());

        // A model file's animation clip with its events.
        private static AnimationClip Clip(string name, params AnimationEvent[] events) => new AnimationClip { name = name, events = events };

        // A character's AI prefab (ai/ai/<prefab>_AI, _PartyAI or _MobAI): the AI with its state scripts and the skills.
        private static SceneObject Brain(string name, string states, string skills) =>
            O(name, "AI", "SkillManager").Set("AI.data", J(states)).Set("SkillManager.skillList", J(skills))
                .Set("AI._navAgent", null).Set("AI.Controll_AI", null).Set("AI.Party_AI", null)
                .Set("AI.hpBarPrefab", P("ui/HPBar")).Set("AI.damageTextPrefab", P("ui/DamageText")).Set("AI.linkedObjects", new SceneRef[0]);

        private const string PlayerStates = "{'idleScript':'FreeMove','targetedScript':'FreeMove','hitScript':'Hit','dieScript':'Die','walkSpeed':3,'dashSpeed':4,'dashRange':4}";
        private const string MobStates = "{'idleScript':'ChaseAttack','targetedScript':'ChaseAttack','hitScript':'Hit','dieScript':'Die','walkSpeed':1,'dashSpeed':2,'dashRange':3}";
        // Skill 0 the normal attack; an active skill has an icon (its button in the HUD).
        private const string PlayerSkills = "[{'aniName':'attack','range':2,'endFrame':15},{'aniName':'skill01','range':4,'coolTime':5,'damageMul':3,'endFrame':20,'skillIcon':'ui/skill/skill01'}]";
        private const string BossStates = "{'idleScript':'BossAttack','targetedScript':'BossAttack','hitScript':'BossHit','dieScript':'Die','walkSpeed':0,'dashSpeed':0,'dashRange':0,'isStatic':true}";
        private const string BossSkills = "[{'aniName':'attack','range':3,'endFrame':30},{'aniName':'skill01','range':30,'coolTime':3,'damageMul':4,'endFrame':30}]";
        private const string MobSkills = "[{'aniName':'attack','range':2,'endFrame':30}]";

        // Prefabs that Resources.Load builds from here (key: the Resources path without extension); any other is a blank placeholder.
        public static readonly Dictionary<string, SceneObject> Prefabs = new Dictionary<string, SceneObject>(StringComparer.OrdinalIgnoreCase)
        {
            // The busy indicator (ProgressUI adds itself): its UI camera is shown while a request is out.
            ["ui/ProgressUI"] = new SceneObject("ProgressUI", null, O("Camera", "UICamera")),
            // The generic popup: its camera holds the message and the two- and three-button rows.
            ["ui/PopupUI"] = PopupUI(),
            // The inventory extension (InvenExtendPopupUI): its labels by name, extend and close.
            ["ui/InvenExtendPopupUI"] = N("InvenExtendPopupUI", S("InvenExtendPopupUI"), N("rootCamera", S("UICamera"), Button("extendButton", "/", "OnClickExtend"), Button("closeButton", "/", "OnClose"))),
            // The summon result (SummonsUI): the drawn character's view and grade, or the item's picture, with its name.
            ["ui/SummonsUI"] = N("SummonsUI", S("SummonsUI"), N("Camera", S("UICamera"), Button("closeButton", "/", "OnClose")), CharacterView("characterView"), Gauge("characterGradeUI")),
            // The event dungeon's intro popup (the world screen shows it once): its text, close and go buttons.
            ["ui/EventDungeonIntroPopupUI"] = N("EventDungeonIntroPopupUI", S("EventDungeonIntroPopupUI"),
                N("rootCamera", S("UICamera"), O("descLabel", "UILabel"), Button("closeButton", "/", "ClickClose"), Button("goButton", "/", "ClickGo")))
                .Set("EventDungeonIntroPopupUI.descLabel", R("rootCamera/descLabel")),
            // The characters of the battles (characterList.txt's prefab names): models and AI prefabs (the player characters' below).
            ["ai/goblin"] = Model("goblin"), ["ai/ai/goblin_MobAI"] = Brain("goblin_MobAI", MobStates, MobSkills),
            // The boss of the week (characterList 8001): AI_Boss, whose one phase uses its slam (BossAttack as its idle state).
            // Its model holds the animation (its slam's clip with the event that lands the hit) and the boss's attack scripts.
            ["ai/golem_king"] = N("golem_king", S("AnimationController"), O("model", "Animation", "BossAttackEventListener", "BossAttackManager")
                .Set("Animation.m_Animations", new[] { Clip("skill01", new AnimationEvent { time = 0.5f, functionName = "ActiveBossAttackPoint" }) })
                .Set("BossAttackManager._attackData", J("[{'aniName':'skill01','attackType':4}]"))),
            ["ai/ai/golem_king_MobAI"] = O("golem_king_MobAI", "AI_Boss", "SkillManager").Set("AI_Boss.data", J(BossStates)).Set("SkillManager.skillList", J(BossSkills))
                .Set("AI_Boss._bossAttackPhases", J("[{'timeCondition':0,'attackPatterns':[{'useSkillRates':[{'skillName':'skill01','rate':100}]}]}]"))
                .Set("AI_Boss._navAgent", null).Set("AI_Boss.Controll_AI", null).Set("AI_Boss.Party_AI", null)
                .Set("AI_Boss.hpBarPrefab", P("ui/HPBar")).Set("AI_Boss.damageTextPrefab", P("ui/DamageText")).Set("AI_Boss.linkedObjects", new SceneRef[0]),
            // The battle HUD's pieces (AI.InitUI): pivots over a character holding the HP bar / text script, and the widgets they add under HUDRoot.
            ["ui/HPBarPivot"] = O("HPBarPivot", "HPBar"), ["ui/TextPivot"] = O("TextPivot", "DamageText"), ["ui/BufTextPivot"] = O("BufTextPivot", "BufText"),
            ["ui/HPBar"] = O("HPBar", "UISlider"), ["ui/MonsterHPBar"] = O("MonsterHPBar", "UISlider"),
            ["ui/DamageText"] = O("DamageText", "HUDText"), ["ui/ScoreText"] = O("ScoreText", "HUDText"), ["ui/CoinText"] = O("CoinText", "HUDText"),
            ["ui/BufText"] = O("BufText", "HUDText"), ["ui/DamageBufText"] = O("DamageBufText", "HUDText"),
            ["ui/SkillButton"] = O("SkillButton", "UIButton", "ClickSkill"),
            // A summoned friend's profile (AI.InitUI): the pivot over it, and the picture with its frame sprite under HUDRoot.
            ["ui/ProfilePivot"] = O("ProfilePivot", "ProfileImage"),
            ["ui/ProfileTexture"] = N("ProfileTexture", null, N("frame", null, O("picture", "UITexture")), O("grade", "UISprite")),
            // What a monster drops (DropManager, LevelLoader.CreateBox): the object with its mesh (blinks before it goes).
            ["item/DroppedCoin"] = N("DroppedCoin", S("DroppedObject"), O("mesh", "MeshRenderer")),
            ["item/DroppedBox2"] = N("DroppedBox2", S("DroppedObject"), O("mesh", "MeshRenderer")),
            // The lobby's entry popups (LobbyMain): each one's camera holds its buttons; the other fields are filled in by name.
            ["ui/LobbyNoticePopupUI"] = N("LobbyNoticePopupUI", S("LobbyNoticePopupUI"), N("Camera", S("UICamera"), Button("closeButton", "/", "OnClose"))),
            ["ui/AttendancePopupUI"] = AttendancePopupUI(),
            ["ui/NextdayRewardPopupUI"] = N("NextdayRewardPopupUI", S("NextdayRewardPopupUI"),
                N("Camera", S("UICamera"), Button("rewardButton", "/", "OnClickReward"), Button("closeButton", "/", "OnClose")),
                LobbyCharacterView(1), GradeGauge("gradeGauge"))
                .Set("NextdayRewardPopupUI.rewardButton", R("Camera/rewardButton")).Set("NextdayRewardPopupUI.closeButton", R("Camera/closeButton")),
            ["ui/ReviewPopupUI"] = N("ReviewPopupUI", S("ReviewPopupUI"),
                N("Camera", S("UICamera"), Button("reviewButton", "/", "OnClickReview"), Button("noButton", "/", "OnClickNo"), Button("laterButton", "/", "OnClickLater"))),
            // The package offer (newbie / event pack): its buy, go-to-shop and close buttons; the picture, price and time filled in by name.
            ["ui/NewbiePackPopupUI"] = N("NewbiePackPopupUI", S("NewbiePackPopupUI"),
                N("rootCamera", S("UICamera"), Button("buyButton", "/", "ClickBuy"), Button("shopButton", "/", "ClickGotoShop"), Button("closeButton", "/", "ClickCancel"))),
            // The new-year fortune popup: the use button and the ticket count; the result scroll and rewards are filled in by name.
            ["ui/NewyearEventPopupUI"] = N("NewyearEventPopupUI", S("NewyearEventPopupUI"),
                N("Camera", S("UICamera"), Button("useFortuneButton", "/", "OnClickUseFortune"), Button("closeButton", "/", "OnClose")))
                .Set("NewyearEventPopupUI.useFortuneButton", R("Camera/useFortuneButton")),
            // The tutorial's guide (TutorialUI): a touch anywhere on it goes to the next step; the text box, the arrow, the dim.
            ["ui/TutorialUI"] = TutorialUI(),
            // The tutorial's reward (TutorialRewardPopupUI, from the lobby): its button asks the server for the reward (Obj_rewardPopup is filled by name).
            ["ui/TutorialRewardPopupUI"] = N("TutorialRewardPopupUI", S("TutorialRewardPopupUI"), N("rootCamera", S("UICamera"), Button("rewardButton", "/", "OnTutorialReward"))),
            // The battle guide (GuideBattle): its three page tabs (a radio group of checkboxes) and the page's texts.
            ["ui/GuideBattle"] = GuideBattle(),
            // The chat (ChatUI.Install, from the lobby): ChatUI and ChatClient on its root; the list's rows and their parts are prefabs.
            ["ui/ChatUI"] = ChatUI(),
            ["ui/ChatListItem"] = O("ChatListItem", "ChatListItem")
                .Set("ChatListItem.idPrefab", P("ui/ChatId")).Set("ChatListItem.labelPrefab", P("ui/ChatLabel")).Set("ChatListItem.characterPrefab", P("ui/ChatCharacter")),
            ["ui/ChatId"] = N("ChatId", S("ChatId", "BoxCollider"), O("label", "UILabel"), O("lineSprite", "UISprite")),
            ["ui/ChatLabel"] = O("ChatLabel", "UILabel"),
            ["ui/ChatCharacter"] = N("ChatCharacter", S("ChatCharacter", "BoxCollider"), O("nameLabel", "UILabel"), O("gradeLabel", "UILabel")),
            ["ui/ChatChannelSlot"] = N("ChatChannelSlot", S("ChatChannelSlot", "UIButton"), O("label", "UILabel")),
            ["ui/ChatChannelGroupSlot"] = N("ChatChannelGroupSlot", S("ChatChannelSlot", "UIButton"), O("label", "UILabel")).Set("ChatChannelSlot.bGroupButton", true),
            // The shop's item slot (ShopItemSlot): name by slot type, price type icons (ITEM_PRICE_TYPE 1..6), buy and gift buttons.
            ["ui/ShopItemSlot"] = N("ShopItemSlot", S("ShopItemSlot"),
                N("slotType0", null, O("nameLabel", "UILabel")), N("slotType1", null, O("nameLabel", "UILabel")),
                O("coin", "UISprite"), O("crystal", "UISprite"), O("friendPoint", "UISprite"), O("googlePlay", "UISprite"), O("appStore", "UISprite"), O("honor", "UISprite"),
                N("bonus", null, O("bonusLabel", "UILabel")), Button("buyButton", "..", "Buy"), Button("giftButton", "..", "ClickGift"),
                N("Default", null, O("BgSprite", "UISprite")),   // the tutorial's summon step (ShopItemList GACHA_DIM) cuts out the first slot's background
                N("discount", null, O("mark"), N("discountPrice", null, O("label", "UILabel")), N("strike", null, O("line", "UISprite"))))
                .Set("ShopItemSlot.discount", new[] { R("discount/mark"), R("discount/discountPrice"), R("discount/strike") })
                .Set("ShopItemSlot.slotTypeObj", new[] { R("slotType0"), R("slotType1") }).Set("ShopItemSlot.nameLabel", R("slotType0/nameLabel"))
                .Set("ShopItemSlot.bonusLabel", R("bonus/bonusLabel"))
                .Set("ShopItemSlot.priceTypeObjs", new[] { R("coin"), R("crystal"), R("friendPoint"), R("googlePlay"), R("appStore"), R("honor") }),
            // The character reward (RewardCharacterUI: a bought hero): its camera's buttons and price row, the 3D view, the grade gauges.
            ["ui/RewardCharacterUI"] = N("RewardCharacterUI", S("RewardCharacterUI"),
                N("rootCamera", S("UICamera"), Button("okButton", "/", "OnClose"), Button("buyButton", "/", "ClickGacha"), Button("closeButton", "/", "OnClose"),
                    N("discount", null, Button("rebuyButton", "/", "ClickRebuy"), N("originalPrice", null, O("label", "UILabel")), N("discountPrice", null, O("label", "UILabel")))),
                LobbyCharacterView(1, "gachaCharacterView"), GradeGauge("gachaGradeGauge"), GradeGauge("gradeGauge"))
                .Set("RewardCharacterUI.okButton", R("rootCamera/okButton")).Set("RewardCharacterUI.buyButton", R("rootCamera/buyButton"))
                .Set("RewardCharacterUI.closeButton", R("rootCamera/closeButton"))
                .Set("RewardCharacterUI.discount", new[] { R("rootCamera/discount"), R("rootCamera/discount/originalPrice"), R("rootCamera/discount/discountPrice") }),
            // The crystal shop popup (ShopPopupUI: the shop's crystal tab over another screen): crystals, the slot grid, the close button.
            ["ui/ShopPopupUI"] = N("ShopPopupUI", S("ShopPopupUI"),
                N("Camera", S("UICamera"), O("cashLabel", "UILabel"), O("grid", "UIGrid"), Button("closeButton", "/", "Hide")))
                .Set("ShopPopupUI.cashLabel", R("Camera/cashLabel")).Set("ShopPopupUI.prefab", P("ui/ShopItemSlot")),
            // The cleared theme's share popup (ShareThemeClearPopupUI): the theme's picture, the share button through its ShareHandler, the close button.
            ["ui/ShareThemeClearPopupUI"] = N("ShareThemeClearPopupUI", S("ShareThemeClearPopupUI"),
                N("Camera", S("UICamera"), O("themeSprite", "UISprite"), Button("closeButton", "/", "OnClose"),
                    O("shareButton", "UIButton", "ShareButton").Set("ShareButton.callbackHandler", R("/shareHandler")).Set("ShareButton.mode", "ToMyStroy")),
                O("shareHandler", "ShareHandler").Set("ShareHandler.callbackHandler", R("/")).Set("ShareHandler.rootCamera", R("/Camera")))
                .Set("ShareThemeClearPopupUI.themeSprite", R("Camera/themeSprite")),
            ["ui/GiftFriendListSlot"] = N("GiftFriendListSlot", S("GiftFriendListSlot"), O("nameLabel", "UILabel"), Button("giftButton", "..", "ClickGift")),
            // Missions: the reward icon, the training's cell, the mission success popup (its button goes to the mission's screen).
            ["ui/SpriteRewardIcon"] = SpriteRewardIcon(),
            // A monster of the history list: a touch on it (its slot) opens the monster or asks for the theme's reward.
            ["ui/HistoryMonsterSlot"] = N("HistoryMonsterSlot", S("HistoryMonsterSlot", "BoxCollider"), O("iconSprite", "UISprite"), O("disabledSprite", "UISprite"),
                O("newSprite", "UISprite"), O("maxLvSprite", "UISprite"), O("rewardSprite", "UISprite").Inactive(), GradeGauge("gradeGauge"), O("rewardEffect").Inactive()),
            // A source of the history detail's monster (how it is got): its icon, the cover over a source it has not, its button.
            ["ui/HistorySourceSlot"] = N("HistorySourceSlot", S("HistorySourceSlot"), O("iconSprite", "UISprite"), O("coverSprite", "UISprite"), O("nameLabel", "UILabel"),
                Button("methodButton", "..", "OnClickSource")),
            // A stage that drops or summons that monster: its button goes to the stage on the world map.
            ["ui/HistoryDungeonSlot"] = N("HistoryDungeonSlot", S("HistoryDungeonSlot"), O("iconSprite", "UISprite"), O("nameLabel", "UILabel"), Button("methodButton", "..", "RunDungeon")),
            ["ui/MissionTraningCell"] = N("MissionTraningCell", S("MissionTraningCell", "UIButton", "UIButtonMessage"), O("m_pieces", "UISprite"), O("m_reward", "RewardIcon"))
                .Set("UIButtonMessage.target", R("/")).Set("UIButtonMessage.functionName", "OnTouchCell"),
            ["ui/RewardItemUI"] = N("RewardItemUI", S("RewardItemUI"), Button("closeButton", "/", "OnClose")),
            ["ui/MissionAlarmUI"] = N("MissionAlarmUI", S("MissionAlarmUI"), O("tween", "TweenPosition")).Set("MissionAlarmUI.tweener", R("tween")),
            ["ui/MissionSuccessPopupUI"] = N("MissionSuccessPopupUI", S("MissionSuccessPopupUI"), N("rootCamera", S("UICamera"),
                Button("goButton", "/", "ClickGoToMission"), Button("closeButton", "/", "ClickClose"))),
            ["ui/MyCharacterSkillIcon"] = O("MyCharacterSkillIcon", "MyCharacterSkillIcon"),
            ["ui/PointShopItemSlot"] = N("PointShopItemSlot", S("PointShopItemSlot"), O("nameLabel_", "UILabel"), Button("buyButton", "..", "Buy")),
        };

        // The player characters of characterList.txt (the tutorial battle's party: characters 2 and 1, its summoned friend: 71;
        // the others summoned or given): each a plain model holding its skills, and its AI prefabs (alone and in a party).
        static SceneTable()
        {
            foreach (string name in new[] { "pudding", "mushroom", "king_mushroom", "fairy", "wolf", "golden_pudding", "guardian_dragon", "dark_knight", "dark_lord", "fire_drake" })
            {
                Prefabs["ai/" + name] = Model(name, PlayerSkills);
                Prefabs["ai/ai/" + name + "_AI"] = Brain(name + "_AI", PlayerStates, PlayerSkills);
                Prefabs["ai/ai/" + name + "_PartyAI"] = Brain(name + "_PartyAI", PlayerStates, PlayerSkills);
            }
        }

        // The attendance popup: a slot per day of the month's first week (AttendanceDailySlot.day) and the OK button.
        private static SceneObject AttendancePopupUI()
        {
            var camera = new List<SceneObject>();
            for (int day = 1; day <= 7; day++) camera.Add(O("day" + day, "AttendanceDailySlot").Set("AttendanceDailySlot.day", day));
            camera.Add(Button("okButton", "/", "Hide"));
            return N("AttendancePopupUI", S("AttendancePopupUI"), N("rootCamera", S("UICamera"), camera.ToArray()));
        }

        // The chat: the open button with the preview of the last lines; the chat window (channel, list, input);
        // the channel list (ChatChannelSelect), its groups and channels of the current nation.
        private static SceneObject ChatUI()
        {
            SceneObject Line(string name) => O(name, "ChatListItem").Set("ChatListItem.isPreview", true).Set("ChatListItem.isEllipses", true)
                .Set("ChatListItem.idPrefab", P("ui/ChatId")).Set("ChatListItem.labelPrefab", P("ui/ChatLabel")).Set("ChatListItem.characterPrefab", P("ui/ChatCharacter"));
            return N("ChatUI", S("ChatUI", "ChatClient"),
                N("rootCamera", S("UICamera"),
                    N("chatButtonObject", null,
                        N("openButton", S("UIButton", "UIButtonMessage", "ClickOpenChatList")).Set("UIButtonMessage.target", R("/")).Set("UIButtonMessage.functionName", "OnClickOpenChat"),
                        N("preview", S("ChatPreview", "UIPanel"), O("bgSprite", "UISprite"), N("lines", null, Line("line0"), Line("line1"), Line("line2")))
                            .Set("ChatPreview.panel", R(".")).Set("ChatPreview.chatListItems", new[] { R("lines/line0"), R("lines/line1"), R("lines/line2") })),
                    N("chatObject", null,
                        Button("closeButton", "/", "OnClickOpenChat"),
                        N("channelButton", S("UIButton", "UIButtonMessage"), O("channelLabel", "UILabel"))
                            .Set("UIButtonMessage.target", R("/")).Set("UIButtonMessage.functionName", "ShowChannelInfo"),
                        O("languageFlag", "UISprite"), O("languageLabel", "UILabel"),
                        N("listPanel", S("UIPanel", "UIDraggablePanel"),
                            N("chatList", S("ChatList"), O("grid", "UIGrid"))
                                .Set("ChatList.prefab", P("ui/ChatListItem")).Set("ChatList.rootCamera", R("/rootCamera")).Set("ChatList.grid_", R("grid"))
                                .Set("ChatList.panel_", R("..")).Set("ChatList.drag_", R("..")).Set("ChatList.preview", R("/rootCamera/chatButtonObject/preview"))),
                        N("inputPanel", S("UIPanel"),
                            N("input", S("UIInput", "ChatInput"), O("Label", "UILabel"),
                                N("channelInput", S("UIInput"), O("Label", "UILabel")).Set("UIInput.eventReceiver", R("..")).Set("UIInput.functionName", "OnSubmitChannel"))
                                .Set("ChatInput.chatclient", R("/")).Set("ChatInput.channelInput", R("channelInput"))))),
                N("channelInfoCamera", S("UICamera", "ChatChannelSelect"),
                    O("labelCurChannel", "UILabel"),
                    ScrollPanel(N("groupPanel", S("UIPanel", "UIDraggablePanel"), Column(O("groupGrid", "UICustomGrid", "UIDragPanelContents")))),
                    ScrollPanel(N("channelPanel", S("UIPanel", "UIDraggablePanel"), Column(O("channelGrid", "UICustomGrid", "UIDragPanelContents")))),
                    N("languages", null, O("en", "UICustomCheckbox"), O("tr", "UICustomCheckbox"), O("arab", "UICustomCheckbox")))
                    .Set("ChatChannelSelect.groupPrefab", P("ui/ChatChannelGroupSlot")).Set("ChatChannelSelect.channelPrefab", P("ui/ChatChannelSlot"))
                    .Set("ChatChannelSelect.groupGrid", R("groupPanel/groupGrid")).Set("ChatChannelSelect.channelGrid", R("channelPanel/channelGrid"))
                    .Set("ChatChannelSelect.languageCheckBox", new[] { R("languages/en"), R("languages/tr"), R("languages/arab") }))
                .Set("ChatUI.rootCamera", R("rootCamera")).Set("ChatUI.channelInfoCamera", R("channelInfoCamera"))
                .Set("ChatUI.chatObject", R("rootCamera/chatObject")).Set("ChatUI.chatButtonObject", R("rootCamera/chatButtonObject"))
                .Set("ChatUI.listPanel", R("rootCamera/chatObject/listPanel")).Set("ChatUI.inputPanel", R("rootCamera/chatObject/inputPanel"))
                .Set("ChatUI.languageFlag", R("rootCamera/chatObject/languageFlag")).Set("ChatUI.languageLabel", R("rootCamera/chatObject/languageLabel"))
                .Set("ChatClient.chatList", R("rootCamera/chatObject/listPanel/chatList"))
                .Set("ChatClient.channelLabel", R("rootCamera/chatObject/channelButton/channelLabel"));
        }

        private static SceneObject GuideBattle() =>
            N("GuideBattle", S("GuideBattle"),
                N("rootCamera", S("Camera", "UICamera"),
                    O("_descTitle", "UILabel"), O("_desc1", "UILabel"), O("_desc2", "UILabel"), O("_desc3", "UILabel"), O("_descPoint", "UILabel"),
                    O("_descSprite", "UISprite"), O("_rewardSprite", "UISprite"), O("_descPointSprite", "UISprite"), O("_VSLabel", "UILabel"),
                    N("pages", null, GuidePage(1), GuidePage(2), GuidePage(3)),
                    Button("closeButton", "/", "OnClickClose")))
            .Set("GuideBattle._checkBoxPages", new[] { R("rootCamera/pages/page1"), R("rootCamera/pages/page2"), R("rootCamera/pages/page3") })
            .Set("GuideBattle._descTitle", R("rootCamera/_descTitle")).Set("GuideBattle._desc1", R("rootCamera/_desc1")).Set("GuideBattle._desc2", R("rootCamera/_desc2"))
            .Set("GuideBattle._desc3", R("rootCamera/_desc3")).Set("GuideBattle._descPoint", R("rootCamera/_descPoint")).Set("GuideBattle._descSprite", R("rootCamera/_descSprite"))
            .Set("GuideBattle._rewardSprite", R("rootCamera/_rewardSprite")).Set("GuideBattle._descPointSprite", R("rootCamera/_descPointSprite"))
            .Set("GuideBattle._VSLabel", R("rootCamera/_VSLabel"));

        private static SceneObject GuidePage(int page) =>
            N("page" + page, S("UICustomCheckbox", "GuideBattlePageButton", "BoxCollider"), O("label", "UILabel"), O("checkObject", "UISprite"))
                .Set("UICustomCheckbox.startsChecked", false).Set("UICustomCheckbox.radioButtonRoot", R("..")).Set("UICustomCheckbox.eventReceiver", R("."))
                .Set("UICustomCheckbox.checkObject", R("checkObject")).Set("GuideBattlePageButton._pageNumber", page);

        private static SceneObject TutorialUI() =>
            N("TutorialUI", S("TutorialUI", "UIRoot", "BoxCollider"),
                N("rootCamera", S("Camera", "UICamera"),
                    N("textObject", null, O("textLabel", "UILabel"), O("characterSprite", "UISprite")),
                    N("text_leftObject", null, O("text_leftLabel", "UILabel"), O("character_leftSprite", "UISprite")),
                    N("descObject", null, O("label", "UILabel"), O("bg", "UISprite")),
                    O("dim", "BoxCollider"), O("cutOut0", "UITexture").Inactive(), O("cutOut1", "UITexture").Inactive()))   // the cut-outs over the target
            .Set("TutorialUI.cutOut0", R("rootCamera/cutOut0")).Set("TutorialUI.cutOut1", R("rootCamera/cutOut1"))
            .Set("TutorialUI.rootCamera", R("rootCamera")).Set("TutorialUI.textObject", R("rootCamera/textObject"))
            .Set("TutorialUI.textLabel", R("rootCamera/textObject/textLabel")).Set("TutorialUI.characterSprite", R("rootCamera/textObject/characterSprite"))
            .Set("TutorialUI.text_leftObject", R("rootCamera/text_leftObject")).Set("TutorialUI.text_leftLabel", R("rootCamera/text_leftObject/text_leftLabel"))
            .Set("TutorialUI.character_leftSprite", R("rootCamera/text_leftObject/character_leftSprite"))
            .Set("TutorialUI.descObject", R("rootCamera/descObject")).Set("TutorialUI.dim", R("rootCamera/dim"));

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
                int dot = kv.Key.IndexOf('.');
                string typeName = dot > 0 ? kv.Key.Substring(0, dot) : string.Empty, member = kv.Key.Substring(dot + 1);
                if (typeName == "GameObject")
                {
                    // The object's own saved values (tag, layer).
                    PropertyInfo gp = typeof(GameObject).GetProperty(member);
                    gp.SetValue(go, Convert.ChangeType(kv.Value, gp.PropertyType, System.Globalization.CultureInfo.InvariantCulture));
                    continue;
                }
                Component c = null;
                foreach (Component x in go.components)
                    if (!x.destroyed && x.GetType().Name == typeName) { c = x; break; }
                if (c == null) { Debug.LogError($"Scene object '{entry.Name}': no {typeName} for {kv.Key}"); continue; }
                // "Class.field.member": a member of a serialized plain-class field (as a scene file holds it), the field made when still null.
                object holder = c;
                for (int d = member.IndexOf('.'); d > 0; d = member.IndexOf('.'))
                {
                    FieldInfo hf = holder.GetType().GetField(member.Substring(0, d), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    object inner = hf.GetValue(holder) ?? Activator.CreateInstance(hf.FieldType, true);
                    hf.SetValue(holder, inner);
                    holder = inner;
                    member = member.Substring(d + 1);
                }
                FieldInfo f = null;
                PropertyInfo p = null;
                // Any field or property found up the base types is set, public or private; a Unity
                // scene file restores only a script's serialized fields.
                for (Type t = holder.GetType(); t != null && f == null && p == null; t = t.BaseType)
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
                else if (value is PrefabRef pr)
                {
                    GameObject prefab = Resources.Load(pr.Path, typeof(GameObject)) as GameObject;
                    value = type == typeof(GameObject) ? prefab : type == typeof(Transform) ? prefab.transform : (object)prefab.GetComponent(type);
                }
                else if (value is SceneElements n && type.IsArray)
                {
                    Array arr = Array.CreateInstance(type.GetElementType(), n.Count);
                    for (int i = 0; i < n.Count; i++) arr.SetValue(Activator.CreateInstance(type.GetElementType()), i);
                    value = arr;
                }
                else if (value is SceneRef[] refs && type.IsArray)
                {
                    // An array of references, as a scene file holds it (each element resolved as one SceneRef).
                    Type et = type.GetElementType();
                    Array arr = Array.CreateInstance(et, refs.Length);
                    for (int i = 0; i < refs.Length; i++)
                    {
                        GameObject target = Resolve(go, refs[i].Path);
                        if (target == null) { Debug.LogError($"Scene object '{entry.Name}': no object at {refs[i].Path} for {kv.Key}"); continue; }
                        arr.SetValue(et == typeof(GameObject) ? target : et == typeof(Transform) ? target.transform : (object)target.FindComponent(et), i);
                    }
                    value = arr;
                }
                else if (value is SceneItems items && type.IsArray)
                {
                    Array arr = Array.CreateInstance(type.GetElementType(), items.Count);
                    for (int i = 0; i < items.Count; i++) arr.SetValue(Activator.CreateInstance(type.GetElementType(), true), i);
                    value = arr;
                }
                else if (value is SceneJson sj)
                    value = sj.Read(type);
                else if (value != null && !type.IsInstanceOfType(value))
                    value = type.IsEnum ? Enum.Parse(type, value.ToString()) : Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
                if (f != null) f.SetValue(holder, value);
                else p.SetValue(holder, value);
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
