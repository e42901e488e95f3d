/*
 * Defines an event object whose type string is set from the constructor argument, plus a shared
 * set of string keys naming UI events. The base constructor always receives an empty string, and
 * `type` is then overwritten with `eventType`. Code that raises or handles one of these events
 * refers to it by one of the static fields below.
 */
using UnityEngine;

public class CustomEventObj : CustomEvent
{
	/// <summary>
	/// With the default argument, the event's `type` stays an empty string. Any other value
	/// replaces the empty string given to the base.
	/// </summary>
	public CustomEventObj(string eventType = "")
		: base(string.Empty)
	{
		type = eventType;
	}
	
	/// <summary>
	/// The fields from here until the readonly block are static but not readonly, so an assignment
	/// anywhere changes the key for every later user.
	/// </summary>
	public static string UI_UPDATE = "UI_UPDATE";

	public static string UI_OPEN_SHOP = "UI_OPEN_SHOP";
	public static string UI_ENCHANT_RESULT = "UI_ENCHANT_RESULT";
	public static string UI_RANDOM_LEVELUP = "UI_RANDOM_LEVELUP";
	public static string UI_EQUIP = "UI_EQUIP";
	public static string UI_PARTY_CHANGED = "UI_PARTY_CHANGED";
	public static string UI_OPEN_FRIEND_TAB = "UI_OPEN_FRIEND_TAB";
	public static string UI_SELECT_HISTORY_SLOT = "UI_SELECT_HISTORY_SLOT";
	
	public static string UI_MSG_NEW_UPDATE = "UI_MSG_NEW_UPDATE";
	public static string UI_MISSION_NEW_UPDATE = "UI_MISSION_NEW_UPDATE";
	public static string UI_FRIEND_TAP_NEW = "UI_FRIEND_TAP_NEW";
	
	public static string UI_CLICK_CHARACTER = "UI_CLICK_CHARACTER";
	public static string UI_SELECT_CHARACTER_SLOT = "UI_SELECT_CHARACTER_SLOT";
	public static string UI_SELL_CHARACTER = "UI_SELL_CHARACTER";
	public static string UI_GAME_MODE = "UI_GAME_MODE";
	public static string UI_SHOP_BUY_STAMINA = "UI_SHOP_BUY_STAMINA";
	public static string UI_OPEN_HISTORY_TAB = "UI_OPEN_HISTORY_TAB";
	public static string UI_HISTORY_INFOCAMERA_CHANGED = "UI_HISTORY_INFOCAMERA_CHANGED";
	public static string UI_OPEN_HISTORY_DUNGEON = "UI_OPEN_HISTORY_DUNGEON";
	public static string UI_SELECT_ONESHOT_ITEM = "UI_SELECT_ONESHOT_ITEM";
	/// <summary>
	/// The string has an underscore after SHOP that the field name lacks, so a literal typed from
	/// the field name would not equal it.
	/// </summary>
	public static string UI_SHOPLIST_OPEN_TAB = "UI_SHOP_LIST_OPEN_TAB";
	
	public static string UI_SLOT_START_DRAG_CHARACTER = "UI_SLOT_START_DRAG_CHARACTER";
	public static string UI_SLOT_STOP_DRAG_CHARACTER = "UI_SLOT_STOP_DRAG_CHARACTER";
	

	/// <summary>
	/// Readonly fields from here on cannot be reassigned after the type is initialised.
	/// </summary>
	public static readonly string UI_GROWUP_WORLD_SELECT_DUNGEON = "UI_GROWUP_WORLD_SELECT_DUNGEON";
	public static readonly string UI_GROWUP_WORLD_SELECT_CUR_POSITION = "UI_GROWUP_WORLD_SELECT_CUR_POSITION";
	public static readonly string UI_SUMMONS_CHARACTER_UPDATE = "UI_SUMMONS_CHARACTER_UPDATE";
	public static readonly string UI_SUMMONS_EQUIPMENT_UPDATE = "UI_SUMMONS_EQUIPMENT_UPDATE";
	public static readonly string UI_SUMMONS_CHARACTER_CLICK = "UI_SUMMONS_CHARACTER_CLICK";
	public static readonly string UI_SUMMONS_EQUIPMENT_CLICK = "UI_SUMMONS_EQUIPMENT_CLICK";
	
	public static readonly string UI_UPDATE_POINTSHOP = "UI_UPDATE_POINTSHOP";
	public static readonly string UI_OPEN_POINTSHOP = "UI_OPEN_POINTSHOP";
	
	public static readonly string UI_CLICK_ENHANCE_EQUIP = "UI_CLICK_ENHANCE_EQUIP";
	
	public static readonly string UI_OPEN_SET_POPUP = "UI_OPEN_SET_POPUP";
	public static readonly string UI_UPDATE_CHAT_GROUP_SELECT = "UI_UPDATE_CHAT_GROUP_SELECT";
	
	public static readonly string UI_FONT_SWITCH = "UI_FONT_SWITCH";
	
	public static readonly string UI_CLOSE_CHARINFO = "UI_CLOSE_CHARINFO";
	
	
}
