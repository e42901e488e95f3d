/*
 * Holds the local player's state. Profile strings and some flags are plain fields, while
 * currencies, lives, stage, league grades, reward flags and daily and random event dungeon
 * counters sit in NmssSv wrappers read and written through property Get and Set. DilayDungeonData
 * and OneShotItemData are small wrapped records kept in MyData's lists, alongside the character,
 * inventory and summons lists. Most properties pass values straight through with no clamping or
 * cross-checks. coin is the exception: it subtracts the one-shot item price on every read. Clear
 * empties the collections but leaves every scalar value as it was.
 */
using System.Collections.Generic;
using NMSSSV;

/// <summary>
/// One open daily dungeon: its type and an end time kept as a long.
/// </summary>
public class DilayDungeonData
{
	private NMSSSV.NmssSvInt dailyType_ = new NMSSSV.NmssSvInt(0);
	private NMSSSV.NmssSvLong end_dt_ = new NMSSSV.NmssSvLong(0);

	public int dailyType
	{
		get
		{
			return dailyType_.Get();
		}
		set
		{
			dailyType_.Set(value);
		}
	}

	public long end_dt
	{
		get
		{
			return end_dt_.Get();
		}
		set
		{
			end_dt_.Set(value);
		}
	}
}

/// <summary>
/// Records a count for one one-shot item type.
/// </summary>
public class OneShotItemData
{
	NMSSSV.NmssSvInt itemType_ = new NMSSSV.NmssSvInt(0);
	NMSSSV.NmssSvInt count_ = new NMSSSV.NmssSvInt(0);

	public int itemType
	{
		get
		{
			return itemType_.Get();
		}
		set
		{
			itemType_.Set(value);
		}
	}

	public int count
	{
		get
		{
			return count_.Get();
		}
		set
		{
			count_.Set(value);
		}
	}
}

public class MyData : CustomScoreData
{
	/// <summary>
	/// Created here so that data is never null on a fresh instance. Clear does not replace it.
	/// </summary>
	public FriendData data = new FriendData();
	public string sid;
	public string nick;
	public string userid;
	public bool message_blocked;
	public bool block_info;
	public int friendship_recv_cnt;
	public long lifetime_spend;
	public long first_buy_dt;
	public int unread_msg;
	public bool tap_newicon;
	public bool isFirstBuy;
	public bool isFirstRankData;
	public PARTY_BUFF partyBuff1;
	public PARTY_BUFF partyBuff2;
	public bool dailydungeon_enable;
	/// <summary>
	/// Stays null until an array is assigned, so readers must handle null.
	/// </summary>
	public NMSSSV.NmssSvInt[] dano_emblem_list = null;

	/// <summary>
	/// Each wrapper starts at 0 or false unless its initializer says otherwise. The properties
	/// below only pass values through Get and Set.
	/// </summary>
	private NMSSSV.NmssSvInt csn_ = new NMSSSV.NmssSvInt(0);
	private NMSSSV.NmssSvInt slot2csn_ = new NMSSSV.NmssSvInt(0);
	private NMSSSV.NmssSvInt slot3csn_ = new NMSSSV.NmssSvInt(0);
	private NMSSSV.NmssSvInt coin_ = new NMSSSV.NmssSvInt(0);
	private NMSSSV.NmssSvInt life_ = new NMSSSV.NmssSvInt(0);
	/// <summary>
	/// Starts at 1000, not 0, so max_life reads 1000 before any value is set. _max_friendship_point
	/// does the same.
	/// </summary>
	private NMSSSV.NmssSvInt _max_life = new NMSSSV.NmssSvInt(1000);
	private NMSSSV.NmssSvInt cash_ = new NMSSSV.NmssSvInt(0);
	private NMSSSV.NmssSvInt friendship_ = new NMSSSV.NmssSvInt(0);
	private NMSSSV.NmssSvInt today_friendship_ = new NMSSSV.NmssSvInt(0);
	private NMSSSV.NmssSvInt _max_friendship_point = new NMSSSV.NmssSvInt(1000);
	/// <summary>
	/// The stage value read before any is set is 10101, not 0.
	/// </summary>
	private NMSSSV.NmssSvInt stage_ = new NMSSSV.NmssSvInt(10101);
	private NMSSSV.NmssSvInt randomitemid_ = new NMSSSV.NmssSvInt(0);
	private NMSSSV.NmssSvInt pvprandomitemid_ = new NMSSSV.NmssSvInt(0);
	private NMSSSV.NmssSvInt bossrandomitemid_ = new NMSSSV.NmssSvInt(0);
	private NMSSSV.NmssSvInt survivalrandomitemid_ = new NMSSSV.NmssSvInt(0);
	/// <summary>
	/// This is the only value in MyData kept in a long wrapper.
	/// </summary>
	private NMSSSV.NmssSvLong tutorial_step_ = new NMSSSV.NmssSvLong(0);
	/// <summary>
	/// Starts at -1, unlike the other counters, so code reading invite_cnt cannot assume a
	/// non-negative value before it is set.
	/// </summary>
	private NMSSSV.NmssSvInt invite_cnt_ = new NMSSSV.NmssSvInt(-1);
	private NMSSSV.NmssSvInt max_survivor_life_ = new NMSSSV.NmssSvInt(0);
	private NMSSSV.NmssSvInt survivor_life_ = new NMSSSV.NmssSvInt(0);
	private NMSSSV.NmssSvInt max_pvp_life_ = new NMSSSV.NmssSvInt(0);
	private NMSSSV.NmssSvInt pvp_life_ = new NMSSSV.NmssSvInt(0);
	private NMSSSV.NmssSvInt boss_id_ = new NMSSSV.NmssSvInt(0);
	private NMSSSV.NmssSvInt honor_ = new NMSSSV.NmssSvInt(0);
	private NMSSSV.NmssSvInt max_boss_life_ = new NMSSSV.NmssSvInt(0);
	private NMSSSV.NmssSvInt boss_life_ = new NMSSSV.NmssSvInt(0);
	private NMSSSV.NmssSvInt attendance_cnt_ = new NMSSSV.NmssSvInt(0);
	private NMSSSV.NmssSvBool attendance_confirm_ = new NMSSSV.NmssSvBool(false);
	private NMSSSV.NmssSvInt attendance_month_ = new NMSSSV.NmssSvInt(0);

	private NMSSSV.NmssSvInt buy_life_step_ = new NMSSSV.NmssSvInt(0);
	private NMSSSV.NmssSvBool available_nextday_login_reward_ = new NMSSSV.NmssSvBool(false);
	private NMSSSV.NmssSvBool available_login_reward_ = new NMSSSV.NmssSvBool(false);
	private NMSSSV.NmssSvBool available_free_life_charge_ = new NMSSSV.NmssSvBool(false);

	private NMSSSV.NmssSvInt total_save_amount_ = new NMSSSV.NmssSvInt(0);
	private NMSSSV.NmssSvInt event_stageInit_ = new NMSSSV.NmssSvInt(0);
	private NMSSSV.NmssSvInt event_play_cnt_ = new NMSSSV.NmssSvInt(0);
	private NMSSSV.NmssSvInt event_play_limit_ = new NMSSSV.NmssSvInt(0);

	private NMSSSV.NmssSvInt fortune_qty_ = new NMSSSV.NmssSvInt(0);

	private NMSSSV.NmssSvInt honor_pnt_ = new NMSSSV.NmssSvInt(0);
	private NMSSSV.NmssSvInt victory_pnt_ = new NMSSSV.NmssSvInt(0);
	private NMSSSV.NmssSvInt conquest_pnt_ = new NMSSSV.NmssSvInt(0);
	/// <summary>
	/// All current and previous league grades start at 1 rather than 0.
	/// </summary>
	private NMSSSV.NmssSvInt boss_league_grade_ = new NMSSSV.NmssSvInt(1);
	private NMSSSV.NmssSvInt survival_league_grade_ = new NMSSSV.NmssSvInt(1);
	private NMSSSV.NmssSvInt pvp_league_grade_ = new NMSSSV.NmssSvInt(1);

	private NMSSSV.NmssSvInt boss_prev_league_grade_ = new NMSSSV.NmssSvInt(1);
	private NMSSSV.NmssSvInt survival_prev_league_grade_ = new NMSSSV.NmssSvInt(1);
	private NMSSSV.NmssSvInt pvp_prev_league_grade_ = new NMSSSV.NmssSvInt(1);

	private NMSSSV.NmssSvBool has_survival_reward_ = new NMSSSV.NmssSvBool(false);
	private NMSSSV.NmssSvBool has_pvp_reward_ = new NMSSSV.NmssSvBool(false);
	private NMSSSV.NmssSvBool has_boss_reward_ = new NMSSSV.NmssSvBool(false);

	private NMSSSV.NmssSvInt leagueResetTime_ = new NMSSSV.NmssSvInt(0);
	/// <summary>
	/// The only plain flag here that defaults to true. Both package types default to PT_NONE.
	/// </summary>
	public bool enabled_gift_cash = true;
	public ePackageType newbie_pack_type = ePackageType.PT_NONE;
	public ePackageType event_pack_type = ePackageType.PT_NONE;

	/// <summary>
	/// These are public lists that callers fill directly. Clear is the only member here that
	/// touches them, and it empties them in place.
	/// </summary>
	public List<CharacterData> character_list = new List<CharacterData>();
	public List<InventoryData> inventory_list = new List<InventoryData>();

	private NMSSSV.NmssSvBool enabled_coupon_ = new NMSSSV.NmssSvBool(false);
	private NMSSSV.NmssSvBool enabled_webview_notice_ = new NMSSSV.NmssSvBool(false);
	private NMSSSV.NmssSvBool enabled_alternative_Shop_ = new NMSSSV.NmssSvBool(false);
	private NMSSSV.NmssSvInt dailydungeon_free_limit_ = new NMSSSV.NmssSvInt(0);		// 무료 구매 가능 횟수
	private NMSSSV.NmssSvInt dailydungeon_free_count_ = new NMSSSV.NmssSvInt(0);		// 무료 구매 한 횟수
	private NMSSSV.NmssSvInt dailydungeon_cash_limit_ = new NMSSSV.NmssSvInt(0);		// 유료 구매 가능 횟수
	private NMSSSV.NmssSvInt dailydungeon_cash_count_ = new NMSSSV.NmssSvInt(0);		// 유료 구매 한 횟수
	public List<DilayDungeonData> dailydungeon_list = new List<DilayDungeonData>();	// 열린 일일던전들

	public List<OneShotItemData> oneShotItem_list = new List<OneShotItemData>();		// 원샷 아이템을 위한 정보

	/// <summary>
	/// Character and equipment summons entries are kept in separate lists, and Clear empties both.
	/// </summary>
	public List<SummonsData> summons_Character_list = new List<SummonsData>();
	public List<SummonsData> summons_Equipment_list = new List<SummonsData>();

	//서바이벌 카운트 시작
	private NMSSSV.NmssSvInt random_event_dungeon_free_limit_ = new NMSSSV.NmssSvInt(0);
	/// <summary>
	/// The free and cash counters for random event dungeons mirror the daily dungeon ones, using
	/// cnt instead of count in the names.
	/// </summary>
	private NMSSSV.NmssSvInt random_event_dungeon_free_cnt_ = new NMSSSV.NmssSvInt(0);
	private NMSSSV.NmssSvInt random_event_dungeon_cash_limit_ = new NMSSSV.NmssSvInt(0);
	private NMSSSV.NmssSvInt random_event_dungeon_cash_cnt_ = new NMSSSV.NmssSvInt(0);
	public List<RandomEventDungeonData> random_event_dungeon_list = new List<RandomEventDungeonData>();	// 서바이벌 이벤트 던전들
	//서바이벌 카운트 끝

	public int csn
	{
		get
		{
			return csn_.Get();
		}
		set
		{
			csn_.Set(value);
		}
	}

	public int slot2csn
	{
		get
		{
			return slot2csn_.Get();
		}
		set
		{
			slot2csn_.Set(value);
		}
	}

	public int slot3csn
	{
		get
		{
			return slot3csn_.Get();
		}
		set
		{
			slot3csn_.Set(value);
		}
	}

	/// <summary>
	/// life and max_life are independent. The setter stores any value, including one above max_life
	/// or below 0, and the same holds for the survivor, pvp and boss life pairs.
	/// </summary>
	public int life
	{
		get
		{
			return life_.Get();
		}
		set
		{
			life_.Set(value);
		}
	}

	public int max_life
	{
		get
		{
			return _max_life.Get();
		}
		set
		{
			_max_life.Set(value);
		}
	}

	public int cash
	{
		get
		{
			return cash_.Get();
		}
		set
		{
			cash_.Set(value);
		}
	}

	public int friendship
	{
		get
		{
			return friendship_.Get();
		}
		set
		{
			friendship_.Set(value);
		}
	}

	/// <summary>
	/// today_friendship is kept apart from friendship. Setting one does not change the other, and
	/// neither is capped at max_friendship_point.
	/// </summary>
	public int today_friendship
	{
		get
		{
			return today_friendship_.Get();
		}
		set
		{
			today_friendship_.Set(value);
		}
	}

	public int max_friendship_point
	{
		get 
		{
			return _max_friendship_point.Get();
		}

		set
		{
			_max_friendship_point.Set(value);
		}
	}

	public int stage
	{
		get
		{
			return stage_.Get();
		}
		set
		{
			stage_.Set(value);
		}
	}

	/// <summary>
	/// Each mode has its own random item id, stored separately and starting at 0.
	/// </summary>
	public int randomitemid
	{
		get
		{
			return randomitemid_.Get();
		}
		set
		{
			randomitemid_.Set(value);
		}
	}

	public int pvprandomitemid
	{
		get
		{
			return pvprandomitemid_.Get();
		}
		set
		{
			pvprandomitemid_.Set(value);
		}
	}

	public int bossrandomitemid
	{
		get
		{
			return bossrandomitemid_.Get();
		}
		set
		{
			bossrandomitemid_.Set(value);
		}
	}

	public int survivalrandomitemid
	{
		get
		{
			return survivalrandomitemid_.Get();
		}
		set
		{
			survivalrandomitemid_.Set(value);
		}
	}
	 
	public long tutorial_step
	{
		get
		{
			return tutorial_step_.Get();
		}
		set
		{
			tutorial_step_.Set(value);
		}
	}

	public int invite_cnt
	{
		get
		{
			return invite_cnt_.Get();
		}
		set
		{
			invite_cnt_.Set(value);
		}
	}

	public int max_survivor_life
	{
		get
		{
			return max_survivor_life_.Get();
		}

		set
		{
			max_survivor_life_.Set(value);
		}
	}

	public int survivor_life
	{
		get
		{
			return survivor_life_.Get();
		}
		set
		{
			survivor_life_.Set(value);
		}
	}

	public int max_pvp_life
	{
		get
		{
			return max_pvp_life_.Get();
		}
		set
		{
			max_pvp_life_.Set(value);
		}
	}

	public int pvp_life
	{
		get
		{
			return pvp_life_.Get();
		}

		set
		{
			pvp_life_.Set(value);
		}
	}

	public int boss_id
	{
		get
		{
			return boss_id_.Get();
		}
		set
		{
			boss_id_.Set(value);
		}
	}

	/// <summary>
	/// honor is a separate field from honor_pnt, and neither property updates the other.
	/// </summary>
	public int honor
	{
		get
		{
			return honor_.Get();
		}

		set
		{
			honor_.Set(value);
		}
	}

	public int max_boss_life
	{
		get
		{
			return max_boss_life_.Get();
		}
		set
		{
			max_boss_life_.Set(value);
		}
	}

	public int boss_life
	{
		get
		{
			return boss_life_.Get();
		}
		set
		{
			boss_life_.Set(value);
		}
	}

	// 개근 일수
	public int attendance_cnt
	{
		get
		{
			return attendance_cnt_.Get();
		}
		set
		{
			attendance_cnt_.Set(value);
		}
	}

	// 출석 보상 수령 여부
	public bool attendance_confirm
	{
		get
		{
			return attendance_confirm_.Get();
		}
		set
		{
			attendance_confirm_.Set(value);
		}
	}

	// 개근 월
	public int attendance_month
	{
		get
		{
			return attendance_month_.Get();
		}
		set
		{
			attendance_month_.Set(value);
		}
	}

	public int buy_life_step
	{
		get
		{
			return buy_life_step_.Get();
		}
		set
		{
			buy_life_step_.Set(value);
		}
	}

	/// <summary>
	/// These availability flags are plain booleans set from outside, and nothing in this class
	/// clears them after use.
	/// </summary>
	public bool available_nextday_login_reward
	{
		get
		{
			return available_nextday_login_reward_.Get();
		}
		set
		{
			available_nextday_login_reward_.Set(value);
		}
	}

	public bool available_login_reward
	{
		get
		{
			return available_login_reward_.Get();
		}
		set
		{
			available_login_reward_.Set(value);
		}
	}

	public bool available_free_life_charge
	{
		get
		{
			return available_free_life_charge_.Get();
		}
		set
		{
			available_free_life_charge_.Set(value);
		}
	}

	public int total_save_amount
	{
		get
		{
			return total_save_amount_.Get();
		}
		set
		{
			total_save_amount_.Set(value);
		}
	}

	public int event_stageInit
	{
		get
		{
			return event_stageInit_.Get();
		}
		set
		{
			event_stageInit_.Set(value);
		}
	}

	public int event_play_cnt
	{
		get
		{
			return event_play_cnt_.Get();
		}
		set
		{
			event_play_cnt_.Set(value);
		}
	}

	public int event_play_limit
	{
		get
		{
			return event_play_limit_.Get();
		}
		set
		{
			event_play_limit_.Set(value);
		}
	}

	public int fortune_qty
	{
		get
		{
			return fortune_qty_.Get();
		}
		set
		{
			fortune_qty_.Set(value);
		}
	}

	// leagueData
	public int honor_pnt
	{
		get
		{
			return honor_pnt_.Get();
		}

		set
		{
			honor_pnt_.Set(value);
		}
	}

	public int victory_pnt
	{
		get
		{
			return victory_pnt_.Get();
		}

		set
		{
			victory_pnt_.Set(value);
		}
	}

	public int conquest_pnt
	{
		get
		{
			return conquest_pnt_.Get();
		}

		set
		{
			conquest_pnt_.Set(value);
		}
	}

	/// <summary>
	/// Current and previous grades for each mode are separate fields, and nothing here copies a
	/// current grade into the previous one.
	/// </summary>
	public int boss_league_grade
	{
		get
		{
			return boss_league_grade_.Get();
		}
		set
		{
			boss_league_grade_.Set(value);
		}
	}

	public int survival_league_grade
	{
		get
		{
			return survival_league_grade_.Get();
		}
		set
		{
			survival_league_grade_.Set(value);
		}
	}

	public int pvp_league_grade
	{
		get
		{
			return pvp_league_grade_.Get();
		}
		set
		{
			pvp_league_grade_.Set(value);
		}
	}

	public int boss_prev_league_grade
	{
		get
		{
			return boss_prev_league_grade_.Get();
		}
		set
		{
			boss_prev_league_grade_.Set(value);
		}
	}

	public int survival_prev_league_grade
	{
		get
		{
			return survival_prev_league_grade_.Get();
		}
		set
		{
			survival_prev_league_grade_.Set(value);
		}
	}

	public int pvp_prev_league_grade
	{
		get
		{
			return pvp_prev_league_grade_.Get();
		}
		set
		{
			pvp_prev_league_grade_.Set(value);
		}
	}

	public bool has_survival_reward
	{
		get
		{
			return has_survival_reward_.Get();
		}
		set
		{
			has_survival_reward_.Set(value);
		}
	}

	public bool has_pvp_reward
	{
		get
		{
			return has_pvp_reward_.Get();
		}
		set
		{
			has_pvp_reward_.Set(value);
		}
	}

	public bool has_boss_reward
	{
		get
		{
			return has_boss_reward_.Get();
		}
		set
		{
			has_boss_reward_.Set(value);
		}
	}

	/// <summary>
	/// Stored as an int, while end_dt in DilayDungeonData uses a long.
	/// </summary>
	public int leagueResetTime
	{
		get
		{
			return leagueResetTime_.Get();
		}
		set
		{
			leagueResetTime_.Set(value);
		}
	}

	// Coupon
	public bool enabled_coupon
	{
		get
		{
			return enabled_coupon_.Get();
		}
		set
		{
			enabled_coupon_.Set(value);
		}
	}

	// enabled_webview_notice
	public bool enabled_webview_notice
	{
		get
		{
			return enabled_webview_notice_.Get();
		}
		set
		{
			enabled_webview_notice_.Set(value);
		}
	}

	public bool enabled_alternative_Shop
	{
		get
		{
			return enabled_alternative_Shop_.Get();
		}
		set
		{
			enabled_alternative_Shop_.Set(value);
		}
	}

	/// <summary>
	/// Each limit and its count are stored independently. Nothing here keeps a count at or below
	/// its limit, and the random event dungeon counters below behave the same way.
	/// </summary>
	public int dailydungeon_free_limit
	{
		get
		{
			return dailydungeon_free_limit_.Get();
		}
		set
		{
			dailydungeon_free_limit_.Set(value);		// 무료 구매 가능 횟수
		}
	}

	public int dailydungeon_free_count
	{
		get
		{
			return dailydungeon_free_count_.Get();
		}
		set
		{
			dailydungeon_free_count_.Set(value);		// 무료 구매 한 횟수
		}
	}

	public int dailydungeon_cash_limit
	{
		get
		{
			return dailydungeon_cash_limit_.Get();
		}
		set
		{
			dailydungeon_cash_limit_.Set(value);			// 유료 구매 가능 횟수
		}
	}

	public int dailydungeon_cash_count
	{
		get
		{
			return dailydungeon_cash_count_.Get();
		}
		set
		{
			dailydungeon_cash_count_.Set(value);			// 유료 구매 한 횟수
		}
	}

	// 서바이벌 카운트 시작
	// 서바이벌이벤트
	public int random_event_dungeon_free_limit
	{
		get
		{
			return random_event_dungeon_free_limit_.Get();
		}
		set
		{
			random_event_dungeon_free_limit_.Set(value);		// 무료 구매 가능 횟수
		}
	}

	public int random_event_dungeon_free_cnt
	{
		get
		{
			return random_event_dungeon_free_cnt_.Get();
		}
		set
		{
			random_event_dungeon_free_cnt_.Set(value);		// 무료 구매 한 횟수
		}
	}

	public int random_event_dungeon_cash_limit
	{
		get
		{
			return random_event_dungeon_cash_limit_.Get();
		}
		set
		{
			random_event_dungeon_cash_limit_.Set(value);			// 유료 구매 가능 횟수
		}
	}

	public int random_event_dungeon_cash_cnt
	{
		get
		{
			return random_event_dungeon_cash_cnt_.Get();
		}
		set
		{
			random_event_dungeon_cash_cnt_.Set(value);			// 유료 구매 한 횟수
		}
	}
	// 서바이벌 카운트 끝

	public int coin
	{
		get 
		{
			// Every read subtracts SharedData.GetOneshotItemPrice() from the stored coin, so get
			// and set disagree. Store 500 with a price of 120 and coin reads 380. A compound
			// update like coin += 100 reads that reduced value first, so it stores 480 rather than
			// 600. If the price exceeds the stored amount the result is negative: 50 stored with a
			// price of 120 reads -70.
			int coin = coin_.Get() - SharedData.GetOneshotItemPrice();
			return coin;
		}

		set
		{
			coin_.Set(value);
		}
	}

	public bool isMessageBlocked
	{
		get
		{
			// Read-only alias for the public message_blocked field.
			return this.message_blocked;
		}
	}

	public void Clear()
	{
		// Only collections are reset here. Currencies, lives, grades, flags, strings and data keep
		// their values, so a full reset must set them separately. The lists stay the same objects,
		// so references held elsewhere see them empty.
		character_list.Clear();
		inventory_list.Clear();

		// The emblem array is dropped rather than emptied, returning to its initial null state.
		dano_emblem_list = null;

		dailydungeon_list.Clear();			// 열린 일일던전들
		oneShotItem_list.Clear();			// 원샷 아이템 구매 정보
		summons_Character_list.Clear();		// 소환상점 인벤토리
		summons_Equipment_list.Clear();

		random_event_dungeon_list.Clear();	// 서바이벌 이벤트 던전들
	}
}
