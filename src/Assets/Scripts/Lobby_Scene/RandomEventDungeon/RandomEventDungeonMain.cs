/*
 * Scene controller for the random event dungeon lobby. On every enable it shows the coin and cash
 * totals and requests the player's random event dungeon state. The response updates the free and
 * cash play counters in FriendManager.myData, parses the dungeon list, shows the matching counter
 * and fills RandomEventDungeonList. A daily dungeon table loaded once in Awake maps each dungeon
 * type to three stages, which ShowDungeonList puts into the three dungeon slots. The static
 * instance lets the list's slots reach this controller.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

[SceneMainAttribute(LobbyScene.RandomEventDungeon)]
public class RandomEventDungeonMain : SceneMain<RandomEventDungeonMain>
{
    public UILabel coinLabel;
    public UILabel cashLabel;
    public UILabel exceptLabel;
    public UILabel label_dugneonListName;

    public GameObject FreeCountObj;
    public GameObject CashCountObj;
    public GameObject ObjDungeonList;
    public GameObject rewardPopup;
    public DropList droplist;

    public RandomEventDungeonList randomEventDungeonList;
    public DailyDungeonSlot[] dailyDungeonSlots;

    /// <summary>
    /// Daily dungeon table, one entry per type; filled in Awake and cleared in OnDestroy.
    /// </summary>
    List<DilayDungeonStageData> dataList_ = new List<DilayDungeonStageData>();
    public RandomEventDungeonData selectRandomEventData;

    /// <summary>
    /// Set in Awake and reset to null in OnDestroy; slots call RefreshList and ShowDungeonList
    /// through it.
    /// </summary>
    public static RandomEventDungeonMain instance
    {
        get;
        private set;
    }

    protected override void Awake()
    {
        // Assigned before base.Awake runs, so the instance is already set during base
        // initialization.
        instance = this;
        base.Awake();

        LoadDailyDungeonData();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Hides the empty-list label and the dungeon list panel before new data arrives.
        init();

        UpdateUI();

        // The server is asked again on every enable, and the reply is handled by
        // OnSuccessRandomEventDungeon.
        WWWUtil.instance.Get("getbuddyrandomdungeonlist", gameObject, "OnSuccessRandomEventDungeon");
    }

    void init()
    {
        exceptLabel.gameObject.SetActive(false);
        ObjDungeonList.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
        // UI_UPDATE events re-run UpdateUI so the currency labels follow balance changes.
        SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_UPDATE, gameObject, "UpdateUI");
    }

    void OnDestroy()
    {
        dataList_.Clear();
        instance = null;
    }

    void UpdateUI()
    {
        MyData myData = FriendManager.myData;

        // A negative cash balance is shown as "-".
        if (myData.cash >= 0)
        {
            cashLabel.text = CommonUtil.GetNumFromLanguage(myData.cash);
        }
        else
        {
            cashLabel.text = "-";
        }

        coinLabel.text = CommonUtil.GetNumFromLanguage(myData.coin);
    }

    void OnSuccessRandomEventDungeon(string text)
    {
        JsonReader reader = new JsonReader(text);
        // The server's "now" value, or 0 when it is missing, is passed to the list parser as the
        // reference time. A value that is present but not numeric makes long.Parse throw.
        string now = JsonUtil.GetValue(text, "now");
        long time = string.IsNullOrEmpty(now) ? 0L : long.Parse(now);

        while (reader.Read())
        {
            if (JsonUtil.IsPropertyName(reader, "free_play_cnt"))
            {
                FriendManager.myData.random_event_dungeon_free_cnt = JsonUtil.GetValueInt(reader);
            }
            else if(JsonUtil.IsPropertyName(reader, "cash_play_cnt"))
            {
                FriendManager.myData.random_event_dungeon_cash_cnt = JsonUtil.GetValueInt(reader);
            }
            else if (JsonUtil.IsPropertyName(reader, "free_play_limit"))
            {
                FriendManager.myData.random_event_dungeon_free_limit = JsonUtil.GetValueInt(reader);
            }
            else if (JsonUtil.IsPropertyName(reader, "cash_play_limit"))
            {
                FriendManager.myData.random_event_dungeon_cash_limit = JsonUtil.GetValueInt(reader);
            }
            else if (JsonUtil.IsPropertyName(reader, "random_dungeon"))
            {
                FriendManager.ParseRandomEventDungeonList(reader, time);
            }
        }

        SetDungeonInfo();
    }

    void SetDungeonInfo()
    {
        // The free counter is shown while free plays remain, otherwise the cash counter. For
        // example, a free limit of 3 with 1 used formats NEWDAILYDUNGEON4 with 2 and 3.
        if (FriendManager.myData.random_event_dungeon_free_limit > FriendManager.myData.random_event_dungeon_free_cnt)
        {
            FreeCountObj.SetActive(true);
            CashCountObj.SetActive(false);

            UILabel label = FreeCountObj.GetComponentInChildren<UILabel>();

            if (label != null)
            {
                label.text = string.Format(Localization.Localize("NEWDAILYDUNGEON4"), FriendManager.myData.random_event_dungeon_free_limit - FriendManager.myData.random_event_dungeon_free_cnt, FriendManager.myData.random_event_dungeon_free_limit);
            }
        }
        else
        {
            FreeCountObj.SetActive(false);
            CashCountObj.SetActive(true);

            UILabel label = CashCountObj.GetComponentInChildren<UILabel>();

            if (label != null)
            {
                label.text = string.Format(Localization.Localize("NEWDAILYDUNGEON5"), FriendManager.myData.random_event_dungeon_cash_limit - FriendManager.myData.random_event_dungeon_cash_cnt, FriendManager.myData.random_event_dungeon_cash_limit);
            }
        }

        RefreshList();
    }

    public void RefreshList()
    {
        // The empty-list label is shown when FriendManager reports that no random event dungeon
        // can be opened.
        exceptLabel.gameObject.SetActive(!FriendManager.IsOpenableRandomEventDungeon(true));
        randomEventDungeonList.UpdateList(FriendManager.myData.random_event_dungeon_list);
    }

    void LoadDailyDungeonData()
    {
        // Reads the table as JSON. Each object start resets the fields, and each object end adds
        // an entry only if a type was read; dungeons that were not given stay 0.
        TextAsset textAsset = AssetBundleLoader.Load("text/data/dailyDungeonData.txt", typeof(TextAsset)) as TextAsset;

        JsonReader reader = new JsonReader(textAsset.text);

        DilayDungeonStageData stage = null;
        int type = -1;
        int stage1 = 0;
        int stage2 = 0;
        int stage3 = 0;

        while (reader.Read())
        {
            if (JsonUtil.IsObjectEndToken(reader))
            {
                if (type != -1)
                {
                    stage = new DilayDungeonStageData();
                    stage.type = type;
                    stage.dungeon1 = stage1;
                    stage.dungeon2 = stage2;
                    stage.dungeon3 = stage3;

                    dataList_.Add(stage);
                }
            }
            else if (JsonUtil.IsObjectStartToken(reader))
            {
                type = -1;
                stage1 = 0;
                stage2 = 0;
                stage3 = 0;
            }
            else if (JsonUtil.IsPropertyToken(reader))
            {
                if (JsonUtil.IsPropertyName(reader, "type"))
                {
                    type = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "event_dungeon1"))
                {
                    stage1 = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "event_dungeon2"))
                {
                    stage2 = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "event_dungeon3"))
                {
                    stage3 = JsonUtil.GetValueInt(reader);
                }
            }
        }
    }

    public void ShowDungeonList(int dungeon_type)
    {
        // The panel opens even for type -1, but in that case its name and slots are not updated.
        ObjDungeonList.gameObject.SetActive(true);

        if (dungeon_type == -1)
        {
            return;
        }

        // The name key is one-based: type 0 reads "DAILYDUNGEONSTATIC1".
        label_dugneonListName.text = Localization.LocalizeStaticCDN("DAILYDUNGEONSTATIC" + (dungeon_type + 1));

        DilayDungeonStageData data = null;
        // The first table entry with a matching type is used; with no match the slots keep their
        // previous content.
        foreach (DilayDungeonStageData stage in dataList_)
        {
            if (stage.type == dungeon_type)
            {
                data = stage;
                break;
            }
        }

        if (data == null)
        {
            return;
        }

        // Needs at least three dungeon slots, which are filled in order with the type's three
        // stages and indices 0 to 2.
        dailyDungeonSlots[0].SetData(data.dungeon1, 0);
        dailyDungeonSlots[1].SetData(data.dungeon2, 1);
        dailyDungeonSlots[2].SetData(data.dungeon3, 2);
    }

    public void RewardInfoPopup(int nStage)
    {
        rewardPopup.SetActive(true);
        // Fills the drop list with the given stage's drop data.
        droplist.UpdateList(StageDataManager.GetDropData(nStage));
    }

    /// <summary>
    /// Closes both the dungeon list panel and the reward popup.
    /// </summary>
    public void CloseDailyDungeonInfo()
    {
        ObjDungeonList.SetActive(false);
        rewardPopup.SetActive(false);
    }
}
