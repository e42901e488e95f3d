/*
 * Each public method builds a JSON object with the chained Detail writer and calls Send, which
 * passes the LogId number, a detail id, the player id and the JSON text to the plugin. The detail
 * id is a value each method picks, such as game mode, price type, grade or step, and 0 when none
 * applies. Some fields are read from FriendManager.myData or SharedData at call time, so what is
 * logged depends on when the method runs relative to the state change. Send catches exceptions
 * from the plugin call, so a failed send does not reach game code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

// 게임 이벤트 로그 (NM 로그). 로그 한 줄을 만들어 FenretoS 플러그인의 로그 수집(SendLog)으로 넘긴다.
public static class NMLog
{
	// ConditionTutorial 의 조건
	public enum TUTORIAL_STEP
	{
		NONE = 0,
		GROWTH = 1,			// 성장 튜토리얼 조건 (강화 시도)
		FIRST_FAILED = 2,	// 첫 스테이지 실패
	}

	// 로그 종류 (logId)
	enum LogId
	{
		/// <summary>
		/// Numbering starts at 1 and follows declaration order, so inserting or reordering members
		/// changes the ids sent.
		/// </summary>
		Login = 1,
		NewUser,
		DownloadCDN,
		TutorialFlow,
		ConditionTutorial,
		GameStart,
		GameEnd,
		GameModeReward,
		MissionComplete,
		MissionReward,
		BuyCash,
		BuyCancel,
		BuyChar,
		BuyItem,
		BuyCoin,
		BuyLife,
		BuyBooster,
		SellChar,
		SellItem,
		EquipItem,
		EnchantChar,
		EnchantItem,
		EvolveChar,
		ComposeChar,
		ViewEvolve,
		SummonsChar,
		GetCharSummonsByMsg,
		CharHistReward,
		GetMessageRewardItem,
		AddFriend,
		RequestFriend,
		InviteFriend,
		InviteFaceBookFriend,
		GiftFPoint,
		GetFPoint,
		ChatOpen,
	}

	// JSON 한 줄을 만든다.
	class Detail
	{
		/// <summary>
		/// Starts with only the opening brace; ToString adds the closing one without changing the
		/// builder.
		/// </summary>
		StringBuilder sb_ = new StringBuilder("{");

		Detail Key(string key)
		{
			// A length above 1 means a field is already written, so a comma goes before the new
			// key.
			if (sb_.Length > 1)
				sb_.Append(',');
			// Keys go out unescaped, so they must not contain quotes or backslashes.
			sb_.Append('"').Append(key).Append("\":");
			return this;
		}

		public Detail Add(string key, long value)
		{
			Key(key).sb_.Append(value);
			return this;
		}

		public Detail Add(string key, float value)
		{
			// Invariant culture keeps a dot as decimal separator whatever the device locale.
			Key(key).sb_.Append(value.ToString(CultureInfo.InvariantCulture));
			return this;
		}

		public Detail Add(string key, bool value)
		{
			Key(key).sb_.Append(value ? "true" : "false");
			return this;
		}

		public Detail Add(string key, string value)
		{
			Key(key);
			Quote(value);
			return this;
		}

		/// <summary>
		/// Writes a JSON array; null writes []. Example: {1, "a", null} gives [1,"a",null].
		/// </summary>
		public Detail Add(string key, IEnumerable values)
		{
			Key(key).sb_.Append('[');
			bool first = true;
			if (values != null)
			{
				foreach (object v in values)
				{
					if (!first)
						sb_.Append(',');
					first = false;
					// Only boxed int and long go out bare; anything else, floats and enums
					// included, is quoted via ToString.
					if (v is int || v is long)
						sb_.Append(v);
					else
						Quote(v == null ? null : v.ToString());
				}
			}
			sb_.Append(']');
			return this;
		}

		// 데이터 객체의 값 속성(숫자, 문자열, bool, 배열)을 하위 객체로
		public Detail AddProperties(string key, object data)
		{
			Key(key);
			// A null object writes "key":null.
			if (data == null)
			{
				sb_.Append("null");
				return this;
			}
			Detail inner = new Detail();
			// Only public instance properties are read; fields are ignored.
			foreach (PropertyInfo property in data.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				// Skips write-only and indexed properties, which GetValue without arguments cannot
				// read.
				if (!property.CanRead || property.GetIndexParameters().Length > 0)
					continue;
				object value;
				try
				{
					value = property.GetValue(data, null);
				}
				catch (Exception)
				{
					continue;	// 응답에 없는 값
				}
				// int and long widen to long, float and double narrow to float, arrays go through
				// the IEnumerable overload; any other value, such as a nested object, list or
				// enum, is dropped.
				if (value is bool)
					inner.Add(property.Name, (bool)value);
				else if (value is int || value is long)
					inner.Add(property.Name, Convert.ToInt64(value));
				else if (value is float || value is double)
					inner.Add(property.Name, Convert.ToSingle(value));
				else if (value is string)
					inner.Add(property.Name, (string)value);
				else if (value is Array)
					inner.Add(property.Name, (IEnumerable)value);
			}
			// The inner builder's ToString closes its brace, so it nests as one object.
			sb_.Append(inner.ToString());
			return this;
		}

		void Quote(string value)
		{
			if (value == null)
			{
				sb_.Append("null");
				return;
			}
			sb_.Append('"');
			foreach (char c in value)
			{
				if (c == '"' || c == '\\')
					sb_.Append('\\').Append(c);
				else if (c < ' ')
					sb_.Append("\\u").Append(((int)c).ToString("x4"));
				else
					sb_.Append(c);
			}
			sb_.Append('"');
		}

		public override string ToString()
		{
			return sb_.ToString() + "}";
		}
	}

	/// <summary>
	/// Short factory so each log call starts its own chain.
	/// </summary>
	static Detail D()
	{
		return new Detail();
	}

	static void Send(LogId logId, int detailId, Detail detail)
	{
		try
		{
			// Read at send time; a null or empty player id goes out as an empty string.
			string pcSeq = Plugins.FenretoS.playerId;
			Plugins.FenretoS.SendLog((int)logId, detailId, string.IsNullOrEmpty(pcSeq) ? string.Empty : pcSeq, detail.ToString());
		}
		catch (Exception e)
		{
			// 로그 수집 실패는 게임 진행에 영향을 주지 않는다.
			Debug.LogWarning("[NMLog] " + logId + " " + e.Message);
		}
	}

	/// <summary>
	/// Zero while myData is null, so logs sent before it loads report 0.
	/// </summary>
	static int UserCoin { get { return FriendManager.myData == null ? 0 : FriendManager.myData.coin; } }
	static int UserCash { get { return FriendManager.myData == null ? 0 : FriendManager.myData.cash; } }

	#region 계정

	// type : 0 - 게임 로그인, 1 - 플랫폼 로그인
	public static void Login(int type)
	{
		// type doubles as the detail id.
		Send(LogId.Login, type, D().Add("type", type));
	}

	public static void NewUser()
	{
		Send(LogId.NewUser, 0, D().Add("nick", FriendManager.myData == null ? string.Empty : FriendManager.myData.nick));
	}

	public static void DownloadCDN(int currentFileCount, int totalFileCount)
	{
		Send(LogId.DownloadCDN, 0, D().Add("cur", currentFileCount).Add("total", totalFileCount));
	}

	#endregion

	#region 튜토리얼

	public static void TutorialFlow(int step)
	{
		// The step doubles as the detail id.
		Send(LogId.TutorialFlow, step, D().Add("step", step));
	}

	public static void ConditionTutorial(int condition)
	{
		// Conditions come from TUTORIAL_STEP as ints, and the value doubles as the detail id.
		Send(LogId.ConditionTutorial, condition, D().Add("condition", condition));
	}

	#endregion

	#region 게임 플레이

	public static void GameStart(int prevCash)
	{
		// Game mode is the detail id. use_cash is prevCash minus current cash, so call after the
		// start cost is taken: prevCash 100 and cash 70 log 30.
		Send(LogId.GameStart, (int)SharedData.GetGameMode(), D()
			.Add("mode", (int)SharedData.GetGameMode())
			.Add("stage", SharedData.stageIndex)
			.Add("prev_cash", prevCash)
			.Add("cash", UserCash)
			.Add("use_cash", prevCash - UserCash));
	}

	public static void GameEnd(int coin, int win = 0, int rating = 0, int winStreak = 0, IList rewards = null, int cash = 0)
	{
		// Mode and stage come from SharedData at call time; null rewards log [].
		Send(LogId.GameEnd, (int)SharedData.GetGameMode(), D()
			.Add("mode", (int)SharedData.GetGameMode())
			.Add("stage", SharedData.stageIndex)
			.Add("coin", coin)
			.Add("win", win)
			.Add("rating", rating)
			.Add("win_streak", winStreak)
			.Add("rewards", rewards)
			.Add("cash", cash));
	}

	public static void GameModeReward(GAME_MODE mode, GamesRewardData participationReward, GamesRewardData rankReward, int rank, float rate)
	{
		// A missing reward row logs id 0.
		Send(LogId.GameModeReward, (int)mode, D()
			.Add("mode", (int)mode)
			.Add("participation", participationReward == null ? 0 : participationReward.id)
			.Add("rank_reward", rankReward == null ? 0 : rankReward.id)
			.Add("rank", rank)
			.Add("rate", rate));
	}

	public static void MissionComplete(int missionId)
	{
		Send(LogId.MissionComplete, missionId, D().Add("mission", missionId));
	}

	public static void MissionReward(int missionId, REWARD_TYPE type, int value)
	{
		Send(LogId.MissionReward, missionId, D().Add("mission", missionId).Add("type", (int)type).Add("value", value));
	}

	#endregion

	#region 구매 / 판매

	public static void BuyCash(int count, int price, string transactionId, string marketTID)
	{
		// cash is myData's balance at call time, not a passed value.
		Send(LogId.BuyCash, 0, D().Add("count", count).Add("price", price).Add("tid", transactionId).Add("market_tid", marketTID).Add("cash", UserCash));
	}

	public static void BuyCancel(int price, string error, string transactionId)
	{
		Send(LogId.BuyCancel, 0, D().Add("price", price).Add("error", error).Add("tid", transactionId));
	}

	public static void BuyChar(int csn, int character, int price, ITEM_PRICE_TYPE priceType, int shopItemId)
	{
		// Price type doubles as the detail id.
		Send(LogId.BuyChar, (int)priceType, D().Add("csn", csn).Add("ctype", character).Add("price", price).Add("price_type", (int)priceType).Add("item", shopItemId));
	}

	public static void BuyItem(long isn, int itemId, int price, ITEM_PRICE_TYPE priceType)
	{
		Send(LogId.BuyItem, (int)priceType, D().Add("isn", isn).Add("item", itemId).Add("price", price).Add("price_type", (int)priceType));
	}

	public static void BuyCoin(int shopItemId, int price, int addCoin)
	{
		// coin is myData's balance at call time.
		Send(LogId.BuyCoin, 0, D().Add("item", shopItemId).Add("price", price).Add("add_coin", addCoin).Add("coin", UserCoin));
	}

	public static void BuyLife(int shopItemId, int price, ITEM_PRICE_TYPE priceType, int addLife)
	{
		Send(LogId.BuyLife, (int)priceType, D().Add("item", shopItemId).Add("price", price).Add("price_type", (int)priceType).Add("add_life", addLife));
	}

	public static void BuyBooster(int shopItemId, int price, int addSec)
	{
		Send(LogId.BuyBooster, 0, D().Add("item", shopItemId).Add("price", price).Add("add_sec", addSec));
	}

	public static void SellChar(int csn, int grade, int addCoin)
	{
		// Grade doubles as the detail id; coin is read from myData at call time.
		Send(LogId.SellChar, grade, D().Add("csn", csn).Add("grade", grade).Add("add_coin", addCoin).Add("coin", UserCoin));
	}

	public static void SellItem(int beforeCoin, long isn, int itemId)
	{
		// add_coin is myData's coin now minus beforeCoin, so call after the sale updates myData:
		// 500 before and 650 now log 150.
		Send(LogId.SellItem, 0, D().Add("isn", isn).Add("item", itemId).Add("add_coin", UserCoin - beforeCoin).Add("coin", UserCoin));
	}

	#endregion

	#region 캐릭터 / 장비 성장

	public static void EquipItem(int csn, long weaponIsn, long armorIsn, long necklaceIsn, long ringIsn)
	{
		Send(LogId.EquipItem, 0, D().Add("csn", csn).Add("weapon", weaponIsn).Add("armor", armorIsn).Add("necklace", necklaceIsn).Add("ring", ringIsn));
	}

	// enhanceData, characterData : 서버 응답 (EnhanceSeverData, EnhanceSeverCharacterData)
	public static void EnchantChar(JSONData enhanceData, JSONData characterData, SourceCharacterSlotContainer sourceSlots, int useCoin)
	{
		// Collects the csn of each material character; a null container or list logs an empty
		// array.
		List<int> sources = new List<int>();
		if (sourceSlots != null && sourceSlots.SourceCharacterDataList != null)
		{
			foreach (CharacterData data in sourceSlots.SourceCharacterDataList)
				sources.Add(data.csn);
		}

		// Each response becomes a nested object of its readable public properties; a null response
		// logs null.
		Send(LogId.EnchantChar, 0, D()
			.AddProperties("result", enhanceData)
			.AddProperties("character", characterData)
			.Add("sources", sources)
			.Add("use_coin", useCoin));
	}

	// enhanceData : 서버 응답 (EquipmentEnhanceSeverData)
	public static void EnchantItem(JSONData enhanceData)
	{
		Send(LogId.EnchantItem, 0, D().AddProperties("result", enhanceData));
	}

	public static void EvolveChar(int character, int csn)
	{
		Send(LogId.EvolveChar, 0, D().Add("ctype", character).Add("csn", csn));
	}

	public static void ComposeChar(int character, int csn, bool retry)
	{
		// retry maps to detail id 1, a first attempt to 0.
		Send(LogId.ComposeChar, retry ? 1 : 0, D().Add("ctype", character).Add("csn", csn).Add("retry", retry));
	}

	public static void ViewEvolve(CharacterData data)
	{
		// data must be non-null; its fields are read directly.
		Send(LogId.ViewEvolve, 0, D().Add("ctype", data.character).Add("csn", data.csn).Add("level", data.level).Add("grade", data.grade));
	}

	public static void SummonsChar(int character, int csn, int prevCount, int count)
	{
		Send(LogId.SummonsChar, 0, D().Add("ctype", character).Add("csn", csn).Add("prev_count", prevCount).Add("count", count));
	}

	public static void GetCharSummonsByMsg(int msgType, int character, int count)
	{
		// Message type doubles as the detail id.
		Send(LogId.GetCharSummonsByMsg, msgType, D().Add("msg_type", msgType).Add("ctype", character).Add("count", count));
	}

	public static void CharHistReward(int theme, int csn)
	{
		// Theme doubles as the detail id.
		Send(LogId.CharHistReward, theme, D().Add("theme", theme).Add("csn", csn));
	}

	public static void GetMessageRewardItem(int sendType, int character, int equipId, int coin, int cash, int life, int fPoint, int csn)
	{
		// sendType doubles as the detail id; every amount is logged as passed, 0 included.
		Send(LogId.GetMessageRewardItem, sendType, D()
			.Add("send_type", sendType)
			.Add("ctype", character)
			.Add("csn", csn)
			.Add("item", equipId)
			.Add("coin", coin)
			.Add("cash", cash)
			.Add("life", life)
			.Add("fpoint", fPoint));
	}

	#endregion

	#region 친구 / 소셜

	public static void AddFriend(string userid, string nick)
	{
		Send(LogId.AddFriend, 0, D().Add("userid", userid).Add("nick", nick));
	}

	public static void RequestFriend(string userid, string nick)
	{
		Send(LogId.RequestFriend, 0, D().Add("userid", userid).Add("nick", nick));
	}

	public static void InviteFriend(string userid)
	{
		Send(LogId.InviteFriend, 0, D().Add("userid", userid));
	}

	public static void InviteFaceBookFriend(List<string> friendIds)
	{
		// The friend count is the detail id; a null list logs 0 and [].
		Send(LogId.InviteFaceBookFriend, friendIds == null ? 0 : friendIds.Count, D().Add("friends", friendIds));
	}

	public static void GiftFPoint(string openid, int point)
	{
		Send(LogId.GiftFPoint, 0, D().Add("openid", openid).Add("fpoint", point));
	}

	public static void GetFPoint(int point)
	{
		Send(LogId.GetFPoint, 0, D().Add("fpoint", point));
	}

	public static void ChatOpen(int channel)
	{
		// Channel doubles as the detail id.
		Send(LogId.ChatOpen, channel, D().Add("channel", channel));
	}

	#endregion
}
