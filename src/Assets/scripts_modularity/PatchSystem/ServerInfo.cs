/*
 * Holds the server configuration that the client downloads and exposes its fields through static
 * properties. ParseVersionFile must run before any property or chat lookup, because those read
 * serverResponse and the chosen select_server. It picks the server_list entry whose type matches
 * select_server.type, or falls back to the first entry. The data model classes mirror the JSON
 * that the LitJson mapper fills. The class also reads optional local override files from the
 * external files directory, builds the remote server file name from the bundle version, and picks
 * chat servers by language or by channel. It also keeps the chat login hash and the time it was
 * last refreshed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

#region serverinformation class model
public class sSelectServer
{
	public string 	type;
}
/// <summary>
/// A chat server covers the channel range min_channel to max_channel, both ends included, and is
/// identified by index in request sets.
/// </summary>
public class sChatServerInfo
{
	public int min_channel;
	public int max_channel;
	public string server_ip;
	public int server_port;
	public string nation;
	public int index;
}

public class sChatNationInfo
{
	public string nation;
	public int min_channel;
	public int max_channel;
}

public class sServerDetail
{
	public string notice_de;
	public string notice_en;
	public string notice_es;
	public string notice_fr;
	public string notice_it;
	public string notice_pt;
	public string notice_ru;
	public string notice_ko;
	public string notice_ar;
	public string notice_tr;
	public string min_ver;
	public string max_ver;
	public string websvr;
	public string websvr_ssl;
	public string nm_zone;
	public sChatServerInfo[] chat_server_list;
	public sChatNationInfo[] chat_nation_list;
}

public class sServerData
{
	public string 	type;
	public sServerDetail detail;
}

/// <summary>
/// Field names must match the JSON keys, because JsonMapper maps values by member name.
/// </summary>
public class sServer_Response
{
	public bool contain_common_data;
	public string market_url;
	public string review_url;
	public string invite_url;
	public string nm_log_url;
	public string nm_log_url2;
	public sSelectServer select_server;
	public sServerData[] server_list;
	public string[] su;
	
	public override string ToString ()
	{
		return JsonMapper.ToJson(this);
	}
	
}
#endregion

public class ServerInfo
{	
	static public bool encode = true;
	static private sServer_Response serverResponse;
	static private sServerData select_server;
	static public string hash;
	static public string hash_timestamp;
	static private float hash_refresh_time;
	
	
	static public string notice
	{
		get
		{
			string locale = LocalizationModule.GetLanguageCode();
			// Any language not listed falls back to the English notice.
			switch (locale)
			{
			case "fr": return select_server.detail.notice_fr;
			case "de": return select_server.detail.notice_de;
			case "it": return select_server.detail.notice_it;
			case "pt": return select_server.detail.notice_pt;
			case "ru": return select_server.detail.notice_ru;
			case "es": return select_server.detail.notice_es;
			case "en": return select_server.detail.notice_en;
			case "ar": return select_server.detail.notice_ar;
			case "ko": return select_server.detail.notice_ko;
			case "tr": return select_server.detail.notice_tr;
			}
			return select_server.detail.notice_en;
		}
	}
	
	/// <summary>
	/// 버전으로 float형 포맷으로 얻는다. 1.0.0.0 -> 1.0000
	/// </summary>
	public static float GetVersionFloat(string version)
	{
		// Example: "1.2.3" gives 1 + 2*0.01 + 3*0.0001 = 1.0203. A part above 99 spills into the
		// part before it, so "1.100" gives 2.0.
		string[] splitter = version.Split(new Char [] {'.'});
		if (splitter.Length == 0)
		{
			return 0;
		}
		
		float ret;
		int version_part;
		if (int.TryParse(splitter[0], out version_part) == false)
		{
			return 0;//버전 파싱 실패
		}
		else
		{
			ret = (float)version_part;
		}
		float coefficient = 0.01f;
		
		for (int i = 0, max = splitter.Length - 1; i < max; ++i)
		{
			if (int.TryParse(splitter[i+1], out version_part))
			{
				ret = ret + (version_part * coefficient);
			}
			// The coefficient advances even when a part fails to parse, so later parts keep their
			// place.
			coefficient *= 0.01f;
		}
		
		return ret;
	}
	
	/// <summary>
	/// float 포맷의 클라이언트 버전을 리턴 1.0002
	/// </summary>
	public static float min_ver					{ get { return GetVersionFloat(select_server.detail.min_ver); } }
	
	/// <summary>
	/// float 포맷의 클라이언트 버전을 리턴 1.0003
	/// </summary>
	public static float max_ver					{ get { return GetVersionFloat(select_server.detail.max_ver); } }
	
	/// <summary>
	/// url 정보
	/// </summary>
	public static string url					{ get { return select_server.detail.websvr; } }

	/// <summary>
	/// ssl url 정보
	/// </summary>
	public static string ssl_url					{ get { return select_server.detail.websvr_ssl; } }
	
	/// <summary>
	/// nm_zone 정보..(회원 인증에 쓰임)
	/// </summary>
	public static string nm_zone				{ get { return select_server.detail.nm_zone; } }
	
	/// <summary>
	/// market
	/// </summary>
	public static string market_url				{ get { return serverResponse.market_url; } }

	/// <summary>
	/// 리뷰 url
	/// </summary>
	public static string review_url				{ get { return serverResponse.review_url; } }
	
	/// <summary>
	/// 초대 url
	/// </summary>
	public static string invite_url				{ get { return serverResponse.invite_url; } }
	
	/// <summary>
	/// 로그 서버 url
	/// </summary>
	public static string nm_log_url				{ get { return serverResponse.nm_log_url; } }
	
	/// <summary>
	/// 두 번째 로그 서버 url
	/// </summary>
	public static string nm_log_url2			{ get { return serverResponse.nm_log_url2; } }
	/// <summary>
	/// 공통 데이터 포함 여부
	/// </summary>
	public static bool contain_common_data		{ get { return serverResponse.contain_common_data; } }
	/// <summary>
	/// hack 체크용 su 값
	/// </summary>
	public static string[] su
	{
		get { return serverResponse.su; }
		// The setter writes straight into the parsed response object.
		set { serverResponse.su = value; }
	}
	
	#region assets/server_info.txt
	public static string ReadLocalServerFile()
	{
		// Applies the CDN override as a side effect before reading the server file.
		ReadLocalCDNPathFile();

		string path = Plugins.common.GetExternalFilesDir();
		Debug.Log(path);
		if (string.IsNullOrEmpty(path))
		{
			// Returns an empty string both when no directory is reported and when the file does
			// not exist.
			return string.Empty;
		}
		path = path + "/server_info.txt";
		if (System.IO.File.Exists(path) == false)
		{
			return string.Empty;
		}

		string hText = string.Empty;
		using (System.IO.StreamReader sr = System.IO.File.OpenText(path))
		{
			hText = sr.ReadToEnd();
			sr.Close();
		}
		
		return hText;
	}
	
	public static string GetServerFileName()
	{
		// Example: bundleVersion "1.2.3" gives "v1.2.3/server_info_123.txt?p=" followed by a
		// random number, so each request URL is different.
		return string.Format("v{0}/server_info_{1}.txt?p={2}", 
			Plugins.common.bundleVersion, 
			GetNameWithOutPoint(Plugins.common.bundleVersion), 
			CommonUtil.GetRandomInt());
	}

	public static string GetNameWithOutPoint(string name)
	{
		// Only removes the dots: "1.0.5" becomes "105".
		string[] splitter = name.Split(new Char [] {'.'});
		if (splitter.Length == 0)
		{
			return string.Empty;
		}
		
		string ret = string.Empty;
		for (int i = 0; i < splitter.Length; ++i)
		{
			ret += splitter[i];
		}

		return ret;
	}

	public static void ReadLocalCDNPathFile()
	{
		string path = Plugins.common.GetExternalFilesDir();
		if (string.IsNullOrEmpty(path))
		{
			return;
		}
		path += "/cdn.txt";
		if (System.IO.File.Exists(path) == false)
		{
			return;
		}

		string cdnText = string.Empty;
		using (System.IO.StreamReader sr = System.IO.File.OpenText(path))
		{
			cdnText = sr.ReadToEnd();
			sr.Close();
		}
		
		cdnText = cdnText.Trim();
		if (string.IsNullOrEmpty(cdnText))
		{
			return;
		}
		
		// Ensures exactly one slash before the platform folder. For example, "base" becomes
		// "base/Android/", and "base/" also becomes "base/Android/".
		if (cdnText[cdnText.Length - 1] != '/')
		{
			cdnText = cdnText + "/";
		}
		cdnText = cdnText + "Android/";
		Debug.Log("[CDN PATH] : " + cdnText);
		
		// base_url changes only when the file exists and has non-blank text.
		PatchSystem.base_url = cdnText;
	}
	#endregion
	
	public static void ParseVersionFile(string text)
	{
		serverResponse = JsonMapper.ToObject<sServer_Response>(text);
		select_server = null;
		// server_list must not be empty; with no match and an empty list, the fallback to index 0
		// throws IndexOutOfRangeException.
		for (int i = 0; i < serverResponse.server_list.Length; ++i)
		{
			if (serverResponse.server_list[i].type == serverResponse.select_server.type)
			{
				select_server = serverResponse.server_list[i];
				break;
			}
		}
		
		if (select_server == null)
		{
			select_server = serverResponse.server_list[0];
			Debug.LogWarning(String.Format("Server type not match!({0})", serverResponse.select_server.type));
		}
	}
	
	/// <summary>
	/// Picks in list order, not at random. The first pass returns the first server whose nation
	/// equals the language and whose index is not in requestList. The second pass does the same
	/// among servers of other nations. Example: with list A(ko, index 0), B(en, index 1), language
	/// "en" and requestList {1}, B is skipped in the first pass and A is returned in the second.
	/// The method returns null when every server has been excluded or the list is empty.
	/// </summary>
	public static sChatServerInfo GetRandomChatServer(HashSet<int> requestList)
	{
		string language = LocalizationModule.GetLanguageCode();
		bool isSecondTry = false;
		sChatServerInfo result = null;
		for (int i = 0; i < select_server.detail.chat_server_list.Length; ++i)
		{
			result = select_server.detail.chat_server_list[i];
			
			if ((result.nation == language && isSecondTry == false) || 
			    (result.nation != language && isSecondTry != false))
			{
				if (requestList.Contains(result.index) == false)
				{
					return result;
				}
			}
			
			if (i == select_server.detail.chat_server_list.Length - 1 && isSecondTry == false)
			{
				// Setting i to -1 makes the loop increment restart the scan at 0 for the second
				// pass.
				i = -1;
				isSecondTry = true;
			}
		}
		
		return null;
	}
	
	public static sChatServerInfo GetChatServerByChannel(int channel)
	{
		foreach (sChatServerInfo info in select_server.detail.chat_server_list)
		{
			// The first server whose range contains the channel wins; the method returns null when
			// no range contains it.
			if (info.min_channel <= channel && info.max_channel >= channel)
			{
				return info;
			}
		}
		return null;
	}

	public static int GetChatServerIdxByChannel(int channel)
	{
		for (int i = 0; i < select_server.detail.chat_server_list.Length; ++i)
		{
			if (select_server.detail.chat_server_list[i].min_channel <= channel && 
				select_server.detail.chat_server_list[i].max_channel >= channel)
			{
				return select_server.detail.chat_server_list[i].index;
			}
		}
		// Returns 0 when no server's range contains the channel.
		return 0;
	}
	
	#region hash

	static public void InvalidateLoginHash()
	{
		hash = null;
		hash_timestamp = null;
	}
	
	static public bool IsLoginHashValid()
	{
		// Valid only when both the key and the timestamp are non-empty.
		return (string.IsNullOrEmpty(hash) == false) && (string.IsNullOrEmpty(hash_timestamp) == false);
	}
	
	static public void OnLoginHash(string text)
	{
		// The refresh time is recorded before parsing, even when the text holds neither key.
		hash_refresh_time = Time.realtimeSinceStartup;
		
		JsonReader reader = new JsonReader(text);
		while (reader.Read())
		{
			if (JsonUtil.IsPropertyToken(reader))
			{
				if (JsonUtil.IsPropertyName(reader, "chat_login_key"))
				{
					hash = JsonUtil.GetValue(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "chat_login_timestamp"))
				{
					hash_timestamp = JsonUtil.GetValue(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "oid"))
				{
					// The login response also carries the player's user id, which is stored here.
					FriendManager.myData.userid = JsonUtil.GetValue(reader);
				}
			}			
		}
	}
	
	static public bool IsLoginHashRenewable()
	{
		float time_term = Time.realtimeSinceStartup - hash_refresh_time;
		// hash_refresh_time starts at 0, so before any login this becomes true once 60 seconds
		// have passed since startup.
		return time_term >= 60.0f;
	}
	
	#endregion
	#region ChatServerInfo
	
	public static int GetMinChatServerIdx(string nation)
	{
		// Defaults to 0 when the list is empty or the nation is not in it.
		if (select_server.detail.chat_nation_list.Length > 0)
		{
			foreach (sChatNationInfo item in select_server.detail.chat_nation_list)
			{
				if (item.nation == nation)
				{
					return item.min_channel;
				}
			}
		}
		
		return 0;
	}
	
	public static int GetMaxChatServerIdx(string nation)
	{
		if (select_server.detail.chat_nation_list.Length > 0)
		{
			foreach (sChatNationInfo item in select_server.detail.chat_nation_list)
			{
				if (item.nation == nation)
				{
					return item.max_channel;
				}
			}
		}
		
		// Defaults to 1000 when the list is empty or the nation is not in it.
		return 1000;
	}

	
	public static int GetChatServerCount()
	{
		return select_server.detail.chat_server_list.Length;
	}
	#endregion
}
