/*
 * Drives the start button for stages and league matches. OnEnable sets the button text and stamina
 * display for the current mode. OnClick checks free plays, stamina or lives and either starts at
 * once or shows a confirm popup that targets StartGame. StartGame checks cash for paid entry, and
 * SendStartGame schedules StartGameRoutine to build a query string and send it through WWWUtil.
 * The success handlers copy the JSON reply into FriendManager and SharedData, then load a scene or
 * restart the level; the failure handlers turn server error strings into popups. isPacketSent_ and
 * isAgreePopupOpen carry state between these steps.
 */
using System.Text;
using LitJson;
using Nettention.Proud;
using UnityEngine;

public class ClickStartGame : MonoBehaviour
{
	/// <summary>
	/// Button caption; OnEnable rewrites it for the mode and moves it horizontally.
	/// </summary>
	public UILabel label;

	/// <summary>
	/// Optional stage cost label; every use is guarded by a bool check, so it may be left
	/// unassigned.
	/// </summary>
	public UILabel label_StageCost;

	public UISprite staminaSprite;

	/// <summary>
	/// Set when a request is built, so further calls to StartGameRoutine return early. A failure
	/// clears it, and so does an in-game restart after onSuccess or onPVPSuccess; loading a scene
	/// from the lobby or onBossStartSuccess leaves it set.
	/// </summary>
	private bool isPacketSent_;

	private int eventStageRequireCash_;

	/// <summary>
	/// Cash recorded just before the request; the success handlers pass it to NMLog.GameStart
	/// because the reply overwrites myData.cash.
	/// </summary>
	private int prevCash_;

	/// <summary>
	/// True once the player has been shown a paid-entry prompt for PvP, Survivor or Boss.
	/// StartGameRoutine sends it as confirm_use_cash=1 in those modes. Only the Survivor, PvP and
	/// Boss branches of OnClick set it back to false when a free life exists.
	/// </summary>
	private bool isAgreePopupOpen;

	private void Start()
	{
		// -1 is the value until an in-game PvP start overwrites it with SharedData.itemInfo.
		SharedData.pvpRetryItemInfo = -1;
	}

	/// <summary>
	/// Both label and staminaSprite are required. If either is missing, the method returns and the
	/// button keeps whatever text and layout it had.
	/// </summary>
	private void OnEnable()
	{
		if (null == label || null == staminaSprite)
		{
			return;
		}
		if (SharedData.GetGameMode() == GameMode.Story || SharedData.GetGameMode() == GameMode.Hell)
		{
			// A negative cost leaves the cost label untouched: it is neither shown nor hidden
			// here.
			int stageCostData = StageDataManager.GetStageCostData(SharedData.stageIndex);
			if ((bool)label_StageCost && stageCostData >= 0)
			{
				label_StageCost.gameObject.SetActive(value: true);
				label_StageCost.text = string.Format(Localization.Localize("CHAPTER10"), stageCostData);
			}
			staminaSprite.gameObject.SetActive(value: true);
			label.text = Localization.Localize("READY1");
			// The caption sits at x = -65.5 while the stamina sprite is visible and is centred at
			// 0 in every other mode.
			CommonUtil.SetLocalPositionX(label.gameObject, -65.5f);
		}
		else
		{
			if ((bool)label_StageCost)
			{
				label_StageCost.gameObject.SetActive(value: false);
			}
			staminaSprite.gameObject.SetActive(value: false);
			// Event stages take their caption from LocalizeStaticCDN, while the other modes use
			// the regular Localize table.
			if (SharedData.IsEventStage())
			{
				label.text = Localization.LocalizeStaticCDN("COMMON112");
			}
			else
			{
				label.text = Localization.Localize("READY2");
			}
			CommonUtil.SetLocalPositionX(label.gameObject, 0f);
		}
	}

	/// <summary>
	/// Checks run in a fixed order: event stage, daily stage, random event stage, and then the game
	/// mode. A stage that is both daily and Story therefore only gets the daily free and paid limit
	/// check, not the stamina check. Each confirm popup passes this object and the method name
	/// StartGame as its confirm target.
	/// </summary>
	private void OnClick()
	{
		if (SharedData.IsEventStage())
		{
			StartGame();
		}
		else if (SharedData.IsDailyStage())
		{
			// The free plays are used up once free_count reaches free_limit. Only then are the
			// paid counters checked.
			if (FriendManager.myData.dailydungeon_free_limit <= FriendManager.myData.dailydungeon_free_count)
			{
				if (FriendManager.myData.dailydungeon_cash_limit <= FriendManager.myData.dailydungeon_cash_count)
				{
					PopupUI.instance.ShowOk(Localization.Localize("DAILYDUNGEON8"), base.gameObject, string.Empty);
				}
				else
				{
					// The first paid run costs DailyDungeonPrice1 and later runs cost
					// DailyDungeonPrice2. Example: cash_limit 2 and cash_count 0 format Price1
					// with 2 runs left of 2; after one paid run, cash_count 1 gives Price2 with 1
					// left of 2.
					string text = string.Format(Localization.Localize("NEWDAILYDUNGEON6"), (FriendManager.myData.dailydungeon_cash_count == 0) ? CommonData.DailyDungeonPrice1 : CommonData.DailyDungeonPrice2, FriendManager.myData.dailydungeon_cash_limit - FriendManager.myData.dailydungeon_cash_count, FriendManager.myData.dailydungeon_cash_limit);
					PopupUI.instance.ShowOkCancel(text, base.gameObject, "StartGame", string.Empty);
				}
			}
			else
			{
				StartGame();
			}
		}
		else if (SharedData.IsEventRandomStage())
		{
			// Follows the same free-then-paid logic as the daily stage, using the random event
			// dungeon counters and prices.
			if (FriendManager.myData.random_event_dungeon_free_limit <= FriendManager.myData.random_event_dungeon_free_cnt)
			{
				if (FriendManager.myData.random_event_dungeon_cash_limit <= FriendManager.myData.random_event_dungeon_cash_cnt)
				{
					PopupUI.instance.ShowOk(Localization.Localize("DAILYDUNGEON8"), base.gameObject, string.Empty);
				}
				else
				{
					string text2 = string.Format(Localization.Localize("NEWDAILYDUNGEON6"), (FriendManager.myData.random_event_dungeon_cash_cnt == 0) ? CommonData.RandomEventDungeonPrice1 : CommonData.RandomEventDungeonPrice2, FriendManager.myData.random_event_dungeon_cash_limit - FriendManager.myData.random_event_dungeon_cash_cnt, FriendManager.myData.random_event_dungeon_cash_limit);
					PopupUI.instance.ShowOkCancel(text2, base.gameObject, "StartGame", string.Empty);
				}
			}
			else
			{
				StartGame();
			}
		}
		else if (SharedData.GetGameMode() == GameMode.Story || SharedData.GetGameMode() == GameMode.Hell)
		{
			// Stamina is compared with the stage cost. Example: life 3 and cost 5 opens the
			// three-button stamina shop popup instead of starting.
			if (FriendManager.myData.life < StageDataManager.GetStageCostData(SharedData.stageIndex))
			{
				PopupUI.instance.ShowThreeButtonStaminaShop(Localization.Localize("ERROR3"), base.gameObject, "MoveToKeyShop", string.Empty, "MoveToLeague");
			}
			else
			{
				StartGame();
			}
		}
		else if (SharedData.GetGameMode() == GameMode.Survivor)
		{
			if (FriendManager.myData.survivor_life > 0)
			{
				StartGame();
				isAgreePopupOpen = false;
			}
			else
			{
				// With no survivor life left, the entry fee for the player's league grade is
				// shown. Confirming calls StartGame with isAgreePopupOpen already set.
				PopupUI.instance.ShowOkCancel(string.Format(Localization.Localize("LOBBY4"), CommonData.LeagueEnteranceFee[FriendManager.myData.survival_league_grade]), base.gameObject, "StartGame", string.Empty);
				isAgreePopupOpen = true;
			}
		}
		else if (SharedData.GetGameMode() == GameMode.PvP)
		{
			// PvP needs characters in both slot 2 and slot 3 (values above 0). Otherwise only an
			// OK popup with no callback is shown.
			if (FriendManager.myData.slot2csn <= 0 || FriendManager.myData.slot3csn <= 0)
			{
				PopupUI.instance.ShowOk(Localization.Localize("LOBBY20"), null, string.Empty);
			}
			else if (FriendManager.myData.pvp_life > 0)
			{
				StartGame();
				isAgreePopupOpen = false;
			}
			else
			{
				PopupUI.instance.ShowOkCancel(string.Format(Localization.Localize("LOBBY19"), CommonData.LeagueEnteranceFee[FriendManager.myData.pvp_league_grade]), base.gameObject, "StartGame", string.Empty);
				isAgreePopupOpen = true;
			}
		}
		else if (SharedData.GetGameMode() == GameMode.Boss)
		{
			if (FriendManager.myData.boss_life > 0)
			{
				StartGame();
				isAgreePopupOpen = false;
			}
			else
			{
				PopupUI.instance.ShowOkCancel(string.Format(Localization.Localize("LOBBY49"), CommonData.LeagueEnteranceFee[FriendManager.myData.boss_league_grade]), base.gameObject, "StartGame", string.Empty);
				isAgreePopupOpen = true;
			}
		}
	}

	/// <summary>
	/// Offers the cash shop when cash is below eventStageRequireCash_, and otherwise continues to
	/// StartGame.
	/// </summary>
	private void CheckEventStageRequireCash()
	{
		if (FriendManager.myData.cash < eventStageRequireCash_)
		{
			PopupUI.instance.ShowOkCancel(Localization.Localize("SHOP3"), base.gameObject, "MoveToCashShop", string.Empty);
		}
		else
		{
			StartGame();
		}
	}

	private void CheckInventoryCount()
	{
		StartGame();
	}

	/// <summary>
	/// Only the last gate before sending. Survivor, PvP and Boss need enough cash for paid entry
	/// when their life count is exactly 0. Story and Hell send directly, because OnClick already
	/// checked stamina and the server reports no-life. Modes other than these five send nothing.
	/// </summary>
	private void StartGame()
	{
		if (SharedData.GetGameMode() == GameMode.Survivor)
		{
			if (FriendManager.myData.survivor_life == 0 && FriendManager.myData.cash < CommonData.survivorStartCrystal)
			{
				PopupUI.instance.ShowOkCancel(Localization.Localize("SHOP3"), base.gameObject, "MoveToCashShop", string.Empty);
			}
			else
			{
				SendStartGame();
			}
		}
		else if (SharedData.GetGameMode() == GameMode.Story)
		{
			SendStartGame();
		}
		else if (SharedData.GetGameMode() == GameMode.Hell)
		{
			SendStartGame();
		}
		else if (SharedData.GetGameMode() == GameMode.PvP)
		{
			if (FriendManager.myData.pvp_life == 0 && FriendManager.myData.cash < CommonData.newbiepvpStartCrystal)
			{
				PopupUI.instance.ShowOkCancel(Localization.Localize("SHOP3"), base.gameObject, "MoveToCashShop", string.Empty);
			}
			else
			{
				SendStartGame();
			}
		}
		else if (SharedData.GetGameMode() == GameMode.Boss)
		{
			if (FriendManager.myData.boss_life == 0 && FriendManager.myData.cash < CommonData.bossStartCrystal)
			{
				PopupUI.instance.ShowOkCancel(Localization.Localize("SHOP3"), base.gameObject, "MoveToCashShop", string.Empty);
			}
			else
			{
				SendStartGame();
			}
		}
	}

	/// <summary>
	/// Records cash and shows the progress UI. Unity's Invoke then calls StartGameRoutine after 1
	/// second, so the request goes out after the start sound and the progress display.
	/// </summary>
	private void SendStartGame()
	{
		prevCash_ = FriendManager.myData.cash;
		AudioManager.PlaySFX("start", 0f);
		Debug.Log("[ProgressUI] show SendStartGame");
		ProgressUI.instance.Show();
		Invoke("StartGameRoutine", 1f);
	}

	private void StartGameRoutine()
	{
		// Repeated clicks or popup confirms during the delay can schedule StartGameRoutine more
		// than once; this guard lets only the first one build a request.
		if (isPacketSent_)
		{
			return;
		}
		isPacketSent_ = true;
		StringBuilder stringBuilder = new StringBuilder(100);
		MyData myData = FriendManager.myData;
		// Before the FRIENDHELP tutorial step is cleared and below stage 10105, any chosen friend
		// is dropped, so no fopenid is sent.
		if (!FriendManager.CheckTutorialCleared(global::TUTORIAL_STEP.FRIENDHELP) && FriendManager.myData.stage < 10105)
		{
			SharedData.friendUserId = string.Empty;
		}
		if (SharedData.GetGameMode() == GameMode.PvP)
		{
			stringBuilder.Append("pvpstart?mypvpscore=").Append(FriendManager.myData.rating);
			// Slots 1 to 3 each add strategyN with the character's strategy as an int, and empty
			// slots are skipped. Example: characters in slots 1 and 3 give
			// "&strategy1=..&strategy3=..".
			for (int i = 1; i <= 3; i++)
			{
				CharacterData myCharacterDataBySlotIndex = FriendManager.GetMyCharacterDataBySlotIndex(i);
				if (myCharacterDataBySlotIndex != null)
				{
					stringBuilder.Append("&strategy").Append(i).Append("=")
						.Append((int)myCharacterDataBySlotIndex.strategyType);
				}
			}
			if (CommonUtil.IsInGame())
			{
				FriendManager.myData.pvprandomitemid = 0;
				// A negative coin balance clears all selected one-shot items before they are
				// encoded.
				if (FriendManager.myData.coin < 0)
				{
					SharedData.itemInfo = 0;
				}
				// The item selection is saved before ResetLevelData, which comes after the item
				// ids are appended.
				SharedData.pvpRetryItemInfo = SharedData.itemInfo;
				// Enum values 1 to 7 are sent as their own numbers as item ids. Three other item
				// types are mapped to 201, 202 and 206 below.
				for (int j = 1; j < 8; j++)
				{
					if (SharedData.CheckItemInfo((ONESHOT_ITEM_TYPE)j))
					{
						stringBuilder.Append("&itemid=").Append(j);
					}
				}
				if (SharedData.CheckItemInfo(ONESHOT_ITEM_TYPE.DEF_BATTLE_5))
				{
					stringBuilder.Append("&itemid=").Append(201);
				}
				if (SharedData.CheckItemInfo(ONESHOT_ITEM_TYPE.ATK_BATTLE_5))
				{
					stringBuilder.Append("&itemid=").Append(202);
				}
				if (SharedData.CheckItemInfo(ONESHOT_ITEM_TYPE.AUTOPLAY_BATTLE))
				{
					stringBuilder.Append("&itemid=").Append(206);
				}
				SharedData.ResetLevelData();
			}
		}
		else if (SharedData.GetGameMode() == GameMode.Boss)
		{
			// Boss requests never carry a friend, so the friend id is cleared here.
			stringBuilder.Append("bossstart?t=1");
			SharedData.friendUserId = string.Empty;
		}
		else if (SharedData.GetGameMode() == GameMode.Survivor)
		{
			stringBuilder.Append("survivalstart?stage=").Append(SharedData.stageIndex);
		}
		else
		{
			stringBuilder.Append("startgame?stage=").Append(SharedData.stageIndex);
			// Only Story and Hell send fopenid. Every other mode clears the friend id so the
			// success handler skips the friend pickup timer.
			if (SharedData.GetGameMode() == GameMode.Story || SharedData.GetGameMode() == GameMode.Hell)
			{
				if (!string.IsNullOrEmpty(SharedData.friendUserId))
				{
					stringBuilder.Append("&fopenid=").Append(SharedData.friendUserId);
				}
				else
				{
					SharedData.friendUserId = string.Empty;
				}
			}
			else
			{
				SharedData.friendUserId = string.Empty;
			}
			FirstStageStartTracking(SharedData.stageIndex);
			if (CommonUtil.IsInGame())
			{
				SharedData.ResetLevelData();
			}
		}
		// This second copy of the item encoding runs in every case except an in-game PvP start,
		// which already appended its items above. This keeps the item ids from being sent twice.
		// Example: a Story stage 10101 with friend abc and item 2 builds
		// "startgame?stage=10101&fopenid=abc&itemid=2".
		if (SharedData.GetGameMode() != GameMode.PvP || !CommonUtil.IsInGame())
		{
			for (int k = 1; k < 8; k++)
			{
				if (SharedData.CheckItemInfo((ONESHOT_ITEM_TYPE)k))
				{
					stringBuilder.Append("&itemid=").Append(k);
				}
			}
			if (SharedData.CheckItemInfo(ONESHOT_ITEM_TYPE.DEF_BATTLE_5))
			{
				stringBuilder.Append("&itemid=").Append(201);
			}
			if (SharedData.CheckItemInfo(ONESHOT_ITEM_TYPE.ATK_BATTLE_5))
			{
				stringBuilder.Append("&itemid=").Append(202);
			}
			if (SharedData.CheckItemInfo(ONESHOT_ITEM_TYPE.AUTOPLAY_BATTLE))
			{
				stringBuilder.Append("&itemid=").Append(206);
			}
		}
		// Each mode reads its own random item id, and PvP, Boss and Survivor also send the
		// paid-entry consent flag. Story, Hell and stage types never send confirm_use_cash.
		int num;
		if (SharedData.GetGameMode() == GameMode.PvP)
		{
			num = myData.pvprandomitemid;
			Plugins.thirdparty.AdjustTrackEvent(PluginsThirdParty.ADJUST_ARENA_MODE);
			stringBuilder.Append("&confirm_use_cash=").Append((!isAgreePopupOpen) ? "0" : "1");
		}
		else if (SharedData.GetGameMode() == GameMode.Boss)
		{
			Plugins.thirdparty.AdjustTrackEvent(PluginsThirdParty.ADJUST_BOSS_MODE);
			num = myData.bossrandomitemid;
			stringBuilder.Append("&confirm_use_cash=").Append((!isAgreePopupOpen) ? "0" : "1");
		}
		else if (SharedData.GetGameMode() == GameMode.Survivor)
		{
			num = myData.survivalrandomitemid;
			Plugins.thirdparty.AdjustTrackEvent(PluginsThirdParty.ADJUST_SURVIVAL_MODE);
			stringBuilder.Append("&confirm_use_cash=").Append((!isAgreePopupOpen) ? "0" : "1");
		}
		else
		{
			num = myData.randomitemid;
		}
		// A random item id of 0 means none, so the parameter is left out.
		if (num != 0)
		{
			stringBuilder.Append("&randomitemid=").Append(num);
		}
		if (SharedData.IsEventRandomStage() && !string.IsNullOrEmpty(SharedData.randomeventOpenid))
		{
			stringBuilder.Append("&random_dungeon_openid=").Append(SharedData.randomeventOpenid);
		}
		// PvP and Boss have their own success handlers because their replies have different
		// fields. Boss also has its own failure handler; every other mode shares onFail.
		if (SharedData.GetGameMode() == GameMode.PvP)
		{
			WWWUtil.instance.Get(stringBuilder.ToString(), base.gameObject, "onPVPSuccess", "onFail", true, false);
		}
		else if (SharedData.GetGameMode() == GameMode.Boss)
		{
			WWWUtil.instance.Get(stringBuilder.ToString(), base.gameObject, "onBossStartSuccess", "onBossStartFail", true, false);
		}
		else
		{
			WWWUtil.instance.Get(stringBuilder.ToString(), base.gameObject, "onSuccess", "onFail", true, false);
		}
	}

	private void FirstStageStartTracking(int nStageIdx)
	{
		// Each of the six zone constants is tracked once per device. The PlayerPrefs key "STAGE_"
		// plus the index is set to 1 after the first Adjust event, so later starts of the same
		// stage are not reported again.
		if (nStageIdx == PluginsThirdParty.ADJUST_ZONE1_CLEAR || nStageIdx == PluginsThirdParty.ADJUST_ZONE2_CLEAR || nStageIdx == PluginsThirdParty.ADJUST_ZONE3_CLEAR || nStageIdx == PluginsThirdParty.ADJUST_ZONE4_CLEAR || nStageIdx == PluginsThirdParty.ADJUST_ZONE5_CLEAR || nStageIdx == PluginsThirdParty.ADJUST_ZONE6_CLEAR)
		{
			string text = $"STAGE_{nStageIdx}";
			if (PlayerPrefs.GetInt(text, 0) == 0)
			{
				PlayerPrefs.SetInt(text, 1);
				Plugins.thirdparty.AdjustTrackEvent(nStageIdx);
				Debug.Log("[ADJUST] Tracking strStage : " + text + "nStageIdx : " + nStageIdx);
			}
		}
	}

	private void onSuccess(string result)
	{
		// These hold, in order, the server time, the life charge time, the pickup reset time and
		// the survival charge time. They are collected during parsing and used after it, so the
		// order of keys in the reply does not matter. The survival charge time is only stored.
		long num = 0L;
		long num2 = 0L;
		long num3 = 0L;
		long num4 = 0L;
		// Reset before parsing so that a reply without initial_score or initial_coin leaves 0
		// rather than a value from an earlier run.
		SharedData.initial_score = 0;
		SharedData.initial_coin = 0;
		JsonReader jsonReader = new JsonReader(result);
		// The reader moves through every token; each known property name reads its value. Unknown
		// keys are skipped.
		while (jsonReader.Read())
		{
			if (JsonUtil.IsPropertyName(jsonReader, "gamekey"))
			{
				SharedData.gameKey = JsonUtil.GetValue(jsonReader);
			}
			else if (JsonUtil.IsPropertyName(jsonReader, "life"))
			{
				Plugins.thirdparty.trackKey(JsonUtil.GetValueInt(jsonReader));
				FriendManager.myData.life = JsonUtil.GetValueInt(jsonReader);
			}
			else if (JsonUtil.IsPropertyName(jsonReader, "cash"))
			{
				Plugins.thirdparty.trackCash(JsonUtil.GetValueInt(jsonReader));
				FriendManager.myData.cash = JsonUtil.GetValueInt(jsonReader);
			}
			else if (JsonUtil.IsPropertyName(jsonReader, "coin"))
			{
				Plugins.thirdparty.trackCoin(JsonUtil.GetValueInt(jsonReader));
				FriendManager.myData.coin = JsonUtil.GetValueInt(jsonReader);
			}
			else if (JsonUtil.IsPropertyName(jsonReader, "friendship_pnt"))
			{
				Plugins.thirdparty.trackHeart(JsonUtil.GetValueInt(jsonReader));
				FriendManager.myData.friendship = JsonUtil.GetValueInt(jsonReader);
			}
			else if (JsonUtil.IsPropertyName(jsonReader, "now"))
			{
				num = JsonUtil.GetValueLong(jsonReader);
			}
			else if (JsonUtil.IsPropertyName(jsonReader, "lifecharge"))
			{
				num2 = JsonUtil.GetValueLong(jsonReader);
			}
			else if (JsonUtil.IsPropertyName(jsonReader, "pickup_reset_dt"))
			{
				num3 = JsonUtil.GetValueLong(jsonReader);
			}
			else if (JsonUtil.IsPropertyName(jsonReader, "survival_life"))
			{
				FriendManager.myData.survivor_life = JsonUtil.GetValueInt(jsonReader);
			}
			else if (JsonUtil.IsPropertyName(jsonReader, "survival_charge_dt"))
			{
				num4 = JsonUtil.GetValueLong(jsonReader);
			}
			else if (JsonUtil.IsPropertyName(jsonReader, "event_coin"))
			{
				SharedData.event_coin = JsonUtil.GetValueInt(jsonReader);
				// Daily and random event stages ignore the server's event_coin and always keep 0.
				if (SharedData.IsDailyStage() || SharedData.IsEventRandomStage())
				{
					SharedData.event_coin = 0;
				}
			}
			else if (JsonUtil.IsPropertyName(jsonReader, "event_exp"))
			{
				SharedData.event_exp = JsonUtil.GetValueInt(jsonReader);
			}
			else if (JsonUtil.IsPropertyName(jsonReader, "mission_list"))
			{
				MissionManager.UpdateMissionList(jsonReader, true, false, false);
			}
			else if (JsonUtil.IsPropertyName(jsonReader, "stage_data"))
			{
				StageDataManager.UpdateStageData(SharedData.stageIndex.ToString(), jsonReader, result);
			}
			else if (JsonUtil.IsPropertyName(jsonReader, "initial_score"))
			{
				SharedData.initial_score = JsonUtil.GetValueInt(jsonReader);
			}
			else if (JsonUtil.IsPropertyName(jsonReader, "initial_coin"))
			{
				SharedData.initial_coin = JsonUtil.GetValueInt(jsonReader);
			}
			else if (JsonUtil.IsPropertyName(jsonReader, "gameItem"))
			{
				FriendManager.ParseMyOneshotItemData(jsonReader, false);
			}
		}
		// The life charge timer is only set up when lifecharge was present and non-zero.
		if (num2 != 0L)
		{
			TimerManager.instance.SetupLifeChargeTimer(num, num2);
		}
		if (!string.IsNullOrEmpty(SharedData.friendUserId))
		{
			// If the friend is not found among the known users, RandomFriendData receives the
			// pickup timer instead.
			UserData userData = FriendManager.FindUserData(SharedData.friendUserId);
			if (userData == null)
			{
				userData = FriendManager.RandomFriendData;
			}
			userData.pickup_timer.Setup(num, num3);
		}
		SharedData.exp_boosted = !TimerManager.instance.expBoosterData.CheckRemainTime();
		if (SharedData.GetGameMode() == GameMode.Story || SharedData.GetGameMode() == GameMode.Hell)
		{
			// Stage and survivor play counters go up only after the server has accepted the start.
			FriendManager.stagePlayCount++;
			if (SharedData.CheckItemInfo(ONESHOT_ITEM_TYPE.AUTOSKILL))
			{
				SharedData.autoPlay = true;
			}
		}
		else if (SharedData.GetGameMode() == GameMode.Survivor)
		{
			FriendManager.survivorPlayCount++;
		}
		if (SharedData.IsDailyStage())
		{
			// Mirrors OnClick's free-then-paid check. Example: free_limit 3 and free_count 2 uses
			// the last free run (count becomes 3), and the next success increments cash_count.
			if (FriendManager.myData.dailydungeon_free_limit > FriendManager.myData.dailydungeon_free_count)
			{
				FriendManager.myData.dailydungeon_free_count++;
			}
			else
			{
				FriendManager.myData.dailydungeon_cash_count++;
			}
		}
		else if (SharedData.IsEventRandomStage())
		{
			if (FriendManager.myData.random_event_dungeon_free_limit > FriendManager.myData.random_event_dungeon_free_cnt)
			{
				FriendManager.myData.random_event_dungeon_free_cnt++;
			}
			else
			{
				FriendManager.myData.random_event_dungeon_cash_cnt++;
			}
		}
		if (FriendManager.IsTutorialPlaying(global::TUTORIAL_STEP.STAGE_1_1))
		{
			FriendManager.SendTutorialEnd(global::TUTORIAL_STEP.STAGE_1_1, null, null);
			NMLog.TutorialFlow(10);
		}
		NMLog.GameStart(prevCash_);
		// From the lobby the game scene is loaded. Inside a game the level restarts in place and
		// the send guard is cleared, because this component stays alive and must be able to send
		// again.
		if (CommonUtil.IsInLobby())
		{
			LoadingMain.LoadLevel("sceneBase");
		}
		else
		{
			isPacketSent_ = false;
			LevelManager.instance.Restart();
		}
	}

	private void onPVPSuccess(string result)
	{
		long num = 0L;
		long num2 = 0L;
		SharedData.leagueShopOpen = true;
		// Old opponents are cleared first so that match_data fills the list with only the new
		// opponent.
		FriendManager.enemyData.character_list.Clear();
		JsonReader jsonReader = new JsonReader(result);
		while (jsonReader.Read())
		{
			if (JsonUtil.IsPropertyName(jsonReader, "gamekey"))
			{
				SharedData.gameKey = JsonUtil.GetValue(jsonReader);
			}
			else if (JsonUtil.IsPropertyName(jsonReader, "cash"))
			{
				Plugins.thirdparty.trackCash(JsonUtil.GetValueInt(jsonReader));
				FriendManager.myData.cash = JsonUtil.GetValueInt(jsonReader);
			}
			else if (JsonUtil.IsPropertyName(jsonReader, "coin"))
			{
				Plugins.thirdparty.trackCoin(JsonUtil.GetValueInt(jsonReader));
				FriendManager.myData.coin = JsonUtil.GetValueInt(jsonReader);
			}
			else if (JsonUtil.IsPropertyName(jsonReader, "pvp_life"))
			{
				FriendManager.myData.pvp_life = JsonUtil.GetValueInt(jsonReader);
			}
			else if (JsonUtil.IsPropertyName(jsonReader, "now"))
			{
				num = JsonUtil.GetValueLong(jsonReader);
			}
			else if (JsonUtil.IsPropertyName(jsonReader, "pvp_charge_dt") || JsonUtil.IsPropertyName(jsonReader, "pvp_newbie_charge_dt"))
			{
				num2 = JsonUtil.GetValueLong(jsonReader);
			}
			else if (JsonUtil.IsPropertyName(jsonReader, "mission_list"))
			{
				MissionManager.UpdateMissionList(jsonReader, true, false, false);
			}
			else if (JsonUtil.IsPropertyName(jsonReader, "match_data"))
			{
				FriendManager.ParseEnemyData(jsonReader);
			}
			else if (JsonUtil.IsPropertyName(jsonReader, "gameItem"))
			{
				FriendManager.ParseMyOneshotItemData(jsonReader, false);
			}
		}
		// The PvP timer is set up even when now or the charge time was missing and stayed 0,
		// unlike the life timer in onSuccess.
		TimerManager.instance.SetupPVPChargeTimer(num, num2);
		// The newbie and normal PvP play counters are kept apart using b_newbiePvp.
		if (!FriendManager.b_newbiePvp)
		{
			FriendManager.pvpPlayCount++;
		}
		else
		{
			FriendManager.newbiePvpPlayCount++;
		}
		NMLog.GameStart(prevCash_);
		if (CommonUtil.IsInLobby())
		{
			LoadingMain.LoadLevel("sceneBase_pvp");
		}
		else
		{
			isPacketSent_ = false;
			LevelManager.instance.Restart();
		}
	}

	private void onFail(string error)
	{
		// Cleared first so that any retry, including the confirm callbacks below, can send a new
		// request.
		isPacketSent_ = false;
		if ("no-life" == error)
		{
			PopupUI.instance.ShowOkCancel(Localization.Localize("ERROR3"), base.gameObject, "MoveToKeyShop", string.Empty);
		}
		else if ("startgame-pickup-cooltime" == error)
		{
			PopupUI.instance.ShowOk(Localization.Localize("ERROR7"), null, string.Empty);
		}
		else if (error == "in-calculate-time")
		{
			PopupUI.instance.ShowOk(Localization.Localize("ERROR108"), base.gameObject, "MoveToGameMode");
			SharedData.leagueShopOpen = false;
		}
		else if ("no-match-data" == error)
		{
			PopupUI.instance.ShowOk(Localization.Localize("ERROR21"), null, string.Empty);
		}
		else if ("too-many-game-start-request" == error)
		{
			PopupUI.instance.ShowOk(Localization.Localize("ERROR21"), null, string.Empty);
		}
		else if ("startgame-play-limit" == error)
		{
			PopupUI.instance.ShowOk(Localization.Localize("ERROR33"), null, string.Empty);
		}
		else if ("not-enough-cash" == error)
		{
			PopupUI.instance.ShowOkCancel(Localization.Localize("SHOP3"), base.gameObject, "MoveToCashShop", string.Empty);
		}
		else if ("punished-play" == error)
		{
			ShowPunishedPlayPopup();
		}
		else if ("closed-weekday-dungeon" == error)
		{
			PopupUI.instance.ShowOkCancel(Localization.Localize("DAILYDUNGEON9"), base.gameObject, "MoveToMainLobby", string.Empty);
		}
		else if ("not-play-end-stage" == error)
		{
			// Picks the lock message by mode: PvP gives GAMEMODE_LOCK1, Survivor gives
			// GAMEMODE_LOCK2, and every other mode gives GAMEMODE_LOCK3.
			int num = ((SharedData.GetGameMode() != GameMode.PvP) ? ((SharedData.GetGameMode() != GameMode.Survivor) ? 3 : 2) : 1);
			PopupUI.instance.ShowOk(Localization.LocalizeStaticCDN($"GAMEMODE_LOCK{num}"), null, string.Empty);
		}
		else if ("no-pvp-life" == error)
		{
			// The server reported no life, so the paid-entry prompt is shown again. Setting
			// isAgreePopupOpen makes the retried request send confirm_use_cash=1.
			PopupUI.instance.ShowOkCancel(string.Format(Localization.Localize("LOBBY19"), CommonData.LeagueEnteranceFee[FriendManager.myData.pvp_league_grade]), base.gameObject, "StartGame", string.Empty);
			isAgreePopupOpen = true;
		}
		else if ("no-survival-life" == error)
		{
			PopupUI.instance.ShowOkCancel(string.Format(Localization.Localize("LOBBY4"), CommonData.LeagueEnteranceFee[FriendManager.myData.survival_league_grade]), base.gameObject, "StartGame", string.Empty);
			isAgreePopupOpen = true;
		}
		else if ("no-boss-life" == error)
		{
			PopupUI.instance.ShowOkCancel(string.Format(Localization.Localize("LOBBY49"), CommonData.LeagueEnteranceFee[FriendManager.myData.boss_league_grade]), base.gameObject, "StartGame", string.Empty);
			isAgreePopupOpen = true;
		}
		else if ("startgame-not-enough-money" == error)
		{
			PopupUI.instance.ShowOkCancel(Localization.Localize("SHOP3"), base.gameObject, "MoveToCashShop", string.Empty);
		}
		else if ("closed-random-dungeon" == error)
		{
			if (SharedData.IsDailyStage())
			{
				PopupUI.instance.ShowOk(Localization.Localize("DAILYDUNGEON9"), null, string.Empty);
			}
			else
			{
				PopupUI.instance.ShowOk(Localization.Localize("RANDOMEVENTDUNGEON8"), null, string.Empty);
			}
		}
		else if ("complete-random-dungeon" == error)
		{
			PopupUI.instance.ShowOk(Localization.Localize("RANDOMEVENTDUNGEON8"), null, string.Empty);
		}
		else
		{
			// Unknown errors become a numeric code. Its absolute value picks the message key and
			// the signed code fills it in; for example, a code of -5 reads ERROR_COMMENT5,
			// formatted with -5. Confirming goes to LoadTitle.
			int num2 = Error.StringToCode(error);
			PopupUI.instance.ShowOk(string.Format(Localization.Localize($"ERROR_COMMENT{Mathf.Abs(num2)}"), num2), base.gameObject, "LoadTitle");
		}
	}

	/// <summary>
	/// Survivor, PvP (newbie or normal) and Boss each have their own punishment text. Every other
	/// mode falls back to the generic error popup for the punished-play code and then goes to
	/// LoadTitle.
	/// </summary>
	private void ShowPunishedPlayPopup()
	{
		Punish punish = Punish.None;
		GameMode gameMode = SharedData.GetGameMode();
		int num;
		switch (gameMode)
		{
		case GameMode.Survivor:
			punish = Punish.SurvivalPlay;
			break;
		case GameMode.PvP:
			if (FriendManager.b_newbiePvp)
			{
				punish = Punish.PVPNewbiePlay;
			}
			else
			{
				punish = Punish.PVPPlay;
			}
			break;
		case GameMode.Boss:
			punish = Punish.BossPlay;
			break;
		default:
			num = Error.StringToCode("punished-play");
			PopupUI.instance.ShowOk(string.Format(Localization.Localize($"ERROR_COMMENT{Mathf.Abs(num)}"), num), base.gameObject, "LoadTitle");
			return;
		}
		PopupUI.instance.ShowOk(FriendManager.GetPunishText(punish), null, string.Empty);
	}

	/// <summary>
	/// Unlike the other success handlers, this one loads sceneBase whether the player is in the
	/// lobby or in a game, and leaves isPacketSent_ set.
	/// </summary>
	private void onBossStartSuccess(string result)
	{
		SharedData.leagueShopOpen = true;
		JsonReader jsonReader = new JsonReader(result);
		while (jsonReader.Read())
		{
			if (JsonUtil.IsPropertyName(jsonReader, "gamekey"))
			{
				SharedData.gameKey = JsonUtil.GetValue(jsonReader);
			}
			else if (JsonUtil.IsPropertyName(jsonReader, "coin"))
			{
				Plugins.thirdparty.trackCoin(JsonUtil.GetValueInt(jsonReader));
				FriendManager.myData.coin = JsonUtil.GetValueInt(jsonReader);
			}
			else if (JsonUtil.IsPropertyName(jsonReader, "cash"))
			{
				Plugins.thirdparty.trackCash(JsonUtil.GetValueInt(jsonReader));
				FriendManager.myData.cash = JsonUtil.GetValueInt(jsonReader);
			}
			else if (JsonUtil.IsPropertyName(jsonReader, "mission_list"))
			{
				MissionManager.UpdateMissionList(jsonReader, true, false, false);
			}
			else if (JsonUtil.IsPropertyName(jsonReader, "boss_life"))
			{
				FriendManager.myData.boss_life = JsonUtil.GetValueInt(jsonReader);
			}
			else if (JsonUtil.IsPropertyName(jsonReader, "boss_id"))
			{
				FriendManager.myData.boss_id = JsonUtil.GetValueInt(jsonReader);
			}
			else if (JsonUtil.IsPropertyName(jsonReader, "gameItem"))
			{
				FriendManager.ParseMyOneshotItemData(jsonReader, false);
			}
		}
		LoadingMain.LoadLevel("sceneBase");
		NMLog.GameStart(prevCash_);
	}

	private void onBossStartFail(string error)
	{
		isPacketSent_ = false;
		// Play limit, missing item and not-enough-money all show the same ERROR33 popup with no
		// callback.
		if (error == "startgame-play-limit")
		{
			PopupUI.instance.ShowOk(Localization.Localize("ERROR33"), null, string.Empty);
			return;
		}
		if (error == "startgame-no-exist-item")
		{
			PopupUI.instance.ShowOk(Localization.Localize("ERROR33"), null, string.Empty);
			return;
		}
		if (error == "startgame-not-enough-money")
		{
			PopupUI.instance.ShowOk(Localization.Localize("ERROR33"), null, string.Empty);
			return;
		}
		if (error == "in-calculate-time")
		{
			PopupUI.instance.ShowOk(Localization.Localize("ERROR108"), base.gameObject, "MoveToGameMode");
			SharedData.leagueShopOpen = false;
			return;
		}
		if (error == "no-match-data")
		{
			PopupUI.instance.ShowOk(Localization.Localize("ERROR21"), null, string.Empty);
			return;
		}
		if (error == "punished-play")
		{
			ShowPunishedPlayPopup();
			return;
		}
		// Any other error uses the same ERROR_COMMENT lookup as onFail and then goes to LoadTitle.
		int num = Error.StringToCode(error);
		PopupUI.instance.ShowOk(string.Format(Localization.Localize($"ERROR_COMMENT{Mathf.Abs(num)}"), num), base.gameObject, "LoadTitle");
	}

	/// <summary>
	/// Reads only the coin value from the reply, updates it and raises UI_UPDATE so displays
	/// refresh, then continues the normal send path with SendStartGame.
	/// </summary>
	private void onSuccessOneShotTutorial(string text)
	{
		JsonReader jsonReader = new JsonReader(text);
		while (jsonReader.Read())
		{
			if (JsonUtil.IsPropertyName(jsonReader, "coin"))
			{
				Plugins.thirdparty.trackCoin(JsonUtil.GetValueInt(jsonReader));
				FriendManager.myData.coin = JsonUtil.GetValueInt(jsonReader);
				SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_UPDATE));
			}
		}
		SendStartGame();
	}
}
