using System;
using UnityEngine;

// 현재 언어 선택 (PlayerPrefs 에 저장) 과 언어별 경로/코드
public static class LocalizationModule
{
	// PlayerPrefs 키
	public const string LANGUAGE = "Language";

	// 언어 이름 (ClickToSwitchLanguage.eLang 순서, NGUI Localization 의 언어 이름)
	public static readonly string[] LANGUAGE_LIST = new string[] { "English", "Turkish", "Arabic", "Korean" };

	// LANGUAGE_LIST 순서의 언어 코드
	static readonly string[] LANGUAGE_CODE_LIST = new string[] { "en", "tr", "ar", "ko" };

	public const string BASE_LANGUAGE = "English";

	// 지금 읽혀있는 문자열 테이블의 언어 코드
	public static string currentStringTableLanguage = string.Empty;

	public static string GetLanguage()
	{
		string language = PlayerPrefs.GetString(LANGUAGE, BASE_LANGUAGE);
		if (Array.IndexOf(LANGUAGE_LIST, language) < 0)
			return BASE_LANGUAGE;
		return language;
	}

	public static int GetLanguageIdx()
	{
		return Array.IndexOf(LANGUAGE_LIST, GetLanguage());
	}

	public static string GetLanguageCode()
	{
		return LANGUAGE_CODE_LIST[GetLanguageIdx()];
	}

	public static bool IsBaseLanguage()
	{
		return GetLanguage() == BASE_LANGUAGE;
	}

	// 채팅 국가 코드(CHAT_NATION 이름)를 표시용 언어 이름으로
	public static string GetLanguageToLanguage(string nation)
	{
		if (string.IsNullOrEmpty(nation))
			return string.Empty;
		return Localization.Localize("CHAT_LANGUAGE_" + nation.ToUpper());
	}

	// CDN 에서 언어별 문자열 테이블이 있는 폴더와 파일 확장자 (파일 이름은 GetLanguage())
	public static string GetCDNLanguagePath()
	{
		return "text_lo";
	}

	public static string GetCDNLanguageExtension()
	{
		return ".txt";
	}

	public static string Get(string key)
	{
		return Localization.Localize(key);
	}
}
