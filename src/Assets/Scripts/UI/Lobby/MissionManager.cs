/*
 * Holds the mission table and draws single mission rows in the lobby. MissionManager reads the
 * mission definitions from missionList.txt into a static table on first use. Server JSON then
 * updates each record's per-player state: accomplish_yn, reward_yn, acc_cnt and visible. Records
 * that have newly become accomplished get the updated flag, and CheckAlarm turns those into an
 * alarm and popup list. MissionListSlot draws one MissionData. A click on a finished, unclaimed
 * row sends SendGetReward to the lobby's missionMain. Reset builds new records, so it discards all
 * server-applied state, and any lazily queued ids stay queued until AlarmLazyUpdatedMissions runs.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using static Plugins;

/// <summary>
/// Draws one mission row. Every assignment to data rebuilds all labels and sprites, but the slot
/// does not watch the record, so after the record changes it must be assigned again.
/// </summary>
public class MissionListSlot : MonoBehaviour
{

	public UILabel titleLabel;
	public UILabel descLabel;
	public UILabel progressLabel;
	public UILabel accomplishLabel;
	public GameObject accomplishObject;
	public GameObject rewardYObject;

	/// <summary>
	/// Only one entry is active at a time. UpdateRewardUI uses indexes 0 to 4, so the array needs
	/// at least five entries.
	/// </summary>
	public GameObject [] rewardObject;
	public UISprite rewardSprite;
	public UISprite rewardCharacterSprite;
	public UISprite iconSprite;

	public GameObject rewardCommon;
	public GameObject rewardBuyEvent;
	public UISprite eventGoldSprite;
	public UISprite eventCharSprite;
	public UILabel eventProgressLabel;
	public UILabel eventGoldAmountLabel;
	public UITexture itemTexture;

	private MissionData data_;
	/// <summary>
	/// The setter goes through SetData, so each assignment redraws the row. The getter returns the
	/// record that is held.
	/// </summary>
	public MissionData data
	{
		get
		{
			return this.data_;
		}
		set
		{
			this.SetData( value );
		}
	}

	void SetData( MissionData data )
	{
		this.data_ = data;
		this.UpdateUI();
	}

	/// <summary>
	/// data_ must be set first. Records with mission_type 999 use the separate purchase-event
	/// layout instead of the common reward panels.
	/// </summary>
	void UpdateUI()
	{
		this.UpdateStatusUI();
		this.titleLabel.text = WrapText(this.data_.title);
		this.descLabel.text = this.data_.desc;
		// An empty icon_sprite leaves the sprite untouched, so a reused slot keeps the previous
		// mission's icon.
		if ( ! string.IsNullOrEmpty( this.data_.icon_sprite ) ) {
			CommonUtil.SetSprite( this.iconSprite, this.data_.icon_sprite );
		}
		if ( this.data_.accomplish_yn ) {
			this.accomplishLabel.text = Localization.Localize("MISSION5");
		} else {
			this.accomplishLabel.text = string.Empty;
		}
		if (!this.data.is_buy_accumulate_event) {
			this.UpdateRewardUI();
		} else {
			this.UpdateBuyAccumulateEventUI();
		}
	}

	void UpdateStatusUI()
	{
		// The accomplished marker shows only when accomplished but not yet rewarded. The rewarded
		// marker shows whenever reward_yn is set.
		this.accomplishObject.SetActive( ! this.data_.reward_yn && this.data_.accomplish_yn );
		this.rewardYObject.SetActive( this.data_.reward_yn );
		// Progress shows only while neither flag is set. The target is cond2, or cond1 when cond2
		// is zero. For example, acc_cnt 3, cond1 10 and cond2 0 format as (3, 10), while cond2 5
		// gives (3, 5).
		if (!data_.accomplish_yn && !data_.reward_yn) {
			int cond = (int)this.data_.cond2;
			if (cond == 0) {
				cond = (int)this.data_.cond1;
			}
			this.progressLabel.text = string.Format( Localization.Localize("MISSION6"), this.data_.acc_cnt, cond );
		} else {
			this.progressLabel.text = string.Empty;
		}
	}

	/// <summary>
	/// Picks the reward panel index, the label text and the sprite scale from reward_type. All
	/// three icon widgets are hidden first so only the chosen one shows. An unlisted type returns
	/// at default before any panel is toggled, which leaves the earlier panels as they were and all
	/// icons hidden.
	/// </summary>
	void UpdateRewardUI()
	{
		int rewardIndex = 0;
		float size = 0.4f;
		string typeString = null;
		string iconString = CommonUtil.GetRewardSpriteNewName((REWARD_TYPE)this.data_.reward_type);
		this.itemTexture.gameObject.SetActive(false);
		this.rewardSprite.gameObject.SetActive(false);
		this.rewardCharacterSprite.gameObject.SetActive(false);
		UISprite newObj = this.rewardSprite;
		bool isCharacter = false;
		
		switch ((REWARD_TYPE)this.data_.reward_type) {
		case REWARD_TYPE.CHARACTER :
			rewardIndex = 4;
			iconString = this.data_.reward_qty.ToString();
			typeString = string.Format( Localization.Localize("LOBBY_CN7"), CharacterDataManager.GetCharacterGrade((int)this.data_.reward_qty), CharacterDataManager.GetCharacterName((int)this.data_.reward_qty) );
			isCharacter = true;
			break;
		case REWARD_TYPE.COIN :
			rewardIndex = 0;
			typeString = CommonUtil.GetNumFromLanguage( this.data_.reward_qty );
			break;
		case REWARD_TYPE.CASH :
			rewardIndex = 1;
			typeString = CommonUtil.GetNumFromLanguage( this.data_.reward_qty );
			break;
		case REWARD_TYPE.STAMINA :
			rewardIndex = 1;
			typeString = CommonUtil.GetNumFromLanguage( this.data_.reward_qty );
			break;
		case REWARD_TYPE.CHARACTER_GACHA1 :
		case REWARD_TYPE.CHARACTER_GACHA2 :
		case REWARD_TYPE.CHARACTER_GACHA3 :
		case REWARD_TYPE.CHARACTER_GACHA4 :
		case REWARD_TYPE.CHARACTER_GACHA5 :
		case REWARD_TYPE.CHARACTER_GACHA6 :
		case REWARD_TYPE.CHARACTER_GACHA12 :
		case REWARD_TYPE.CHARACTER_GACHA13 :
		case REWARD_TYPE.CHARACTER_GACHA14 :
		case REWARD_TYPE.CHARACTER_GACHA24:
		case REWARD_TYPE.CHARACTER_GACHA25:
		case REWARD_TYPE.CHARACTER_GACHA26:
		case REWARD_TYPE.CHARACTER_GACHA35:
		case REWARD_TYPE.CHARACTER_GACHA36:		
		case REWARD_TYPE.CHARACTER_CHAGUCHAGU_GACHA3:
			rewardIndex = 2;
			// The key is the prefix joined with the numeric reward_type, so reward_type 20 looks
			// up "MISSIONREWARDNAME20".
			typeString = Localization.Localize( "MISSIONREWARDNAME" + this.data_.reward_type );
			break;
		case REWARD_TYPE.EQUIPMENT_GACHA1 :
		case REWARD_TYPE.EQUIPMENT_SET1 :
		case REWARD_TYPE.EQUIPMENT_GACHA2 :
		case REWARD_TYPE.EQUIPMENT_SET2 :
		case REWARD_TYPE.EQUIPMENT_GACHA3 :
		case REWARD_TYPE.EQUIPMENT_SET3 :
		case REWARD_TYPE.EQUIPMENT_GACHA4 :
		case REWARD_TYPE.EQUIPMENT_SET4 :
		case REWARD_TYPE.EQUIPMENT_GACHA5 :
		case REWARD_TYPE.EQUIPMENT_SET5 :
		case REWARD_TYPE.EQUIPMENT_GACHA6 :
		case REWARD_TYPE.EQUIPMENT_SET6 :
		case REWARD_TYPE.EQUIPMENT_GACHA13 :
		case REWARD_TYPE.EQUIPMENT_GACHA24 :
		case REWARD_TYPE.EQUIPMENT_GACHA26 :
		case REWARD_TYPE.EQUIPMENT_GACHA35 :
		case REWARD_TYPE.EQUIPMENT_GACHA36 :
		case REWARD_TYPE.ACCESSORY_GACHA3 :
		case REWARD_TYPE.ACCESSORY_GACHA4 :
		case REWARD_TYPE.ACCESSORY_GACHA5 :
		case REWARD_TYPE.ACCESSORY_SET5 :
		case REWARD_TYPE.ACCESSORY_GACHA6 :
		case REWARD_TYPE.ACCESSORY_SET6 :
			rewardIndex = 3;
			typeString = Localization.Localize( "MISSIONREWARDNAME" + this.data_.reward_type );
			break;
		case REWARD_TYPE.PONG_GACHA :
		case REWARD_TYPE.PONG_CHARACTER:
			rewardIndex = 2;
			size = 0.7f;
			typeString = Localization.Localize( "REWARDNAME" + this.data_.reward_type );
			break;
		case REWARD_TYPE.HALLOWEEN_GACHA:
			rewardIndex = 2;
			size = 0.7f;
			typeString = Localization.Localize( "REWARDNAME" + this.data_.reward_type );			
			break;
		case REWARD_TYPE.HALLOWEEN_CHARACTER:
			rewardIndex = 4;
			typeString = Localization.Localize( "REWARDNAME" + this.data_.reward_type );
			isCharacter = true;
			break;
		case REWARD_TYPE.FORTUNE_EVENT:
			rewardIndex = 2;
			size = 0.65f;
			// The localized text is used as a format string, with reward_qty filled in.
			typeString = string.Format( Localization.Localize( "MESSAGE" + this.data.reward_type ), this.data_.reward_qty);
			break;
		case REWARD_TYPE.CHRISTMAS_GACHA:
			rewardIndex = 2;
			size = 0.5f;
			typeString = Localization.Localize( "REWARDNAME" + this.data_.reward_type );
			break;
		case REWARD_TYPE.CHRISTMAS_CHARACTER:
			rewardIndex = 4;
			isCharacter = true;
			typeString = Localization.Localize("REWARDNAME" + this.data_.reward_type);
			break;
		// reward_qty is the item number, used for both the texture path and the name key. The
		// active item texture later stops rewardSprite from being shown, although SetSprite still
		// runs on it.
		case REWARD_TYPE.ONESHOTITEM:
			rewardIndex = 3;
			itemTexture.gameObject.SetActive(true);
			CommonUtil.SetExtendOneshotItemIconTexture(itemTexture, "ui/oneshotItemIcon/" + data.reward_qty + ".png");
			typeString = Localization.Localize( "ONESHOTITEMNAME" + this.data_.reward_qty);
			break;
		case REWARD_TYPE.EQUIPMENT:
			rewardIndex = 3;
			itemTexture.gameObject.SetActive(true);
			var equipIcon = EquipDataManager.GetEquipData(this.data.reward_qty).icon;
			CommonUtil.SetExtendOneshotItemIconTexture(itemTexture, "ui/equipIcons/" + equipIcon + ".png");
			typeString = EquipDataManager.GetEquipName(this.data.reward_qty);
			break;
		default:
			return;
		}
		
		// Exactly one panel stays active, the one at rewardIndex.
		for ( int i = 0; i < this.rewardObject.Length; i++ ) {
			this.rewardObject[i].SetActive( i == rewardIndex );
		}

		// Only the first UILabel under the active panel gets the text. Panels without a label skip
		// it.
		UILabel temp = this.rewardObject[rewardIndex].GetComponentInChildren<UILabel>();
		if (null != temp) {
			temp.text = typeString;
		}
		
		// Character rewards always use scale 0.8 and the character sprite, overriding any earlier
		// size. Other rewards show rewardSprite only when no item texture was activated.
		if ( isCharacter ) {
			size = 0.8f;
			this.rewardCharacterSprite.gameObject.SetActive(true);
            newObj = this.rewardCharacterSprite;
		} else if ( ! this.itemTexture.gameObject.activeSelf) {
			this.rewardSprite.gameObject.SetActive(true);
		}

		if (isCharacter)
		{
			CommonUtil.SetCharacterIcon(newObj, this.data_.reward_qty);
		}
		else
		{
			CommonUtil.SetSprite(newObj, iconString, size, false);
		}
	}

	/// <summary>
	/// Swaps the common reward layout for the event layout. Once reward_yn is set, progress shows
	/// cond1 over cond1. Otherwise it shows the player's total_save_amount over cond1, e.g. 1200
	/// over 5000, each formatted by GetNumFromLanguage.
	/// </summary>
	void UpdateBuyAccumulateEventUI()
	{
		this.rewardCommon.SetActive(false);
		this.rewardBuyEvent.SetActive(true);
		int progress = data.cond1;
		if (!data.reward_yn) {
			progress = FriendManager.myData.total_save_amount;
		}		
		this.eventProgressLabel.text = CommonUtil.GetNumFromLanguage(progress) + "/" + CommonUtil.GetNumFromLanguage(data.cond1);
		// A zero reward_type_2 hides the second reward's label and sprite. The other branch sets
		// only the text and does not re-activate them.
		if (data.reward_type_2 == 0) {
			this.eventGoldAmountLabel.gameObject.SetActive(false);			
			this.eventGoldSprite.gameObject.SetActive(false);
		}else{
			this.eventGoldAmountLabel.text = CommonUtil.GetNumFromLanguage(data.reward_qty_2);
		}
		// The character sprite is named by the reward_qty number as text.
		this.eventCharSprite.spriteName = data.reward_qty.ToString();
	}

	string WrapText(string text)
	{
		return GetTextColor() + text;
	}

	/// <summary>
	/// Returns the record's own text_color tag when set, otherwise a fixed default tag.
	/// </summary>
	string GetTextColor()
	{
		if (!string.IsNullOrEmpty(this.data_.text_color)) {
			return this.data_.text_color;
		}
		return "[FFA800]";
	}

	/// <summary>
	/// Only an accomplished, not yet rewarded mission reacts to a click. The popup list is cleared
	/// before the reward request goes out. DontRequireReceiver keeps SendMessage quiet if no
	/// handler exists.
	/// </summary>
	void OnClick()
	{
		if ( this.data.accomplish_yn && ! this.data.reward_yn ) {
			MissionSuccessPopupUI.instance.ClearMissionList();
			LobbySceneBase.instance.missionMain.SendMessage( "SendGetReward", data.id, SendMessageOptions.DontRequireReceiver );
		}
	}
	
}

/// <summary>
/// Holds the definition fields read from missionList.txt and the per-player state written by server
/// responses.
/// </summary>
public class MissionData
{
	public int id;
	public string title;
	public string desc;
	public int mission_type;
	public int daily_type;
	public int reward_type;
	public int reward_qty;
	public int reward_type_2;
	public int reward_qty_2;
	public int cond1;
	public int cond2;
	public bool accomplish_yn;
	public bool reward_yn;
	public int acc_cnt;
	public string icon_sprite = string.Empty;
	public int required_mission_id;
	public string text_color = string.Empty;
	public int guide_link;
	public int quick_link;
	private bool visible_;
	/// <summary>
	/// Purchase-event missions always report visible, whatever was stored.
	/// </summary>
	public bool visible
	{
		get
		{
			if ( this.is_buy_accumulate_event ) {
				return true;
			} else {
				return this.visible_;
			}
		}
		set
		{
			this.visible_ = value;
		}
	}
	/// <summary>
	/// Set when a mission is seen as accomplished. CheckAlarm clears it only for the missions it
	/// collects.
	/// </summary>
	public bool updated = false;

	public bool is_buy_accumulate_event
	{
		get
		{
			return this.mission_type == 999;
		}
	}
	/// <summary>
	/// Ids from 3000000 up to but not including 4000000 map to category 11; anything else uses
	/// daily_type. For example, 3000500 gives 11, and 2000000 gives its daily_type.
	/// </summary>
	public int category
	{
		get
		{
			if (this.id >= 3000000 && this.id < 4000000) {
				return 11;
			} else {
				return this.daily_type;
			}
		}
	}
}

public static class MissionManager
{
	public enum MISSIION_DAILY_TYPE { DAILY = MissionDailyType.DAILY, CONTINUE = MissionDailyType.CONTINUE, WEEK = MissionDailyType.WEEKLY, EVENT = MissionDailyType.EVENT }
	private const int MISSION_NEWBIE_DAY = 6;
	private const int MISSION_NEWBIE_WEEK = 1006;
	/// <summary>
	/// Keyed by mission id. Loops walk it by index through Values.
	/// </summary>
	static BetterDictionary<int, MissionData> missionTable_ = new BetterDictionary<int, MissionData>();
	/// <summary>
	/// Stays true until SetLoginNewIcon has fired its event once.
	/// </summary>
	public static bool login_updated = true;
	/// <summary>
	/// Ids found accomplished during a lazy UpdateMissionList, held until AlarmLazyUpdatedMissions
	/// marks them.
	/// </summary>
	static List<int> listLazyUpdatedMission = new List<int>();

	/// <summary>
	/// The table loads on first access to the class.
	/// </summary>
	static MissionManager()
	{
		LoadMissionData();
	}

	/// <summary>
	/// Replaces every record, so all player state and updated flags are lost until the next server
	/// list.
	/// </summary>
	public static void Reset()
	{
		LoadMissionData();
	}

	/// <summary>
	/// The table is cleared first, so a missing asset leaves it empty. title and description hold
	/// keys that are resolved through the missionList string table.
	/// </summary>
	static void LoadMissionData()
	{
		missionTable_.Clear();
		
		var stringTable = new StringDictionary("missionList.txt");
		
		var textAsset = AssetBundleLoader.Load("text/data/missionList.txt", typeof(TextAsset)) as TextAsset;
		if (null == textAsset) return;
		
		MissionData data = null;
		
		var reader = new JsonReader(textAsset.text);
		while (reader.Read()) {
			switch (reader.Token.ToString()) {
			case "ObjectStart":
				// Each object start begins a fresh record, and the object end stores it under
				// whatever id was read. Every object therefore needs an id.
				data = new MissionData();
				break;
			case "ObjectEnd":
				missionTable_.Add(data.id, data);
				break;
			case "PropertyName":
				if (JsonUtil.IsPropertyName(reader, "id")) {
					data.id = JsonUtil.GetValueInt(reader);
				} else if (JsonUtil.IsPropertyName(reader, "title")) {
					data.title = stringTable.Get(JsonUtil.GetValue(reader));
				} else if (JsonUtil.IsPropertyName(reader, "description")) {
					data.desc = stringTable.Get(JsonUtil.GetValue(reader));
				} else if (JsonUtil.IsPropertyName(reader, "mission_type")) {
					data.mission_type = JsonUtil.GetValueInt(reader);
				} else if (JsonUtil.IsPropertyName(reader, "daily_type")) {
					data.daily_type = JsonUtil.GetValueInt(reader);
				} else if (JsonUtil.IsPropertyName(reader, "reward_type")) {
					data.reward_type = JsonUtil.GetValueInt(reader);
				} else if (JsonUtil.IsPropertyName(reader, "reward_qty")) {
					data.reward_qty = JsonUtil.GetValueInt(reader);
				} else if (JsonUtil.IsPropertyName(reader, "reward_type_2")) {
					data.reward_type_2 = JsonUtil.GetValueInt(reader);
				} else if (JsonUtil.IsPropertyName(reader, "reward_qty_2")) {
					data.reward_qty_2 = JsonUtil.GetValueInt(reader);
				} else if (JsonUtil.IsPropertyName(reader, "cond1")) {
					data.cond1 = JsonUtil.GetValueInt(reader);
				} else if (JsonUtil.IsPropertyName(reader, "cond2")) {
					data.cond2 = JsonUtil.GetValueInt(reader);
				} else if (JsonUtil.IsPropertyName(reader, "icon_sprite")) {
					data.icon_sprite = JsonUtil.GetValue(reader);
				} else if (JsonUtil.IsPropertyName(reader, "text_color")) {
					data.text_color = JsonUtil.GetValue(reader);
				} else if (JsonUtil.IsPropertyName(reader, "required_mission_id")) {
					data.required_mission_id = JsonUtil.GetValueInt(reader);
				} else if (JsonUtil.IsPropertyName(reader, "quickLinktype")) {
					data.quick_link = JsonUtil.GetValueInt(reader);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Returns visible missions of one category. Ids 6 and 1006 are included only while
	/// FriendManager.ScanNewbieDeck() returns true. Category 4 keeps SURVIVAL_TOTAL_SCORE and
	/// PVP_TOTAL_WIN missions. Other categories drop them unless bIgnoreAchievementMission is true.
	/// </summary>
	public static MissionData[] GetMissionDataArray(int category, bool bIgnoreAchievementMission = false)
	{
		var list = new List<MissionData>();

		for (int i = 0, length = missionTable_.Count; i < length; i++)
		{
			var data = missionTable_.Values[i];
			if (category == 4)
			{
				if (data.visible && data.category == 4)
				{
					if (data.id == MissionManager.MISSION_NEWBIE_DAY || data.id == MissionManager.MISSION_NEWBIE_WEEK) 
					{
						if (!FriendManager.ScanNewbieDeck()) continue;
						list.Add(data);
					} 
					else 
					{
						list.Add(data);
					}
				}
			}
			else
			{
				if ( data.visible && data.category == category )
				{
					if (data.id == MissionManager.MISSION_NEWBIE_DAY || data.id == MissionManager.MISSION_NEWBIE_WEEK) 
					{
						if (!FriendManager.ScanNewbieDeck()) continue;
						list.Add(data);
					} 
					else if(!IsAchievementMission(data) || (bIgnoreAchievementMission && IsAchievementMission(data)))
					{
						list.Add(data);
					}
				}
			}
		}

		return list.ToArray();
	}

	private static bool IsAchievementMission(MissionData data)
	{
		if (data.mission_type == (int)MISSION_TYPE.SURVIVAL_TOTAL_SCORE || 
			data.mission_type == (int)MISSION_TYPE.PVP_TOTAL_WIN){
			return true;
		}
		return false;
	}
	

	public static MissionData GetMissionData (int id)
	{
		if ( ! missionTable_.ContainsKey( id ) ) {
			return null;
		}
		return missionTable_[id];
	}

	public static bool IsRewardExist( int category = -1) {
		return GetRewardCount(category) > 0;
	}

	/// <summary>
	/// Counts accomplished, unclaimed missions. A value of -1 covers every category except 11, and
	/// category 11 ignores visibility. Every other value, 4 included, needs visible and a category
	/// match.
	/// </summary>
	public static int GetRewardCount(int category = -1)
	{
		int count = 0;
		MissionData data;

		if ( category == -1 )
		{
			for ( int i = 0, size = missionTable_.Count; i < size; i++ )
			{
				data = missionTable_.Values[i];
				if (data.visible && ! data.reward_yn && data.accomplish_yn && data.category != 11 )
				{
					count++;
				}
			}
		}
		else if ( category == 4 )
		{
			for ( int i = 0, size = missionTable_.Count; i < size; i++ )
			{
				data = missionTable_.Values[i];
				if ( data.visible && ! data.reward_yn && data.accomplish_yn && data.category == 4 )
				{
					count++;
				}
			}
		}
		else if ( category == 11 )
		{
			for ( int i = 0, size = missionTable_.Count; i < size; i++ )
			{
				data = missionTable_.Values[i];
				if ( ! data.reward_yn && data.accomplish_yn && data.category == 11 )
				{
					count++;
				}
			}
		}
		else {
			for ( int i = 0, size = missionTable_.Count; i < size; i++ )
			{
				data = missionTable_.Values[i];
				if ( data.visible && ! data.reward_yn && data.accomplish_yn && data.category == category)
				{
					count++;
				}
			}
		}

		return count;
	}

	// ミッションのロビー表示に必要な情報を取得
	public static void ReceiveMissionList(string text)
	{
		// The times stay 0 when absent. The list is applied with update and checkAlarm off, so no
		// alarms fire. SetLoginNewIcon runs as soon as the list is parsed, and the timers are set
		// after the whole response is read.
		long now = 0;
		long next_daily_reset_time = 0;
		long next_week_reset_time = 0;
		
		var reader = new JsonReader(text);
		
		while (reader.Read()) {
			if (JsonUtil.IsPropertyName(reader, "missionlist")) {
				UpdateMissionList(reader, false, false); //NEWの反映をしないように
				SetLoginNewIcon();
			} else if (JsonUtil.IsPropertyName(reader, "now")) {
				now = JsonUtil.GetValueLong(reader);
			} else if (JsonUtil.IsPropertyName(reader, "next_reset_time")) {
				next_daily_reset_time = JsonUtil.GetValueLong(reader);
			} else if (JsonUtil.IsPropertyName(reader, "next_week_reset_time")) {
				next_week_reset_time = JsonUtil.GetValueLong(reader);
			}
		}
		
		TimerManager.instance.SetupdayliyRemainTimer( now, next_daily_reset_time);
		TimerManager.instance.SetupweeklyRemainTimer( now, next_week_reset_time);
	}

	/// <summary>
	/// Changes only category 5 missions that are not yet accomplished: it makes them visible and
	/// applies accomplish_yn when present. Parsing of the list stops at a null value or the array
	/// end.
	/// </summary>
	public static void UpdatePongMissionList(string text)
	{
		var reader = new JsonReader(text);
		while (reader.Read()) {
			if (JsonUtil.IsPropertyName(reader, "missionlist")) {
				int mission_id = 0;
				int accomp_yn = -1;
				while (reader.Read()) {
					if (JsonUtil.IsValueNull(reader)) {
						break;
					}
					if ("ArrayEnd" == reader.Token.ToString()) {
						 break;
					} else if ("ObjectEnd" == reader.Token.ToString()) {
						var data = GetMissionData(mission_id);
						if ( data != null && (data.category == 5) && ! data.accomplish_yn ) {
							data.visible = true;
							if ( accomp_yn != -1 ) {
								data.accomplish_yn = accomp_yn == 1 ? true : false;
								if (data.accomplish_yn) {
									data.updated = true;
									NMLog.MissionComplete(data.id);
								}
							}
						}
					} else if ("ObjectStart" == reader.Token.ToString()) {
						accomp_yn = -1;
					} else if ("PropertyName" == reader.Token.ToString()) {
						if ( JsonUtil.IsPropertyName( reader, "accomplish_yn" ) ) {
							accomp_yn = JsonUtil.GetValueBoolean(reader) ? 1 : 0;  
						} else if ( JsonUtil.IsPropertyName( reader, "mission_id" ) ) {
							mission_id = JsonUtil.GetValueInt(reader);
						}
					}
				}
			}
		}
	}

	// ミッションリストの更新・ミッション達成状態の更新
	public static void UpdateMissionList(JsonReader reader, bool update = true, bool checkAlarm = true, bool lazyUpdate = false)
	{
		int mission_id = 0;
		int accomp_yn = -1;
		int rew_yn = -1;
		int acc_cnt = -1;
		if (lazyUpdate) {
			listLazyUpdatedMission.Clear();
		}
		while (reader.Read())
		{
			if (JsonUtil.IsValueNull(reader))
			{
				break;
			}
			if ("ArrayEnd" == reader.Token.ToString())
			{
				break;
			}
			else if ("ObjectEnd" == reader.Token.ToString())
			{
				var data = GetMissionData(mission_id);
				if ( data != null )
				{
					// A mission with a prerequisite becomes visible only when that mission is
					// accomplished at this moment. A prerequisite that appears later in the same
					// array is therefore not yet reflected.
					if (data.required_mission_id == 0) {
						data.visible = true;
					} else {
						var requiredMissionData = GetMissionData(data.required_mission_id);
						if (requiredMissionData != null) {
							data.visible = requiredMissionData.accomplish_yn;
						}
					}
					if ( accomp_yn != -1 )
					{
						data.accomplish_yn = accomp_yn == 1 ? true : false;
						// This reports on every accomplished daily_type 2 entry processed, not
						// only on newly finished ones.
						if ( data.daily_type == 2 && data.accomplish_yn ) {
							GameCenter.ReportAchievement(mission_id, 100);
						}
						// Any accomplished entry is marked, even one that was already
						// accomplished. In lazy mode the id is queued instead.
						if ( update && data.accomplish_yn ) {
							if (!lazyUpdate) {
								data.updated = true;
							} else {
								listLazyUpdatedMission.Add(mission_id);
							}
							NMLog.MissionComplete(data.id);
						}
					}
					if ( rew_yn != -1 ) {
						data.reward_yn = rew_yn == 1 ? true : false;
					}
					if ( acc_cnt != -1 ) {
						data.acc_cnt = acc_cnt;
					}
				}
			}
			else if ("ObjectStart" == reader.Token.ToString())
			{
				accomp_yn = -1;
				rew_yn = -1;
				acc_cnt = -1;
			}
			else if ("PropertyName" == reader.Token.ToString())
			{
				if ( JsonUtil.IsPropertyName( reader, "accomplish_yn" ) ) {
					accomp_yn = JsonUtil.GetValueBoolean(reader) ? 1 : 0;  
				} else if ( JsonUtil.IsPropertyName( reader, "reward_yn" ) ) {
					rew_yn = JsonUtil.GetValueBoolean(reader) ? 1 : 0;
				} else if ( JsonUtil.IsPropertyName( reader, "acc_cnt" ) ) {
					acc_cnt = JsonUtil.GetValueInt(reader);
				} else if ( JsonUtil.IsPropertyName( reader, "mission_id" ) ) {
					mission_id = JsonUtil.GetValueInt(reader);
				}
			}
		}
		
		if (checkAlarm) {
			CheckAlarm();
		}
	}

	/// <summary>
	/// Collects updated missions for the alarm. Categories 12 and up, except purchase events, are
	/// skipped, and so are SURVIVAL_TOTAL_SCORE and PVP_TOTAL_WIN. Skipped missions keep their
	/// updated flag, and only collected ones are cleared.
	/// </summary>
	public static void CheckAlarm()
	{
		var missionIds = new List<int>();
		for ( int i = 0, size = missionTable_.Count; i < size; i++ )
		{
			var data = missionTable_.Values[i];
			if ( data.updated ) {
				if (data.category >= 12 && ! data.is_buy_accumulate_event) continue;
				if (data.mission_type == (int)MISSION_TYPE.SURVIVAL_TOTAL_SCORE || 
					data.mission_type == (int)MISSION_TYPE.PVP_TOTAL_WIN) continue;
				missionIds.Add(data.id);
				data.updated = false;
			}
		}
		if ( missionIds.Count > 0 ) {
			MissionAlarmUI.Show(missionIds);
			MissionSuccessPopupUI.instance.SetMissionList(missionIds);
		}
	}

	/// <summary>
	/// Moves the queued ids into updated flags, skipping unknown ids, and empties the queue before
	/// running CheckAlarm.
	/// </summary>
	public static void AlarmLazyUpdatedMissions()
	{
		if (listLazyUpdatedMission.Count == 0) {
			return;
		}
		for (int i = 0; i < listLazyUpdatedMission.Count; i++) {
			var data = GetMissionData(listLazyUpdatedMission[i]);
			if (data == null) {
				continue;
			}
			data.updated = true;
		}
		listLazyUpdatedMission.Clear();
		CheckAlarm();
	}

	/// <summary>
	/// Fires the new-mission event once, as soon as any claimable mission exists in the -1 count or
	/// in category 11.
	/// </summary>
	public static void SetLoginNewIcon()
	{
		if (login_updated) {
			if (IsRewardExist() || IsRewardExist(11)) {
				SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_MISSION_NEW_UPDATE));
				// 新着ログインが見られたのでこれ以上のアップデートは無い
				login_updated = false;
			}
		}
	}

	/// <summary>
	/// True when any visible category 4 mission that is not a purchase event exists.
	/// </summary>
	public static bool IsEventMissionExist()
	{
		for ( int i = 0, size = missionTable_.Count; i < size; i++ )
		{
			var data = missionTable_.Values[i];
			if (data.visible && data.category == 4 && ! data.is_buy_accumulate_event) {
				return true;
			}
		}
		return false;
	}

	// アイテム消化累計キャンペーンの処理(EVENT_02_2014)
	public static void UpdateBuyAccumulateEvent(bool checkAlarm = false)
	{
		int cond = FriendManager.myData.total_save_amount;
		bool accomp_yn = false;
		for ( int i = 0, size = missionTable_.Count; i < size; i++ )
		{
			var data = missionTable_.Values[i];
			if (!data.is_buy_accumulate_event) continue;

			accomp_yn = cond >= data.cond1;
			if ( checkAlarm ) {
				if ( accomp_yn && ! data.reward_yn ) {
					data.updated = true;
				}
			}
			data.reward_yn = accomp_yn;
		}
		if ( checkAlarm ) {
			CheckAlarm();
		}
	}
	
	// ゲーム内ミッション表示部(Survival/Pvp)
	public static List<MissionData> GetMissionDataList(int category) {
		var list = new List<MissionData>();
		for ( int i = 0, size = missionTable_.Count; i < size; i++ )
		{
			var data = missionTable_.Values[i];
			if ( data.visible && data.category == category )
			{
				list.Add(data);
			}
			if (category == 11 && ! data.visible && data.category == 11) {
				list.Add(data);
			}
		}
		return list;
	}

	/// <summary>
	/// Falls back to MISSIONGUIDE0. CHANGE_ATTACK and SKILL_ENCHANT are first mapped to
	/// SKILL_CHANAGE and SOULSTONE. Each listed item type uses its own numeric key, while survivor,
	/// boss and pvp types each share one key.
	/// </summary>
	public static string GetGuideButtonText( GuideLinkType guideType ) {
		string ret = Localization.Localize("MISSIONGUIDE0");
		if ( guideType == GuideLinkType.CHANGE_ATTACK ) {
			guideType = GuideLinkType.SKILL_CHANAGE;
		}
		if ( guideType == GuideLinkType.SKILL_ENCHANT ) {
			guideType = GuideLinkType.SOULSTONE;
		}
		switch ( guideType ) {
		case GuideLinkType.CHARACTER_ENCHANT:
		case GuideLinkType.CHARACTER_MIX:
		case GuideLinkType.EQUIPMENT_EQUIP:
		case GuideLinkType.EQUIPMENT_ENCHAT:
		case GuideLinkType.SKILL_CHANAGE:
		case GuideLinkType.SOULSTONE:
		case GuideLinkType.BREAKLIMIT:
		case GuideLinkType.FUSION:
		case GuideLinkType.SUMMONS:
			ret = Localization.Localize(string.Format("MISSIONGUIDE{0}", ((int)guideType).ToString()));
			break;
		case GuideLinkType.SURVIVOR_READY:
		case GuideLinkType.SURVIVOR_PLAY:
		case GuideLinkType.SURVIVOR_GOLDENBELL:
		case GuideLinkType.SURVIVOR_LEAGUE:
		case GuideLinkType.SURVIVOR_REWARD:
			ret = Localization.Localize("MISSIONGUIDE101");
			break;
		case GuideLinkType.BOSS_READY:
		case GuideLinkType.BOSS_PLAY:
		case GuideLinkType.BOSS_EFFECT:
		case GuideLinkType.BOSS_LEAGUE:
		case GuideLinkType.BOSS_REWARD:
			ret = Localization.Localize("MISSIONGUIDE301");
			break;
		case GuideLinkType.PVP_READY:
		case GuideLinkType.PVP_PLAY:
		case GuideLinkType.PVP_LEAGUE:
		case GuideLinkType.PVP_REWARD:
			ret = Localization.Localize("MISSIONGUIDE201");
			break;
		}
		return ret;
	}

	/// <summary>
	/// Unlisted types do nothing. SHOP_GACHA hands SwitchSceneAsync a callback that dispatches
	/// UI_OPEN_SHOP with the gacha tab.
	/// </summary>
	public static void ViewQuickChanageLevel( QuickLinkType quickType ) {
		switch ( quickType ) {
		case QuickLinkType.WORDMAP :
			LobbySceneBase.SwitchSceneAsync(LobbyScene.Dungeon);
			break;
		case QuickLinkType.WORDMAP_DAILY :
			LobbySceneBase.SwitchSceneAsync(LobbyScene.DailyDungeon);
			break;
		case QuickLinkType.SHOP_GACHA :
			LobbySceneBase.SwitchSceneAsync(LobbyScene.Shop, false, () =>
				{
					var cueObj = new CustomEventObj(CustomEventObj.UI_OPEN_SHOP);
					cueObj.arguments.Add("param", SHOP_TAB.GACHA);
					SingletonMono<EventManager>.Instance.dispatchEvent(cueObj);
				});
			break;
		case QuickLinkType.TEAM_CHARACTER :
			LobbySceneBase.SwitchSceneAsync(LobbyScene.Manage);
			break;
		case QuickLinkType.PLAY_GAMEMODE :
			LobbySceneBase.SwitchSceneAsync(LobbyScene.GameMode);
			break;
		case QuickLinkType.FRIEND :
			LobbySceneBase.SwitchSceneAsync(LobbyScene.Friend);
			break;
		}
	}
}
