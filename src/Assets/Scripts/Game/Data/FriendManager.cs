/*
 * Holds the signed-in player's state (myData), the current opponent (enemyData), the game friend
 * list and the Facebook friend list as static data shared by the whole client, and fills them by
 * streaming LitJson responses token by token. Login parses the login response into myData and
 * several global managers, then starts the life, PvP, weekly-reset, booster and penalty timers
 * from the server's now. FriendList parses the friend-list response, merging each friend with any
 * Facebook friend loaded earlier by ParseFacebookFriendsData. Clear resets most of this state,
 * including the reward table that Login appends to. The remaining methods are lookups and small
 * edits over these lists for characters, inventory, tutorials, summons, one-shot items and random
 * event dungeons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using System.Linq;
using Nettention.Proud;
using NMSSSV;
using LitJson;

public static class FriendManager
{
	/// <summary>
	/// Grade threshold: a slotted character with a grade above 4 makes ScanNewbieDeck return false,
	/// while grade 4 or lower passes.
	/// </summary>
	public const int LOW_RANK = 4;

	/// <summary>
	/// Clear replaces this with a new object, so a reference kept from before Clear still points at
	/// the old data.
	/// </summary>
	public static MyData myData = new MyData();
	/// <summary>
	/// Never replaced; Clear only empties its character_list, and ParseEnemyData appends to that
	/// list.
	/// </summary>
	public static EnemyData enemyData = new EnemyData();

	/// <summary>
	/// Penalty timers and notice text. Login sets them from the block_*_dt values, and
	/// CheckPunished and the other Punish wrappers read them.
	/// </summary>
	static PunishData punish_ = new PunishData();
	/// <summary>
	/// ParseFacebookFriendsData fills this list, and friend-list entries are matched against it by
	/// fbid. RemoveRealFriends empties it, but Clear does not.
	/// </summary>
	static List<FriendData> realFriendList_ = new List<FriendData>(); //FB friends
	/// <summary>
	/// UserData for game friends and other known users, including dummy users created for unknown
	/// openids in the friend list. Every lookup scans it linearly.
	/// </summary>
	static List<UserData> friendList_ = new List<UserData>();
	/// <summary>
	/// A set, so SetEventRewarded with a repeated id has no effect.
	/// </summary>
	static HashSet<int> eventRewardList_ = new HashSet<int>();
	/// <summary>
	/// The tutorial step being played. It returns to NONE when that same step is marked cleared.
	/// </summary>
	static TUTORIAL_STEP playingTutorial_ = TUTORIAL_STEP.NONE;

    public static bool b_newbiePvp
    {
        get
        {
			return false;
        }
        
        set
        {
        }
    }
	/// <summary>
	/// This class only resets these counters, all together in Clear.
	/// </summary>
	public static int stagePlayCount;
	public static int survivorPlayCount;
	public static int pvpPlayCount;
	public static int newbiePvpPlayCount;
	/// <summary>
	/// Becomes Christmas when the friend-list response carries a true xmas flag. Nothing here sets
	/// it back to None, and Clear leaves it as it is.
	/// </summary>
	public static LobbyBg lobbyBg = LobbyBg.None;

	// Event
	private static List<EventPopupData> _eventPopupDataList = null;

	/// <summary>
	/// Number of Facebook friends loaded, including ones not matched to any game user. Gives 0 if
	/// the list is null.
	/// </summary>
	public static int realFriendCount
	{
		get
		{
			return realFriendList_ == null ? 0 : realFriendList_.Count;
		}
	}

	/// <summary>
	/// Friend reward tiers read from the bundled friendReward.txt. They are sorted by friendCount,
	/// ascending, after each load.
	/// </summary>
	private static List<FriendRewardData> rewardDataList_ = new List<FriendRewardData>();
	/// <summary>
	/// Only reached through the prev_reward_cnt property, which calls Get and Set on the NmssSvInt.
	/// FriendList assigns it from the prev_reward_cnt field.
	/// </summary>
	private static NmssSvInt prev_reward_cnt_ = new NmssSvInt(0);
	public static int prev_reward_cnt
	{
		get { return prev_reward_cnt_.Get();}
		set { prev_reward_cnt_.Set(value); }		
	}

	/// <summary>
	/// Counts entries whose isFriend is true. gameFriendCount tests buddystate directly instead,
	/// and rewardFriendCount tests isRealFriend.
	/// </summary>
	public static int friendCount
	{
		get
		{
			int result = 0;
			for (int i = 0, cnt = friendList_.Count; i < cnt; i++)
			{
				if (friendList_[i].isFriend)
					result++;
			}
			return result;
		}
	}

	/// <summary>
	/// Counts entries flagged isRealFriend, scanning the whole list on every read.
	/// </summary>
	public static int rewardFriendCount
    {
		get
		{
			int result = 0;
			foreach (var data in friendList_)
            {
				if (data.isRealFriend)
                {
					result++;
                }
            }
			return result;
		}
    }

	/// <summary>
	/// Gives the same number as GetFriendCount: entries whose buddystate is ISFRIEND.
	/// </summary>
	public static int gameFriendCount
	{
		get
		{
			int result = 0;
			for (int i = 0, cnt = friendList_.Count; i < cnt; i++)
			{
				if (friendList_[i].buddystate == FRIEND_STATE.ISFRIEND)
					result++;
			}
			return result;
		}
	}

	/// <summary>
	/// Stays at 7 until Login reads life_expand_limit_cnt. Clear does not restore it.
	/// </summary>
	public static int mCountLifeExtend = 7;

	public static Dictionary<string, int> firstBuyShopEventDic = new Dictionary<string, int>();
	/// <summary>
	/// Emptied by Clear; nothing else in this class touches it.
	/// </summary>
	public static List<int> mission_success_list = new List<int>();
	
	/// <summary>
	/// Drops per-account data. myData becomes a new object, and the friend list, enemy characters,
	/// event rewards, play counts, penalties, reward tiers and mission successes are emptied in
	/// place. The Facebook list, the playing tutorial, lobbyBg and the random friend pool are left
	/// alone. Emptying rewardDataList_ matters because every Login appends the whole reward table
	/// again.
	/// </summary>
	public static void Clear()
	{
		myData = null ;
		myData = new MyData();
		friendList_.Clear();
		enemyData.character_list.Clear();
		eventRewardList_.Clear();
		stagePlayCount = survivorPlayCount = pvpPlayCount = newbiePvpPlayCount = 0;
        punish_.Clear();
		rewardDataList_.Clear();		
		mission_success_list.Clear();
    }

	/// <summary>
	/// With isMyData the entry replaces the player's own FriendData. Otherwise it is wrapped in a
	/// new UserData and appended with no duplicate check, so adding the same FriendData twice gives
	/// two users. Always returns true.
	/// </summary>
	public static bool AddUser(FriendData data, bool isMyData = false)
	{
		if (isMyData) {
			myData.data = data;
		} else {
			UserData u = new UserData(data);
			AddFriend(u);
		}
		return true;
	}

	/// <summary>
	/// Appends every entry, then sorts the whole friendList_ by nickname, including users that were
	/// already in it.
	/// </summary>
	public static void AddFriends(List<FriendData> dataList)
	{
		foreach (var friend in dataList) {
			AddUser(friend);
		}
		friendList_.Sort(SortByName);
	}

	public static void UpdateMyData(FriendData data)
	{
		myData.data = data;
	}
	
	/// <summary>
	/// Hands out each Facebook friend at most once. Entries already flagged isRequested are
	/// skipped, every other entry gets flagged, and only those whose fbid matches no user in
	/// friendList_ are returned. Returns null when no Facebook friends are loaded, but an empty
	/// list once all have been handed out. Example: with A, B and C loaded and B already a game
	/// user, the first call returns A and C and flags all three; the second call returns an empty
	/// list.
	/// </summary>
	public static IList<FriendData> GetRealFriendList()
    {
		if (realFriendList_ == null)
        {
			return null;
        }

		if (realFriendList_.Count == 0)
        {
			return null;
        }

		var requestFriendList = new List<FriendData>();
		int index;
		for (int i = 0; i < realFriendList_.Count; ++i)
        {
			if (realFriendList_[i].isRequested)
            {
				continue;
            }

			// The flag is set before the friendList_ check, so a friend who is already a game user
			// is also consumed and never offered later.
			realFriendList_[i].isRequested = true;

			// Matching is by fbid only, comparing the Facebook entry with each user's data.fbid.
			index = friendList_.FindIndex((x) => x.data.fbid == realFriendList_[i].fbid);
			if (index < 0)
            {
				requestFriendList.Add(realFriendList_[i]);
            }
        }

		return requestFriendList;
    }

	/// <summary>
	/// Removes Facebook links. It empties the Facebook list and removes users that have an fbid and
	/// buddystate NOT. Other users with an fbid stay in the list, but their FriendData is cleared.
	/// Last, the player's own FriendData is cleared.
	/// </summary>
	public static void RemoveRealFriends()
    {
		if (realFriendList_ != null)
        {
			realFriendList_.Clear();
        }
		
		// i advances only when the current entry is kept, because RemoveAt shifts the next entry
		// into slot i.
		int i = 0;
		while (i < friendList_.Count)
        {
			if (!string.IsNullOrEmpty(friendList_[i].data.fbid))
            {
				if (friendList_[i].buddystate == FRIEND_STATE.NOT)
                {
					friendList_.RemoveAt(i);
                }
                else
                {
					friendList_[i++].data.Clear();
                }
            }
            else
            {
				++i;
            }
        }

		myData.data.Clear();
    }

	/// <summary>
	/// Linear search by fbid that gives -1 when absent. ParseFriendListData uses the result to
	/// decide whether a friend entry takes a Facebook friend's data.
	/// </summary>
	public static int GetRealFriendIndex(string fbid)
    {
		if (realFriendList_ == null)
        {
			return -1;
        }

		for (int i = 0; i < realFriendList_.Count; ++i)
        {
			if (realFriendList_[i].fbid == fbid)
            {
				return i;
            }
        }

		return -1;
    }

	/// <summary>
	/// string.Compare here is culture-sensitive, and a null nickname sorts before any non-null one.
	/// </summary>
	public static int SortByName(FriendData a, FriendData b)
	{
		return string.Compare(a.nickName, b.nickName);
	}
	
	/// <summary>
	/// The UserData overload used by AddFriends; it compares the wrapped FriendData nicknames.
	/// </summary>
	public static int SortByName(UserData a, UserData b)
	{
		return SortByName(a.data, b.data);
	}
	
	/// <summary>
	/// Reads the login response in one forward pass. Scalar values go straight into myData,
	/// TimerManager, UnlockManager, CommonUtil and NotificationManager as they appear. Nested
	/// arrays are handed to helper parsers that read from the same reader. Time values are held in
	/// locals until the loop ends, because each timer needs the server's now, which may appear
	/// anywhere in the object.
	/// </summary>
	public static void Login(string jsonString)
	{	
		Debug.Log( "FriendManager Login begin" );
		Debug.Log( "FriendManager Login 01"  );
		long now = 0, charge_time = 0, charge_pvp_time = 0, weeklyReset = 0, expBoosterEnd = 0;
		long block_login_dt = 0, block_inout_dt = 0, block_survival_dt = 0, block_pvp_dt = 0, block_pvp_newbie_dt = 0, block_boss_dt = 0;
		long block_survival_ranking_dt = 0, block_pvp_ranking_dt = 0, block_pvp_newbie_ranking_dt = 0, block_boss_ranking_dt = 0;
		bool isNewUser = false;

		// This single reader only moves forward. Each helper called below advances it, so after a
		// helper returns the loop continues from wherever that helper stopped.
		JsonReader reader = new JsonReader( jsonString );

		int friendship_pnt = 0;
		int game_friendship_pnt = 0;

		int index = 0 ;
		while( reader.Read() )
		{
			index ++ ;

			if( reader.Token == JsonToken.PropertyName )
			{
				// Skips tokens up to the first ArrayEnd, so names inside scoreboard are not taken
				// for top-level properties such as nick or coin.
				if( JsonUtil.IsPropertyName( reader, "scoreboard" ) )
				{
					// not used
					while( reader.Read() )
					{
						if( reader.Token == JsonToken.ArrayEnd )
							break;
					}
				}
				else if( JsonUtil.IsPropertyName( reader, "openid" ) ) 
				{
					myData.userid = JsonUtil.GetValue( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "sid" ) ) 
				{
					myData.sid = JsonUtil.GetValue( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "nick" ) ) 
				{
					myData.nick = JsonUtil.GetValue( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "coin" ) ) 
				{
					myData.coin = JsonUtil.GetValueInt( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "csn" ) ) 
				{
					myData.csn = JsonUtil.GetValueInt( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "slot2csn" ) ) 
				{
					myData.slot2csn = JsonUtil.GetValueInt( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "slot3csn" ) ) 
				{
					myData.slot3csn = JsonUtil.GetValueInt( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "life" ) ) 
				{
					myData.life = JsonUtil.GetValueInt( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "cash" ) ) 
				{
					myData.cash = JsonUtil.GetValueInt( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "friendship" ) ) 
				{
					myData.friendship = JsonUtil.GetValueInt( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "friendship_recv_cnt" ) ) 
				{
					myData.friendship_recv_cnt = JsonUtil.GetValueInt( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "block-message?" ) ) 
				{
					myData.message_blocked = JsonUtil.GetValueBoolean( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "block_info" ) ) 
				{
					myData.block_info = JsonUtil.GetValueBoolean( reader );
				}
				else if (JsonUtil.IsPropertyName(reader, "stage"))
				{
					myData.stage = JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "change"))
				{
					continue;
				}
				else if (JsonUtil.IsPropertyName(reader, "randomitemid"))
				{
					myData.randomitemid = JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "pvprandomitemid"))
				{
					myData.pvprandomitemid = JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "bossrandomitemid"))
				{
					myData.bossrandomitemid = JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "survivalrandomitemid"))
				{
					myData.survivalrandomitemid = JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "max_survival_life"))
                {
					myData.max_survivor_life = JsonUtil.GetValueInt(reader);
                }
				else if (JsonUtil.IsPropertyName(reader, "survival_life"))
                {
					myData.survivor_life = JsonUtil.GetValueInt(reader);
                }
				else if (JsonUtil.IsPropertyName(reader, "max_pvp_life"))
				{
					myData.max_pvp_life = JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "pvp_life"))
                {
					myData.pvp_life = JsonUtil.GetValueInt(reader);
                }
				else if( JsonUtil.IsPropertyName( reader, "pvp_charge_dt" ) )
				{
					charge_pvp_time = JsonUtil.GetValueLong( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "characters" ) )
				{
					// Reads the characters array up to its end and rebuilds myData.character_list.
					ParseMyCharacterData( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "inventory" ) )
				{
					// Reads the inventory array and rebuilds myData.inventory_list.
					ParseMyInventoryData( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "max_life" ) )
				{
					TimerManager.instance.max_life = JsonUtil.GetValueInt( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "life_expand_limit_cnt" ) )
				{
					mCountLifeExtend = JsonUtil.GetValueInt( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "life_cooltime" ) )
				{
					TimerManager.instance.life_cooltime = JsonUtil.GetValueLong( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "pvp_cooltime" ) )
				{
					TimerManager.instance.pvp_cooltime = JsonUtil.GetValueLong( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "now" ) )
				{
					now = JsonUtil.GetValueLong( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "lifecharge" ) )
				{
					charge_time = JsonUtil.GetValueLong( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "weekly_rank_reset_dt" ) )
				{
					weeklyReset = JsonUtil.GetValueLong( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "exp_booster_end_dt" ) )
				{
					expBoosterEnd = JsonUtil.GetValueLong( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "unread_msg_cnt" ) ) 
				{
					myData.unread_msg = JsonUtil.GetValueInt( reader );
				}
				else if (JsonUtil.IsPropertyName(reader, "new-user?"))
				{
					isNewUser = JsonUtil.GetValueBoolean(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "tutorial_step"))
                {
					myData.tutorial_step = JsonUtil.GetValueLong(reader);
                }
				else if (JsonUtil.IsPropertyName(reader, "mission_list"))
                {
                    // MissionManager reads the mission array from this same reader.
                    MissionManager.UpdateMissionList(reader, true, false, false);
                }
				else if (JsonUtil.IsPropertyName(reader, "hunt_pnt"))
                {
					myData.hunt_score = JsonUtil.GetValueInt(reader);
                }
				else if (JsonUtil.IsPropertyName(reader, "survival_score"))
				{
					myData.survival_score = JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "buy_life_step"))
                {
					myData.buy_life_step = JsonUtil.GetValueInt(reader);
                }
				else if (JsonUtil.IsPropertyName(reader, "total_save_amount"))
                {
					myData.total_save_amount = JsonUtil.GetValueInt(reader);
                }
				else if (JsonUtil.IsPropertyName(reader, "open_pvp"))
                {
					// Sent as an integer; any non-zero value unlocks.
					UnlockManager.unlock_pvp = JsonUtil.GetValueInt(reader) != 0 ? true : false;
                }
				else if (JsonUtil.IsPropertyName(reader, "open_boss"))
                {
					UnlockManager.unlock_boss = JsonUtil.GetValueInt(reader) != 0 ? true : false ;
                }
				else if (JsonUtil.IsPropertyName(reader, "open_stage"))
                {
					UnlockManager.unlock_stage = JsonUtil.GetValueInt(reader);
                }
				else if (JsonUtil.IsPropertyName(reader, "invite_reward_monster"))
				{
					UnlockManager.invite_reward_character = JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "open_ultimate_enchant"))
                {
					UnlockManager.unlock_ultimateEnchant = JsonUtil.GetValueBoolean(reader);
                }
				else if( JsonUtil.IsPropertyName( reader, "max_monster_grade" ) )
				{
					UnlockManager.mob_grade_max = JsonUtil.GetValueInt( reader );
				}
				else if (JsonUtil.IsPropertyName(reader, "only_pvp_newbie"))
                {
					UnlockManager.only_pvp_newbie = JsonUtil.GetValueBoolean(reader);
                }
				else if (JsonUtil.IsPropertyName(reader, "open_accessory"))
                {
					UnlockManager.unlock_accessory = JsonUtil.GetValueBoolean(reader);
                }
				else if (JsonUtil.IsPropertyName(reader, "open_chat"))
				{
					UnlockManager.unlock_chat = true;
				}
				else if (JsonUtil.IsPropertyName(reader, "open_theme_clear_reward"))
				{
					UnlockManager.unlock_theme_clear_reward = JsonUtil.GetValueBoolean(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "unlock_pay"))
				{
					UnlockManager.unlock_pay = JsonUtil.GetValueBoolean(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "available_nextday_login_reward"))
					myData.available_nextday_login_reward = JsonUtil.GetValueBoolean(reader);
				else if (JsonUtil.IsPropertyName(reader, "available_login_reward"))
					myData.available_login_reward = JsonUtil.GetValueBoolean(reader);
				else if (JsonUtil.IsPropertyName(reader, "available_free_life_charge"))
                {
					myData.available_free_life_charge = JsonUtil.GetValueBoolean(reader);
                }
				else if (JsonUtil.IsPropertyName(reader, "block_login_dt"))
                {
					block_login_dt = JsonUtil.GetValueLong(reader);
                }
				else if (JsonUtil.IsPropertyName(reader, "block_income_dt"))
                {
					block_inout_dt = JsonUtil.GetValueLong(reader);
                }
				else if (JsonUtil.IsPropertyName(reader, "block_survival_dt"))
                {
					block_survival_dt = JsonUtil.GetValueLong(reader);
                }
				else if (JsonUtil.IsPropertyName(reader, "block_pvp_dt"))
                {
					block_pvp_dt = JsonUtil.GetValueLong(reader);
                }
				else if (JsonUtil.IsPropertyName(reader, "block_pvp_newbie_dt"))
                {
					block_pvp_newbie_dt = JsonUtil.GetValueLong(reader);
                }
				else if (JsonUtil.IsPropertyName(reader, "block_boss_dt")) {
					block_boss_dt = JsonUtil.GetValueLong(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "block_survival_ranking_dt")) {
					block_survival_ranking_dt = JsonUtil.GetValueLong(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "block_pvp_ranking_dt")) {
					block_pvp_ranking_dt = JsonUtil.GetValueLong(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "block_pvp_newbie_ranking_dt")) {
					block_pvp_newbie_ranking_dt = JsonUtil.GetValueLong(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "block_boss_ranking_dt")) {
					block_boss_ranking_dt = JsonUtil.GetValueLong(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "msg"))
                {
					punish_.notice = JsonUtil.GetValue(reader);
                }
				else if (JsonUtil.IsPropertyName(reader, "roll_notice"))
                {
					// FriendList uses the same parser, so a roll notice in either response goes
					// through SharedData.
					SharedData.ParseRollNotice(reader);
                }
				else if (JsonUtil.IsPropertyName(reader, "char_inven_cnt"))
				{
					CommonUtil.MaxCharacterCount = JsonUtil.GetValueInt(reader);
				}
				else if( JsonUtil.IsPropertyName( reader, "item_inven_cnt" ) )
				{
					CommonUtil.MaxEquipmentCount = JsonUtil.GetValueInt( reader );

				}
				else if( JsonUtil.IsPropertyName( reader, "fortune_qty" ) )
				{
					myData.fortune_qty = JsonUtil.GetValueInt( reader );

				}
				else if( JsonUtil.IsPropertyName( reader, "total_cent_spent" ) )
				{
					myData.lifetime_spend = JsonUtil.GetValueLong( reader );
				}

				else if (JsonUtil.IsPropertyName(reader, "first_buy_dt"))
				{                    
					myData.first_buy_dt = JsonUtil.GetValueLong(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "gameItem"))
				{
					// Passing true clears the one-shot list first, so the login counts replace
					// earlier ones instead of merging with them.
					ParseMyOneshotItemData(reader, true);
				}
				else if (JsonUtil.IsPropertyName(reader, "char_summon_list"))
                {
					SummonsDataManager.ParseHaveCharacterData(reader);
                }
				else if (JsonUtil.IsPropertyName(reader, "item_summon_list"))
                {
					SummonsDataManager.ParseHaveEquipmentData(reader);
                }
				else if (JsonUtil.IsPropertyName(reader, "enabled_coupon")) 
				{
					myData.enabled_coupon = JsonUtil.GetValueBoolean(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "enabled_webview_notice")) 
				{
					myData.enabled_webview_notice = JsonUtil.GetValueBoolean(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "enabled_3rd_party_shop")) 
				{
					myData.enabled_alternative_Shop = JsonUtil.GetValueBoolean(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "push_add_friend")) 
				{
					NotificationManager.m_bFriendPush = JsonUtil.GetValueBoolean(reader);
				} 
				else if (JsonUtil.IsPropertyName(reader, "push_connect_friend")) 
				{
					NotificationManager.m_bFacebookkPush = JsonUtil.GetValueBoolean(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "today_friendship_pnt"))
				{
					myData.today_friendship = JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "boss_id"))
				{
					myData.boss_id = JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "max_boss_life"))
				{
					myData.max_boss_life = JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "boss_life"))
				{
					myData.boss_life = JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "max_friendship_pnt"))
				{
					myData.max_friendship_point = JsonUtil.GetValueInt(reader);
				}
			    else if (JsonUtil.IsPropertyName(reader, "fb_friendship_pnt"))
				{
					// The Facebook and game friendship points are kept in locals and passed to
					// SharedData together after the loop.
					friendship_pnt = JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "game_friendship_pnt"))
				{
					game_friendship_pnt = JsonUtil.GetValueInt(reader);
				}
			}
		}

		// Runs after the loop, so both point values are known whatever their order in the JSON.
		SharedData.SetFrientShipPoint(friendship_pnt, game_friendship_pnt);
		MissionManager.UpdateBuyAccumulateEvent(false);

		// Each Setup takes now first and a server timestamp second. If the response lacks now it
		// stays 0, and these timers are set up from 0.
		TimerManager.instance.SetupLifeChargeTimer( now , charge_time ) ;
		TimerManager.instance.SetupPVPChargeTimer(now, charge_pvp_time);
		TimerManager.instance.weeklyRankResetData.Setup(now, weeklyReset);
		TimerManager.instance.expBoosterData.Setup( now, expBoosterEnd ) ;

		// Every penalty timer shares the same now. A block_*_dt missing from the response is
		// passed as 0.
		punish_.SetTimer(Punish.Login, now, block_login_dt);
		punish_.SetTimer(Punish.ZeroProfit, now, block_inout_dt);
		punish_.SetTimer(Punish.SurvivalPlay, now, block_survival_dt);
		punish_.SetTimer(Punish.PVPPlay, now, block_pvp_dt);
		punish_.SetTimer(Punish.PVPNewbiePlay, now, block_pvp_newbie_dt);
		punish_.SetTimer(Punish.BossPlay, now, block_boss_dt);
		punish_.SetTimer(Punish.SurvivalRanking, now, block_survival_ranking_dt);
		punish_.SetTimer(Punish.PVPRanking, now, block_pvp_ranking_dt);
		punish_.SetTimer(Punish.PVPNewbieRanking, now, block_pvp_newbie_ranking_dt);
		punish_.SetTimer(Punish.BossRanking, now, block_boss_ranking_dt);
		// 캐릭터 미보유 확인
		Debug.Log( "FriendManager before CharacterDataManager " );
		CharacterDataManager.UpdateLockedCharacter();
		Debug.Log( "FriendManager after CharacterDataManager " );
        // 친구 보상 데이터 초기화
		Debug.Log( "FriendManager before LoadFriendRewardData " );
		// Appends the bundled reward tiers. If the asset is missing, the list is left as it was.
		LoadFriendRewardData();

		// PlayFab
		string prevNickname = PlayerPrefs.GetString("nickname", string.Empty);

		// PlayerPrefs keeps the last nickname seen on this device, and the PlayFab-related
		// settings are reset only when a different nickname logs in.
		if (!prevNickname.Equals(myData.nick))
			ResetPlayfabSetting();

		Debug.Log( "FriendManager end " );
		// Logged after all other state is set up, and only when the server flagged the account as
		// new.
		if (isNewUser)
		{
			NMLog.NewUser();
		}
	}

	/// <summary>
	/// Reads the bundled friendReward.txt as a JSON array of objects. Each object's friend_cnt,
	/// reward_type and reward_cnt become one FriendRewardData. After sorting,
	/// GetFriendRewardDataByIndex(0) is the tier that needs the fewest friends. Example: tiers with
	/// friend_cnt 10, 3 and 5 end up ordered 3, 5, 10.
	/// </summary>
	private static void LoadFriendRewardData()
    {
		TextAsset textAsset = AssetBundleLoader.Load("text/data/friendReward.txt", typeof(TextAsset)) as TextAsset;
		if (null == textAsset)
			return;

		JsonReader reader = new JsonReader(textAsset.text);
		FriendRewardData rewardData = null;
		while (reader.Read())
        {
			if (JsonUtil.IsObjectStartToken(reader))
            {
				rewardData = new FriendRewardData();
            }
			else if (JsonUtil.IsObjectEndToken(reader))
            {
				rewardDataList_.Add(rewardData);
				rewardData = null;
            }
			else if (JsonUtil.IsPropertyToken(reader))
            {
				if (JsonUtil.IsPropertyName(reader, "friend_cnt"))
                {
					rewardData.friendCount = JsonUtil.GetValueInt(reader);
                }
				else if (JsonUtil.IsPropertyName(reader, "reward_type"))
                {
					rewardData.rewardType = (REWARD_TYPE)JsonUtil.GetValueInt(reader);
                }
				else if (JsonUtil.IsPropertyName(reader, "reward_cnt"))
                {
					rewardData.rewardCount = JsonUtil.GetValueInt(reader);
                }
            }
        }
		// A subtraction comparer: negative when x needs fewer friends than y.
		rewardDataList_.Sort((FriendRewardData x, FriendRewardData y) => { return x.friendCount - y.friendCount; });
    }

	/// <summary>
	/// Rebuilds myData.character_list from the characters array. Each object's ctype, csn, exp,
	/// enchant level and four equipped item serials go into a new CharacterData, which is appended
	/// when the object closes. The highest character grade is tracked as objects close. Reading
	/// stops at a null value or at the array's end.
	/// </summary>
	static void ParseMyCharacterData( JsonReader reader )
	{
		CharacterData character = null;
		int maxGrade = 0;
		myData.character_list.Clear();
		while( true )
		{
			reader.Read();
			// A null value means the server sent no array, and breaking here leaves the list
			// empty.
			if( JsonUtil.IsValueNull( reader ) )
			{
				break;
			}
			else if( reader.Token == JsonToken.ObjectStart )
			{
				character = new CharacterData();
			}
			else if( reader.Token == JsonToken.ObjectEnd )
			{
				if ( maxGrade < character.grade )
					maxGrade = character.grade;

				myData.character_list.Add( character );
			}
			else if( reader.Token == JsonToken.ArrayEnd )
			{
				break;
			}
			else if( reader.Token == JsonToken.PropertyName )
			{
				if( JsonUtil.IsPropertyName( reader, "ctype" ) )
				{
					character.character = JsonUtil.GetValueInt( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "csn" ) )
				{
					character.csn = JsonUtil.GetValueInt( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "exp" ) )
				{
					character.exp = JsonUtil.GetValueInt( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "enchant_lv" ) )
				{
					character.enchant_lv = JsonUtil.GetValueInt( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "weapon_isn" ) )
				{
					character.weapon_isn = JsonUtil.GetValueLong( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "armor_isn" ) )
				{
					character.armor_isn = JsonUtil.GetValueLong( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "necklace_isn" ) )
				{
					character.necklace_isn = JsonUtil.GetValueLong( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "ring_isn" ) )
				{
					character.ring_isn = JsonUtil.GetValueLong( reader );
				}
			}
		}


		if (UnlockManager.isOnlyPVPNewbie())
			b_newbiePvp = true;
		else
			b_newbiePvp = maxGrade > FriendManager.LOW_RANK ? false : true;
	}

	/// <summary>
	/// Same token walk as the character parser, applied to the inventory array. ObjectStart creates
	/// an InventoryData, properties fill it, ObjectEnd appends it and ArrayEnd stops.
	/// </summary>
	static void ParseMyInventoryData( JsonReader reader )
	{
		InventoryData inven = null;
		myData.inventory_list.Clear();
		while ( reader.Read() )
		{
			if ( reader.Token == JsonToken.ObjectEnd )
			{
				myData.inventory_list.Add( inven );
			}
			else if( reader.Token == JsonToken.ObjectStart)
			{
				inven = new InventoryData();
			}
			else if( reader.Token == JsonToken.ArrayEnd )
			{
				break;
			}
			else if( reader.Token == JsonToken.PropertyName )
			{
				if( JsonUtil.IsPropertyName( reader, "isn" ) )
				{
					inven.isn = JsonUtil.GetValueLong( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "item_id" ) )
				{
					inven.item_id = JsonUtil.GetValueInt( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "equip_yn" ) )
				{
					inven.equipped = JsonUtil.GetValueBoolean( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "enchant_lv" ))
				{
					inven.enchant_lv = JsonUtil.GetValueInt( reader );
				}
			}
			
		}
	}
	
	/// <summary>
	/// Parses the friend-list response: friends, attendance, honor, event flags, random event
	/// dungeon counters and package end times. An empty or null string returns at once. After the
	/// loop it picks at most one newbie package and one event package whose end time is still after
	/// now, and starts the matching countdown.
	/// </summary>
	public static void FriendList(string jsonString)
	{
		if (string.IsNullOrEmpty(jsonString))
			return;
		JsonReader reader = new JsonReader( jsonString );

		long firstbuy_induce = 0, ramadan_pack_1 = 0, ramadan_pack_2 = 0, newbie_dt = 0;
		long legendary_end_dt = 0, welcome_pack_end_dt = 0, star_pack_end_dt = 0;
		// now is read from the raw string before streaming begins. ParseFriendListData needs it
		// while reading the friendlist array, and the now property may come after that array. A
		// missing value gives 0, and a non-numeric one makes long.Parse throw.
		string now_str = JsonUtil.GetValue(jsonString, "now");
		long now = !String.IsNullOrEmpty(now_str) ? long.Parse(now_str) : 0;

		while( reader.Read() )
		{
			if( reader.Token == JsonToken.PropertyName )
			{
				if( JsonUtil.IsPropertyName( reader, "friendlist" ) )
				{
					// Reads the friendlist array up to its end, merging each entry into
					// friendList_.
					ParseFriendListData( reader, now );
				}
				else if( JsonUtil.IsPropertyName( reader, "attendance_cnt" ) )
				{
					myData.attendance_cnt = JsonUtil.GetValueInt( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "attendance_confirm" ) )
				{
					myData.attendance_confirm = JsonUtil.GetValueBoolean( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "attendance_month" ) )
				{
					myData.attendance_month = JsonUtil.GetValueInt( reader );
				}
                else if( JsonUtil.IsPropertyName( reader, "mission_list" ) )
                {
                    MissionManager.UpdateMissionList(reader, true, false, false);
                }
                else if( JsonUtil.IsPropertyName( reader, "honor_pnt" ) )
				{
					myData.honor = JsonUtil.GetValueInt( reader );
				}
				else if ( JsonUtil.IsPropertyName( reader, "xmas" ) )
				{
					// Only a true value changes the background; false leaves the current value.
					if ( JsonUtil.GetValueBoolean( reader ) )
					{
						lobbyBg = LobbyBg.Christmas;
					}
				}
				else if (JsonUtil.IsPropertyName(reader, "event_popup_list"))
				{
					ParseEventPopupListData(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "buy_life_step"))
				{
					myData.buy_life_step = JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "roll_notice"))
				{
					SharedData.ParseRollNotice(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "event_fortune"))
				{
					UnlockManager.event_fortune = JsonUtil.GetValueBoolean(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "event_dungeon"))
				{
					myData.event_stageInit = JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "prev_reward_cnt"))
				{
					// Goes through the property setter into the NmssSvInt.
					prev_reward_cnt = JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "weekday_dungeon"))
				{
					myData.dailydungeon_enable = JsonUtil.GetValueBoolean(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "pvp_honor_pnt"))
				{
					myData.victory_pnt = JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "survival_honor_pnt"))
				{
					myData.conquest_pnt = JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "honor_pnt"))
				{
					myData.honor_pnt = JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "first_buy_induce_dt"))
				{
					firstbuy_induce = JsonUtil.GetValueInt(reader);					
				}
				else if (JsonUtil.IsPropertyName(reader, "ramadan_package_1_end_dt"))
				{
					ramadan_pack_1 = JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "ramadan_package_2_end_dt"))
				{
					ramadan_pack_2 = JsonUtil.GetValueInt(reader);
				}				
				else if (JsonUtil.IsPropertyName(reader, "beginner_package_dt"))
				{
					newbie_dt = JsonUtil.GetValueLong(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "legendary_package"))
				{
					legendary_end_dt = JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "welcome_package"))
				{
					welcome_pack_end_dt = JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "star_package"))
				{
					star_pack_end_dt = JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "free_play_cnt"))
                {
					myData.random_event_dungeon_free_cnt = JsonUtil.GetValueInt(reader);
                }
				else if (JsonUtil.IsPropertyName(reader, "cash_play_cnt"))
                {
					myData.random_event_dungeon_cash_cnt = JsonUtil.GetValueInt(reader);
                }
				else if (JsonUtil.IsPropertyName(reader, "free_play_limit"))
				{
					myData.random_event_dungeon_free_limit = JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "cash_play_limit"))
				{
					myData.random_event_dungeon_cash_limit = JsonUtil.GetValueInt(reader);
				}
			}
		}

		// Both types are reset first, so a package from an earlier response is dropped once its
		// end time has passed.
		myData.newbie_pack_type = ePackageType.PT_NONE;
		myData.event_pack_type = ePackageType.PT_NONE;

		// Checked in priority order: beginner package, then first-buy inducement, then welcome
		// package. Example: with now 1000, beginner_package_dt 900 and first_buy_induce_dt 1500,
		// the result is PT_NEWBIEPACK2 and the newbie timer counts to 1500.
		if(newbie_dt - now > 0L){			
			myData.newbie_pack_type = ePackageType.PT_NEWBIEPACK1;
			TimerManager.instance.newbiePackData.Setup(now, newbie_dt);
		}else if(firstbuy_induce - now > 0L){
			myData.newbie_pack_type = ePackageType.PT_NEWBIEPACK2;
			TimerManager.instance.newbiePackData.Setup(now, firstbuy_induce);
		}else if(welcome_pack_end_dt - now > 0L){
			myData.newbie_pack_type = ePackageType.PT_WELCOME;
			TimerManager.instance.newbiePackData.Setup(now, welcome_pack_end_dt);
		}

		// Event packages in priority order: Ramadan 1, Ramadan 2, legendary, then star. Only the
		// first one whose end lies after now is kept.
		if(ramadan_pack_1 - now > 0L){			
			myData.event_pack_type = ePackageType.PT_EVENT_RAMADAN1;
			TimerManager.instance.eventPackData.Setup(now, ramadan_pack_1);
		}else if(ramadan_pack_2 - now > 0L){
			myData.event_pack_type = ePackageType.PT_EVENT_RAMADAN2;
			TimerManager.instance.eventPackData.Setup(now, ramadan_pack_2);
		}else if (legendary_end_dt - now > 0L) {
			myData.event_pack_type = ePackageType.PT_LEGENDARY_PACKAGE;
			TimerManager.instance.eventPackData.Setup(now, legendary_end_dt);
		}else if (star_pack_end_dt - now > 0L) {
			myData.event_pack_type = ePackageType.PT_STAR;
			TimerManager.instance.eventPackData.Setup(now, star_pack_end_dt);
		}
	}
	
	/// <summary>
	/// Fills the player's own FriendData from profile JSON. name is URI-unescaped into nickName,
	/// channelID becomes fbid and imageURL becomes pictureUrl, wherever in the text those property
	/// names appear.
	/// </summary>
	public static void ParseMyFacebookData( string text )
	{
		JsonReader reader = new JsonReader( text );
		while( reader.Read() )
		{
			if( JsonUtil.IsPropertyToken( reader ) )
			{
				if( JsonUtil.IsPropertyName( reader, "name" ) )
				{
					myData.data.nickName = CommonUtil.UnEscapeUriString( JsonUtil.GetValue( reader ) );
				}
				else if( JsonUtil.IsPropertyName( reader, "channelID" ) )
				{
					myData.data.fbid = JsonUtil.GetValue( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "imageURL" ) )
				{
					myData.data.pictureUrl = JsonUtil.GetValue( reader );
				}
			}
		}
	}
	
	/// <summary>
	/// Appends one FriendData per object in the friends array to realFriendList_, without clearing
	/// the list first. Stops at the first ArrayEnd.
	/// </summary>
	public static void ParseFacebookFriendsData( string text )
	{
		FriendData friend = null;
		JsonReader reader = new JsonReader( text );
		while( reader.Read() )
		{
			if( JsonUtil.IsArrayEndToken( reader ) )
			{
				break;
			}
			else if( JsonUtil.IsObjectStartToken( reader ) )
			{
				friend = new FriendData();
			}
			else if( JsonUtil.IsObjectEndToken( reader ) )
			{
				realFriendList_.Add( friend );
			}
			else if( JsonUtil.IsPropertyToken( reader ) )
			{
				if( JsonUtil.IsPropertyName( reader, "name" ) )
				{
					friend.nickName = CommonUtil.UnEscapeUriString( JsonUtil.GetValue( reader ) );
				}
				else if( JsonUtil.IsPropertyName( reader, "playerID" ) )
				{
					friend.playerId = JsonUtil.GetValue( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "channelID" ) )
				{
					friend.fbid = JsonUtil.GetValue( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "imageURL" ) )
				{
					friend.pictureUrl = JsonUtil.GetValue( reader );
				}
			}
		}
	}
	
	/// <summary>
	/// Walks the friendlist array, keeping each object's values in locals and applying them to a
	/// UserData when the object closes. The entry with the player's own openid is skipped. Users
	/// are matched by openid in friendList_. If the entry's fbid belongs to a loaded Facebook
	/// friend, that FriendData becomes the user's data; otherwise an unknown openid gets a dummy
	/// user.
	/// </summary>
	static void ParseFriendListData( JsonReader reader, long now )
	{
		UserData user = null;

		string openid = string.Empty;
		string nick = string.Empty;
		int level = 0;
		int character = 0;
		int friendship = 0;
		int survival_score = 0;
		int rating = 0;
		int newbie_rating = 0;
		int boss_score = 0;
		int hunt_score = 0;
		bool message_blocked = false;
		bool isRandomEventDungeonPlay_ = false;
		string fbid = string.Empty;
		string pid = string.Empty;
		string locale = string.Empty;
		int realFriendIndex;
		TimerData charge_time = new TimerData(0, 0);
		TimerData send_time = new TimerData(0, 0);
		TimerData recv_time = new TimerData(0, 0);
		TimerData pickup_time = new TimerData(0, 0);
		TimerData key_time = new TimerData(0, 0);
		bool useKeyTimer = false;
		int survival_league = 1;
		int pvp_league = 1;
		int boss_league = 1;
		FRIEND_STATE friend_state = FRIEND_STATE.NOT;

		while( reader.Read() )
		{
			// These four values are reset at the start of each friend object. A friend without
			// fbid or pid gets empty strings, and the key timer is copied only when key_send_dt
			// appears in that same object.
			if ( JsonUtil.IsObjectStartToken(reader) )
			{
				useKeyTimer = false;
				fbid = string.Empty;
				pid = string.Empty;
				isRandomEventDungeonPlay_ = false;
			}
			else if( reader.Token == JsonToken.ObjectEnd )
			{
				if ( !IsMyUserId( openid ) )
				{
					realFriendIndex = GetRealFriendIndex( fbid );
					user = FindUserData( openid );
					if (realFriendIndex >= 0)
					{
						// An existing user takes the Facebook FriendData. A new user is created
						// through AddUser, which appends, so the last element of friendList_ is
						// that user.
						if (user != null)
							user.data = realFriendList_[realFriendIndex];
						else
						{
							AddUser(realFriendList_[realFriendIndex], false);
							user = friendList_[friendList_.Count-1];
						}
					}
					else if (user == null)
					{
						// The dummy user carries only the openid until the assignments below fill
						// it.
						user = AddDummyUser(openid);
						user.data.openid = openid;
					}

					// An fbid already on the FriendData wins over the one in this entry.
					if ( string.IsNullOrEmpty( user.data.fbid ) )
						user.data.fbid = fbid;
					user.userid = openid;
					user.level = level;
					user.character = character;
					user.friendship = friendship;
					user.message_blocked = message_blocked;

					user.pickup_timer = pickup_time;
					user.login_timer = charge_time;
					user.send_timer = send_time;
					user.recv_timer = recv_time;
					if (useKeyTimer) 
					{
						user.key_timer = key_time;
					}
					user.nick = nick;
					// A missing nick falls back to the openid.
					if ( string.IsNullOrEmpty( user.nick ) )
						user.nick = openid;
					// Facebook-matched users keep their current buddystate; only other users take
					// buddystate from the response.
					if (realFriendIndex < 0)
						user.buddystate = friend_state;
					user.survival_score = survival_score;
					user.rating = rating;
					user.newbie_rating = newbie_rating;
					user.boss_score = boss_score;
					user.hunt_score = hunt_score;
					user.data.survival_league = survival_league;
					user.data.pvp_league = pvp_league;
					user.data.boss_league = boss_league;

					user.data.isRandomEventDungeonPlay = isRandomEventDungeonPlay_;
					user.data.pid = pid;

					user.locale = locale;
				}
			}
			else if( reader.Token == JsonToken.ArrayEnd )
			{
				break;
			}
			else if( reader.Token == JsonToken.PropertyName )
			{
				if( JsonUtil.IsPropertyName( reader, "ctype" ) )
				{
					character = JsonUtil.GetValueInt( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "lv" ) )
				{
					level = JsonUtil.GetValueInt( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "openid" ) )
				{
					openid = JsonUtil.GetValue( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "fbid" ) )
				{
					fbid = JsonUtil.GetValue( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "nick" ) )
				{
					nick = JsonUtil.GetValue( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "block-message?" ) )
				{
					message_blocked = JsonUtil.GetValueBoolean( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "pickup_reset_dt" ) )
				{
					// pickup_reset_dt is passed with now first and the server time second, like
					// the countdowns in Login. The login, send, receive and key timers below pass
					// the server time first and now second.
					pickup_time.Setup( now, JsonUtil.GetValueLong( reader ) ) ;
				}
				else if( JsonUtil.IsPropertyName( reader, "login_dt" ) )
				{
					charge_time.Setup( JsonUtil.GetValueLong( reader ), now ) ;
				}
				else if( JsonUtil.IsPropertyName( reader, "send_dt" ) )
				{
					send_time.Setup( JsonUtil.GetValueLong( reader ), now ) ;
				}
				else if( JsonUtil.IsPropertyName( reader, "recv_dt" ) )
				{
					recv_time.Setup( JsonUtil.GetValueLong( reader ), now ) ;
				}
				else if( JsonUtil.IsPropertyName( reader, "key_send_dt" ) ) 
				{
					useKeyTimer = true;
					key_time.Setup(JsonUtil.GetValueLong( reader ), now);
				}
				else if( JsonUtil.IsPropertyName( reader, "buddystate" ) )
				{
					// The raw integer is cast straight to FRIEND_STATE.
					friend_state = (FRIEND_STATE)JsonUtil.GetValueInt( reader ) ;
				}
				else if( JsonUtil.IsPropertyName( reader, "score" ) )
				{
					survival_score = JsonUtil.GetValueInt( reader ) ;
				}
				else if( JsonUtil.IsPropertyName( reader, "rating" ) )
				{
					rating = JsonUtil.GetValueInt( reader ) ;
				}
				else if( JsonUtil.IsPropertyName( reader, "newbierating" ) )
				{
					newbie_rating = JsonUtil.GetValueInt( reader ) ;
				}
				else if( JsonUtil.IsPropertyName( reader, "boss_score" ) )
				{
					boss_score = JsonUtil.GetValueInt( reader ) ;
				}
				else if( JsonUtil.IsPropertyName( reader, "hunt_pnt" ) )
				{
					hunt_score = JsonUtil.GetValueInt( reader ) ;
				}
				else if( JsonUtil.IsPropertyName( reader, "survival_league" ) )
				{
					survival_league = JsonUtil.GetValueInt( reader ) ;
				}
				else if( JsonUtil.IsPropertyName( reader, "pvp_league" ) )
				{
					pvp_league = JsonUtil.GetValueInt( reader ) ;
				}
				else if( JsonUtil.IsPropertyName( reader, "boss_league" ) )
				{
					boss_league = JsonUtil.GetValueInt( reader ) ;
				}
				else if( JsonUtil.IsPropertyName( reader, "random_dungeon_play_enabled" ) )
				{
					isRandomEventDungeonPlay_ = JsonUtil.GetValueBoolean( reader ) ;
				}
				else if( JsonUtil.IsPropertyName( reader, "pid" ) )
				{
					pid = JsonUtil.GetValue( reader );
				}
				else if (JsonUtil.IsPropertyName( reader, "locale")) 
				{
					locale = JsonUtil.GetValue( reader );
				}
			}
		}
	}

	/// <summary>
	/// Appends without a duplicate check, and FindUserData returns the first match.
	/// </summary>
	public static void AddFriend( UserData data )
	{
		friendList_.Add( data );
	}

	/// <summary>
	/// Removes the first entry that List.Remove treats as equal; does nothing if none is found.
	/// </summary>
	public static void RemoveFriend( UserData data )
	{
		friendList_.Remove( data );
	}
	
	/// <summary>
	/// A read-only wrapper over the live list: callers see later changes but cannot add or remove
	/// through it.
	/// </summary>
	public static IList<UserData> GetFriendList()
	{
		return friendList_.AsReadOnly();
	}

	public static bool IsRequested()
	{
		return GetRequestedCount() > 0 ;
	}

	/// <summary>
	/// Counts entries whose buddystate is REQUESTED. IsRequested is true when this count is above
	/// 0.
	/// </summary>
	public static int GetRequestedCount()
	{
		int i ;
		int res = 0;
		for(  i = 0 ; i < friendList_.Count ; i ++ )
		{
			if( friendList_[i].buddystate == FRIEND_STATE.REQUESTED ) res ++ ;
		}
		return res;
	}

	public static int GetFriendCount()
	{
		int i ;
		int res = 0;
		for(  i = 0 ; i < friendList_.Count ; i ++ )
		{
			if( friendList_[i].buddystate == FRIEND_STATE.ISFRIEND ) res ++ ;
		}
		return res;
	}

	public static int GetUnreadMessage()
	{
		return myData.unread_msg;
	}

	public static void SetUnreadMessage(int ct)
	{
		myData.unread_msg = ct;
	}

	/// <summary>
	/// Returns the first entry whose userid equals the argument, or null.
	/// </summary>
	public static UserData FindUserData( string userid )
	{
		int i ;
		for(  i = 0 ; i < friendList_.Count ; i ++ )
		{
			if( friendList_[i].userid == userid )  return friendList_[i] ;
		}
		return null ;
	}

	/// <summary>
	/// Compares nicknames, so when two Facebook friends share a name the first one loaded is
	/// returned.
	/// </summary>
	public static FriendData FindRealUserData( string nickName )
	{
		Debug.Log("FindRealUserData begin");
		for( int i = 0 ; i < realFriendList_.Count ; i ++ )
		{
			Debug.Log("FindRealUserData realFriendList_ openid :" + realFriendList_[ i ].nickName) ;
			if( realFriendList_[ i ].nickName == nickName )  return realFriendList_[ i ] ;
		}
		return null ;
	}

	/// <summary>
	/// Hashes each userid with Plugins.common.GenerateHash and compares the result, widened to
	/// long, with usn. The hash is recomputed for every entry on every call.
	/// </summary>
	public static UserData FindUserDataByUsn( int usn )
	{
		for( int i = 0 ; i < friendList_.Count ; i ++ )
		{
			if( (long)Plugins.common.GenerateHash( friendList_[ i ].userid ) == usn )  return friendList_[ i ] ;
		}
		return null ;
	}

	/// <summary>
	/// Returns the first user whose character field equals characterId.
	/// </summary>
	public static UserData FindUserDataByCharacter( int characterId )
	{
		for( int i = 0 ; i < friendList_.Count ; i ++ )
		{
			if( friendList_[ i ].character == characterId )  return friendList_[ i ] ;
		}
		return null ;
	}
	
	/// <summary>
	/// The player's own id gives their own picture. Unknown ids give defaultValue rather than null.
	/// </summary>
	public static string FindUserPictureURL( string userid, string defaultValue )
	{
		if ( IsMyUserId( userid ) )
		{
			return myData.data.pictureUrl;
		}
		UserData user = FindUserData( userid );
		if ( user == null )
		{
			return defaultValue;
		}
		return user.data.pictureUrl;
		
	}

	/// <summary>
	/// Returns the character id of the owned character whose csn is the active slot's csn, or 1
	/// when none matches.
	/// </summary>
	public static int GetMyCharacter()
	{
		for( int i = 0 ; i < myData.character_list.Count ; i ++ )
		{
			if( myData.character_list[ i ].csn == myData.csn ) return myData.character_list[ i ].character ;
		}
		return 1;

	}

    /// <summary>
    /// Returns 1 when the slot is empty or unknown, otherwise that slot's character id.
    /// </summary>
    public static int GetMyCharacterBySlotIndex(int slotIndex)
    {
        CharacterData cd = GetMyCharacterDataBySlotIndex(slotIndex);
        if (cd == null) return 1;
        else return cd.character;
    }

	/// <summary>
	/// Runs CheckDummyCharacter first, then flags the character as new, appends it, records it with
	/// SetHistory and reports GetOpenedCharacterCount to the game-center leaderboard.
	/// </summary>
	public static void AddMyCharacter( CharacterData data )
	{
		CharacterDataManager.CheckDummyCharacter(data);

		data.isNew = true;
		myData.character_list.Add( data ) ;
		CharacterDataManager.SetHistory(data.character, true);

		Plugins.GameCenter.ReportScore(PluginsGameCenter.eLeaderBoardID.TotalMonsterCollected, CharacterDataManager.GetOpenedCharacterCount());
	}

	public static void AddEnemyCharacter( CharacterData data )
	{
		enemyData.character_list.Add( data ) ;
	}

	/// <summary>
	/// Removes only the first character with this csn.
	/// </summary>
	public static void RemoveMyCharacter( int csn )
	{
		for( int i = 0 ; i < myData.character_list.Count ; i ++ )
		{
			if( myData.character_list[ i ].csn == csn )
			{
				myData.character_list.RemoveAt( i ) ;
				break;
			}
		}
	}

	public static bool IsExistCharacter(int csn)
    {
		foreach (var character in myData.character_list)
        {
			if (character.csn == csn)
				return true;
        }
		return false;
    }

	/// <summary>
	/// -1 means the active slot. When no owned character has the csn, a new CharacterData with
	/// character 1 and the active csn is returned without being added, so the result is never null.
	/// </summary>
	public static CharacterData GetMyCharacterData( long csn = -1 )
	{
		if( csn == -1 ) csn = myData.csn;
		foreach( CharacterData t in myData.character_list )
		{
			if( t.csn == csn ) return t ;
		}
		CharacterData dummy = new CharacterData() ;
		dummy.csn = myData.csn ;
		dummy.character = 1 ;
		return dummy ;
	}

    /// <summary>
    /// Slot 1 is the active csn, and 2 and 3 are the extra slots. Any other index, or a csn of 0 or
    /// less, gives null.
    /// </summary>
    public static CharacterData GetMyCharacterDataBySlotIndex(int slotIndex)
    {
        int csn = 0;
        if (slotIndex == 1) csn = myData.csn;
        else if (slotIndex == 2) csn = myData.slot2csn;
        else if (slotIndex == 3) csn = myData.slot3csn;

		if (csn <= 0)
			return null;

        return GetMyCharacterData(csn);
    }

	/// <summary>
	/// The reverse of the slot lookup, giving 0 when the csn is in no slot. Slot 1 is checked
	/// first, so a csn stored in two slots reports the lower one.
	/// </summary>
	public static int GetSlotIndexByCSN(int csn)
    {
		if (csn == myData.csn) return 1;
		if (csn == myData.slot2csn) return 2;
		if (csn == myData.slot3csn) return 3;
		return 0;
    }

    public static CharacterData GetMyCharacterDataByCharacterId(int character)
    {
        foreach (CharacterData t in myData.character_list)
        {
            if (t.character == character) return t;
        }
        return null;
    }

    /// <summary>
    /// Same fallback as GetMyCharacterData, but built from enemyData.
    /// </summary>
    public static CharacterData GetEnemyCharacterData( int csn = -1 )
	{
		if( csn == -1 ) csn = enemyData.csn;
		foreach( CharacterData t in enemyData.character_list )
		{
			if( t.csn == csn ) return t ;
		}
		CharacterData dummy = new CharacterData() ;
		dummy.csn = enemyData.csn ;
		dummy.character = 1 ;
		return dummy ;
	}

	/// <summary>
	/// If the active slot's character exists, only its exp is updated. Only when it does not exist
	/// is character used, to append a new entry with csn 1 and the given exp.
	/// </summary>
	public static CharacterData AddMyCharacterData( int character, int exp )
	{
		foreach( CharacterData t in myData.character_list )
		{
			if( t.csn == myData.csn )
			{
				t.exp = exp ;
				return t;
			}
		}

		CharacterData dummy = new CharacterData() ;
		dummy.character = character ;
		dummy.csn = 1 ;
		dummy.exp = exp ;
		myData.character_list.Add( dummy ) ;

		return dummy ;
	}

	/// <summary>
	/// Adds a bare UserData with only userid set; ParseFriendListData fills in the rest.
	/// </summary>
	public static UserData AddDummyUser( string userid )
	{
		UserData user = new UserData();
		user.userid = userid;
		AddFriend(user);
		return user;
	}

	/// <summary>
	/// Plain string equality against the openid stored by Login.
	/// </summary>
	public static bool IsMyUserId( string userid )
	{
		return myData.userid == userid;
	}

	/// <summary>
	/// The player's own id counts as a real friend; ids not in friendList_ do not.
	/// </summary>
	public static bool IsMyRealFriend( string userid )
	{
		if( IsMyUserId( userid ) ) return true;

		UserData user = FindUserData( userid );

		if( user == null ) return false ;

		return user.isRealFriend;
	}

	/// <summary>
	/// Updates the first character with this csn; nothing happens when none matches.
	/// </summary>
	public static void SetCharacterExp( int csn, int exp )
	{
		foreach( CharacterData data in myData.character_list )
		{
			if( csn == data.csn )
			{
				data.exp = exp;
				return;
			}
		}
	}

	/// <summary>
	/// Same as the overload above, applied to the active slot's csn.
	/// </summary>
	public static void SetCharacterExp( int exp )
	{
		foreach( CharacterData data in myData.character_list )
		{
			if( myData.csn == data.csn )
			{
				data.exp = exp;
				return;
			}
		}
	}

	/// <summary>
	/// Returns 0 when no owned character has the csn.
	/// </summary>
	public static int GetCharacterExp( int csn )
	{
		foreach( CharacterData data in myData.character_list )
		{
			if( csn == data.csn )
			{
				return data.exp;
			}
		}
		return 0;
	}

	/// <summary>
	/// Returns the character id for a csn, or 0 when not owned. GetMyCharacter falls back to 1
	/// instead.
	/// </summary>
	public static int GetCharacterIdx( int csn )
	{
		foreach( CharacterData data in myData.character_list )
		{
			if( csn == data.csn )
			{
				return data.character;
			}
		}
		return 0;
	}

	/// <summary>
	/// New items start unequipped and flagged new.
	/// </summary>
	public static void AddInventory( long isn, int item_id )
	{
		InventoryData data = new InventoryData();
		data.isn = isn;
		data.item_id = item_id;
		data.equipped = false;
        data.isNew = true;
		myData.inventory_list.Add( data );
	}

	/// <summary>
	/// Overwrites equipped and isNew on the passed object before adding it.
	/// </summary>
	public static void AddInventory(InventoryData data)
	{
		data.equipped = false;
		data.isNew = true;
		myData.inventory_list.Add(data);
	}

	/// <summary>
	/// isn 0 is ignored, and only the first match is removed.
	/// </summary>
	public static void RemoveInventory( long isn )
	{
		if( isn == 0 ) return;
		for( int i = 0 ; i < myData.inventory_list.Count ; i ++ )
		{
			if( myData.inventory_list[ i ].isn == isn )
			{
				myData.inventory_list.RemoveAt( i ) ;
				break;
			}
		}
	}

	/// <summary>
	/// Writes the four item serials onto the character found for csn, then flags each inventory
	/// item whose serial matches one of them as equipped.
	/// </summary>
	public static void EquipInventory( int csn, long weapon_isn, long armor_isn, long necklace_isn, long ring_isn )
	{
		CharacterData data = GetMyCharacterData(csn);
		if( data == null ) return;
		
		data.weapon_isn = weapon_isn;
		data.armor_isn = armor_isn;
		data.necklace_isn = necklace_isn;
		data.ring_isn = ring_isn;
		foreach( InventoryData inventory in myData.inventory_list )
		{
			if(    inventory.isn == weapon_isn
				|| inventory.isn == armor_isn
				|| inventory.isn == necklace_isn
				|| inventory.isn == ring_isn
				)
			{
				inventory.equipped = true;
			}
		}
	}

	/// <summary>
	/// Returns the item id for a serial, or 0 for serial 0 or an unknown serial.
	/// </summary>
	public static int FindInventoryItemId( long isn )
	{
		if( isn == 0 ) return 0;
		for( int i = 0 ; i < myData.inventory_list.Count ; i ++ )
		{
			if( myData.inventory_list[ i ].isn == isn ) return myData.inventory_list[ i ].item_id ;
		}
		return 0;
	}

	/// <summary>
	/// The same lookup, returning the InventoryData itself or null.
	/// </summary>
	public static InventoryData FindInventoryItem( long isn )
	{
		if (isn == 0) return null;
		for (int i = 0; i < myData.inventory_list.Count; i++)
		{
			if (myData.inventory_list[i].isn == isn) return myData.inventory_list[i];
		}
		return null;
	}

	/// <summary>
	/// Counts only unequipped items, so worn gear is left out of the total.
	/// </summary>
	public static int GetInventoryCount()
	{
		int ct = 0;
		for( int i = 0 ; i < myData.inventory_list.Count ; i ++ )
		{
			if( ! myData.inventory_list[ i ].equipped ) ct ++ ;
		}
		return ct;
	}

	
	/// <summary>
	/// Dispatches UI_FRIEND_TAP_NEW only when the flag changes, so repeated calls with the same
	/// value fire no event.
	/// </summary>
	public static void SetFriendTapNewIcon( bool plug )
	{
		if( myData.tap_newicon == plug ) return ;
		myData.tap_newicon = plug;
		SingletonMono<EventManager>.Instance.dispatchEvent( new CustomEventObj( CustomEventObj.UI_FRIEND_TAP_NEW ) ) ;
	}
	
	public static bool GetFriendTapNewIcon( )
	{
		return myData.tap_newicon ;
	}

	// 튜토리얼

	public static bool IsGenericTutorialCleared()
	{
		// Generic tutorial completion is read from the TUTORIAL_REWARD bit.
		return CheckTutorialCleared( TUTORIAL_STEP.TUTORIAL_REWARD );
	}

	/// <summary>
	/// tutorial_step is a bit mask of cleared steps. Example: with the mask at 5 (bits 1 and 4), a
	/// step whose value is 4 tests as cleared and one whose value is 2 does not.
	/// </summary>
	public static bool CheckTutorialCleared( TUTORIAL_STEP step )
	{
		return ( myData.tutorial_step & (long)step ) != 0;
	}

	/// <summary>
	/// ORs the step's bit into the mask, so clearing a step twice changes nothing. The playing
	/// marker ends only if this step was the one in progress.
	/// </summary>
	public static void SetTutorialCleared( TUTORIAL_STEP step )
	{
		myData.tutorial_step |= (long)step;
		if ( playingTutorial_ == step )
		{
			playingTutorial_ = TUTORIAL_STEP.NONE;
		}
	}

	/// <summary>
	/// Marks the step locally first, then sends the whole mask, not just this step, in the
	/// tutorialend query.
	/// </summary>
	public static void SendTutorialEnd( TUTORIAL_STEP step , GameObject eventListener = null, string methodName = null)
	{
		SetTutorialCleared( step );
		string query = "tutorialend?step=" + myData.tutorial_step;
		WWWUtil.instance.Get(query, eventListener, methodName, "LoadTitle", true, true);
	}
	
	public static void SetTutorialPlay( TUTORIAL_STEP step )
	{
		playingTutorial_ = step;
	}
	
	public static bool IsTutorialPlaying( TUTORIAL_STEP step )
	{
		return playingTutorial_ == step;
	}
	
	/// <summary>
	/// Returns the first owned character of the given grade that sits in none of the three slots,
	/// or null.
	/// </summary>
	public static CharacterData GetTutorialRewardCharacter( int grade )
	{
		foreach( CharacterData t in myData.character_list )
		{
			if( myData.csn != t.csn && myData.slot2csn != t.csn && myData.slot3csn != t.csn && t.grade == grade ) return t;
		}
		return null;
	}
	
	public static bool IsCharacterSlotFull()
	{
		// Full once the owned count reaches the capacity read from char_inven_cnt.
		return myData.character_list.Count >= CommonUtil.MaxCharacterCount;
	}

	// 인벤토리 확장(extendslot)의 응답: 늘어난 칸 수와 남은 크리스탈
	public static void ParseExtendSlot( string text )
	{
		// Any of the three properties that appear update the character capacity, equipment
		// capacity and cash.
		JsonReader reader = new JsonReader( text );
		while( reader.Read() )
		{
			if( JsonUtil.IsPropertyName( reader, "char_inven_cnt" ) )			CommonUtil.MaxCharacterCount = JsonUtil.GetValueInt( reader );
			else if( JsonUtil.IsPropertyName( reader, "item_inven_cnt" ) )	CommonUtil.MaxEquipmentCount = JsonUtil.GetValueInt( reader );
			else if( JsonUtil.IsPropertyName( reader, "cash" ) )				myData.cash = JsonUtil.GetValueInt( reader );
		}
		// Fired even when none of the three properties was present.
		SingletonMono<EventManager>.Instance.dispatchEvent( new CustomEventObj( CustomEventObj.UI_UPDATE ) );
	}
	
	// 친구목록 갱신
	public static void SendUpdateFriendList(GameObject listener, string methodName, bool updateFriend = true)
	{
		// Requests friendlist with login=0 and the current language code. The reply goes to
		// methodName on listener; this method parses nothing itself.
		StringBuilder query = new StringBuilder( 10000 );
		query.Append( "friendlist?login=0&locale=" + LocalizationModule.GetLanguageCode() );
		WWWUtil.instance.Get( query.ToString() , listener, methodName, "LoadTitle", true, true);
	}
	
	/// <summary>
	/// The EventReward value is cast to int for the set lookup.
	/// </summary>
	public static bool IsEventRewarded( EventReward id )
	{
		return eventRewardList_.Contains( (int)id );
	}
	
	public static void SetEventRewarded( int id )
	{
		eventRewardList_.Add( id );
	}
	
	/// <summary>
	/// Replaces the set with every event_id found in the result.
	/// </summary>
	public static void UpdateEventRewardList( string result )
	{
		eventRewardList_.Clear();
		
		JsonReader reader = new JsonReader( result );
		while( reader.Read() )
		{
			if( JsonUtil.IsPropertyName( reader, "event_id" ) )
			{
				eventRewardList_.Add( JsonUtil.GetValueInt( reader ) );
			}
		}
	}


	// Event Popup

	private static void ParseEventPopupListData(JsonReader reader)
	{
		// A new list is created at the array start, so each event_popup_list replaces the previous
		// popups. Each object's text, title and url fill one EventPopupData, appended when the
		// object ends.
		EventPopupData popupData = null;

		while (reader.Read())
		{
			if (JsonUtil.IsArrayStartToken(reader))
			{
				_eventPopupDataList = new List<EventPopupData>();
			}
			else if (JsonUtil.IsObjectStartToken(reader))
			{
				popupData = new EventPopupData();
			}
			else if (JsonUtil.IsObjectEndToken(reader))
			{
				_eventPopupDataList.Add(popupData);
			}
			else if (JsonUtil.IsArrayEndToken(reader))
			{
				break;
			}
			else if (JsonUtil.IsPropertyName(reader, "text"))
			{
				popupData.text = JsonUtil.GetValue(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "title"))
			{
				popupData.title = JsonUtil.GetValue(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "url"))
			{
				popupData.webUrl = JsonUtil.GetValue(reader);
			}
		}
	}

	/// <summary>
	/// Returns a copy of the popups as an array, or null when there are none, so callers test for
	/// null rather than length.
	/// </summary>
	public static EventPopupData[] GetEventPopupData()
	{
		if (_eventPopupDataList != null && _eventPopupDataList.Count > 0)
		{
			return _eventPopupDataList.ToArray();
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// True when no slotted character is above LOW_RANK. Example: slotted grades 3, 4 and 2 give
	/// true, but one grade 5 gives false. An empty character list gives true.
	/// </summary>
	public static bool ScanNewbieDeck()
	{
		foreach (var data in myData.character_list)
		{
			if (data.csn == myData.csn ||
				data.csn == myData.slot2csn ||
				data.csn == myData.slot3csn)
			{
				if (data.grade > LOW_RANK)
					return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// Reads one opponent object until its ObjectEnd. Each char1 to char3 property opens a nested
	/// object that is read to its own end and becomes an enemy CharacterData whose csn is the slot
	/// number, so enemy csn values are 1, 2 and 3. With at least three characters, the first three
	/// in enemyData.character_list set partyBuff1 and partyBuff2.
	/// </summary>
	public static void ParseEnemyData(JsonReader reader)
	{
		int[] seed = new int[3];
		while (reader.Read())
		{
			if (JsonUtil.IsObjectEndToken(reader))
			{
				break;
			}
			else if (JsonUtil.IsPropertyToken(reader))
			{
				if (JsonUtil.IsPropertyName(reader, "img_url"))
				{
					// The value is passed through CryptUtil.AESDecryptURL before it is stored.
					enemyData.profile_image_url = CryptUtil.AESDecryptURL(JsonUtil.GetValue(reader));
				}
				else if (reader.Value.ToString().StartsWith("seed") && reader.Value.ToString().Length == 5)
				{
					string propertyName =  reader.Value.ToString() ;
					int idx = int.Parse(propertyName.Substring(propertyName.Length - 1));
					seed[idx - 1] = JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "openid"))
				{
					enemyData.openid = JsonUtil.GetValue(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "nick"))
				{
					enemyData.nick = CommonUtil.UnEscapeUriString(JsonUtil.GetValue(reader));
				}
				else if (reader.Value.ToString().StartsWith("char") && reader.Value.ToString().Length == 5)
				{
					string propertyName =  reader.Value.ToString() ;
					int idx = int.Parse(propertyName.Substring(propertyName.Length - 1));

					CharacterData dummyCharacter = new CharacterData();
					dummyCharacter.csn = idx;

					switch (idx)
					{
						case 1:
							enemyData.csn = idx;
							break;
						case 2:
							enemyData.slot2csn = idx;
							break;
						case 3:
							enemyData.slot3csn = idx;
							break;
					}
					SharedData.enemySlot[idx - 1].Set(idx);

					// This inner loop reads the character's own object. Its ObjectEnd adds the
					// character and returns to the outer loop, so that token does not end the
					// enemy object.
					while (reader.Read())
					{
						if (JsonUtil.IsObjectEndToken(reader))
						{
							AddEnemyCharacter( dummyCharacter ) ;
							break;
						}
						else if (JsonUtil.IsPropertyName(reader, "enchant"))
						{
							dummyCharacter.enchant_lv = JsonUtil.GetValueInt(reader);
						}
						else if (JsonUtil.IsPropertyName(reader, "ctype"))
						{
							dummyCharacter.character = JsonUtil.GetValueInt(reader);
						}
						else if (JsonUtil.IsPropertyName(reader, "lv"))
						{
							dummyCharacter.level = JsonUtil.GetValueInt(reader);
						}
						else if (JsonUtil.IsPropertyName(reader, "strategy"))
						{
							dummyCharacter.strategyType = (StrategyType)JsonUtil.GetValueInt(reader);
						}
						else if (JsonUtil.IsPropertyName(reader, "item1"))
						{
							dummyCharacter.weapon_item_id = JsonUtil.GetValueInt(reader);
						}
						else if (JsonUtil.IsPropertyName(reader, "item2"))
						{
							dummyCharacter.armor_item_id = JsonUtil.GetValueInt(reader);
						}
						else if (JsonUtil.IsPropertyName(reader, "item3"))
						{
							dummyCharacter.necklace_item_id = JsonUtil.GetValueInt(reader);
						}
						else if (JsonUtil.IsPropertyName(reader, "item4"))
						{
							dummyCharacter.ring_item_id = JsonUtil.GetValueInt(reader);
						}
						else if (JsonUtil.IsPropertyName(reader, "item1_lv"))
						{
							dummyCharacter.weapon_enchant_lv = JsonUtil.GetValueInt(reader);
						}
						else if (JsonUtil.IsPropertyName(reader, "item2_lv"))
						{
							dummyCharacter.armor_enchant_lv = JsonUtil.GetValueInt(reader);
						}
						else if (JsonUtil.IsPropertyName(reader, "item3_lv"))
						{
							dummyCharacter.necklace_enchant_lv = JsonUtil.GetValueInt(reader);
						}
						else if (JsonUtil.IsPropertyName(reader, "item4_lv"))
						{
							dummyCharacter.ring_enchant_lv = JsonUtil.GetValueInt(reader);
						}
					}
				}
			}
		}

		var characterDatas = enemyData.character_list;
		// Party buffs need three members; with fewer, the previous buff values stay in enemyData.
		if (characterDatas.Count < 3)
			return;

		int resultValue1 = 0, resultValue3 = 0;
		AttackType resultValue2;
		var partyBuff1 = CommonUtil.CheckPartyBuff1(characterDatas[0], characterDatas[1], characterDatas[2], out resultValue1, out resultValue3);
		var partyBuff2 = CommonUtil.CheckPartyBuff2(characterDatas[0], characterDatas[1], characterDatas[2], out resultValue2, out resultValue3);
		enemyData.partyBuff1 = partyBuff1;
		enemyData.partyBuff2 = partyBuff2;
	}
	
	/// <summary>
	/// Builds a new UserData snapshot of the player for code that expects a friend entry. Its data
	/// is the same FriendData object as myData.data.
	/// </summary>
	public static UserData GetMyUserData()
	{
		UserData user = new UserData();
		user.boss_score = myData.boss_score;
		user.character = FriendManager.GetMyCharacter();
		user.data = myData.data;
		user.hunt_score = myData.hunt_score;
		user.nick = myData.nick;
		user.userid = myData.userid;
		return user;
	}

	/// <summary>
	/// Thin pass-throughs to punish_, whose timers Login sets up.
	/// </summary>
	public static bool CheckPunished(Punish punish)
    {
		return punish_.Check(punish);
    }
	public static string GetPunishText(Punish punish)
    {
		return punish_.GetText(punish);
    }
	public static string GetPunishRemainTimeString(Punish punish)
    {
		return punish_.GetRemainTimeString(punish);
    }
	public static bool HasPunishNotice()
    {
		return !string.IsNullOrEmpty(punish_.notice);
    }
	public static string GetPunishNotice()
    {
		return punish_.notice;
    }
	/// <summary>
	/// The index follows ascending friend_cnt order; an out-of-range index gives null.
	/// </summary>
	public static FriendRewardData GetFriendRewardDataByIndex(int index)
    {
		if (index < 0 || index >= rewardDataList_.Count)
			return null;
        return rewardDataList_[index];
    }

	/// <summary>
	/// The pool is assigned from outside this class, and GetRandomFriend consumes it.
	/// </summary>
	public static List<UserData> RandomFriendList { get => mRandomFriendList; set => mRandomFriendList = value; }
	public static UserData RandomFriendData { get => mRandomFriendData; set => mRandomFriendData = value; }
	private static UserData mRandomFriendData = null;
	private static List<UserData> mRandomFriendList = null;

	/// <summary>
	/// Draws a random entry and removes it from the pool. If it is already in friendList_ or is the
	/// player, it draws again. Each call therefore shrinks the pool, and null comes back once the
	/// pool is empty. Example: with pool [self, X], if self is drawn first it is removed and the
	/// recursive call returns X.
	/// </summary>
	public static UserData GetRandomFriend()
	{
		if (mRandomFriendList != null && mRandomFriendList.Count > 0)
        {
			// Random.Range with int arguments excludes the upper bound, so the index stays inside
			// the list.
			int _randDummyIndex = UnityEngine.Random.Range(0, mRandomFriendList.Count);
			UserData _randDummyFriend = mRandomFriendList[_randDummyIndex];
			mRandomFriendList.RemoveAt(_randDummyIndex);

			if (CheckRandomFriend(_randDummyFriend.userid) || myData.userid == _randDummyFriend.userid)
			{
				return GetRandomFriend();
			}
			else
				return _randDummyFriend;
        }

		return null;
	}

	public static void AddRandomFriend(UserData data)
    {
		mRandomFriendList.Add(data);
    }

	/// <summary>
	/// True when the user is already in friendList_.
	/// </summary>
	public static bool CheckRandomFriend(string userID)
	{
		return FindUserData(userID) != null;
	}

	public static void RemoveRandomFriend(string userID)
	{
		for (int i = 0; i < mRandomFriendList.Count; i++)
		{ 
			if (mRandomFriendList[i].userid == userID)
            {
				mRandomFriendList.RemoveAt(i);
            }
		}
	}

	/**
	 * 	오네샷 서버
	 **/
	
	public static void ParseMyOneshotItemData( JsonReader reader, bool bReset = false )
    {
		// Reads item_id and item_count for each object. On ObjectEnd, an entry with item_id above
		// 0 either updates the existing item of that type or adds a new one. Its count is set to
		// the received value, not added to it. bReset empties the list first.
		OneShotItemData oneshot = null;

		if(bReset)
		{
			myData.oneShotItem_list.Clear();
		}

		int nItemType = 0;
		int nItemCount = 0;

		while ( reader.Read() )
		{
			if ( reader.Token == JsonToken.ObjectEnd )
			{
				// An object without an item_id, or with 0, is skipped.
				if(nItemType > 0)
				{
					oneshot = GetOneShotItem((ONESHOT_ITEM_TYPE)nItemType);
					if(oneshot == null)
					{
						oneshot = new OneShotItemData();
						myData.oneShotItem_list.Add(oneshot);
					}
					
					oneshot.itemType = nItemType;
					oneshot.count = nItemCount;
				}
			}
			else if( reader.Token == JsonToken.ObjectStart)
			{
				oneshot = null;
				nItemType = 0;
				nItemCount = 0;
			}
			else if( reader.Token == JsonToken.ArrayEnd )
			{
				break;
			}
			else if( reader.Token == JsonToken.PropertyName )
			{
				if( JsonUtil.IsPropertyName( reader, "item_id" ) )
				{
					nItemType = JsonUtil.GetValueInt( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "item_count" ) )
				{
					nItemCount = JsonUtil.GetValueInt( reader );
				}
			}
		}
	}

	/// <summary>
	/// Linear lookup by type; returns null when the player has none of that item.
	/// </summary>
	public static OneShotItemData GetOneShotItem(ONESHOT_ITEM_TYPE type)
    {
		foreach(OneShotItemData data in myData.oneShotItem_list)
        {
			if ( data.itemType == (int)type )
				return data;
        }

		return null;
    }
	/// <summary>
	/// Creates the entry on first use, then adds nCount, which defaults to 1.
	/// </summary>
	public static void AddOneShotItem(ONESHOT_ITEM_TYPE type, int nCount = 1)
    {
		OneShotItemData _data = GetOneShotItem(type);
		if(_data == null)
		{
			_data = new OneShotItemData();
			_data.itemType = (int)type;
			myData.oneShotItem_list.Add(_data);
		}

		_data.count += nCount;
    }
	/// <summary>
	/// True only when an entry exists and its count is positive.
	/// </summary>
	public static bool EnableOneshotItem(ONESHOT_ITEM_TYPE type)
    {
		OneShotItemData _data = GetOneShotItem(type);
		if(_data == null || (_data != null && _data.count <= 0))
			return false;

		return true;
    }

	/// <summary>
	/// Sets haveCount on an existing entry. Otherwise it creates an entry only if the character
	/// table has this index, taking needCount from the table. isNew is applied to whichever entry
	/// results, and an index missing from both does nothing.
	/// </summary>
	public static void AddCharacterSummons(int index, int haveCount, bool isNew = false)
    {
		SummonsData data = GetCharacterSummonsData(index);
		if (data != null)
			data.haveCount = haveCount;
		else
        {
            if (SummonsDataManager.instance.characterTable_.ContainsKey(index))
            {
				data = new SummonsData();
				data.haveCount = haveCount;
				data.needCount = SummonsDataManager.instance.characterTable_[index].needCount;
				data.rewardIndex = index;
				myData.summons_Character_list.Add(data);
            }
        }

		if (data != null)
			data.isNew = isNew;
    }

	/// <summary>
	/// The equipment version, using EquipmentTable_ and summons_Equipment_list.
	/// </summary>
	public static void AddEquipmentSummons(int index, int haveCount, bool isNew = false)
    {
		SummonsData data = GetEquipmentSummonsData(index);
		if (data != null)
			data.haveCount = haveCount;
		else
		{
			if (SummonsDataManager.instance.EquipmentTable_.ContainsKey(index))
			{
				data = new SummonsData();
				data.haveCount = haveCount;
				data.needCount = SummonsDataManager.instance.EquipmentTable_[index].needCount;
				data.rewardIndex = index;
				myData.summons_Equipment_list.Add(data);
			}
		}

		if (data != null)
			data.isNew = isNew;

	}

	/// <summary>
	/// Looks entries up by rewardIndex, which holds the id passed to AddCharacterSummons.
	/// </summary>
	public static SummonsData GetCharacterSummonsData(int index)
    {
		for(int i = 0; i<myData.summons_Character_list.Count;++i)
        {
			if (myData.summons_Character_list[i].rewardIndex == index)
				return myData.summons_Character_list[i];
        }
		return null;
    }

	public static SummonsData GetEquipmentSummonsData(int index)
    {
		for (int i = 0; i < myData.summons_Equipment_list.Count; ++i)
		{
			if (myData.summons_Equipment_list[i].rewardIndex == index)
				return myData.summons_Equipment_list[i];
		}
		return null;
	}

	/// <summary>
	/// A character can be summoned when its entry exists with haveCount above 0.
	/// </summary>
	public static bool EnableSummonCharacter(int character)
    {
		SummonsData data = GetCharacterSummonsData(character);

		if (data == null)
			return false;

		if (data.haveCount <= 0)
			return false;
		else
			return true;
    }

	public static bool EnableSummonEquipment(int equipment)
	{
		SummonsData data = GetEquipmentSummonsData(equipment);
		if (data == null)
			return false;

		if (data.haveCount <= 0)
			return false;
		else
			return true;
	}


	public static void SetSummonCharNew(int character, bool isNew)
    {
		SummonsData data = GetCharacterSummonsData(character);
		if (data != null)
			data.isNew = isNew;
    }

	public static void SetSummonEquipmentNew(int equipment, bool isNew)
	{
		SummonsData data = GetEquipmentSummonsData(equipment);
		if (data != null)
			data.isNew = isNew;
	}

	/// <summary>
	/// Reads received summons. Each object with charid or itemid adds cnt to the held count, or
	/// creates the entry through the Add*Summons methods, marks it new and shows the reward popup.
	/// charid wins when an object has both. After the loop, the character id and count left from
	/// the last object are logged with msg_type_.
	/// </summary>
	public static void ParseSummonList( JsonReader reader, int msg_type_ = 0)
    {
		int nCharID     = 0;
		int nEquipmentID= 0;
		int nCount		= 0;
		while ( reader.Read() )
		{
			if ( reader.Token == JsonToken.ObjectEnd )
			{
				// Notification 보상 로그					
				if (nCharID != 0)
                {
					SummonsData _data = GetCharacterSummonsData(nCharID);
					if (_data == null)
						AddCharacterSummons(nCharID, nCount, true);
					else
                    {
						// Existing entries accumulate cnt, whereas AddCharacterSummons sets
						// haveCount outright.
						_data.haveCount += nCount;
						_data.isNew = true;
                    }

					// The popup is shown even when AddCharacterSummons created nothing because the
					// id is missing from the table.
					RewardItemUI.ShowSummonReward(Localization.Localize("SUMMON4"), nCount, nCharID);
				}
				else if (nEquipmentID != 0)
                {
					SummonsData _data = GetEquipmentSummonsData(nEquipmentID);
					if (_data == null)
						AddEquipmentSummons(nEquipmentID, nCount, true);
					else
					{
						_data.haveCount += nCount;
						_data.isNew = true;
					}

					RewardItemUI.ShowSummonReward(Localization.Localize("SUMMON4"), nCount, 0, nEquipmentID);
				}
			}
			else if( reader.Token == JsonToken.ObjectStart)
			{
				// Reset for each object, so an object without cnt counts 0.
				nCharID = 0;
				nCount = 0;
				nEquipmentID = 0;
			}
			else if( reader.Token == JsonToken.ArrayEnd )
			{
				break;
			}
			else if( reader.Token == JsonToken.PropertyName )
			{
				if ( JsonUtil.IsPropertyName( reader, "charid" ) )
				{
					nCharID = JsonUtil.GetValueInt( reader );
				}
				else if (JsonUtil.IsPropertyName(reader, "itemid"))
				{
					nEquipmentID = JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "cnt"))
				{
					nCount = JsonUtil.GetValueInt(reader);
				}
			}
		}

		if(nCharID != 0)
			NMLog.GetCharSummonsByMsg(msg_type_, nCharID, nCount);
    }
	/// <summary>
	/// True only for a newbie package type that FriendList set and whose countdown still has time
	/// left.
	/// </summary>
	public static bool IsEnableNewbiePackage()
	{
		switch (myData.newbie_pack_type)
		{
			case ePackageType.PT_NEWBIEPACK1:
			case ePackageType.PT_NEWBIEPACK2:
			case ePackageType.PT_WELCOME:
				{
					return (TimerManager.instance.UpdateNewbiePackTimer() > 0) ? true : false ;
				}	
		}		
		return false;
	}

	/// <summary>
	/// The same test for the four event package types, using the event-package countdown.
	/// </summary>
	public static bool IsEnableEventPakage()
	{
		switch (myData.event_pack_type)
		{
			case ePackageType.PT_EVENT_RAMADAN1:
			case ePackageType.PT_EVENT_RAMADAN2:
			case ePackageType.PT_LEGENDARY_PACKAGE:
			case ePackageType.PT_STAR:
				{
					return (TimerManager.instance.UpdateEventPackTimer() > 0) ? true : false;
				}				
		}
		return false;
	}

	/** 
	 * RandomEventDungeon
	 **/
	public static void AddRandomEventDungeonData( string openid, long end_dt, long now, int stage_group )
	{
		// Upserts by openid: an existing entry is reused, and its countdown is set to end at
		// end_dt measured from now.
		RandomEventDungeonData data = GetRandomEventDungeonData(openid);
		if( data == null )
		{
			data = new RandomEventDungeonData();
			myData.random_event_dungeon_list.Add( data );
		}

		data.openid = openid;
		data.stage_group = stage_group;
		data.time_data.Setup(now, end_dt);
	}

	public static RandomEventDungeonData GetRandomEventDungeonData( string openid )
	{
		for( int i = 0; i < myData.random_event_dungeon_list.Count ; i ++ )
		{
			if( myData.random_event_dungeon_list[ i ].openid == openid )
			{
				return myData.random_event_dungeon_list[ i ];
			}
		}
		return null;
	}

	/// <summary>
	/// With the list check, returns true when any listed dungeon's countdown is above zero. Without
	/// it, returns true when free plus cash plays are below CommonData.MaxPlayRandomEventDuneon.
	/// Example: 2 free plays and 1 cash play against a maximum of 5 gives true.
	/// </summary>
	public static bool IsOpenableRandomEventDungeon( bool bCheckDungeonList = true )
	{
		if( bCheckDungeonList == true )
		{
			for( int i = 0; i < myData.random_event_dungeon_list.Count ; i ++ )
			{
				if( TimerManager.instance.UpdateCustomRemainTimer(myData.random_event_dungeon_list[ i ].time_data) > 0 )
				{
					return true;
				}
			}
		}
		else
		{
			if( CommonData.MaxPlayRandomEventDuneon > (myData.random_event_dungeon_cash_cnt + myData.random_event_dungeon_free_cnt) )
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Rebuilds the list from the array. Each object with a non-empty random_dungeon_openid becomes
	/// an entry whose countdown ends at end_dt; objects without an openid are dropped. A null value
	/// ends the read with the list empty.
	/// </summary>
	public static void ParseRandomEventDungeonList( JsonReader reader, long now)
	{
		myData.random_event_dungeon_list.Clear();

		RandomEventDungeonData data = null;
		long end_dt = 0;
		int stage_group = 0;
		string openid = string.Empty;
		
		while( reader.Read() )
		{
			if( JsonUtil.IsValueNull( reader ) )
			{
				break;
			}
			else if( reader.Token == JsonToken.ObjectStart )
			{
				end_dt  = 0;
				stage_group = 0;
				openid = string.Empty;
			}
			else if( reader.Token == JsonToken.ObjectEnd )
			{
				if(string.IsNullOrEmpty(openid) == false)
				{
					data = GetRandomEventDungeonData(openid);
					if(data == null)
					{
						data = new RandomEventDungeonData();
					}
					
					data.openid = openid;
					// Stored one below the server's dungeon_group_id, so group 3 is kept as 2.
					data.stage_group = stage_group-1;
					data.time_data.Setup(now, end_dt);
					myData.random_event_dungeon_list.Add( data );
				}
				
			}
			else if( reader.Token == JsonToken.ArrayEnd )
			{
				break;
			}
			else if( reader.Token == JsonToken.PropertyName )
			{
				if( JsonUtil.IsPropertyName( reader, "end_dt" ) )
				{
					end_dt = JsonUtil.GetValueLong( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "random_dungeon_openid" ) )
				{
					openid = JsonUtil.GetValue( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "dungeon_group_id" ) )
				{
					stage_group = JsonUtil.GetValueInt( reader );
				}
			}
		}
	}

	/// <summary>
	/// Collects the pid of every friend whose data has isRandomEventDungeonPlay set, grouped by
	/// locale ko, en, tr or ar. It sends one push per non-empty group; friends with any other
	/// locale get none.
	/// </summary>
	public static void SendOpenRandomEventDungeonPush()
	{
		List<string> lst_ko = new List<string>();
		List<string> lst_en = new List<string>();
		List<string> lst_tr = new List<string>();
		List<string> lst_ar = new List<string>();

		for ( int i = 0, cnt = friendList_.Count ; i < cnt ; i ++ )
		{
			if(friendList_[i].data.isRandomEventDungeonPlay)
			{
				if (string.Compare(friendList_[i].locale, "ko") == 0) {
					lst_ko.Add( friendList_[ i ].data.pid) ;
				}
				else if (string.Compare(friendList_[i].locale, "en") == 0) {
					lst_en.Add( friendList_[ i ].data.pid) ;
				}
				else if (string.Compare(friendList_[i].locale, "tr") == 0) {
					lst_tr.Add( friendList_[ i ].data.pid) ;
				}
                else if (string.Compare(friendList_[i].locale, "ar") == 0)
                {
					lst_ar.Add( friendList_[ i ].data.pid) ;
                }
				
			}						
		}

		if (lst_ko.Count > 0)
			NotificationManager.sendPushNotification(NOtificationStringTag.RANDOM_EVENT_PUSH, "ko", lst_ko, 
				NotificationManager.PUSH_NOTIFICATION.ePUSH_NOTIFICATION_RANDOM_EVENT_DOUNGEON);

		if (lst_en.Count > 0)
			NotificationManager.sendPushNotification(NOtificationStringTag.RANDOM_EVENT_PUSH, "en", lst_en,
				NotificationManager.PUSH_NOTIFICATION.ePUSH_NOTIFICATION_RANDOM_EVENT_DOUNGEON);

		if (lst_tr.Count > 0)
			NotificationManager.sendPushNotification(NOtificationStringTag.RANDOM_EVENT_PUSH, "tr", lst_tr,
				NotificationManager.PUSH_NOTIFICATION.ePUSH_NOTIFICATION_RANDOM_EVENT_DOUNGEON);

		if (lst_ar.Count > 0)
			NotificationManager.sendPushNotification(NOtificationStringTag.RANDOM_EVENT_PUSH, "ar", lst_ar,
				NotificationManager.PUSH_NOTIFICATION.ePUSH_NOTIFICATION_RANDOM_EVENT_DOUNGEON);
	}

	// PlayFab 자료 리셋
	private static void ResetPlayfabSetting()
	{
		// Stores the current nickname, so the next Login with the same nick skips this reset. It
		// then calls EventDungeonName.ResetIntroFlag, sets evolveMonsterIntro to 0 and saves
		// PlayerPrefs.
		PlayerPrefs.SetString("nickname", myData.nick);

		EventDungeonName.ResetIntroFlag();

		PlayerPrefs.SetInt("evolveMonsterIntro", 0);

		PlayerPrefs.Save();
	}
}
