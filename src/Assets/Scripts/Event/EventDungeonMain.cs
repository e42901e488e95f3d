/*
 * Runs the event dungeon lobby screen. On enable it reads the current event stage from the player
 * data, fills up to three slots from a JSON text asset for that stage, and asks the server for the
 * play count and limit. The server reply writes those into FriendManager.myData, then UpdateUI
 * redraws the currency and the count text. UpdateUI also runs on the UI_UPDATE event registered in
 * Start. The static instance lets slots call RewardInfoPopup and IsGoIn.
 */
using UnityEngine;
using LitJson;

[SceneMainAttribute(LobbyScene.EventDungeon)]
public class EventDungeonMain : SceneMain<EventDungeonMain>
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so slots can reach this screen only while it exists.
	/// </summary>
	public static EventDungeonMain instance { get; private set; }

    public GameObject rewardPopup;
    public DropList droplist;
    public UILabel coinLabel;
    public UILabel cashLabel;
    public EventDungeonSlot[] slot;
    public UILabel conditionText;
    public UISprite icon;
    [HideInInspector]
    public int eventStageIndex;

    private bool pEnabled = true;

    protected override void Awake()
    {
        base.Awake();
        instance = this;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        eventStageIndex = FriendManager.myData.event_stageInit;

        if (icon)
            icon.spriteName = EventDungeonName.GetEventButtonImg(eventStageIndex);

        // Slot contents come from the local asset, while the counts shown by UpdateUI wait for the
        // server reply.
        UpdateSolt(eventStageIndex);
        SendEventDungeonInfo();
    }

    void Start()
    {
        SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_UPDATE, gameObject, "UpdateUI");
    }

    void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// Walks the JSON token by token. An array start resets info, each object end hands info to
    /// slot[idx] and moves idx on, and an array end stops. An object start with idx above 2 also
    /// stops, so at most slots 0 to 2 are filled.
    /// </summary>
    void UpdateSolt(int stage)
    {
        TextAsset asset = AssetBundleLoader.Load("text/popup/" + stage + ".txt", typeof(TextAsset)) as TextAsset;
        int idx = 0;
        EventDungeonInfo info = new EventDungeonInfo();
        JsonReader reader = new JsonReader(asset.text);
        while (reader.Read())
        {
            if (JsonUtil.IsArrayStartToken(reader))
            {
                // info is cleared only at the array start, so a field missing from a later object
                // keeps the value from the object before it.
                info.Clear();
            }
            else if (JsonUtil.IsArrayEndToken(reader))
            {
                break;
            }
            else if (JsonUtil.IsObjectStartToken(reader))
            {
                if (idx > 2)
                    break;
            }
            else if (JsonUtil.IsObjectEndToken(reader))
            {
                // info is a struct, so the slot gets its own copy, and later changes to info do
                // not reach it.
                slot[idx].SetData(info);
                idx++;
            }
            else if (JsonUtil.IsPropertyToken(reader))
            {
                // Properties are matched by name and unknown names are skipped. A true "hide"
                // deactivates the slot of the object being read.
                if (JsonUtil.IsPropertyName(reader, "stage"))
                {
                    info.stageIndex = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "title"))
                {
                    info.title = JsonUtil.GetValue(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "sub"))
                {
                    info.sub = JsonUtil.GetValue(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "levelinfo"))
                {
                    info.diff = JsonUtil.GetValue(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "img"))
                {
                    info.texName = JsonUtil.GetValue(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "survivor"))
                {
                    info.survivor = JsonUtil.GetValueBoolean(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "goldrate"))
                {
                    info.goldRate = JsonUtil.GetValueInt(reader);
                }
				else if (JsonUtil.IsPropertyName(reader, "exp"))
				{
					info.exp = JsonUtil.GetValueBoolean(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "expvalue"))
				{
					info.expValue = JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "difficulty") )
				{
					info.difficulty = JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "hide"))
				{
					// event dungeon slot hide
					slot[idx].gameObject.SetActive( !JsonUtil.GetValueBoolean(reader) );
				}
            }
        }
    }

    void SendEventDungeonInfo()
    {
        // Only the session id is sent. The reply is delivered by name to onSuccess or onFail on
        // this object.
        string url = "geteventdungeongateinfo?sid=" + FriendManager.myData.sid;
        WWWUtil.instance.Get(url, gameObject, "onSuccess", "onFail", true, true);
    }

    /// <summary>
    /// Matches these three names wherever they occur in the reply, whatever their nesting.
    /// </summary>
    void onSuccess(string text)
    {
        JsonReader reader = new JsonReader(text);
        while (reader.Read())
        {
            if (JsonUtil.IsPropertyName(reader, "enabled"))
            {
                pEnabled = JsonUtil.GetValueBoolean(reader);
            }
            else if (JsonUtil.IsPropertyName(reader, "max_count"))
            {
                FriendManager.myData.event_play_limit = JsonUtil.GetValueInt(reader);
            }
            else if (JsonUtil.IsPropertyName(reader, "count"))
            {
                FriendManager.myData.event_play_cnt = JsonUtil.GetValueInt(reader);
            }
        }

        UpdateUI();
    }

    void onFail(string error)
    {
        // The closed-dungeon error shows its own message and returns through BackToScene. Any
        // other error becomes a code whose absolute value picks the message key: code -12 picks
        // ERROR_COMMENT12, formats it with -12, then goes to LoadTitle.
        if (error == "closed-weekday-dungeon")
        {
            PopupUI.instance.ShowOk(Localization.Localize("DAILYDUNGEON9"), gameObject, "BackToScene");
        }
        else
        {
            int code = Error.StringToCode(error);
            PopupUI.instance.ShowOk(
                string.Format(Localization.Localize("ERROR_COMMENT" + Mathf.Abs(code)), code),
                gameObject,
                "LoadTitle");
        }
    }

    void UpdateUI()
    {
        // A negative cash value is shown as "-" instead of a number.
        MyData data = FriendManager.myData;

        // set currency
        if(data.cash >=0 )
            cashLabel.text = CommonUtil.GetNumFromLanguage(data.cash);	
		else
			cashLabel.text = "-";

        coinLabel.text = CommonUtil.GetNumFromLanguage(data.coin);
        // The format receives the play count first and the limit second.
        conditionText.text = string.Format(Localization.instance.Get("EVENTDUNGEON3"), FriendManager.myData.event_play_cnt, FriendManager.myData.event_play_limit);
        MaxLevelPopupUI.instance.Show(true, false);
    }

    /// <summary>
    /// Entry is allowed only while event_play_cnt is above zero.
    /// </summary>
    public bool IsGoIn()
    {
        return ((FriendManager.myData.event_play_cnt > 0));
    }

    /// <summary>
    /// Opens the reward popup and fills its list with the drop data of the given stage.
    /// </summary>
    public void RewardInfoPopup(int nStage)
    {
        rewardPopup.SetActive(true);
        droplist.UpdateList(StageDataManager.GetDropData(nStage));
    }
}
