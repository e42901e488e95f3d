/*
 * Holds the character tables as static caches that the first query fills from JSON text assets by
 * way of Load, and answers its lookups from them; Reset empties the caches so the next query reads
 * the tables again. Stats are built in a fixed order: the grade row's base plus per-level growth,
 * then the character's per-type scales, then enchant, then flat equipment bonuses, and last the
 * summed equipment percentages, rounding to whole numbers at each step. Collection state (opened,
 * new, max level) is kept as flags on the loaded character rows, so a reload replaces those rows
 * and their flags. DataTableReader turns tables of flat JSON objects into rows keyed by property
 * name and fills row classes by case-insensitive member name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using LitJson;
using Monster;

// 캐릭터 테이블에 없는 캐릭터별 정보 (도감 테마, 종류, 획득처)
[Serializable]
public class sCharacterInfoData
{
	/// <summary>
	/// Also the type GetInfoType reports for a character with no info row.
	/// </summary>
	public const int TYPE_NORMAL = 0;
	public const int TYPE_BOX = 1;				// 부서지는 상자
	public const int TYPE_GIFT_BOX = 2;			// 선물 상자
	public const int TYPE_ITEM_BOX = 3;			// 아이템 상자
	public const int TYPE_EVENT_MOB = 4;		// 이벤트 몬스터
	public const int TYPE_HISTORY_REWARD = 5;	// 도감 테마 완성 보상 캐릭터

	[PropertyInt("id")]
	public int id;
	[PropertyInt("theme")]
	public int theme = (int)CharacterTheme.None;
	[PropertyInt("type")]
	public int type;
	[PropertySplit("source", ",")]
	public List<int> source;	// eSourceType 순서의 획득처 (1 - 가능)
}

// 등급(과 공격 타입)별 수치
[Serializable]
public class sCharacterGradeData
{
	[PropertyInt("grade")]
	public int grade;
	/// <summary>
	/// FindGrade uses a row with 0 only when no row of the same grade names the exact attack type.
	/// </summary>
	[PropertyInt("attacktype")]
	public int attackType;		// 0 - 모든 공격 타입
	[PropertyInt("maxlevel")]
	public int maxLevel;
	[PropertyInt("maxenhance")]
	public int maxEnhance;
	[PropertyInt("price")]
	public int price;			// 판매 가격
	[PropertyInt("score")]
	public int score;			// 처치 점수
	[PropertyInt("coin")]
	public int coin;			// 처치 코인
	[PropertyFloat("atk")]
	public float atk;
	[PropertyFloat("def")]
	public float def;
	[PropertyFloat("hp")]
	public float hp;
	[PropertyFloat("atk_lv")]
	public float atkPerLevel;
	[PropertyFloat("def_lv")]
	public float defPerLevel;
	[PropertyFloat("hp_lv")]
	public float hpPerLevel;
}

// 보스 종류 / 게임 모드별 능력치, 보상 배율
[Serializable]
public class sBossRateData
{
	[PropertyInt("bosstype")]
	public int bossType;
	/// <summary>
	/// FindBossRate uses a negative-mode row only when no row of that boss type names the current
	/// mode; the multipliers default to 1, so an omitted column leaves that value unchanged.
	/// </summary>
	[PropertyInt("mode")]
	public int mode = -1;		// -1 - 모든 모드
	[PropertyFloat("atk")]
	public float atk = 1f;
	[PropertyFloat("def")]
	public float def = 1f;
	[PropertyFloat("hp")]
	public float hp = 1f;
	[PropertyFloat("coin")]
	public float coin = 1f;
	[PropertyFloat("exp")]
	public float exp = 1f;
}

// 캐릭터 테이블 (text/data/*.txt) 과 도감 상태
public static class CharacterDataManager
{
	public const int MAX_GRADE = 6;
	public const int MAX_ULTIMATE_ENCHANT_LEVEL = 10;

	// 강화 1 레벨당 능력치 상승률
	public const float ENCHANT_STATUS_RATE = 0.05f;
	// 테이블에 없는 캐릭터 대신 보여주는 캐릭터
	public const int DUMMY_CHARACTER = 1;
	// 퐁(친구 포인트) 뽑기에서 나오는 최고 등급
	public const int PONG_GACHA_MAX_GRADE = 3;
	// 크리티컬 기본 피해 배율
	const float CRITICAL_DAMAGE_RATE = 1.5f;

	/// <summary>
	/// Set at the start of Load and cleared only by Reset; every lookup calls Load, so the tables
	/// are read once per Reset.
	/// </summary>
	static bool loaded_ = false;
	static Dictionary<int, sCharacterData> characterDic_ = new Dictionary<int, sCharacterData>();
	/// <summary>
	/// Kept in table order; the list and collection walks iterate it, while id lookups go through
	/// characterDic_.
	/// </summary>
	static List<sCharacterData> characterList_ = new List<sCharacterData>();
	static Dictionary<int, sCharacterInfoData> infoDic_ = new Dictionary<int, sCharacterInfoData>();
	static List<sCharacterGradeData> gradeList_ = new List<sCharacterGradeData>();
	static Dictionary<int, sLevelUpData> levelUpDic_ = new Dictionary<int, sLevelUpData>();
	/// <summary>
	/// Highest level in levelUp.txt; GetLevelUpData returns that level's row for any higher level
	/// asked for.
	/// </summary>
	static int maxLevelUpData_ = 0;
	static List<sPartyBuffData> partyBuffList_ = new List<sPartyBuffData>();
	static List<sBossRateData> bossRateList_ = new List<sBossRateData>();
	/// <summary>
	/// Ids taken from the m_enchant_egg column; these characters are left out of draws and the
	/// collection.
	/// </summary>
	static HashSet<int> enchantCharacters_ = new HashSet<int>();
	/// <summary>
	/// Built on first use of EnhanceDatas and dropped by Reset.
	/// </summary>
	static EnhanceDataManager enhanceDatas_ = null;

	#region Load

	static void Load()
	{
		if (loaded_)
			return;
		// Marked before reading, so a nested call made while the tables are being filled returns
		// at once instead of loading again, and then sees tables that may still be partly filled.
		loaded_ = true;

		LoadCharacterList();

		infoDic_.Clear();
		// A later row with the same id replaces the earlier one.
		foreach (sCharacterInfoData info in LoadJsonTable<sCharacterInfoData>("text/data/characterInfo.txt"))
			infoDic_[info.id] = info;

		gradeList_ = LoadJsonTable<sCharacterGradeData>("text/data/characterGrade.txt");
		bossRateList_ = LoadJsonTable<sBossRateData>("text/data/bossRate.txt");

		levelUpDic_.Clear();
		maxLevelUpData_ = 0;
		// Keyed by each row's level column; a repeated level keeps the last row.
		foreach (Hashtable row in DataTableReader.ReadRows("text/data/levelUp.txt"))
		{
			int level = Convert.ToInt32(row["level"]);
			levelUpDic_[level] = DataTableReader.ToRow<sLevelUpData>(row);
			maxLevelUpData_ = Math.Max(maxLevelUpData_, level);
		}

		partyBuffList_ = DataTableReader.Load<sPartyBuffData>("text/data/partyBuff.txt");

		// 강화 재료(알) 캐릭터
		enchantCharacters_.Clear();
		// Rows without that column are skipped, and duplicate ids collapse in the set.
		foreach (Hashtable row in DataTableReader.ReadRows("text/data/TB_M_ENHANCE_EGG_INFO.txt"))
		{
			if (row.ContainsKey("m_enchant_egg"))
				enchantCharacters_.Add(Convert.ToInt32(row["m_enchant_egg"]));
		}
	}

	static void LoadCharacterList()
	{
		characterDic_.Clear();
		// Replaces the list with fresh row objects, so flags set on the old rows (opened, new, max
		// level) are not carried over.
		characterList_ = LoadJsonTable<sCharacterData>("text/data/characterList.txt");

		StringDictionary textDic = new StringDictionary("characterList.txt");
		foreach (sCharacterData data in characterList_)
		{
			// characterDic_ is cleared above and filled only through PostProcess, which Find
			// relies on for every id lookup.
			data.PostProcess(ref characterDic_);
			// A row without nameCode uses its name field as the text key, and name then becomes
			// the looked-up text; e.g. name X with no nameCode gives nameCode X and name
			// textDic.Get(X).
			if (string.IsNullOrEmpty(data.nameCode))
				data.nameCode = data.name;
			if (!string.IsNullOrEmpty(data.nameCode))
				data.name = textDic.Get(data.nameCode);
		}
	}

	static List<T> LoadJsonTable<T>(string path)
	{
		TextAsset asset = AssetBundleLoader.Load(path, typeof(TextAsset)) as TextAsset;
		// A missing table logs a warning and yields an empty list, so lookups fall back to their
		// null defaults instead of throwing.
		if (asset == null)
		{
			Debug.LogWarning("[CharacterDataManager] table not found: " + path);
			return new List<T>();
		}
		return JsonConverter.ToObjectByString(asset.text, typeof(List<T>)) as List<T>;
	}

	// 패치가 끝나면 테이블을 다시 읽는다.
	public static void Reset()
	{
		// Only the flag and these caches are cleared; the grade, boss rate, party buff and egg
		// tables are replaced when Load runs again.
		loaded_ = false;
		enhanceDatas_ = null;
		characterDic_.Clear();
		characterList_.Clear();
		infoDic_.Clear();
		levelUpDic_.Clear();
	}

	// 강화/진화/합성 비용 테이블
	public static EnhanceDataManager EnhanceDatas
	{
		get
		{
			// Created and initialized on first access; after Reset the next access builds it
			// again.
			if (enhanceDatas_ == null)
			{
				enhanceDatas_ = new EnhanceDataManager();
				enhanceDatas_.Init();
			}
			return enhanceDatas_;
		}
	}

	#endregion

	#region Character table

	static sCharacterData Find(int character)
	{
		// Every lookup calls Load first, so the first query of any kind reads all tables; an
		// unknown id gives null.
		Load();
		sCharacterData data;
		characterDic_.TryGetValue(character, out data);
		return data;
	}

	static sCharacterInfoData FindInfo(int character)
	{
		Load();
		sCharacterInfoData info;
		infoDic_.TryGetValue(character, out info);
		return info;
	}

	static int GetInfoType(int character)
	{
		sCharacterInfoData info = FindInfo(character);
		// Characters without an info row count as normal, so every box and event test is false for
		// them.
		return info == null ? sCharacterInfoData.TYPE_NORMAL : info.type;
	}

	public static string GetCharacterName(int character)
	{
		sCharacterData data = Find(character);
		return data == null ? string.Empty : data.name;
	}

	public static int GetCharacterGrade(int character)
	{
		sCharacterData data = Find(character);
		return data == null ? 0 : data.grade;
	}

	public static int GetCharacterMaxGrade(int character)
	{
		sCharacterData data = Find(character);
		if (data == null)
			return 0;
		// A maxGrade of zero or less means the character stays at its own grade.
		return data.maxGrade > 0 ? data.maxGrade : data.grade;
	}

	public static bool GetCharacterEvolveImpossible(int character)
	{
		sCharacterData data = Find(character);
		return data != null && data.evolve_impossible;
	}

	public static int GetCharacterEvolveID(int character)
	{
		sCharacterData data = Find(character);
		return data == null ? 0 : data.evolveID;
	}

	public static int GetCharacterDegenerationID(int character)
	{
		sCharacterData data = Find(character);
		return data == null ? 0 : data.degenerationID;
	}

	// 진화로 얻는 캐릭터인가
	public static bool IsEvolveMonster(int character)
	{
		// True for any character that has a lower form to go back to, that is one reached by
		// evolving.
		return GetCharacterDegenerationID(character) > 0;
	}

	public static AttackType GetAttackType(int character)
	{
		sCharacterData data = Find(character);
		return data == null ? AttackType.None : data.attackType;
	}

	public static string GetCharacterPrefabName(int character)
	{
		sCharacterData data = Find(character);
		return data == null ? string.Empty : data.prefab;
	}

	public static GameObject GetCharacterPrefab(int character)
	{
		// An unknown character has an empty prefab name, giving the path ai/.prefab.
		return AssetBundleLoader.Load("ai/" + GetCharacterPrefabName(character) + ".prefab", typeof(GameObject)) as GameObject;
	}

	public static GameObject GetCharacterObject(int character, Vector3 position, Quaternion rotation)
	{
		GameObject prefab = GetCharacterPrefab(character);
		// Without a prefab, an empty object named after the prefab is placed at the same pose, so
		// callers get an object rather than null.
		if (prefab == null)
		{
			GameObject obj = new GameObject(GetCharacterPrefabName(character));
			obj.transform.position = position;
			obj.transform.rotation = rotation;
			return obj;
		}
		return UnityEngine.Object.Instantiate(prefab, position, rotation) as GameObject;
	}

	public static CharacterTheme GetCharacterTheme(int character)
	{
		sCharacterInfoData info = FindInfo(character);
		return info == null ? CharacterTheme.None : (CharacterTheme)info.theme;
	}

	public static bool IsBox(int character)
	{
		int type = GetInfoType(character);
		// Plain breakable boxes, gift boxes and item boxes all count as boxes.
		return type == sCharacterInfoData.TYPE_BOX || type == sCharacterInfoData.TYPE_GIFT_BOX || type == sCharacterInfoData.TYPE_ITEM_BOX;
	}

	public static bool IsGiftBox(int character)
	{
		return GetInfoType(character) == sCharacterInfoData.TYPE_GIFT_BOX;
	}

	public static bool IsItemBox(int character)
	{
		return GetInfoType(character) == sCharacterInfoData.TYPE_ITEM_BOX;
	}

	public static bool IsEventMob(int character)
	{
		return GetInfoType(character) == sCharacterInfoData.TYPE_EVENT_MOB;
	}

	// 강화 재료 전용 캐릭터(알)
	public static bool IsEnchantCharacter(int character)
	{
		Load();
		return enchantCharacters_.Contains(character);
	}

	// 테이블에 없는 캐릭터는 대신 보여줄 캐릭터로 바꾼다.
	public static int CheckDummyCharacter(int character)
	{
		// Ids missing from the character table become DUMMY_CHARACTER (1).
		return Find(character) != null ? character : DUMMY_CHARACTER;
	}

	public static void CheckDummyCharacter(CharacterData data)
	{
		if (data != null)
			data.character = CheckDummyCharacter(data.character);
	}

	// 뽑기 연출용: 등급 범위의 캐릭터 count 개
	public static List<int> GetRandomCharacterIds(int minGrade, int maxGrade, int count)
	{
		List<int> candidates = new List<int>();
		foreach (sCharacterData data in GetPlayableCharacters())
		{
			if (data.grade >= minGrade && data.grade <= maxGrade)
				candidates.Add(data.id);
		}
		// If no playable character falls in the grade range, the whole playable set is used
		// instead.
		if (candidates.Count == 0)
		{
			foreach (sCharacterData data in GetPlayableCharacters())
				candidates.Add(data.id);
		}

		List<int> result = new List<int>();
		// Picks with replacement, so ids can repeat; Random.Range with ints excludes the upper
		// bound. A count of zero or an empty playable set gives an empty list.
		for (int i = 0; i < count && candidates.Count > 0; ++i)
			result.Add(candidates[UnityEngine.Random.Range(0, candidates.Count)]);
		return result;
	}

	// 퐁 뽑기 연출용 캐릭터
	public static List<int> GetPongCharacterIds()
	{
		List<int> result = new List<int>();
		foreach (sCharacterData data in GetPlayableCharacters())
		{
			if (data.grade <= PONG_GACHA_MAX_GRADE)
				result.Add(data.id);
		}
		return result;
	}

	// 합성 결과로 나올 수 있는 등급의 캐릭터
	public static List<int> GetComposeCharacterListByGrade(int grade)
	{
		List<int> result = new List<int>();
		foreach (sCharacterData data in GetPlayableCharacters())
		{
			// Characters reached by evolving are left out.
			if (data.grade == grade && !IsEvolveMonster(data.id))
				result.Add(data.id);
		}
		return result;
	}

	// 도감에 나오는(플레이어가 가질 수 있는) 캐릭터
	static List<sCharacterData> GetPlayableCharacters()
	{
		Load();
		List<sCharacterData> result = new List<sCharacterData>();
		foreach (sCharacterData data in characterList_)
		{
			// Same filter as IsHistoryCharacter: not hidden, not an enchant egg, and with a theme
			// in characterInfo.
			if (data.isHidden || IsEnchantCharacter(data.id))
				continue;
			if (GetCharacterTheme(data.id) == CharacterTheme.None)
				continue;
			result.Add(data);
		}
		return result;
	}

	#endregion

	#region Grade / Level

	static sCharacterGradeData FindGrade(int grade, AttackType attackType)
	{
		Load();
		sCharacterGradeData result = null;
		// Three tiers: the first row with the exact grade and attack type wins at once; else the
		// last attack-type-0 row of that grade; else the nearest grade.
		foreach (sCharacterGradeData data in gradeList_)
		{
			if (data.grade != grade)
				continue;
			if (data.attackType == (int)attackType)
				return data;
			if (data.attackType == 0)
				result = data;
		}
		if (result == null && gradeList_.Count > 0)
		{
			// 테이블에 없는 등급은 가장 가까운 등급으로
			foreach (sCharacterGradeData data in gradeList_)
			{
				// Nearest grade by absolute distance regardless of attack type; ties keep the
				// earlier row. E.g. with grades 1 to 6, asking for 8 gives the first grade-6 row;
				// a grade present only with other attack types gives its first row (distance 0).
				if (result == null || Math.Abs(data.grade - grade) < Math.Abs(result.grade - grade))
					result = data;
			}
		}
		return result;
	}

	static sCharacterGradeData FindGrade(int character)
	{
		return FindGrade(GetCharacterGrade(character), GetAttackType(character));
	}

	public static int GetMaxLevel(int character)
	{
		sCharacterGradeData data = FindGrade(character);
		// With no grade rows at all the max level is 1.
		return data == null ? 1 : data.maxLevel;
	}

	public static int GetMaxEnhance(int character)
	{
		sCharacterGradeData data = FindGrade(character);
		return data == null ? 0 : data.maxEnhance;
	}

	// 장비도 같은 등급 테이블의 최대 강화 레벨을 쓴다.
	public static int GetMaxEnhanceByGrade(int grade)
	{
		// Looks up with AttackType.None, so it gets the row whose attacktype equals that value,
		// else the grade's attack-type-0 row.
		sCharacterGradeData data = FindGrade(grade, AttackType.None);
		return data == null ? 0 : data.maxEnhance;
	}

	public static int GetCharacterPrice(int character)
	{
		sCharacterGradeData data = FindGrade(character);
		return data == null ? 0 : data.price;
	}

	// 처치 점수 (생존전은 라운드에 비례)
	public static int GetCharacterScore(int character, int round = 0)
	{
		sCharacterGradeData data = FindGrade(character);
		if (data == null)
			return 0;
		// A round of zero or less counts as 1: score 10 at round 3 gives 30, at round 0 gives 10.
		return data.score * Math.Max(1, round);
	}

	// 처치 코인
	public static int GetCoin(int character, int bossType, int round)
	{
		sCharacterGradeData data = FindGrade(character);
		if (data == null)
			return 0;
		// The boss rate is chosen for the current game mode.
		sBossRateData rate = FindBossRate(bossType, SharedData.GetGameMode());
		// E.g. coin 5, boss coin rate 1.5, round 2: 5 x 1.5 x 2 = 15; no rate row counts as 1.
		float coin = data.coin * (rate == null ? 1f : rate.coin) * Math.Max(1, round);
		return Mathf.RoundToInt(coin);
	}

	public static bool EnableLevelUpData(int level)
	{
		Load();
		return levelUpDic_.ContainsKey(level);
	}

	public static sLevelUpData GetLevelUpData(int level)
	{
		Load();
		sLevelUpData data;
		// A level above the table's highest uses the highest row; a missing level at or below it
		// (a gap, or 0) gives null.
		if (!levelUpDic_.TryGetValue(level, out data) && maxLevelUpData_ > 0 && level > maxLevelUpData_)
			levelUpDic_.TryGetValue(maxLevelUpData_, out data);
		return data;
	}

	// level 까지 채우는 데 필요한 누적 경험치
	public static int GetMaxExpByLevel(int level, int grade)
	{
		// Levels of zero or less need no experience and skip the table.
		if (level <= 0)
			return 0;
		return GetLevelUpData(level).MaxExp(grade);
	}

	public static int GetLevel(int exp, int character)
	{
		int grade = GetCharacterGrade(character);
		int maxLevel = GetMaxLevel(character);
		// Returns the first level whose cumulative threshold exp has not reached. E.g. thresholds
		// 100 for level 1 and 250 for level 2, max level 3: exp 120 gives 2, exp 300 gives 3. A
		// max level of 1 always gives 1.
		for (int level = 1; level < maxLevel; ++level)
		{
			if (exp < GetMaxExpByLevel(level, grade))
				return level;
		}
		return maxLevel;
	}

	public static bool IsLevelUp(int level, int exp, int character)
	{
		// True when exp is enough for a level above the one given.
		return GetLevel(exp, character) > level;
	}

	// 몬스터 처치 경험치
	public static int GetExp(int level, int bossType)
	{
		int exp = GetLevelUpData(level).giveExp;
		// The level row's giveExp is scaled by the boss rate for the current mode and rounded;
		// with no rate row it is unchanged.
		sBossRateData rate = FindBossRate(bossType, SharedData.GetGameMode());
		if (rate != null)
			exp = Mathf.RoundToInt(exp * rate.exp);
		return exp;
	}

	#endregion

	#region Status

	static sBossRateData FindBossRate(int bossType, GameMode mode)
	{
		Load();
		sBossRateData result = null;
		// Same pattern as FindGrade without the nearest fallback: an exact mode wins, else the
		// last negative-mode row for that boss type, else null.
		foreach (sBossRateData data in bossRateList_)
		{
			if (data.bossType != bossType)
				continue;
			if (data.mode == (int)mode)
				return data;
			if (data.mode < 0)
				result = data;
		}
		return result;
	}

	public static sStatusRate GetBossRateData(int bossType, GameMode mode)
	{
		// With no rate row all three multipliers stay 1.
		sStatusRate rate = new sStatusRate(1f, 1f, 1f);
		sBossRateData data = FindBossRate(bossType, mode);
		if (data != null)
		{
			rate.atk = data.atk;
			rate.def = data.def;
			rate.hp = data.hp;
		}
		return rate;
	}

	// 등급/공격 타입/레벨의 기본 능력치
	public static sStatusData GetStatusData(int level, int grade, AttackType attackType, CharacterType characterType)
	{
		sStatusData status = new sStatusData();
		sCharacterGradeData data = FindGrade(grade, attackType);
		// With no grade row the status keeps sStatusData's defaults.
		if (data == null)
			return status;

		// Growth counts from level 1, and levels below 1 count as 1: atk 100 with 5 per level at
		// level 10 gives 100 + 5 x 9 = 145.
		int lv = Math.Max(1, level) - 1;
		status.atk = Mathf.RoundToInt(data.atk + data.atkPerLevel * lv);
		status.def = Mathf.RoundToInt(data.def + data.defPerLevel * lv);
		status.hp = Mathf.RoundToInt(data.hp + data.hpPerLevel * lv);
		return status;
	}

	// 캐릭터의 능력치 (csn 이 있으면 그 캐릭터의 강화, 장비까지)
	public static sStatusData GetStatusData(int csn, int character, int level, CharacterType characterType = CharacterType.Player, bool isEnemy = false)
	{
		sCharacterData data = Find(character);
		sStatusData status = GetStatusData(level, GetCharacterGrade(character), GetAttackType(character), characterType);
		if (data == null)
			return status;

		int type = (int)characterType;
		// The scale lists are indexed by the character type's int value; the def, hp and crit
		// lists are read at the same index and must be at least as long as atkScale. criRate
		// replaces cri rather than adding to it.
		if (type < data.atkScale.Count)
		{
			status.atk = Mathf.RoundToInt(status.atk * data.atkScale[type]);
			status.def = Mathf.RoundToInt(status.def * data.defScale[type]);
			status.hp = Mathf.RoundToInt(status.hp * data.hpScale[type]);
			status.cri = data.criRate[type];
		}

		// Enchant and equipment apply only to an owned copy found by csn in the player's or the
		// enemy's list; a csn of zero or less skips both.
		CharacterData owned = FindOwnedCharacter(csn, isEnemy);
		if (owned != null)
		{
			// Enchant multiplies the scaled stats before equipment is added, so equipment bonuses
			// are not raised by enchant.
			ApplyEnchantStatus(owned.enchant_lv, ref status);
			ApplyEquipStatus(owned, ref status);
		}
		return status;
	}

	// 전투용 능력치
	public static void GetStatusData(int csn, int character, int level, CharacterType characterType, ref CharacterStatus status, bool isEnemy)
	{
		// A null status is created; an existing one is overwritten field by field.
		if (status == null)
			status = new CharacterStatus();

		sStatusData data = GetStatusData(csn, character, level, characterType, isEnemy);
		status.level = level;
		status.atk = data.atk;
		status.def = data.def;
		status.maxhp = data.hp;
		// The unit starts at full health.
		status.hp = data.hp;
		status.atk_speed = data.atk_speed;
		status.critical = data.cri;
		status.criticalDamage = data.criDamage;
		status.dodge = data.dodge;
		status.tenacity = data.tenacity;
		status.penetration = data.penetration;
		status.base_move_speed = data.base_move_speed;

		sCharacterData table = Find(character);
		int type = (int)characterType;
		// atk_delay is set only when the table has an entry for this type; otherwise the status
		// keeps its earlier value.
		if (table != null && type < table.atkDelay.Count)
			status.atk_delay = table.atkDelay[type];
	}

	public static void ApplyEnchantStatus(int enchantLevel, ref sStatusData status)
	{
		if (status == null || enchantLevel <= 0)
			return;

		// Each enchant level adds 5%: level 4 gives 1.2, so atk 145 becomes 174.
		float rate = 1f + enchantLevel * ENCHANT_STATUS_RATE;
		status.atk = Mathf.RoundToInt(status.atk * rate);
		status.def = Mathf.RoundToInt(status.def * rate);
		status.hp = Mathf.RoundToInt(status.hp * rate);
	}

	static CharacterData FindOwnedCharacter(int csn, bool isEnemy)
	{
		if (csn <= 0)
			return null;

		List<CharacterData> list = null;
		if (isEnemy)
			list = FriendManager.enemyData == null ? null : FriendManager.enemyData.character_list;
		else
			list = FriendManager.myData == null ? null : FriendManager.myData.character_list;
		if (list == null)
			return null;

		// The first entry with that csn wins.
		foreach (CharacterData data in list)
		{
			if (data.csn == csn)
				return data;
		}
		return null;
	}

	// 장착 장비(와 무기+방어구 세트)의 능력치
	static void ApplyEquipStatus(CharacterData owned, ref sStatusData status)
	{
		// Percentage bonuses are summed here over all pieces and the set bonus, then applied once
		// at the end, after every flat bonus.
		float[] rates = new float[3];	// atk, def, hp 비율 (%)

		AddEquipAbility(owned.weapon_item_id, owned.weapon_enchant_lv, status, rates);
		AddEquipAbility(owned.armor_item_id, owned.armor_enchant_lv, status, rates);
		AddEquipAbility(owned.necklace_item_id, owned.necklace_enchant_lv, status, rates);
		AddEquipAbility(owned.ring_item_id, owned.ring_enchant_lv, status, rates);

		int weaponSetId = EquipDataManager.GetSetId(owned.weapon_item_id);
		// The set bonus needs the weapon and armor to share a nonzero set id; necklace and ring do
		// not count.
		if (weaponSetId != 0 && weaponSetId == EquipDataManager.GetSetId(owned.armor_item_id))
		{
			SetAbilData setData = EquipDataManager.GetSetData(weaponSetId);
			if (setData != null)
			{
				AddAbility(setData.type1, setData.value1, status, rates);
				AddAbility(setData.type2, setData.value2, status, rates);
			}
		}

		// E.g. atk 174 with a +26 flat weapon and a 10% rate gives (174 + 26) x 1.1 = 220.
		status.atk = Mathf.RoundToInt(status.atk * (1f + rates[0] / 100f));
		status.def = Mathf.RoundToInt(status.def * (1f + rates[1] / 100f));
		status.hp = Mathf.RoundToInt(status.hp * (1f + rates[2] / 100f));
	}

	static void AddEquipAbility(int itemId, int enchantLevel, sStatusData status, float[] rates)
	{
		// Item id 0 is an empty slot.
		if (itemId == 0)
			return;
		EquipData equip = EquipDataManager.GetEquipData(itemId);
		if (equip == null)
			return;

		// Each of the item's two ability slots is passed through EquipmentEnchantFunc.GetValue
		// with the enchant level and grade; NONE slots are skipped.
		if (equip.type1 != EquipAbilityType.NONE)
			AddAbility(equip.type1, Convert.ToSingle(EquipmentEnchantFunc.GetValue(equip.type1, equip.value1, enchantLevel, equip.grade)), status, rates);
		if (equip.type2 != EquipAbilityType.NONE)
			AddAbility(equip.type2, Convert.ToSingle(EquipmentEnchantFunc.GetValue(equip.type2, equip.value2, enchantLevel, equip.grade)), status, rates);
	}

	static void AddAbility(EquipAbilityType type, float value, sStatusData status, float[] rates)
	{
		switch (type)
		{
		case EquipAbilityType.ATK: status.atk += Mathf.RoundToInt(value); break;
		case EquipAbilityType.DEF: status.def += Mathf.RoundToInt(value); break;
		case EquipAbilityType.HP: status.hp += Mathf.RoundToInt(value); break;
		// Attack and move speed take percent points as fractions (10 adds 0.1); crit, crit damage,
		// dodge, tenacity and penetration add the raw value; unlisted types are ignored.
		case EquipAbilityType.ATKSPEED: status.atk_speed += value / 100f; break;
		case EquipAbilityType.CRI: status.cri += value; break;
		case EquipAbilityType.CRIDAMAGE: status.criDamage += value; break;
		case EquipAbilityType.DODGE: status.dodge += value; break;
		case EquipAbilityType.TENACITY: status.tenacity += value; break;
		case EquipAbilityType.PENETRATION: status.penetration += value; break;
		case EquipAbilityType.MOVESPEED: status.base_move_speed += value / 100f; break;
		case EquipAbilityType.ATK_RATE: rates[0] += value; break;
		case EquipAbilityType.DEF_RATE: rates[1] += value; break;
		case EquipAbilityType.HP_RATE: rates[2] += value; break;
		// ALL adds the same percentage to attack, defense and health.
		case EquipAbilityType.ALL: rates[0] += value; rates[1] += value; rates[2] += value; break;
		}
	}

	// 피해량 : 공격력 x 스킬 배율 (x 크리티컬) 을 방어력(관통 반영)으로 줄인다.
	public static int GetDamage(CharacterStatus attacker, CharacterStatus defender, HitData hitData)
	{
		// A missing hit or a non-positive multiplier does no damage, bypassing the minimum of 1.
		if (hitData == null || hitData.damageMul <= 0f)
			return 0;

		// 공격자 AI 가 없는 타격(기믹 등)은 타격 정보의 공격자 능력치를 쓴다.
		if (hitData.ai != null && hitData.ai.status != defender)
			attacker = hitData.ai.status;

		// The attacker argument is replaced by the hit's AI status whenever the hit has an AI
		// whose status is not the defender's.
		float damage = attacker.atk * hitData.damageMul;
		if (hitData.isCritical)
			damage *= CRITICAL_DAMAGE_RATE + attacker.criticalDamage / 100f;

		// Penetration removes that percent of defense, clamped to 0..100%; negative defense counts
		// as 0. E.g. atk 200 x 1.5 = 300, critical with 20 crit damage x 1.7 = 510, defense 100
		// with 20 penetration gives 80, and 510 x 100 / 180 = 283.
		float def = defender.def * Mathf.Clamp01(1f - attacker.penetration / 100f);
		damage *= 100f / (100f + Mathf.Max(0f, def));

		// Any hit that gets this far does at least 1.
		return Mathf.Max(1, Mathf.RoundToInt(damage));
	}

	#endregion

	#region Party buff

	public static List<sPartyBuffData> GetPartyBuffDataList()
	{
		Load();
		// The cached list itself is returned, so changes a caller makes show in later calls until
		// the next load.
		return partyBuffList_;
	}

	#endregion

	#region History (도감)

	static bool IsHistoryCharacter(sCharacterData data)
	{
		// The same test GetPlayableCharacters uses, so draw pools and collection counts agree.
		return !data.isHidden && !IsEnchantCharacter(data.id) && GetCharacterTheme(data.id) != CharacterTheme.None;
	}

	public static List<int> GetCharacterListByTheme(CharacterTheme theme)
	{
		Load();
		List<int> result = new List<int>();
		foreach (sCharacterData data in characterList_)
		{
			// In table order.
			if (IsHistoryCharacter(data) && GetCharacterTheme(data.id) == theme)
				result.Add(data.id);
		}
		return result;
	}

	public static bool IsHistoryRewardID(CharacterTheme theme, int character)
	{
		sCharacterInfoData info = FindInfo(character);
		// A reward character counts only for the theme it is listed under.
		return info != null && info.type == sCharacterInfoData.TYPE_HISTORY_REWARD && info.theme == (int)theme;
	}

	public static bool IsHistoryOpened(int character)
	{
		sCharacterData data = Find(character);
		return data != null && data.isOpened;
	}

	public static bool IsHistoryNew(int character)
	{
		sCharacterData data = Find(character);
		return data != null && data.isNew;
	}

	public static bool IsHistoryMaxLv(int character)
	{
		sCharacterData data = Find(character);
		return data != null && data.isMaxLv;
	}

	public static void SetHistory(int character, bool opened)
	{
		sCharacterData data = Find(character);
		if (data != null)
			data.isOpened = opened;
	}

	// character 가 -1 이면 모든 캐릭터
	public static void SetHistoryNew(int character, bool isNew)
	{
		Load();
		if (character == -1)
		{
			// -1 sets every row, hidden and egg rows included.
			foreach (sCharacterData data in characterList_)
				data.isNew = isNew;
			return;
		}

		sCharacterData found = Find(character);
		if (found != null)
			found.isNew = isNew;
	}

	public static bool GetHistoryNewTheme(CharacterTheme theme)
	{
		foreach (int character in GetCharacterListByTheme(theme))
		{
			if (IsHistoryNew(character))
				return true;
		}
		return false;
	}

	public static int GetOpenedCharacterCount()
	{
		Load();
		int count = 0;
		foreach (sCharacterData data in characterList_)
		{
			// Opened rows outside the collection are not counted, so this never exceeds
			// GetTotalHistoryMonster.
			if (data.isOpened && IsHistoryCharacter(data))
				++count;
		}
		return count;
	}

	public static int GetTotalHistoryMonster()
	{
		Load();
		int count = 0;
		foreach (sCharacterData data in characterList_)
		{
			if (IsHistoryCharacter(data))
				++count;
		}
		return count;
	}

	// eSourceType 순서의 획득처
	public static List<bool> GetSourceDataFromCharacter(int character)
	{
		sCharacterInfoData info = FindInfo(character);
		// Null when there is no info row or no source column; otherwise nonzero entries are true,
		// e.g. [1, 0, 1] gives true, false, true.
		if (info == null || info.source == null)
			return null;

		List<bool> result = new List<bool>();
		foreach (int value in info.source)
			result.Add(value != 0);
		return result;
	}

	// 로그인 후: 가지고 있는 캐릭터는 도감에 열린다.
	public static void UpdateLockedCharacter()
	{
		if (FriendManager.myData == null)
			return;
		// Only opens characters; ones no longer owned stay opened.
		foreach (CharacterData data in FriendManager.myData.character_list)
			SetHistory(data.character, true);
	}

	// 서버의 maxlv_list (최대 레벨을 달성한 캐릭터 id 배열)
	public static void UpdateMaxLvList(JsonReader reader)
	{
		List<int> list = new List<int>();
		// Reads the array's elements through its end, leaving the reader past it; ints, longs and
		// strings are converted with Convert.ToInt32, other value tokens are skipped, and a null,
		// array end or object end stops it.
		while (reader.Read())
		{
			if (reader.Token == JsonToken.ArrayStart)
				continue;
			if (reader.Token == JsonToken.ArrayEnd || reader.Token == JsonToken.ObjectEnd)
				break;
			if (reader.Token == JsonToken.Int || reader.Token == JsonToken.Long || reader.Token == JsonToken.String)
				list.Add(Convert.ToInt32(reader.Value));
			else if (reader.Token == JsonToken.Null)
				break;
		}
		UpdateMaxLvList(list);
	}

	public static void UpdateMaxLvList(List<int> list)
	{
		// Only sets the flag; ids missing from the table are skipped and no flag is cleared.
		if (list == null)
			return;
		foreach (int character in list)
		{
			sCharacterData data = Find(character);
			if (data != null)
				data.isMaxLv = true;
		}
	}

	#endregion
}

// 테이블 파일(JSON 객체 배열)을 필드 이름 그대로 읽는다. (PropertyName 속성이 없는 행 클래스용)
internal static class DataTableReader
{
	// 행마다 속성 이름 -> 값 (배열 값은 ArrayList)
	public static List<Hashtable> ReadRows(string path)
	{
		List<Hashtable> rows = new List<Hashtable>();
		TextAsset asset = AssetBundleLoader.Load(path, typeof(TextAsset)) as TextAsset;
		if (asset == null)
		{
			Debug.LogWarning("[DataTableReader] table not found: " + path);
			// A missing file gives no rows, so Load returns an empty list.
			return rows;
		}

		JsonReader reader = new JsonReader(asset.text);
		Hashtable row = null;
		string key = null;
		ArrayList array = null;
		// A flat state machine: the table's outer array and anything outside an object are ignored
		// because row is null; each object becomes one row, and each scalar goes to the current
		// property or, inside an array, to that array. Rows must be flat: a nested object starts a
		// new row.
		while (reader.Read())
		{
			switch (reader.Token)
			{
			case JsonToken.ObjectStart:
				row = new Hashtable();
				break;
			case JsonToken.ObjectEnd:
				if (row != null)
					rows.Add(row);
				row = null;
				break;
			case JsonToken.PropertyName:
				key = reader.Value.ToString();
				break;
			case JsonToken.ArrayStart:
				if (row != null)
					array = new ArrayList();
				break;
			case JsonToken.ArrayEnd:
				if (row != null && array != null)
					row[key] = array;
				array = null;
				break;
			default:
				if (row == null)
					break;
				if (array != null)
					array.Add(reader.Value);
				else
					row[key] = reader.Value;
				break;
			}
		}
		return rows;
	}

	public static List<T> Load<T>(string path) where T : new()
	{
		List<T> list = new List<T>();
		foreach (Hashtable row in ReadRows(path))
			list.Add(ToRow<T>(row));
		return list;
	}

	// 같은 이름(대소문자 무시)의 public 필드/속성에 값을 넣는다.
	public static T ToRow<T>(Hashtable row) where T : new()
	{
		// Held as object so SetValue changes the same instance even when T is a struct.
		object item = new T();
		Type type = typeof(T);
		const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase;
		foreach (DictionaryEntry entry in row)
		{
			string name = entry.Key.ToString();
			// Fields are matched first, then writable properties, both ignoring case; keys with no
			// matching member are dropped.
			FieldInfo field = type.GetField(name, flags);
			if (field != null)
			{
				field.SetValue(item, ConvertValue(entry.Value, field.FieldType));
				continue;
			}
			PropertyInfo property = type.GetProperty(name, flags);
			if (property != null && property.CanWrite)
				property.SetValue(item, ConvertValue(entry.Value, property.PropertyType), null);
		}
		return (T)item;
	}

	static object ConvertValue(object value, Type type)
	{
		// A JSON null gives the type's default value.
		if (value == null)
			return type.IsValueType ? Activator.CreateInstance(type) : null;

		if (type.IsEnum)
			return Enum.ToObject(type, Convert.ToInt32(value, CultureInfo.InvariantCulture));

		if (type == typeof(bool))
		{
			if (value is bool)
				return value;
			string text = value.ToString();
			// Only "1" and "true" in any case count as true; "0", "yes" or other text give false.
			return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
		}

		ArrayList array = value as ArrayList;
		if (array != null)
		{
			if (type.IsArray)
			{
				Type elementType = type.GetElementType();
				Array result = Array.CreateInstance(elementType, array.Count);
				for (int i = 0; i < array.Count; ++i)
					result.SetValue(ConvertValue(array[i], elementType), i);
				return result;
			}
			// A generic type is built with its parameterless constructor and filled through IList
			// using its first type argument, e.g. List<int>.
			if (type.IsGenericType)
			{
				Type elementType = type.GetGenericArguments()[0];
				IList list = Activator.CreateInstance(type) as IList;
				foreach (object element in array)
					list.Add(ConvertValue(element, elementType));
				return list;
			}
		}

		// Other values go through Convert.ChangeType with the invariant culture, e.g. a JSON int
		// into a float field.
		return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
	}
}
