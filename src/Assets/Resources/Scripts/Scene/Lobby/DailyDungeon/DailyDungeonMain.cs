/*
 * Runs the daily dungeon lobby screen. It loads a local table of stage ids per dungeon type and a
 * stage drop table, asks the server which dungeons are open, and draws tabs, play counts and three
 * stage slots from the answer. The first Update sends the request, and onSuccess fills
 * FriendManager.myData and the TimerManager daily timers before calling UpdateDungeonInfo and
 * UpdateDungeonList. curDungeonType ties the parsed answer, tab selection and slot list together.
 * DailyDungeonSlot calls back through the static instance for entry checks, refetches and reward
 * popups.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

[SceneMain(LobbyScene.DailyDungeon)]
public class DailyDungeonMain : SceneMain<DailyDungeonMain>
{
	[SerializeField]
	public UICustomCheckbox[] uiCustomCheckBoxArr;

	[SerializeField]
	public GameObject[] uiCustomCheckBoxArrDisable;

	[SerializeField]
	public DailyDungeonSlot[] dailyDungeonSlots;

	[SerializeField]
	public GameObject rewardPopup;

	[SerializeField]
	public DropList droplist;

	[SerializeField]
	public UILabel coinLabel;

	[SerializeField]
	public UILabel cashLabel;

	[SerializeField]
	public GameObject FreeCountObj;

	[SerializeField]
	public GameObject CashCountObj;

	/// <summary>
	/// Set by the first Update; until then OnEnable only refreshes the currency labels.
	/// </summary>
	private bool bInit;

	/// <summary>
	/// Rows from dailyDungeonData.txt, one per dungeon type, each naming the three stage ids for
	/// that type.
	/// </summary>
	private List<DilayDungeonStageData> dataList_ = new List<DilayDungeonStageData>();

	/// <summary>
	/// Zero-based dungeon type whose stages the slots show; -1 means none chosen yet, and
	/// UpdateDungeonList then does nothing.
	/// </summary>
	private int curDungeonType = -1;

	/// <summary>
	/// Drop entries keyed by stage id, filled once by LoadTable and emptied on destroy.
	/// </summary>
	private Dictionary<int, List<object>> dropInfoTable_ = new Dictionary<int, List<object>>();

	public static DailyDungeonMain instance { get; private set; }

	protected override void Awake()
	{
		base.Awake();
		LoadDailyDungeonData();
		instance = this;
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		LoadTable();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		UpdateUI();
		// Before the first Update the request is still to be sent there, so nothing more happens
		// here. On later enables the screen either refetches when a timer has run out or redraws
		// from the data it already holds.
		if (!bInit)
		{
			return;
		}
		if (IsSendableDailyDungeonInfo())
		{
			SendDailyDungeonInfo();
			return;
		}
		UpdateDungeonInfo();
		UpdateDungeonList();
	}

	protected override void OnStart()
	{
		SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_UPDATE, base.gameObject, "UpdateUI");
	}

	private void OnDestroy()
	{
		dropInfoTable_.Clear();
		instance = null;
	}

	private void UpdateUI()
	{
		MyData myData = FriendManager.myData;
		// A negative cash value is shown as a dash instead of a number.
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

	private void Update()
	{
		// Runs once: the first frame marks init and sends the request that later enables rely on.
		if (!bInit)
		{
			bInit = true;
			SendDailyDungeonInfo();
		}
	}

	public bool IsSendableDailyDungeonInfo(int nDungeonType = -1)
	{
		// With the default -1 every open dungeon is checked, and an empty list counts as needing a
		// fetch.
		if (nDungeonType == -1)
		{
			if (FriendManager.myData.dailydungeon_list.Count <= 0)
			{
				return true;
			}
			foreach (DilayDungeonData item in FriendManager.myData.dailydungeon_list)
			{
				// dailyType is 1-based, so type 1 reads timer slot 0. A timer whose now_ is 0 was
				// reset by SendDailyDungeonInfo and not yet set up, so it is skipped rather than
				// read as expired.
				if (TimerManager.instance.dailyDungeonData[item.dailyType - 1].now_ != 0L && TimerManager.instance.UpdateDailyDungeonTimer(item.dailyType - 1) <= 0)
				{
					return true;
				}
			}
			return false;
		}
		// Here the argument is already the zero-based timer slot, as DailyDungeonSlot passes it.
		if (TimerManager.instance.UpdateDailyDungeonTimer(nDungeonType) <= 0)
		{
			return true;
		}
		return false;
	}

	public void SendDailyDungeonInfo()
	{
		// Resets the five timer slots to zero so IsSendableDailyDungeonInfo skips them until
		// onSuccess sets them again.
		for (int i = 0; i < 5; i++)
		{
			TimerManager.instance.dailyDungeonData[i].Setup(0L, 0L);
		}
		// The reply arrives at onSuccess or onFail on this object by name. The open-dungeon list
		// is cleared so onSuccess rebuilds it from the reply alone.
		WWWUtil.instance.Get("getweekdaydungeon", base.gameObject, "onSuccess", "onFail");
		FriendManager.myData.dailydungeon_list.Clear();
	}

	private void onSuccess(string text)
	{
		// Walks the reply token by token: top-level counters go into myData, the server time into
		// now_, and each object in the open_dungeon array becomes one DilayDungeonData.
		JsonReader reader = new JsonReader(text);
		long now_ = 0L;
		DilayDungeonData dilayDungeonData = null;
		while (reader.Read())
		{
			if (JsonUtil.IsPropertyName(reader, "free_play_limit"))
			{
				FriendManager.myData.dailydungeon_free_limit = JsonUtil.GetValueInt(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "cash_play_limit"))
			{
				FriendManager.myData.dailydungeon_cash_limit = JsonUtil.GetValueInt(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "free_play_cnt"))
			{
				FriendManager.myData.dailydungeon_free_count = JsonUtil.GetValueInt(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "cash_play_cnt"))
			{
				FriendManager.myData.dailydungeon_cash_count = JsonUtil.GetValueInt(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "now"))
			{
				now_ = JsonUtil.GetValueLong(reader);
			}
			else
			{
				if (!JsonUtil.IsPropertyName(reader, "open_dungeon"))
				{
					continue;
				}
				// Consumes the whole open_dungeon array. A record starts on each object start and
				// is stored on its object end, and curDungeonType is left at the last record's
				// zero-based type.
				while (reader.Read() && !JsonUtil.IsArrayEndToken(reader))
				{
					if (JsonUtil.IsObjectStartToken(reader))
					{
						dilayDungeonData = new DilayDungeonData();
						continue;
					}
					if (JsonUtil.IsObjectEndToken(reader))
					{
						FriendManager.myData.dailydungeon_list.Add(dilayDungeonData);
						curDungeonType = dilayDungeonData.dailyType - 1;
						continue;
					}
					if (!JsonUtil.IsPropertyToken(reader))
					{
						continue;
					}
					if (JsonUtil.IsPropertyName(reader, "close_datetime"))
					{
						dilayDungeonData.end_dt = JsonUtil.GetValueLong(reader);
					}
					else if (JsonUtil.IsPropertyName(reader, "weekday_dungeon_group_id"))
					{
						dilayDungeonData.dailyType = JsonUtil.GetValueInt(reader);
					}
				}
			}
		}
		// Timers are set up only after the whole reply is read, since now may come after the
		// array. Each slot gets the server time and that dungeon's close time.
		foreach (DilayDungeonData item in FriendManager.myData.dailydungeon_list)
		{
			TimerManager.instance.dailyDungeonData[item.dailyType - 1].Setup(now_, item.end_dt);
		}
		// No open dungeon means nothing to show, so the screen returns to the previous one.
		if (FriendManager.myData.dailydungeon_list.Count <= 0)
		{
			BackToScene();
			return;
		}
		UpdateDungeonInfo();
		UpdateDungeonList();
	}

	private void onFail(string error)
	{
		// A closed-dungeon error goes back to the previous screen after the popup. Any other error
		// picks its text by the absolute code, e.g. code -12 reads key ERROR_COMMENT12 formatted
		// with -12, and then returns to the title.
		if (error == "closed-weekday-dungeon")
		{
			PopupUI.instance.ShowOk(Localization.Localize("DAILYDUNGEON9"), base.gameObject, "BackToScene");
		}
		else
		{
			int errorCode = Error.StringToCode(error);
			PopupUI.instance.ShowOk(string.Format(Localization.Localize(string.Format("ERROR_COMMENT{0}", Mathf.Abs(errorCode))), errorCode), base.gameObject, "LoadTitle");
		}
	}

	private void BackToScene()
	{
		LobbySceneBase.instance.SwitchToPrevScene();
	}

	private void UpdateDungeonInfo()
	{
		// Starts with every tab disabled and every cover shown, then opens only the listed
		// dungeons; the first one in list order is checked.
		for (int i = 0; i < uiCustomCheckBoxArr.Length; i++)
		{
			uiCustomCheckBoxArr[i].enabled = false;
		}
		for (int j = 0; j < uiCustomCheckBoxArrDisable.Length; j++)
		{
			uiCustomCheckBoxArrDisable[j].SetActive(true);
		}
		bool flag = false;
		foreach (DilayDungeonData dailydungeon_item in FriendManager.myData.dailydungeon_list)
		{
			if (uiCustomCheckBoxArr[dailydungeon_item.dailyType - 1] != null)
			{
				uiCustomCheckBoxArr[dailydungeon_item.dailyType - 1].enabled = true;
				if (!flag)
				{
					uiCustomCheckBoxArr[dailydungeon_item.dailyType - 1].isChecked = true;
					flag = true;
				}
			}
			if (uiCustomCheckBoxArrDisable[dailydungeon_item.dailyType - 1] != null)
			{
				uiCustomCheckBoxArrDisable[dailydungeon_item.dailyType - 1].SetActive(false);
			}
		}
		// While free plays remain, the free label shows remaining and limit, e.g. limit 3 and
		// count 1 gives 2 and 3. Otherwise the paid label shows the same figures for cash plays.
		if (FriendManager.myData.dailydungeon_free_limit > FriendManager.myData.dailydungeon_free_count)
		{
			FreeCountObj.SetActive(true);
			CashCountObj.SetActive(false);
			UILabel componentInChildren = FreeCountObj.GetComponentInChildren<UILabel>();
			if (componentInChildren != null)
			{
				componentInChildren.text = string.Format(Localization.Localize("NEWDAILYDUNGEON4"), FriendManager.myData.dailydungeon_free_limit - FriendManager.myData.dailydungeon_free_count, FriendManager.myData.dailydungeon_free_limit);
			}
		}
		else
		{
			FreeCountObj.SetActive(false);
			CashCountObj.SetActive(true);
			UILabel componentInChildren2 = CashCountObj.GetComponentInChildren<UILabel>();
			if (componentInChildren2 != null)
			{
				componentInChildren2.text = string.Format(Localization.Localize("NEWDAILYDUNGEON5"), FriendManager.myData.dailydungeon_cash_limit - FriendManager.myData.dailydungeon_cash_count, FriendManager.myData.dailydungeon_cash_limit);
			}
		}
	}

	private void UpdateDungeonList()
	{
		if (curDungeonType == -1)
		{
			return;
		}
		DilayDungeonStageData dilayDungeonStageData = null;
		// Takes the first table row whose type equals the selected zero-based type; with no match
		// the slots keep what they showed before.
		foreach (DilayDungeonStageData data in dataList_)
		{
			if (data.type == curDungeonType)
			{
				dilayDungeonStageData = data;
				break;
			}
		}
		if (dilayDungeonStageData != null)
		{
			// Each slot gets a stage id and its position 0, 1 or 2 as the level, so at least three
			// slots must be assigned.
			dailyDungeonSlots[0].SetData(dilayDungeonStageData.dungeon1, 0);
			dailyDungeonSlots[1].SetData(dilayDungeonStageData.dungeon2, 1);
			dailyDungeonSlots[2].SetData(dilayDungeonStageData.dungeon3, 2);
		}
	}

	private void LoadDailyDungeonData()
	{
		// Each JSON object gives one row. Fields reset on object start, and a row is added on
		// object end only if type was read, so missing dungeon fields stay 0.
		TextAsset textAsset = AssetBundleLoader.Load("text/data/dailyDungeonData.txt", typeof(TextAsset)) as TextAsset;
		JsonReader reader = new JsonReader(textAsset.text);
		DilayDungeonStageData dilayDungeonStageData = null;
		int data = -1;
		int dungeon_ = 0;
		int dungeon_2 = 0;
		int dungeon_3 = 0;
		while (reader.Read())
		{
			if (JsonUtil.IsObjectEndToken(reader))
			{
				if (data != -1)
				{
					dilayDungeonStageData = new DilayDungeonStageData();
					dilayDungeonStageData.type = data;
					dilayDungeonStageData.dungeon1 = dungeon_;
					dilayDungeonStageData.dungeon2 = dungeon_2;
					dilayDungeonStageData.dungeon3 = dungeon_3;
					dataList_.Add(dilayDungeonStageData);
				}
			}
			else if (JsonUtil.IsObjectStartToken(reader))
			{
				data = -1;
				dungeon_ = 0;
				dungeon_2 = 0;
				dungeon_3 = 0;
			}
			else if (JsonUtil.IsPropertyToken(reader))
			{
				if (JsonUtil.IsPropertyName(reader, "type"))
				{
					data = JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "dungeon1"))
				{
					dungeon_ = JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "dungeon2"))
				{
					dungeon_2 = JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "dungeon3"))
				{
					dungeon_3 = JsonUtil.GetValueInt(reader);
				}
			}
		}
	}

	private void OnSelectTab(int tabIdx)
	{
		// Reselecting the current tab does not reload the slots; tabIdx is compared directly with
		// the zero-based type.
		if (curDungeonType != tabIdx)
		{
			curDungeonType = tabIdx;
			UpdateDungeonList();
		}
	}

	public void RewardInfoPopup(int nStage)
	{
		rewardPopup.SetActive(true);
		droplist.UpdateList(GetDropData(nStage));
	}

	/// <summary>
	/// Returns true for every level; the argument is not read.
	/// </summary>
	public bool IsEnterDungeon(int nDungeonLevel)
	{
		return true;
	}

	public void LoadTable()
	{
		// Loads only while the table is empty; OnDestroy empties it, so a new instance reloads it.
		if (dropInfoTable_.Count != 0)
		{
			return;
		}
		TextAsset textAsset = AssetBundleLoader.Load("text/data/stageDropInfo.txt", typeof(TextAsset)) as TextAsset;
		StringDictionary stringDic = new StringDictionary("stageDropInfo.txt");
		JsonReader reader = new JsonReader(textAsset.text);
		int stageId = 0;
		while (reader.Read())
		{
			// Each record's stage must appear before its drop array, since ParseDropData files the
			// list under the last stage id read.
			if (JsonUtil.IsPropertyName(reader, "stage"))
			{
				stageId = JsonUtil.GetValueInt(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "drop"))
			{
				ParseDropData(reader, stageId, stringDic);
			}
		}
	}

	private void ParseDropData(JsonReader reader, int stageId, StringDictionary dic)
	{
		StageDropInfo stageDropInfo = null;
		List<object> list = new List<object>();
		// Reads the drop array up to its end token. Each object becomes one StageDropInfo, and its
		// tooltip key is turned into text through the StringDictionary.
		while (reader.Read())
		{
			string token = reader.Token.ToString();
			if ("ArrayEnd" == token)
			{
				break;
			}
			if ("ObjectStart" == token)
			{
				stageDropInfo = new StageDropInfo();
				continue;
			}
			if ("ObjectEnd" == token)
			{
				list.Add(stageDropInfo);
				continue;
			}
			if ("PropertyName" != token)
			{
				continue;
			}
			if (JsonUtil.IsPropertyName(reader, "type"))
			{
				stageDropInfo.type = JsonUtil.GetValueInt(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "id"))
			{
				stageDropInfo.id = JsonUtil.GetValueInt(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "tooltip"))
			{
				stageDropInfo.tooltipMsg = dic.Get(JsonUtil.GetValue(reader));
			}
		}
		// Dictionary.Add throws if the same stage id appears twice in the file.
		dropInfoTable_.Add(stageId, list);
	}

	public List<object> GetDropItemData(int stage_id)
	{
		// An unknown stage gives null, which DropList.UpdateList ignores.
		if (!dropInfoTable_.ContainsKey(stage_id))
		{
			return null;
		}
		List<object> list = new List<object>();
		List<object> list2 = dropInfoTable_[stage_id];
		// Keeps only entries of type 3, in file order, in a new list.
		foreach (StageDropInfo item in list2)
		{
			if (item.type == 3)
			{
				list.Add(item);
			}
		}
		return list;
	}

	public List<object> GetDropData(int stage_id)
	{
		if (!dropInfoTable_.ContainsKey(stage_id))
		{
			return null;
		}
		// Returns the stored list itself, not a copy, so changes made by the caller alter the
		// table.
		return dropInfoTable_[stage_id];
	}
}
