/*
 * Holds server-tunable prices, costs and cooldowns as static fields. They start at built-in
 * defaults and are overwritten when ParseData reads the server info JSON. ParseData walks the
 * LitJson tokens of the object that follows the "common_data" property. It assigns only the known
 * keys at that object's top level and skips the values of all other keys. GetRandomLevelUpCash
 * maps a level onto the price array in brackets of ten levels.
 */
using System;
using System.Collections.Generic;
using LitJson;

// 서버 정보 파일의 "common_data" 로 내려오는 공통 수치 (없으면 기본값)
public static class CommonData
{
	// 친구 포인트 선물 재사용 대기시간(초)
	public static int friendpointCooltime = 3600;

	// 원샷 아이템 가격(코인)
	public static int autoPlayItemCoin = 500;
	public static int autoSkillItemCoin = 500;
	public static int skipItemCoin = 300;
	public static int oneshotItemCoin = 300;
	public static int randomItemCoin = 1000;

	// 게임 모드 시작 비용(크리스탈, 입장권이 없을 때)
	public static int survivorStartCrystal = 5;
	public static int pvpStartCrystal = 5;
	public static int newbiepvpStartCrystal = 3;
	public static int bossStartCrystal = 5;

	// 리그 등급별 입장료
	public static int[] LeagueEnteranceFee = new int[] { 0, 1000, 2000, 3000, 4000 };

	// 요일 던전 / 랜덤 이벤트 던전 추가 입장 가격(크리스탈) : 1 - 첫 구매, 2 - 이후 구매
	public static int DailyDungeonPrice1 = 5;
	public static int DailyDungeonPrice2 = 10;
	public static int RandomEventDungeonPrice1 = 5;
	public static int RandomEventDungeonPrice2 = 10;
	public static int MaxPlayRandomEventDuneon = 3;

	// 랜덤 레벨업 가격(크리스탈) : 레벨 10 단위 구간별
	public static int[] RandomLevelUpCash = new int[] { 1, 2, 3, 4, 5, 6 };

	public static int GetRandomLevelUpCash(int level)
	{
		// An empty array sent by the server makes every level cost 0 instead of failing on the
		// index.
		if (RandomLevelUpCash == null || RandomLevelUpCash.Length == 0)
			return 0;

		// Integer division truncates toward zero. Examples with the defaults: levels 1 to 10 give
		// index 0 (price 1); level 25 gives 24 / 10 = 2 (price 3); level 75 gives 7, which is
		// clamped to the last index 5 (price 6); level -20 gives -2, which is raised to 0.
		int idx = Math.Max(0, (level - 1) / 10);
		if (idx >= RandomLevelUpCash.Length)
			idx = RandomLevelUpCash.Length - 1;
		return RandomLevelUpCash[idx];
	}

	// reader 는 "common_data" 속성 이름 위치. 뒤따르는 객체를 읽는다.
	public static void ParseData(JsonReader reader)
	{
		// depth counts nested objects, so that only properties of the common_data object itself
		// (depth 1) are assigned. Property names at depth 0 are ignored.
		int depth = 0;
		while (reader.Read())
		{
			if (reader.Token == JsonToken.ObjectStart)
			{
				++depth;
			}
			else if (reader.Token == JsonToken.ObjectEnd)
			{
				// Predecrement: the closing brace of the common_data object takes depth from 1 to
				// 0 and ends the parsing. A nested object's closing brace only lowers depth back
				// to 1. If the value is not an object at all, reading goes on until an enclosing
				// object closes.
				if (--depth <= 0)
					break;
			}
			else if (reader.Token == JsonToken.PropertyName && depth == 1)
			{
				string key = reader.Value.ToString();
				switch (key)
				{
				case "friendpointCooltime": friendpointCooltime = ReadInt(reader); break;
				case "autoPlayItemCoin": autoPlayItemCoin = ReadInt(reader); break;
				case "autoSkillItemCoin": autoSkillItemCoin = ReadInt(reader); break;
				case "skipItemCoin": skipItemCoin = ReadInt(reader); break;
				case "oneshotItemCoin": oneshotItemCoin = ReadInt(reader); break;
				case "randomItemCoin": randomItemCoin = ReadInt(reader); break;
				case "survivorStartCrystal": survivorStartCrystal = ReadInt(reader); break;
				case "pvpStartCrystal": pvpStartCrystal = ReadInt(reader); break;
				case "newbiepvpStartCrystal": newbiepvpStartCrystal = ReadInt(reader); break;
				case "bossStartCrystal": bossStartCrystal = ReadInt(reader); break;
				// Replaces the whole default array, so a shorter list from the server also
				// shortens the table.
				case "LeagueEnteranceFee": LeagueEnteranceFee = ReadIntArray(reader); break;
				case "DailyDungeonPrice1": DailyDungeonPrice1 = ReadInt(reader); break;
				case "DailyDungeonPrice2": DailyDungeonPrice2 = ReadInt(reader); break;
				case "RandomEventDungeonPrice1": RandomEventDungeonPrice1 = ReadInt(reader); break;
				case "RandomEventDungeonPrice2": RandomEventDungeonPrice2 = ReadInt(reader); break;
				case "MaxPlayRandomEventDuneon": MaxPlayRandomEventDuneon = ReadInt(reader); break;
				case "RandomLevelUpCash": RandomLevelUpCash = ReadIntArray(reader); break;
				// Consumes the unknown value, including any nested objects or arrays, so the
				// tokens inside it are never treated as keys of this object.
				default: Skip(reader); break;
				}
			}
		}
	}

	static int ReadInt(JsonReader reader)
	{
		// Moves from the property name to its value token.
		reader.Read();
		// Convert.ToInt32 accepts the integer or double that LitJson reports and rounds a double
		// to the nearest integer. A JSON null gives 0, and a non-numeric string throws.
		return Convert.ToInt32(reader.Value);
	}

	static int[] ReadIntArray(JsonReader reader)
	{
		List<int> list = new List<int>();
		reader.Read();
		// A scalar where an array is expected becomes a one-element array.
		if (reader.Token != JsonToken.ArrayStart)
		{
			list.Add(Convert.ToInt32(reader.Value));
			return list.ToArray();
		}
		// Elements are converted without type checks. An empty JSON array yields an empty int
		// array, which GetRandomLevelUpCash treats as price 0.
		while (reader.Read() && reader.Token != JsonToken.ArrayEnd)
		{
			list.Add(Convert.ToInt32(reader.Value));
		}
		return list.ToArray();
	}

	// 모르는 속성의 값(객체, 배열 포함)을 건너뛴다.
	static void Skip(JsonReader reader)
	{
		int depth = 0;
		while (reader.Read())
		{
			if (reader.Token == JsonToken.ObjectStart || reader.Token == JsonToken.ArrayStart)
				++depth;
			else if (reader.Token == JsonToken.ObjectEnd || reader.Token == JsonToken.ArrayEnd)
				--depth;

			// A scalar value ends the loop after one token with depth 0. For an object or array,
			// depth falls back to 0 at its matching close, so the whole value is consumed and the
			// reader stops on that closing token.
			if (depth <= 0)
				break;
		}
	}
}
