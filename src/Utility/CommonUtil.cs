/*
 * Shared helpers for the lobby and game screens. Stage indexes are packed as theme * 10000 + 100 +
 * stage, and the progress, next-stage and final-theme checks all decode them with / 10000 and %
 * 100. One-shot item choices are stored as a bit mask in PlayerPrefs, with one key for Stage/Hell
 * modes and another for every other mode. Party buffs are found by looking for a value shared by
 * two or three party members and mapping it onto consecutive PARTY_BUFF values. The rest maps
 * reward types to sprite names and text, formats and parses numbers, lets only one handler take
 * the back key each frame, and wraps Transform, tween and NGUI texture setup.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

// 여러 화면에서 같이 쓰는 도움 함수
public static class CommonUtil
{
	#region 스테이지 / 테마

	/// <summary>
	/// Used as the last theme in GetNextStageIndex and IsFinalTheme, and as the upper clamp in
	/// GetRoundOffset.
	/// </summary>
	public const int NumOfTheme = 6;			// 일반 던전 테마 수 (Nature ~ Hero)
	public const int NumOfStagePerTheme = 15;	// 테마당 던전 수
	/// <summary>
	/// Defined from NumOfStagePerTheme, so it changes whenever that value changes.
	/// </summary>
	public const int BoxGoldStandardOffset = NumOfStagePerTheme;	// 상자 골드 기준 진행도

	// 스테이지 번호 : 테마 * 10000 + 100 + 던전 번호 (예: 10101)
	public static int MakeStageIndex(int theme, int stage)
	{
		// Example: theme 2, stage 7 gives 20107. The stage must stay below 100, because readers
		// recover it with % 100.
		return theme * 10000 + 100 + stage;
	}

	public static StageTheme GetStageTheme(int stageIndex)
	{
		// Integer division drops the "100 + stage" part, so 30115 gives theme 3. No range check is
		// done on the result.
		return (StageTheme)(stageIndex / 10000);
	}

	/// <summary>
	/// The theme argument is ignored, and every theme reports the same count.
	/// </summary>
	public static int GetNumOfStagePerTheme(int theme)
	{
		return NumOfStagePerTheme;
	}

	// 클리어한 스테이지 다음에 열리는 스테이지 (마지막 스테이지면 그대로)
	public static int GetNextStageIndex(int stageIndex)
	{
		// Trace: 10107 gives 10108; 10115 (last stage of theme 1) gives 20101; 60115 is returned
		// unchanged; any index below 10000, such as 0, gives 10101.
		int theme = stageIndex / 10000;
		int stage = stageIndex % 100;
		if (theme < 1)
			return MakeStageIndex(1, 1);
		if (stage < GetNumOfStagePerTheme(theme))
			return MakeStageIndex(theme, stage + 1);
		if (theme < NumOfTheme)
			return MakeStageIndex(theme + 1, 1);
		return stageIndex;
	}

	public static StageTheme GetNextStageTheme(int stageIndex)
	{
		return GetStageTheme(GetNextStageIndex(stageIndex));
	}

	public static bool IsFinalTheme(int stageIndex)
	{
		// Any index whose theme number is 6 or more counts as final.
		return (int)GetStageTheme(stageIndex) >= NumOfTheme;
	}

	public static bool IsFinalStageInTheme(int stageIndex, StageTheme theme)
	{
		// The match must be exact. For theme 2 only 20115 returns true.
		return stageIndex == MakeStageIndex((int)theme, GetNumOfStagePerTheme((int)theme));
	}

	// 테마의 마지막 던전까지 클리어했는가
	public static bool IsClearedTheme(int theme)
	{
		// Treats the player's stored stage as a progress index. For theme 1, any value from 10115
		// upward passes, including every index in a later theme.
		return FriendManager.myData.stage >= MakeStageIndex(theme, GetNumOfStagePerTheme(theme));
	}

	public static bool checkClearedTheme(StageTheme theme)
	{
		return IsClearedTheme((int)theme);
	}

	// 영웅(헬) 던전은 3 던전씩 일반 테마의 배경을 쓴다.
	public static StageTheme GetHeroStageDungeonTheme(int stageIndex)
	{
		// Stage 0 is treated as stage 1. Stages 1–3 map to theme 1, 4–6 to theme 2, and so on; for
		// example, stage 14 gives (13 / 3) + 1 = 5.
		int stage = Math.Max(1, stageIndex % 100);
		int theme = (stage - 1) / 3 + 1;
		// Higher stages are capped at StageTheme.Star's numeric value.
		if (theme > (int)StageTheme.Star)
			theme = (int)StageTheme.Star;
		return (StageTheme)theme;
	}

	// 난이도 계산용 진행도 : 생존전은 라운드, 그 외는 처음부터 센 던전 번호
	public static int GetRoundOffset(bool currentStage)
	{
		// In survival mode the round comes from LevelRoundData when it exists. Without it, the
		// code falls back to stage counting.
		if (SharedData.IsSurvivor() && LevelRoundData.instance != null)
			return LevelRoundData.instance.GetCurrentRound();

		int stageIndex = currentStage ? SharedData.stageIndex : FriendManager.myData.stage;
		int theme = Mathf.Clamp(stageIndex / 10000, 1, NumOfTheme);
		// Example: 30105 gives (3 - 1) * 15 + 5 = 35. An index of 0 is clamped to theme 1, stage
		// 1, which gives 1.
		return (theme - 1) * NumOfStagePerTheme + Math.Max(1, stageIndex % 100);
	}

	public static string GetThemeSpriteName(int theme)
	{
		// Any number outside the listed themes yields an empty name.
		switch ((StageTheme)theme)
		{
		case StageTheme.Nature: return "ico_theme_nature";
		case StageTheme.Swamp: return "ico_theme_swamp";
		case StageTheme.Darkness: return "ico_theme_darkness";
		case StageTheme.Fire: return "ico_theme_flame";
		case StageTheme.Star: return "ico_theme_star";
		case StageTheme.Hero: return "ico_theme_hero";
		case StageTheme.Daily: return "ico_theme_dailydungeon_0";
		case StageTheme.Event: return "ico_theme_balloons";
		default: return string.Empty;
		}
	}

	#endregion

	#region 인벤토리

	/// <summary>
	/// Static and not const, so these two limits can be replaced at runtime; both default to 50.
	/// </summary>
	public static int MaxCharacterCount = 50;		// 서버 char_inven_cnt
	public static int MaxEquipmentCount = 50;		// 서버 item_inven_cnt
	/// <summary>
	/// Expansion adds 5 slots at a time and stops at 200 slots, for a cost of 10 crystals per
	/// expansion.
	/// </summary>
	public const int InvenExtendCount = 5;			// 한 번에 늘어나는 칸
	public const int MaxChracterExtendCount = 200;	// 캐릭터 칸 최대
	public const int MaxEquipmentExtendCount = 200;	// 장비 칸 최대
	public const int CharacterInvenExtendCost = 10;	// 확장 가격(크리스탈)
	public const int EquipInvenExtendCost = 10;

	#endregion

	#region 원샷 아이템 선택 저장 (PlayerPrefs)

	static string GetItemInfoKey()
	{
		GameMode mode = SharedData.GetGameMode();
		// Stage and Hell modes share one saved selection, and all other modes share the other key.
		return (mode == GameMode.Stage || mode == GameMode.Hell) ? "AUTO_SELL_STAGE" : "AUTO_SELL_LEAGUE";
	}

	static int ItemBit(ONESHOT_ITEM_TYPE itemType)
	{
		// Masking to 0–31 keeps the shift inside a 32-bit int. Because of this, type numbers 32
		// apart share a bit; for example, type 33 maps to bit 1 (value 2).
		return 1 << ((int)itemType & 0x1F);
	}

	public static int GetPlayerPrefsItemInfo()
	{
		// A missing key reads as 0, meaning no item is selected.
		return PlayerPrefs.GetInt(GetItemInfoKey(), 0);
	}

	public static bool CheckPlayerPrefsItemInfo(ONESHOT_ITEM_TYPE itemType)
	{
		return (GetPlayerPrefsItemInfo() & ItemBit(itemType)) != 0;
	}

	public static void SetPlayerPrefsItemInfo(ONESHOT_ITEM_TYPE itemType, bool set)
	{
		// Reads the whole mask, flips one bit and writes it back. Save flushes immediately, so the
		// change persists even if the app is killed.
		int info = GetPlayerPrefsItemInfo();
		if (set)
			info |= ItemBit(itemType);
		else
			info &= ~ItemBit(itemType);
		PlayerPrefs.SetInt(GetItemInfoKey(), info);
		PlayerPrefs.Save();
	}

	// 같이 쓸 수 없는 아이템, 아직 쓸 수 없는 아이템은 선택을 푼다.
	public static void CheckExceptionItemInfo()
	{
		// When both are set, auto play wins and auto skill is cleared, for normal and battle modes
		// alike.
		if (CheckPlayerPrefsItemInfo(ONESHOT_ITEM_TYPE.AUTOPLAY) && CheckPlayerPrefsItemInfo(ONESHOT_ITEM_TYPE.AUTOSKILL))
			SetPlayerPrefsItemInfo(ONESHOT_ITEM_TYPE.AUTOSKILL, false);
		if (CheckPlayerPrefsItemInfo(ONESHOT_ITEM_TYPE.AUTOPLAY_BATTLE) && CheckPlayerPrefsItemInfo(ONESHOT_ITEM_TYPE.AUTOSKILL_BATTLE))
			SetPlayerPrefsItemInfo(ONESHOT_ITEM_TYPE.AUTOSKILL_BATTLE, false);
		// Skip stays selectable only once progress reaches the first stage of the Star theme.
		if (CheckPlayerPrefsItemInfo(ONESHOT_ITEM_TYPE.SKIP) && FriendManager.myData.stage < MakeStageIndex((int)StageTheme.Star, 1))
			SetPlayerPrefsItemInfo(ONESHOT_ITEM_TYPE.SKIP, false);
	}

	#endregion

	#region 캐릭터

	public static string GetAtkTypeText(AttackType type)
	{
		// The localization key is "ATKTYPE" plus the enum's numeric value.
		return Localization.Localize("ATKTYPE" + (int)type);
	}

	public static void SetLevelText(UILabel label, int character, int level)
	{
		if (label == null)
			return;
		bool isMax = level >= CharacterDataManager.GetMaxLevel(character);
		// At or above the character's max level, the label shows "MAX" in place of the number.
		label.text = Localization.Localize("PRIVETOR_COMMON_LEVEL") + (isMax ? "MAX" : level.ToString());
	}

	// 같은 캐릭터를 재료로 쓰면 진화, 아니면 합성
	public static bool IsEvolve(CharacterData target, CharacterData source)
	{
		if (target == null || source == null)
			return false;
		// The same character with evolveID 0 returns false, just like different characters.
		return target.character == source.character && target.evolveID > 0;
	}

	// 캐릭터 뽑기권의 등급 범위 : CHARACTER_GACHA13(13001) -> 1~3 등급, CHARACTER_GACHA4(401) -> 4 등급
	public static void GetCharacterTicketGrade(REWARD_TYPE type, out int minGrade, out int maxGrade)
	{
		int value = (int)type;
		// Ticket types of 10000 and up keep their digits above the thousands, and smaller ones
		// keep their digits above the hundreds: 13001 gives 13 and 401 gives 4.
		int code = value >= 10000 ? value / 1000 : value / 100;
		// Two digits are read as a min and max grade. A reversed pair such as 31 collapses to
		// grade 1 only.
		if (code >= 10)
		{
			minGrade = code / 10;
			maxGrade = code % 10;
			if (minGrade > maxGrade)
				minGrade = maxGrade;
		}
		else
		{
			// A single-digit code is one fixed grade, and code 0 is raised to grade 1.
			minGrade = maxGrade = Math.Max(1, code);
		}
	}

	// 같은 등급(2, 3명) 파티 버프
	public static PARTY_BUFF CheckPartyBuff1(CharacterData c1, CharacterData c2, CharacterData c3, out int grade, out int count)
	{
		// An empty slot counts as grade 0. Two empty slots would match each other, but the grade
		// <= 0 check below rejects them.
		int g1 = c1 == null ? 0 : c1.grade;
		int g2 = c2 == null ? 0 : c2.grade;
		int g3 = c3 == null ? 0 : c3.grade;

		GetSameValue(g1, g2, g3, out grade, out count);
		if (grade <= 0 || grade > CharacterDataManager.MAX_GRADE || count < 2)
		{
			grade = 0;
			count = 0;
			return PARTY_BUFF.NONE;
		}
		// Buffs are laid out two per grade, in the order (2 members, 3 members), starting at
		// GRADE1_2. For example, grade 3 with three members gives GRADE1_2 + 4 + 1.
		return (PARTY_BUFF)((int)PARTY_BUFF.GRADE1_2 + (grade - 1) * 2 + (count - 2));
	}

	// 같은 공격 타입(2, 3명) 파티 버프
	public static PARTY_BUFF CheckPartyBuff2(CharacterData c1, CharacterData c2, CharacterData c3, out AttackType attackType, out int count)
	{
		int t1 = c1 == null ? 0 : (int)CharacterDataManager.GetAttackType(c1.character);
		int t2 = c2 == null ? 0 : (int)CharacterDataManager.GetAttackType(c2.character);
		int t3 = c3 == null ? 0 : (int)CharacterDataManager.GetAttackType(c3.character);

		int type;
		GetSameValue(t1, t2, t3, out type, out count);
		// The out value must be assigned on every path, so it is set here and then replaced with
		// None when no buff applies.
		attackType = (AttackType)type;
		if (type <= 0 || count < 2)
		{
			attackType = AttackType.None;
			count = 0;
			return PARTY_BUFF.NONE;
		}
		// Same layout as the grade buffs: two entries per attack type, starting at ATK_2.
		return (PARTY_BUFF)((int)PARTY_BUFF.ATK_2 + (type - 1) * 2 + (count - 2));
	}

	/// <summary>
	/// Returns the value shared by at least two of the three inputs. For example, (2, 5, 2) gives
	/// value 2, count 2; three different values give value 0, count 1.
	/// </summary>
	static void GetSameValue(int v1, int v2, int v3, out int value, out int count)
	{
		if (v1 == v2 && v2 == v3)
		{
			value = v1;
			count = 3;
		}
		else if (v1 == v2 || v1 == v3)
		{
			value = v1;
			count = 2;
		}
		else if (v2 == v3)
		{
			value = v2;
			count = 2;
		}
		else
		{
			value = 0;
			count = 1;
		}
	}

	public static void SetCharacterIcon(UISprite sprite, int character)
	{
		if (sprite == null)
			return;
		// The sprite name is the character id written as text.
		sprite.spriteName = character.ToString();
	}

	public static void SetCharacterTexture(UITexture texture, int character)
	{
		// Every character texture shares the single alpha.png in the same folder.
		SetExtendTexture(texture,
			AssetBundleLoader.Load("ui/character/" + character + ".png", typeof(Texture)) as Texture,
			AssetBundleLoader.Load("ui/character/alpha.png", typeof(Texture)) as Texture);
	}

	#endregion

	#region 보상

	static string GetRewardBaseSpriteName(REWARD_TYPE type)
	{
		// Fixed reward types are matched first. Only unmatched types fall through to the ticket
		// rules below.
		switch (type)
		{
		case REWARD_TYPE.COIN: return "ico_coin";
		case REWARD_TYPE.CASH: return "ico_Crystal";
		case REWARD_TYPE.STAMINA: return "ico_heart";
		case REWARD_TYPE.FRIENDPOINT: return "ico_friendpoint";
		case REWARD_TYPE.HONOR_POINT: return "icon_honor_UP";
		case REWARD_TYPE.CHARACTER:
		case REWARD_TYPE.PONG_CHARACTER:
		case REWARD_TYPE.HALLOWEEN_CHARACTER:
		case REWARD_TYPE.CHRISTMAS_CHARACTER:
		case REWARD_TYPE.NEWYEAR_CHARACTER: return "ico_monster";
		case REWARD_TYPE.EQUIPMENT: return "ico_equipment";
		case REWARD_TYPE.ONESHOTITEM: return "ico_oneshotitem";
		case REWARD_TYPE.PONG_GACHA: return "ico_pong_gacha";
		case REWARD_TYPE.HALLOWEEN_GACHA: return "ico_halloween_gacha";
		case REWARD_TYPE.CHRISTMAS_GACHA: return "message_christmasbox";
		case REWARD_TYPE.NEWYEAR_BOX: return "message_luckybag";
		case REWARD_TYPE.CHANGE_NICK: return "ico_change_nick";
		case REWARD_TYPE.EXO_EMBLEM: return "ico_emblem";
		case REWARD_TYPE.FORTUNE_EVENT: return "ico_fortune";
		case REWARD_TYPE.SUMMON_CHARACTER: return "ico_summon_monster";
		case REWARD_TYPE.SUMMON_EQUIPMENT: return "ico_summon_equipment";
		case REWARD_TYPE.SURVIVAL_POINT: return "ico_survival_point";
		case REWARD_TYPE.PVP_POINT: return "ico_pvp_point";
		}

		// 뽑기권 : 끝자리 1 - 캐릭터, 3 - 장비, 4 - 장비 세트, 11 - 강화 캐릭터, 13 - 장신구
		int kind = (int)type % 100;
		// Classifies by the last two digits. Both 13001 and 401 end in 01, so both show the
		// character gacha icon; unknown endings show a gift icon.
		switch (kind)
		{
		case 1: return "ico_gacha_monster";
		case 3: return "ico_gacha_equipment";
		case 4:
		case 14: return "ico_gacha_set";
		case 11: return "ico_gacha_enchant";
		case 13: return "ico_gacha_accessory";
		default: return "ico_gift";
		}
	}

	// count 가 많을수록 큰 묶음 그림 (_2, _3), big 은 큰 아이콘
	public static string GetRewardSpriteName(REWARD_TYPE type, int count = 0, bool big = false)
	{
		string name = GetRewardBaseSpriteName(type);
		// Only the four currency types get bundle suffixes: 150 gives "_2" and 1000 gives "_3".
		// "_big" is added after that, for example "ico_coin_3_big".
		if (type == REWARD_TYPE.COIN || type == REWARD_TYPE.CASH || type == REWARD_TYPE.STAMINA || type == REWARD_TYPE.FRIENDPOINT)
		{
			if (count >= 1000)
				name += "_3";
			else if (count >= 100)
				name += "_2";
		}
		if (big)
			name += "_big";
		return name;
	}

	// 새 보상 아이콘 : 캐릭터 보상은 그 캐릭터의 아이콘
	public static string GetRewardSpriteNewName(REWARD_TYPE type, int value = 0, bool big = false)
	{
		if (value > 0 && (type == REWARD_TYPE.CHARACTER || type == REWARD_TYPE.PONG_CHARACTER
			|| type == REWARD_TYPE.HALLOWEEN_CHARACTER || type == REWARD_TYPE.CHRISTMAS_CHARACTER || type == REWARD_TYPE.NEWYEAR_CHARACTER))
		{
			// A character reward with a positive id uses the id as the sprite name, the same
			// naming SetCharacterIcon uses.
			return value.ToString();
		}
		// Passes count 0, so new-style icons never carry a bundle suffix.
		return "new_" + GetRewardSpriteName(type, 0, big);
	}

	public static string GetRewardText(REWARD_TYPE type, int id, int count)
	{
		switch (type)
		{
		case REWARD_TYPE.CHARACTER:
		case REWARD_TYPE.PONG_CHARACTER:
		case REWARD_TYPE.HALLOWEEN_CHARACTER:
		case REWARD_TYPE.CHRISTMAS_CHARACTER:
		case REWARD_TYPE.NEWYEAR_CHARACTER:
			return CharacterDataManager.GetCharacterName(id);
		case REWARD_TYPE.EQUIPMENT:
			return EquipDataManager.GetEquipName(id);
		case REWARD_TYPE.ONESHOTITEM:
			return Localization.Localize("ONESHOTITEMNAME" + id);
		default:
			// Example: a count of 1200 renders as "<localized name> x1,200", or "x1.200" in
			// Turkish.
			return string.Format("{0} x{1}", Localization.Localize("REWARDNAME" + (int)type), GetNumFromLanguage(count));
		}
	}

	public static void SetRewardSprite(UISprite sprite, REWARD_TYPE type, int count, float scale)
	{
		SetSprite(sprite, GetRewardSpriteName(type, count), scale);
	}

	#endregion

	#region 새 아이콘

	public static void UpdateNewIcon()
	{
		// Sends both refresh events, so message and mission badges are recounted together.
		SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_MSG_NEW_UPDATE));
		SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_MISSION_NEW_UPDATE));
	}

	public static void UpdateNewIconByReward(REWARD_TYPE type)
	{
		if (type == REWARD_TYPE.NONE)
			return;
		// Friend points also light the friend tab badge before the shared refresh. NONE returns
		// without refreshing anything.
		if (type == REWARD_TYPE.FRIENDPOINT)
			FriendManager.SetFriendTapNewIcon(true);
		UpdateNewIcon();
	}

	#endregion

	#region 문자열 / 숫자

	// 언어에 맞는 천 단위 구분 숫자
	public static string GetNumFromLanguage(long value)
	{
		// The invariant culture's format is read-only, so a writable copy is needed before
		// changing separators.
		NumberFormatInfo format = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
		if (LocalizationModule.GetLanguageCode() == "tr")
		{
			format.NumberGroupSeparator = ".";
			format.NumberDecimalSeparator = ",";
		}
		// "#,0" groups thousands with no decimals: 1234567 becomes "1,234,567", or "1.234.567" in
		// Turkish.
		return value.ToString("#,0", format);
	}

	public static string GetNumFromLanguage(float value)
	{
		// Rounds half up first, so 2.5 is shown as 3.
		return GetNumFromLanguage((long)RoundToInt(value));
	}

	public static string CompactNickname(string nickname, int maxLength = 10)
	{
		if (string.IsNullOrEmpty(nickname))
			return string.Empty;
		if (maxLength <= 0 || nickname.Length <= maxLength)
			return nickname;
		// The result can be up to maxLength + 2 characters; for example, 12 characters with
		// maxLength 10 become 10 characters plus "..". A maxLength of 0 or less disables the cut.
		return nickname.Substring(0, maxLength) + "..";
	}

	// 문자열의 첫 숫자 (예: "regen03" -> 3)
	public static int GetNumberFromString(string text)
	{
		if (string.IsNullOrEmpty(text))
			return 0;
		// Takes only the first run of digits. A run too large for an int fails TryParse and yields
		// 0.
		Match match = Regex.Match(text, "[0-9]+");
		int value;
		return match.Success && int.TryParse(match.Value, out value) ? value : 0;
	}

	public static float[] ParseStrToFloatArray(string separator, string text)
	{
		string[] values = Split(separator, text);
		float[] result = new float[values.Length];
		for (int i = 0; i < values.Length; ++i)
			result[i] = float.Parse(values[i], CultureInfo.InvariantCulture);
		return result;
	}

	public static int[] ParseStrToIntArray(string separator, string text)
	{
		return ParseStrToIntList(separator, text).ToArray();
	}

	public static List<int> ParseStrToIntList(string separator, string text)
	{
		List<int> result = new List<int>();
		foreach (string value in Split(separator, text))
			result.Add(int.Parse(value, CultureInfo.InvariantCulture));
		return result;
	}

	static string[] Split(string separator, string text)
	{
		if (string.IsNullOrEmpty(text))
			return new string[0];
		// Empty entries are removed before trimming, so an entry made only of spaces stays as an
		// empty string.
		string[] values = text.Split(new string[] { separator }, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < values.Length; ++i)
			values[i] = values[i].Trim();
		return values;
	}

	public static string EscapeUriString(string text)
	{
		return string.IsNullOrEmpty(text) ? string.Empty : Uri.EscapeDataString(text);
	}

	public static string UnEscapeUriString(string text)
	{
		// '+' is treated as a space before unescaping, as in form-encoded text.
		return string.IsNullOrEmpty(text) ? string.Empty : Uri.UnescapeDataString(text.Replace("+", "%20"));
	}

	public static long GetCurrentTimestamp()
	{
		// Whole seconds since the Unix epoch in UTC; the fractional part is truncated.
		return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
	}

	// 캐시 방지용 값
	public static int GetRandomInt()
	{
		// Unity's int Range excludes the max, so results run from 0 to int.MaxValue - 1.
		return UnityEngine.Random.Range(0, int.MaxValue);
	}

	// 값 1개면 그 값, 2개면 그 사이의 값
	public static float GetRandomValue(float[] values)
	{
		if (values == null || values.Length == 0)
			return 0f;
		if (values.Length == 1)
			return values[0];
		// Only the first two entries are used as bounds; anything after them is ignored.
		return UnityEngine.Random.Range(values[0], values[1]);
	}

	public static int GetRandomValue(List<int> values)
	{
		if (values == null || values.Count == 0)
			return 0;
		// The exclusive int max keeps the index inside the list.
		return values[UnityEngine.Random.Range(0, values.Count)];
	}

	// 0.5 는 올림
	public static int RoundToInt(float value)
	{
		// Floor(x + 0.5) always rounds halves upward: 2.5 gives 3, -2.5 gives -2 and -2.6 gives
		// -3.
		return (int)Math.Floor(value + 0.5f);
	}

	public static void Swap<T>(ref T a, ref T b)
	{
		T temp = a;
		a = b;
		b = temp;
	}

	public static void DebugErrorPopup(string message)
	{
		Debug.LogError(message);
		// The error is always logged; the popup appears only in debug builds when a PopupUI
		// exists.
		if (Debug.isDebugBuild && PopupUI.instance != null)
			PopupUI.instance.ShowOk(message);
	}

	#endregion

	#region 씬 / 입력

	public static bool IsInGame()
	{
		return LevelManager.instance_ != null;
	}

	public static bool IsInLobby()
	{
		return LobbySceneBase.instance != null;
	}

	// 캐릭터 관리 / 출전 준비 화면 (장비를 바꿀 수 있는 화면)
	public static bool IsEquipmentSettingScene()
	{
		return LobbySceneBase.IsCurrentScene(LobbyScene.Manage) || LobbySceneBase.IsCurrentScene(LobbyScene.Ready);
	}

	/// <summary>
	/// The frame number of the last handled back key, or -1 when none has been handled.
	/// </summary>
	static int backKeyProcessedFrame_ = -1;

	// 한 프레임에 뒤로 가기 키는 한 곳에서만 처리한다.
	public static bool isBackKeyProcessed
	{
		// Comparing with the current frame resets the flag on the next frame without any explicit
		// clear.
		get { return backKeyProcessedFrame_ == Time.frameCount; }
		set { backKeyProcessedFrame_ = value ? Time.frameCount : -1; }
	}

	public static bool IsBackKeyPressed(GameObject target)
	{
		// The first caller in a frame whose target is active takes the key. An inactive target
		// does not take it, which leaves the key for another handler.
		if (isBackKeyProcessed || !Input.GetKeyDown(KeyCode.Escape))
			return false;
		if (target == null || !target.activeInHierarchy)
			return false;
		isBackKeyProcessed = true;
		return true;
	}

	#endregion

	#region Transform

	public static void ChangeLayer(GameObject target, int layer)
	{
		if (target == null)
			return;
		target.transform.LayerChildren(layer);
	}

	public static void DestroyAllChildren(GameObject target)
	{
		if (target == null)
			return;
		Transform parent = target.transform;
		// Object.Destroy is deferred to the end of the frame, so the children still count in
		// childCount while the loop runs and after it returns.
		for (int i = parent.childCount - 1; i >= 0; --i)
			UnityEngine.Object.Destroy(parent.GetChild(i).gameObject);
	}

	public static void SetLocalPosition(GameObject target, float x, float y, float z)
	{
		// Unlike most helpers here, this one has no null check.
		target.transform.localPosition = new Vector3(x, y, z);
	}

	public static void SetLocalPositionX(this GameObject target, float x)
	{
		Vector3 position = target.transform.localPosition;
		position.x = x;
		target.transform.localPosition = position;
	}

	public static void SetLocalPositionY(this GameObject target, float y)
	{
		Vector3 position = target.transform.localPosition;
		position.y = y;
		target.transform.localPosition = position;
	}

	public static void SetLocalPositionZ(GameObject target, float z)
	{
		Vector3 position = target.transform.localPosition;
		position.z = z;
		target.transform.localPosition = position;
	}

	public static void SetLocalScale(this GameObject target, float x, float y)
	{
		// Keeps the current z scale.
		target.transform.localScale = new Vector3(x, y, target.transform.localScale.z);
	}

	public static void SetLocalScaleX(this GameObject target, float x)
	{
		// Delegates to the Transform overload below.
		target.transform.SetLocalScaleX(x);
	}

	public static void SetLocalScaleX(this Transform target, float x)
	{
		Vector3 scale = target.localScale;
		scale.x = x;
		target.localScale = scale;
	}

	public static void SetLocalScaleY(this GameObject target, float y)
	{
		Vector3 scale = target.transform.localScale;
		scale.y = y;
		target.transform.localScale = scale;
	}

	#endregion

	#region Tween

	public static TweenAlpha AddTweenAlpha(GameObject target, float from, float to, float duration, float delay = 0f)
	{
		// Adds a new component on every call and leaves existing tweens in place; ClearTweens
		// removes them.
		TweenAlpha tween = target.AddComponent<TweenAlpha>();
		tween.from = from;
		tween.to = to;
		return Begin(tween, duration, delay);
	}

	public static TweenPosition AddTweenPosition(GameObject target, Vector3 from, Vector3 to, float duration, float delay = 0f)
	{
		TweenPosition tween = target.AddComponent<TweenPosition>();
		tween.from = from;
		tween.to = to;
		return Begin(tween, duration, delay);
	}

	public static TweenScale AddTweenScale(GameObject target, Vector3 from, Vector3 to, float duration, float delay = 0f)
	{
		// 2D 크기만 주면 z 는 지금 값을 쓴다.
		float z = target.transform.localScale.z;
		// A z of 0 means "keep the current z", so a target z of exactly 0 cannot be requested.
		if (from.z == 0f)
			from.z = z;
		if (to.z == 0f)
			to.z = z;

		TweenScale tween = target.AddComponent<TweenScale>();
		tween.from = from;
		tween.to = to;
		return Begin(tween, duration, delay);
	}

	static T Begin<T>(T tween, float duration, float delay) where T : UITweener
	{
		tween.duration = duration;
		tween.delay = delay;
		// Reset returns the tween to its start, and Play(true) then runs it forward using the
		// duration and delay set just above.
		tween.Reset();
		tween.Play(true);
		return tween;
	}

	// 붙어 있는 트윈을 모두 없앤다.
	public static void ClearTweens(GameObject target)
	{
		if (target == null)
			return;
		foreach (UITweener tween in target.GetComponents<UITweener>())
		{
			// Disabling stops updates right away, since Destroy only takes effect at the end of
			// the frame.
			tween.enabled = false;
			UnityEngine.Object.Destroy(tween);
		}
	}

	// 처음 상태로 되돌린다. play 면 처음부터 다시 재생
	public static void ResetTweens(GameObject target, bool play = false)
	{
		if (target == null)
			return;
		// Passing true includes tweens on inactive children.
		ResetTweens(target.GetComponentsInChildren<UITweener>(true), play);
	}

	public static void ResetTweens(UITweener[] tweens, bool play)
	{
		if (tweens == null)
			return;
		foreach (UITweener tween in tweens)
		{
			// Without play, the tween is left at its start state and disabled.
			tween.Reset();
			if (play)
				tween.Play(true);
			else
				tween.enabled = false;
		}
	}

	#endregion

	#region NGUI

	// 글자가 찍히는 크기 (픽셀)
	public static Vector2 CalculatePrintedSize(UILabel label)
	{
		return CalculatePrintedSize(label.text, label);
	}

	public static Vector2 CalculatePrintedSize(string text, UILabel label)
	{
		Vector2 size;
		// With a font, the given text is measured; without one, relativeSize is used and the text
		// is ignored. Either size is then multiplied by the label's local scale.
		if (label.font != null)
			size = label.font.CalculatePrintedSize(text, label.supportEncoding, label.symbolStyle);
		else
			size = label.relativeSize;
		Vector3 scale = label.transform.localScale;
		return new Vector2(size.x * scale.x, size.y * scale.y);
	}

	// scale 이 1 이 아니거나 pixelPerfect 면 원래 크기에 scale 을 곱한다.
	public static void SetSprite(UISprite sprite, string spriteName, float scale = 1f, bool pixelPerfect = false)
	{
		if (sprite == null)
			return;
		sprite.spriteName = spriteName;
		// At scale 1 without pixelPerfect, the transform is left alone. Otherwise the sprite snaps
		// to its native size and is then scaled, so a 64×64 sprite at 0.5 becomes 32×32.
		if (pixelPerfect || scale != 1f)
		{
			sprite.MakePixelPerfect();
			Vector3 size = sprite.transform.localScale;
			sprite.transform.localScale = new Vector3(size.x * scale, size.y * scale, size.z);
		}
	}

	public static void SetTexture(UITexture uiTexture, Texture texture)
	{
		if (uiTexture == null)
			return;
		uiTexture.mainTexture = texture;
	}

	// 알파를 따로 가진 텍스처 (ETC 압축용 알파 텍스처)
	public static void SetExtendTexture(UITexture uiTexture, Texture texture, Texture alphaTexture)
	{
		if (uiTexture == null)
			return;
		uiTexture.mainTexture = texture;
		// The alpha channel is supplied as a separate texture.
		uiTexture.alphaTexture = alphaTexture;
	}

	public static void SetExtendEquipTexture(UITexture uiTexture, string iconPath)
	{
		// Equipment icons share their folder's alpha.png, while one-shot item icons each have
		// their own "_alpha" file.
		SetExtendTexture(uiTexture,
			AssetBundleLoader.Load(iconPath, typeof(Texture)) as Texture,
			AssetBundleLoader.Load(GetEquipAlphaTexturePath(iconPath), typeof(Texture)) as Texture);
	}

	public static void SetExtendOneshotItemIconTexture(UITexture uiTexture, string iconPath)
	{
		SetExtendTexture(uiTexture,
			AssetBundleLoader.Load(iconPath, typeof(Texture)) as Texture,
			AssetBundleLoader.Load(GetAlphaTexturePath(iconPath), typeof(Texture)) as Texture);
	}

	// "a/b.png" -> "a/b_alpha.png"
	public static string GetAlphaTexturePath(string path)
	{
		if (string.IsNullOrEmpty(path))
			return string.Empty;
		int dot = path.LastIndexOf('.');
		// A dot that comes before the last slash belongs to a folder name, so "a.b/c" becomes
		// "a.b/c_alpha". A path with no dot just has "_alpha" appended.
		if (dot < 0 || dot < path.LastIndexOf('/'))
			return path + "_alpha";
		return path.Substring(0, dot) + "_alpha" + path.Substring(dot);
	}

	// 장비 아이콘은 폴더의 alpha.png 하나를 같이 쓴다.
	public static string GetEquipAlphaTexturePath(string iconPath)
	{
		if (string.IsNullOrEmpty(iconPath))
			return string.Empty;
		int slash = iconPath.LastIndexOf('/');
		// "icons/sword.png" gives "icons/alpha.png", and a path without a slash gives "alpha.png".
		return (slash < 0 ? string.Empty : iconPath.Substring(0, slash + 1)) + "alpha.png";
	}

	// 화면을 채우도록 (width : height 비율 유지) 텍스처 크기를 맞춘다.
	public static void ResizingBackgroundForTexture(UITexture uiTexture, int width, int height)
	{
		if (uiTexture == null || width <= 0 || height <= 0)
			return;

		UIRoot root = NGUITools.FindInParents<UIRoot>(uiTexture.gameObject);
		float screenHeight = root != null ? root.activeHeight : Screen.height;
		// Uses the UIRoot's virtual height with the real screen aspect. Example: activeHeight 640
		// on a 1920×1080 screen gives a width of about 1137.8.
		float screenWidth = Screen.height > 0 ? screenHeight * Screen.width / Screen.height : screenHeight;

		float textureAspect = (float)width / height;
		Vector3 scale = uiTexture.transform.localScale;
		// Cover fit: the side that would fall short is matched to the screen and the other side
		// overflows. A 1024×768 texture (aspect 1.33) on that 1.78 screen scales to 1137.8 ×
		// 853.3.
		if (screenWidth / screenHeight > textureAspect)
		{
			scale.x = screenWidth;
			scale.y = screenWidth / textureAspect;
		}
		else
		{
			scale.y = screenHeight;
			scale.x = screenHeight * textureAspect;
		}
		uiTexture.transform.localScale = scale;
	}

	// 저해상도(SD) 아틀라스인가 (교체 아틀라스가 없으면 기본 SD)
	public static bool IsSdAtlas(UIAtlas atlas)
	{
		// A null atlas counts as SD. Otherwise the check is a case-insensitive "SD" suffix on the
		// atlas name.
		return atlas == null || atlas.name.EndsWith("SD", StringComparison.OrdinalIgnoreCase);
	}

	#endregion
}
