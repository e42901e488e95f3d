/*
 * Static store for game state shared across scenes: party and enemy characters, stage index, HP,
 * event rates, one-shot item flags, hint flags, roll notices and stage clear times. Most numeric
 * and boolean values live in NmssSvInt or NmssSvBool wrappers, reached only through Get and Set,
 * usually behind a plain int or bool property. The stage index drives GetGameMode, which feeds the
 * auto-play, PvP and survivor checks and picks where item flags are saved. ResetLevelData clears
 * per-level state between stages, and Reset also drops notices and clear times.
 */
using System.Collections.Generic;
using UnityEngine;
using NMSSSV;

public class SharedData {
	public static string _gameKey;
	public static string gameKey {	get { return _gameKey; }	set { _gameKey = value; }}

	public static List<CharacterData> character_list { get { return character_list_; }}
	public static int myCsn {
		get { return myCsn_.Get(); }
		set { myCsn_.Set(value); }
	}
	private SharedData(){}

	private static List<CharacterData> character_list_ = new List<CharacterData>();
	private static List<CharacterData> enemy_list_ = new List<CharacterData>();
	// SV持ち
	private static NmssSvInt myCsn_ = new NmssSvInt(-1);
	/// <summary>
	/// Slots hold character csn values per party position; slot has two entries, which bounds the
	/// index that swapMyCsn accepts.
	/// </summary>
	public static NmssSvInt[] slot = new NmssSvInt[2]{new NmssSvInt(0), new NmssSvInt(0)};
	public static NmssSvInt[] pvpSlot = new NmssSvInt[3]{new NmssSvInt(0), new NmssSvInt(0), new NmssSvInt(0)};
	public static NmssSvInt[] enemySlot = new NmssSvInt[3]{new NmssSvInt(0), new NmssSvInt(0), new NmssSvInt(0)};

	// SV持ち
	private static NmssSvInt playerHp_ = new NmssSvInt(0);
	private static int playerHp {
		set { playerHp_.Set(value);	}
		get { return playerHp_.Get(); }
	}

	private static NmssSvInt partyHp1_ = new NmssSvInt(0);
	private static NmssSvInt partyHp2_ = new NmssSvInt(0);

	// SV持ち
	private static NmssSvInt continue_cash_ = new NmssSvInt(0);
	public static int continue_cash {
		set { continue_cash_.Set(value); }
		get { return continue_cash_.Get(); }
	}

	// SV持ち
	private static NmssSvInt inGameClearedStageIndex_ = new NmssSvInt(0);
	public static int inGameClearedStageIndex {
		set { inGameClearedStageIndex_.Set(value); }
		get { return inGameClearedStageIndex_.Get(); }
	}

	// SV持ち
	private static NmssSvInt stageExp_ = new NmssSvInt(0);
	public static int stageExp {
		set { stageExp_.Set(value); }
		get { return stageExp_.Get(); }
	}
	
	public static string friendUserId = string.Empty;
	public static bool friendAutoSelect = true;
	public static List<SkillTimeData> playerSkillTimeTable = new List<SkillTimeData>();		//リモート用プレイヤースキルタイムデータテーブル
	public static List<SkillTimeData> playerPassiveSkillTimeTable = new List<SkillTimeData>();	//リモート用プレイヤーパッシブスキルタイムデータテーブル
	public static List<BuffData> myPlayerBuffList = new List<BuffData>();	//バフデータリスト
	
	// ユーザ個人
	private static NmssSvInt stageIndex_ = new NmssSvInt(-1);
	public static int stageIndex // 現在プレイ中のステージIndex.
	{
		set { stageIndex_.Set(value); }
		get { return stageIndex_.Get(); }
	}
	
	public static int selectStageIndex = 0;			//ステージセレクトシーンで選んだステージ

	// SV持ち
	private static NmssSvInt eventDungeonGoldRate_ = new NmssSvInt(0);			//イベントゴールドレート
	public static int eventDungeonGoldRate {
		set { eventDungeonGoldRate_.Set(value); }
		get { return eventDungeonGoldRate_.Get(); }
	}
	private static NmssSvInt eventDungeonExpValue_ = new NmssSvInt(0);			//イベントEXPレート
	public static int eventDungeonExpValue {
		set { eventDungeonExpValue_.Set(value); }
		get { return eventDungeonExpValue_.Get(); }
	}
	
	public static bool bEventDungeonExp = false;			//閲覧制限
	public static bool bEventDungeonSurvivor = false;			//閲覧制限
	
	public static bool leagueShopOpen = true;				//リーグショップのオープン状態
	
	public struct sLeageInfoData
	{
		public int promote;
		public int stay;
	}
	public static sLeageInfoData[,] leagueInfo = new sLeageInfoData[3,3];


	// SV持ち
	private static NmssSvBool autoPlay_ = new NmssSvBool(false);
	public static bool autoPlay {
		set { autoPlay_.Set(value); }
		get { return autoPlay_.Get(); }
	}

	// SV持ち
	private static NmssSvInt itemInfo_ = new NmssSvInt(0);
	public static int itemInfo {
		set {itemInfo_.Set(value);}
		get {return itemInfo_.Get();}
	}
	private static NmssSvInt prevItemInfo_ = new NmssSvInt(0);
	public static int prevItemInfo {
		set {prevItemInfo_.Set(value);}
		get {return prevItemInfo_.Get();}
	}

	// SV持ち
	private static NmssSvInt pvpRetryItemInfo_ = new NmssSvInt(-1);
	public static int pvpRetryItemInfo {
		set { pvpRetryItemInfo_.Set(value); }
		get { return pvpRetryItemInfo_.Get(); }
	}

	// SV持ち
	private static NmssSvBool exp_boosted_ = new NmssSvBool(false);
	public static bool exp_boosted {
		set {exp_boosted_.Set(value);}
		get {return exp_boosted_.Get();}
	}

	// SV持ち
	private static NmssSvInt initial_score_ = new NmssSvInt(0);
	public static int initial_score {
		set {initial_score_.Set(value);}
		get {return initial_score_.Get();}
	}

	// SV持ち
	private static NmssSvInt initial_coin_ = new NmssSvInt(0);
	public static int initial_coin {
		set {initial_coin_.Set(value);}
		get {return initial_coin_.Get();}
	}
	
	public static bool isConnected = false;						// サーバーへの接続中判定フラグ

	public static bool isEnteredFromTitle = false;				// タイトルからロビーに入ったか判定フラグ

	public static StageTheme unlockedStageTheme = StageTheme.None;		// 本シーン起動時に解放されたステージテーマ

	public static ClearRewardNoticeType clearRewardNoticeType = ClearRewardNoticeType.None; 			// リザルトシーン起動時にクリア報酬を通知するかどうか
	
	/// <summary>
	/// Zero makes the first CheckFriendListUpdate return true once at least 600 seconds have passed
	/// since startup.
	/// </summary>
	private static float friendListTimeStamp_ = 0;				// フレンド情報更新用のタイムスタンプ
	
	// SV持ち
	private static NmssSvInt event_coin_ = new NmssSvInt(0);					// イベント報酬（GOLD）
	public static int event_coin {
		set { event_coin_.Set(value); }
		get { return event_coin_.Get(); }
	}
	
	// SV持ち
	private static NmssSvInt event_exp_ = new NmssSvInt(0);						// イベント報酬（EXP）
	public static int event_exp {
		set { event_exp_.Set(value); }
		get { return event_exp_.Get(); }
	}						

	public static LobbyEnterBehavior lobbyEnterBehavior = LobbyEnterBehavior.None;			// LobbySceneに入る際の挙動
	public static bool isRankDataUpdated = false;											// 対戦ランキングランキン取得時にtrueに設定
	
	private static List<RollNotice> rollNoticeList_ = new List<RollNotice>();				// ロビー画面に表示するゲーム内ニュースの格納リスト
	
	public static BetterDictionary<int, int> stageClearTimeTable_ = new BetterDictionary<int, int>();			//ステージクリアタイム
	
	// SV持ち
	private static NmssSvInt gameTip_ = new NmssSvInt(0);	// ゲーム中ヒントを流すフラグ
	public static int gameTip {
		set { gameTip_.Set(value); }
		get { return gameTip_.Get(); }
	}
	
	// SV持ち
	private static NmssSvInt gameTipCsn_ = new NmssSvInt(0);			// ゲーム中ヒントとして流したキャラCSN（過去に流しているかもしれない）
	public static int gameTipCsn {
		set { gameTipCsn_.Set(value); }
		get { return gameTipCsn_.Get(); }
	}
	
	public static bool isLoadTitleScene = false;				// タイトル画面をロードしようと思っているかどうか
	public static bool restarting = false;						// 操作番号リセットかどうかフラグ

	// UUIDチェック用
	public static string randomeventOpenid = string.Empty;
	/// <summary>
	/// Stores a new CharacterData built only from the argument's character, csn, exp and
	/// strategyType; the stored object's other fields keep their defaults.
	/// </summary>
	public static void AddCharacter(CharacterData data)
	{
		CharacterData charler = new CharacterData();
		charler.character = data.character;
		charler.csn = data.csn;
		charler.exp = data.exp;
		charler.strategyType = data.strategyType;

		character_list_.Add(charler);
	}
	
	public static void AddEnemy(CharacterData data)
	{
		CharacterData enemy = new CharacterData();
		enemy.character = data.character;
		enemy.csn = data.csn;
		enemy.exp = data.exp;
		enemy.strategyType = data.strategyType;
	
		enemy_list_.Add(enemy);
	}
	
	/// <summary>
	/// Linear scan that returns the first entry with that csn, or null when none matches.
	/// </summary>
	public static CharacterData GetInGameCharacter(int csn)
	{
		foreach(CharacterData data in character_list_)
		{
			if(data.csn == csn) return data;
		}
		return null;
	}
	
	public static CharacterData GetInGameEnemy(int csn)
	{
		foreach(CharacterData data in enemy_list_)
		{
			if(data.csn == csn) return data;
		}
		return null;
	}
	

	public static int GetPlayerHP() 
	{
		return playerHp;
	}

	public static void UpdatePlayerHP(int hp)
	{
		playerHp = hp;
	}
	
	/// <summary>
	/// Only indices 0 and 1 exist; any other index reads as 0, and UpdatePartyHP ignores it.
	/// </summary>
	public static int GetPartyHP(int index)
	{
		if(index == 0) return partyHp1_.Get();
		if(index == 1) return partyHp2_.Get();
		return 0;
	}
	
	public static void UpdatePartyHP(int index, int hp)
	{
		if(index == 0) partyHp1_.Set(hp);
		if(index == 1) partyHp2_.Set(hp);
	}

	public static int fb_friendship_point { get; private set; }
	public static int game_friendship_point { get; private set; }
	
	// ステージ開始時の現在フレンドシップポイント
	public static void SetFrientShipPoint(int fb, int game)
	{
		fb_friendship_point = fb;
		game_friendship_point = game;		
	}
	
	public static void ResetLevelData()
	{
		restarting = false;

		playerHp = 0;
		
		friendUserId = string.Empty;
		
		// itemInfo is copied to prevItemInfo before it is cleared, and that copy is what gets
		// saved. The mode check reads stageIndex, which this method leaves unchanged, so the flags
		// go under the stage key for Stage and Hell and under the league key otherwise.
		prevItemInfo = itemInfo;
		itemInfo = 0;
		if(GameMode.Stage == GetGameMode() || GetGameMode() == GameMode.Hell)
		{
			PlayerPrefs.SetInt("AUTO_SELL_STAGE", prevItemInfo);
			PlayerPrefs.SetInt("AUTO_SELL_LEAGUE", 0);
		}
		else
		{
			PlayerPrefs.SetInt("AUTO_SELL_LEAGUE", prevItemInfo);
			PlayerPrefs.SetInt("AUTO_SELL_STAGE", 0);
		}
		PlayerPrefs.Save();

		stageExp = 0;
		event_coin = 0;
		event_exp = 0;
		
		for(int i=0; i<slot.Length; i++) slot[i].Set(0);
		for(int i=0; i<pvpSlot.Length; i++) pvpSlot[i].Set(0);
		for(int i=0; i<enemySlot.Length; i++) enemySlot[i].Set(0);
		
		partyHp1_.Set(0);
		partyHp2_.Set(0);
		
		character_list_.Clear();
		enemy_list_.Clear();
		
		playerSkillTimeTable.Clear();
		playerPassiveSkillTimeTable.Clear();
	}
	
	public static void Reset()
	{
		ResetLevelData();
		
		isRankDataUpdated = false;
		rollNoticeList_.Clear ();		

		stageClearTimeTable_.Clear();
	}
	
	public static GameMode GetGameMode()
	{
		// The 80000–99999 test comes before the boss test, so those stages count as Stage.
		// Examples: 0, 25000 and 85000 give Stage, 75000 and 120000 give Boss, 65000 gives Hell,
		// 500 gives PvP, and 50 or the initial -1 give Survivor.
		int stageIndex = stageIndex_.Get();
		if (0 == stageIndex) return GameMode.Stage;					// - チュートリアルステージ
		if (80000 <= stageIndex && stageIndex < 100000) return GameMode.Stage;	// - デイリーステージ
		if (10000 <= stageIndex && stageIndex < 60000) return GameMode.Stage;	// - 本編ステージ
		if (70000 <= stageIndex) return GameMode.Boss;					// - ボスステージ
		if (60000 <= stageIndex) return GameMode.Hell;					// - 地獄ステージ
		if (100 <= stageIndex) return GameMode.PvP;		// - 対戦
		
		return GameMode.Survivor;
	}
	
	public static bool IsPvPMode()
	{
		return GameMode.PvP == GetGameMode();
	}
	
	public static bool IsTutorial()
	{
		return (0 == stageIndex) ? true : false;
	}
	
	public static bool IsEventStage()
	{
		// Event stages are 90000 and up; by GetGameMode's ranges they report Stage below 100000
		// and Boss from 100000.
		return (stageIndex >= 90000) ? true : false;
	}
	
	public static bool IsEventSurvivor()
	{
		if (IsEventStage() == true && bEventDungeonSurvivor == true) return true;
		else return false;
	}
	
	// イベント用ゴールドレートを取得
	public static int GetEventGoldRate()
	{		
		// Falls back to 30 outside event stages or when the stored rate is 0.
		if(IsEventStage() && eventDungeonGoldRate != 0) return eventDungeonGoldRate;
		
		return 30;
	}
	// イベント用経験値レートを取得
	public static int GetEventExpValue()
	{		
		if(IsEventStage() && eventDungeonExpValue != 0) return eventDungeonExpValue;
		
		return 30;
	}
	
	public static void SetItemInfo(ONESHOT_ITEM_TYPE itemType, bool bSet)
	{
		// The type selects one bit of the 32-bit flag word, and the 0x1F mask keeps the shift
		// between 0 and 31, so type 3 sets the value 8.
		if(bSet) itemInfo |= (1 << ((int)itemType & 0x1F));
		else itemInfo &= ~(1 << ((int)itemType & 0x1F));
	}
	
	public static bool CheckItemInfo(ONESHOT_ITEM_TYPE itemType)
	{
		// C# uses only the low five bits of an int shift count, so this tests the same bit that
		// SetItemInfo sets.
		return ((itemInfo & (1 << (int)itemType)) != 0) ? true : false;
	}
	
	public static void ResetItemInfo()
	{
		// Clears the flags only when CommonUtil.GetPlayerPrefsItemInfo differs from the current
		// itemInfo. It then zeroes the stage key on the game-mode screen or when going from games
		// to ready, and the league key anywhere else.
		if(CommonUtil.GetPlayerPrefsItemInfo() != itemInfo)
		{
			itemInfo = 0;
			if(LobbySceneBase.IsCurrentScene(LobbyScene.GameMode) || (LobbySceneBase.IsPrevScene(LobbyScene.Games) && LobbySceneBase.IsCurrentScene(LobbyScene.Ready)))
			{
				PlayerPrefs.SetInt("AUTO_SELL_STAGE", 0);
			}
			else
			{
				PlayerPrefs.SetInt("AUTO_SELL_LEAGUE", 0);
			}
			PlayerPrefs.Save();
		}
	}
	
	// スタートしようとしているアイテムを取得
	public static int GetOneshotItemPrice()
	{
		// Adds the coin cost of every flagged item from type 1 up to MAX that FriendManager does
		// not report as enabled, priced by type. The four checks after the loop add the named
		// battle items' costs under the same two conditions. Example: AUTOPLAY and SKIP flagged,
		// neither enabled, give autoPlayItemCoin plus skipItemCoin from the loop.
		int res = 0;
		
		for(int i=1; i<(int)ONESHOT_ITEM_TYPE.MAX; i++)
		{
			if(CheckItemInfo((ONESHOT_ITEM_TYPE)i) == false) continue;
			if(FriendManager.EnableOneshotItem((ONESHOT_ITEM_TYPE)i)) continue;

			if(i == (int)ONESHOT_ITEM_TYPE.AUTOPLAY)
			{
				res += CommonData.autoPlayItemCoin;
			}
			else if(i == (int)ONESHOT_ITEM_TYPE.AUTOPLAY_BATTLE)
			{
				res += CommonData.autoPlayItemCoin;
			}
			else if(i == (int)ONESHOT_ITEM_TYPE.AUTOSKILL_BATTLE)
			{
				res += CommonData.autoSkillItemCoin;
			}
			else if(i == (int)ONESHOT_ITEM_TYPE.SKIP)
			{
				res += CommonData.skipItemCoin;
			}
			else
			{
				res += CommonData.oneshotItemCoin;
			}
		}
		if(CheckItemInfo(ONESHOT_ITEM_TYPE.DEF_BATTLE_5) && FriendManager.EnableOneshotItem(ONESHOT_ITEM_TYPE.DEF_BATTLE_5) == false)
		{
			res += CommonData.oneshotItemCoin;
		}
		if(CheckItemInfo(ONESHOT_ITEM_TYPE.ATK_BATTLE_5) && FriendManager.EnableOneshotItem(ONESHOT_ITEM_TYPE.ATK_BATTLE_5) == false)
		{
			res += CommonData.oneshotItemCoin;
		}
		if(CheckItemInfo(ONESHOT_ITEM_TYPE.AUTOPLAY_BATTLE) && FriendManager.EnableOneshotItem(ONESHOT_ITEM_TYPE.AUTOPLAY_BATTLE) == false)
		{
			res += CommonData.autoPlayItemCoin;
		}
		if(CheckItemInfo(ONESHOT_ITEM_TYPE.AUTOSKILL_BATTLE) && FriendManager.EnableOneshotItem(ONESHOT_ITEM_TYPE.AUTOSKILL_BATTLE) == false)
		{
			res += CommonData.autoSkillItemCoin;
		}
		
		return res;
	}
	
	public static void swapMyCsn(int index)
	{
		// The slot value is read before it is overwritten, so the two csn values trade places;
		// index must be 0 or 1.
		int res = slot[index].Get();		
		slot[index].Set(myCsn);									// セットしたキャラを交換
		myCsn_.Set(res);										// 自分のキャラを交換
	}
	
	public static void AddExp(int addExp)
	{
		int level;
		int add_exp;
		foreach(CharacterData data in character_list_)
		{
			// Example: addExp 100 with a level exprate of 1.5 gives add_exp 150, and with
			// event_exp 20 stageExp grows by 150 + 3000/100 = 180.
			level = data.level;
			add_exp = addExp;
			
			if(CharacterDataManager.EnableLevelUpData(level))
			{
				sLevelUpData lvUpData = CharacterDataManager.GetLevelUpData(level);
				float rateparam = add_exp;
				if(lvUpData.exprate != 0.0f)
				{
					rateparam *= lvUpData.exprate;
					add_exp = CommonUtil.RoundToInt(rateparam);
				}
			}
			// イベント経験値増量
			stageExp += (add_exp + ((add_exp * event_exp) / 100));
			// The character gets only the rate-scaled value, without the event bonus, and the
			// level-up test compares the new exp against the level read before it.
			data.exp += add_exp;
			
			if(CharacterDataManager.IsLevelUp(level, data.exp, data.character))
			{
				LevelManager.LevelUpPlayer(data.csn, data.character, data.level);
			}
		}
	}
	
	public static bool CheckFriendListUpdate()
	{
		float t = Time.realtimeSinceStartup;
		
		// 10分経過時にフラグが立つ
		if(t - friendListTimeStamp_ >= 600.0f)		// 600
		{
			// The timestamp moves only on a true result, so with the stamp at 0 a call at 650
			// seconds returns true, and the next true needs 1250 seconds or more.
			friendListTimeStamp_ = t;
			return true;
		}
		return false;
	}
	
	public static void initFriendListTime() {
		friendListTimeStamp_ = 0.0f;
	}	
	
	/// <summary>
	/// Replaces all notices. A null value or the first array-end token stops reading, each object
	/// start makes a new notice, and its object end appends it.
	/// </summary>
	public static void ParseRollNotice(LitJson.JsonReader reader)
	{
		rollNoticeList_.Clear ();
		
		RollNotice data = null;
		
		while( reader.Read() )
		{
			// Nullの場合
			if( JsonUtil.IsValueNull( reader ) )
			{
				break;
			}
			
			// 終端なら終了
			if( JsonUtil.IsArrayEndToken( reader ) )
			{
				break;
			}
			
			// 先頭タグの場合
			if( JsonUtil.IsObjectStartToken( reader ) )
			{
				data = new RollNotice();
			}
			// 終端タグの場合
			else if( JsonUtil.IsObjectEndToken( reader ) )
			{
				rollNoticeList_.Add( data );
			}
			// パラメータ読み込み
			else if( JsonUtil.IsPropertyToken( reader ) )
			{
				if( JsonUtil.IsPropertyName( reader, "title" ) )
				{
					data.title = JsonUtil.GetValue( reader );
				}
				else if( JsonUtil.IsPropertyName( reader, "content" ) )
				{
					data.content = JsonUtil.GetValue( reader );
				}
			}
		}
	}
	
	/// <summary>
	/// Notices come out in the order they were parsed, and null is returned when none are left.
	/// </summary>
	public static RollNotice PopRollNotice()
	{
		if ( rollNoticeList_.Count == 0 )
		{
			return null;
		}
		
		RollNotice rollNotice = rollNoticeList_[ 0 ];
		
		rollNoticeList_.RemoveAt( 0 );
		
		return rollNotice;
	}
	
	public static void SetStageClearTime( int stageId, int clearTime )
	{
		if( stageClearTimeTable_.ContainsKey( stageId ) )
		{
			stageClearTimeTable_[ stageId ] = clearTime;
		}
		else
		{
			stageClearTimeTable_.Add( stageId, clearTime );
		}
	}
	
	public static int GetStageClearTime( int stageId )
	{
		if( stageClearTimeTable_.ContainsKey( stageId ) )
		{
			return stageClearTimeTable_[ stageId ];
		}
		// Returns 99999 when no time is recorded for the stage.
		return 99999;
	}
	
	public static int stageClearTimeCount {
		get {
			return stageClearTimeTable_.Count;
		}
	}
	
	public static int GetThemeClearTime( int theme )
	{
		int result = 0;
		
		for ( int i=0;i<stageClearTimeTable_.Count;i++ )
		{
			// The theme is the stage id divided by 10000 with integer division, so stage 20305
			// counts toward theme 2; Keys[i] and Values[i] are paired by position.
			if ( (int)stageClearTimeTable_.Keys[i] / 10000 == theme )
			{
				result = result + stageClearTimeTable_.Values [i]; 
			}
		}		
		return result;
	}
	
	/// <summary>
	/// Daily stages are 80000–84999 and random event stages are 85000–89999, just below
	/// IsEventStage's 90000.
	/// </summary>
	public static bool IsDailyStage()
	{
		if (80000 <= stageIndex && stageIndex < 85000) return true;
		return false;
	}
	
	public static bool IsEventRandomStage()
	{
		if (85000 <= stageIndex && stageIndex < 90000) return true; 
		return false;
	}	
	
	public static void SetGameTip( GameTipType gameTipType )
	{
		// Uses the same one-bit-per-type scheme as SetItemInfo, with the 0x1F mask on the shift.
		gameTip |= (1 << ((int)gameTipType & 0x1F));
	}
	
	public static bool CheckGameTipType( GameTipType gameTipType )
	{
		return ((gameTip & (1 << (int)gameTipType)) != 0) ? true : false;
	}
	
	public static bool GetAutoPlay() {
		// Needs autoPlay set, plus either a stage that is not tutorial, boss or survivor, or the
		// AUTOPLAY item flag; a boss stage with autoPlay on but no AUTOPLAY flag returns false.
		return ((!IsTutorial() && GetGameMode() != GameMode.Boss && !IsSurvivor()) || CheckItemInfo(ONESHOT_ITEM_TYPE.AUTOPLAY)) && autoPlay;
	}
	
	public static bool IsSurvivor()
	{
		// Survivor mode covers stage indices 1–99 and negative ones, and an event stage counts too
		// when bEventDungeonSurvivor is set.
		return (GetGameMode() == GameMode.Survivor || IsEventSurvivor()) ? true : false;
	}
}
