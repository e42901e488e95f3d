/*
 * Schedules a local stamina-refill notification when the app loses focus, cancels it when focus
 * returns, and sends push messages to lists of player ids through FenretoS. Install must run
 * first, because it loads the per-locale message table that the tag-based send reads. Pending
 * local notifications wait in notiList until they are scheduled. The platform id of each one is
 * then saved in PlayerPrefs under LOCAL_NOTI_KEY_ plus its local id, so that a later cancel can
 * find it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using static Plugins;

using UnityEngine;

	public static class NotificationManager
{
	/// <summary>
	/// These ids are also PlayerPrefs key suffixes. The cancel loops run from STAMINA up to END, so
	/// with these values they check only LOCAL_NOTI_KEY_10.
	/// </summary>
	private enum LOCAL_NOTIFICATION
	{
		eLOCAL_NOTIFICATION_STAMINA = 10,
		eLOCAL_NOTIFICATION_END
	}

	public enum PUSH_NOTIFICATION
	{
		ePUSH_NOTIFICATION_FRIENDINVITE = 1,
		ePUSH_NOTIFICATION_FACEBOOK_LOGIN,
		ePUSH_NOTIFICATION_RANDOM_EVENT_DOUNGEON,
		ePUSH_NOTIFICATION_END
	}

	private enum PUSH_LOCALE
	{
		PUSH_LOCALE_KO = 0,
		PUSH_LOCALE_EN = 1,
		PUSH_LOCALE_AR = 2,
		PUSH_LOCALE_TR = 3,
		PUSH_LOCALE_END
	}

	private class NotiData
	{
		public int nSec;
		public string strLocalization;
		public int nNotificationID;
	}

	// localization : <Tag : message>
	private static Dictionary<string, Dictionary<string, string>> notiStringTable_;
	/// <summary>
	/// Queue of local notifications waiting to be scheduled. SetStaminaNotification adds to it and
	/// SetLocalNotification empties it.
	/// </summary>
	private static List<NotiData> notiList = new List<NotiData>();

    public static bool m_bFriendPush = false;
    public static bool m_bFacebookkPush = false;

	public static void Install()
	{
		TextAsset textAsset = AssetBundleLoader.Load("text/data/PUSH_STRING.txt", typeof(TextAsset)) as TextAsset;
        notiStringTable_ = JsonMapper.ToObject<Dictionary<string, Dictionary<string, string>>>(new JsonReader(textAsset.text));
	}

	public static void OnApplicationFocus(System.Boolean focus)
	{
		// The stamina entry must be queued before SetLocalNotification runs, because that call
		// schedules the queue and then clears it.
		if(false == focus)
		{
			SetStaminaNotification();
			SetLocalNotification();
		}
		else
		{
			CancelAllNotifications();
		}
	}

	private static void CancelAllNotifications()
	{
		for(int i = (int)LOCAL_NOTIFICATION.eLOCAL_NOTIFICATION_STAMINA; i < (int)LOCAL_NOTIFICATION.eLOCAL_NOTIFICATION_END; ++i)
		{
			string key = "LOCAL_NOTI_KEY_" + i;
			// -1 is the default when no id was saved, so only ids stored by SetLocalNotification
			// are cancelled and have their keys removed.
			int notiID = PlayerPrefs.GetInt(key, -1);
			if(-1 != notiID)
			{
				FenretoS.CancelLocalNotification(notiID);
				PlayerPrefs.DeleteKey(key);
			}
		}
		
		FenretoS.CancelAllLocalNotifications();		
	}

	private static void SetLocalNotification()
	{
		for(int i = 0; i < notiList.Count; ++i)
		{
			// CancelLocalNotification later needs the returned platform id, not the local id, so
			// it is saved under the local id's key.
			int nNotificationID = FenretoS.SetLocalNotification(notiList[i].nSec, Localization.Localize(notiList[i].strLocalization), 1);
			PlayerPrefs.SetInt("LOCAL_NOTI_KEY_" + notiList[i].nNotificationID, nNotificationID);
		}
		
		notiList.Clear();
	}

	private static void SetStaminaNotification()
	{
		// A missing preference counts as enabled; only a stored 0 turns the stamina push off.
		int enable = PlayerPrefs.GetInt("IS_STAMINA_PUSH", 1);
		if(0 == enable)
		{
			return;
		}
		
		int life = TimerManager.instance.max_life - FriendManager.myData.life;
		if(life <= 0)
		{
			return;
		}
		
		// Seconds until lives are full: one whole cooldown for each missing life but one, plus the
		// time left on the current charge. Example: max 5, have 2, cooldown 300, 120 left gives
		// 300*2+120 = 720.
		int sec = (int)TimerManager.instance.life_cooltime * (life - 1) + TimerManager.instance.UpdateLifeChargeTimer();
		if(sec != 0)
		{		
			NotiData notiData = new NotiData();
			notiData.nSec = Mathf.CeilToInt(sec);
			notiData.strLocalization = "STAMINA_PUSH";
			notiData.nNotificationID = (int)LOCAL_NOTIFICATION.eLOCAL_NOTIFICATION_STAMINA; // stamina push
			notiList.Add(notiData);		
		}
	}

	/// <summary>
	/// Runs the same steps as CancelAllNotifications: saved ids first, then all local
	/// notifications.
	/// </summary>
	public static void SendNotification()
	{
		// remove prev local notification
		for(int i = (int)LOCAL_NOTIFICATION.eLOCAL_NOTIFICATION_STAMINA; i < (int)LOCAL_NOTIFICATION.eLOCAL_NOTIFICATION_END; ++i)
		{
			string key = "LOCAL_NOTI_KEY_" + i;
			int notiID = PlayerPrefs.GetInt(key, -1);
			if(-1 != notiID)
			{
				FenretoS.CancelLocalNotification(notiID);
				PlayerPrefs.DeleteKey(key);
			}
		}
	
		FenretoS.CancelAllLocalNotifications();
	}

	public static void sendPushNotification(NOtificationStringTag tag, string locale, List<string> pidList, PUSH_NOTIFICATION noti_option)
	{
		string message = string.Empty;
		string Key = tag.ToString();
			
		// If the locale or the tag is absent, nothing is sent.
		if(notiStringTable_.ContainsKey(locale) 
			&& notiStringTable_[locale].ContainsKey(Key))
		{
			message = notiStringTable_[locale][tag.ToString()];
			sendPushNotification(message, pidList, noti_option);
		}
	}
	public static void sendPushNotification(string message, List<string> pidList, PUSH_NOTIFICATION noti_option)
	{
		Debug.Log("[NotificationManager] sendFriendPushNotification begin");
		FenretoS.sendPushNotification(pidList.ToArray(), pidList.Count, message, (int)noti_option);
	}


	public static void setPushNotificationState(int nEnable, PUSH_NOTIFICATION noti_option)
	{
		Debug.Log("[NotificationManager] setFriendPushNotificationState begin");
		// Only 1 enables this push type; any other value disables it.
		FenretoS.setUsePushNotificationWithNotificationID((int)noti_option, (nEnable  == 1));
	}

	public static void SendFacebookPush(string text)
	{
		Debug.Log("NotificationManager SendFacebookPush begin");
		if(string.IsNullOrEmpty(text))
		{
			return;
		}
		Debug.Log("NotificationManager SendFacebookPush 1");
		
		// Localization 당 group 단위로 pid를 묶어서 push한다.
		string strPrevPid = PlayerPrefs.GetString("PID" + FenretoS.playerId, string.Empty);

		if(strPrevPid.Equals(FenretoS.GetChannelId(PluginsFenretoS.Channel.Facebook)))
		{
			// no changed
			return;
		}
		
		Debug.Log("NotificationManager SendFacebookPush 2");
		
		List<string> strKorList = new List<string>();
		List<string> strEngList = new List<string>();
		List<string> strTurList = new List<string>();
		List<string> strArbList = new List<string>();
		
		string strPid = string.Empty;
		string strLocal = string.Empty;
		JsonReader reader = new JsonReader(text);
		
		while(reader.Read())
		{
			// Only the tokens after a friendlist property are examined. Each object's pid and
			// locale are captured, and the pid is filed by locale when the object closes.
			if(JsonToken.PropertyName == reader.Token
				&& JsonUtil.IsPropertyName(reader, "friendlist"))
			{
				while(reader.Read())
				{
					if(JsonUtil.IsObjectStartToken(reader))
					{
						Debug.Log("NotificationManager SendFacebookPush friendlist start");
					}
					else if(JsonToken.ObjectEnd == reader.Token)
					{
						// strPid and strLocal carry over between objects, so an object lacking one
						// of them reuses the previous value. Locales other than ko, en, tr and ar
						// are dropped.
						if(string.Compare(strLocal, "ko") == 0)
						{
							strKorList.Add(strPid);
						}
						else if(string.Compare(strLocal, "en") == 0)
						{
							strEngList.Add(strPid);
						}
						else if(string.Compare(strLocal, "tr") == 0)
						{
							strTurList.Add(strPid);
						}
						else if(string.Compare(strLocal, "ar") == 0)
						{
							strArbList.Add(strPid);
						}
						Debug.Log("NotificationManager SendFacebookPush friendlist end");
					}
					else if(JsonToken.ArrayEnd == reader.Token)
					{
						// The end of the friendlist array stops the inner loop, and the outer loop
						// goes on reading the rest of the text.
						break;
					}
					else if(JsonToken.PropertyName == reader.Token)
					{
						Debug.Log("JsonToken.PropertyName");
						if(JsonUtil.IsPropertyName(reader, "pid"))
						{
							strPid = JsonUtil.GetValue(reader);
							Debug.Log("strPid : " + strPid);
						}
						else if(JsonUtil.IsPropertyName(reader, "locale"))
						{
							strLocal = JsonUtil.GetValue(reader);
							Debug.Log("strLocal : " + strLocal);
						}
					}
					
				}
			}
		}
		
		if(strKorList.Count > 0)
		{
			sendPushNotification(NOtificationStringTag.FACEBOOK_PUSH, "ko", strKorList, PUSH_NOTIFICATION.ePUSH_NOTIFICATION_FRIENDINVITE);
		}
		if(strEngList.Count > 0)
		{
			sendPushNotification(NOtificationStringTag.FACEBOOK_PUSH, "en", strEngList, PUSH_NOTIFICATION.ePUSH_NOTIFICATION_FRIENDINVITE);
		}
		if(strTurList.Count > 0)
		{
			sendPushNotification(NOtificationStringTag.FACEBOOK_PUSH, "tr", strTurList, PUSH_NOTIFICATION.ePUSH_NOTIFICATION_FRIENDINVITE);
		}
		if(strArbList.Count > 0)
		{
			sendPushNotification(NOtificationStringTag.FACEBOOK_PUSH, "ar", strArbList, PUSH_NOTIFICATION.ePUSH_NOTIFICATION_FRIENDINVITE);
		}
		
		// This is saved only after sending, so the next call with the same channel id returns
		// early.
		PlayerPrefs.SetString("PID" + FenretoS.playerId, FenretoS.GetChannelId(PluginsFenretoS.Channel.Facebook));
	}
}
