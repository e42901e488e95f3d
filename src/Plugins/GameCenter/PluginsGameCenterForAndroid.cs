/*
 * Reports game progress to Android game-service leaderboards, achievements and events through
 * static calls on a Java plugin class. Each public action first checks that the platform plugin's
 * GooglePlus channel is connected, which is also exactly what IsAuthenticated returns. Local enum
 * or integer IDs are translated to platform ID strings through tables that LoadTable builds from
 * JSON text assets on first use; an ID with no table entry sends nothing. UpdateLeaderboard pushes
 * the opened-character count and each cleared theme's clear time through the shared
 * Plugins.GameCenter instance.
 */
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Plugins - Google Play Game Service
/// </summary>
public class PluginsGameCenterForAndroid : PluginsGameCenter
{
	/// <summary>
	/// Event ID table, null until the first connected ReportEvent builds it.
	/// </summary>
	private Dictionary<int, string> mEventID;
	private AndroidJavaClass android_jo;

	public PluginsGameCenterForAndroid()
	{
		android_jo = new AndroidJavaClass("com.galnevia.unityplugins.UnityPluginGooglePlus");
	}

	/// <summary>
	/// Maps a theme number to its completion-time leaderboard; any value outside the six listed
	/// themes returns None.
	/// </summary>
	public override eLeaderBoardID GetDungeonLeaderBoardID(int theme)
	{
		eLeaderBoardID id = eLeaderBoardID.None;
		switch ((StageTheme)theme)
		{
			case StageTheme.Nature:
				id = eLeaderBoardID.CompletionTimeMeadow;
				break;
			case StageTheme.Swamp:
				id = eLeaderBoardID.CompletionTimeDocks;
				break;
			case StageTheme.Darkness:
				id = eLeaderBoardID.CompletionTimeSchool;
				break;
			case StageTheme.Fire:
				id = eLeaderBoardID.CompletionTimeCrater;
				break;
			case StageTheme.Star:
				id = eLeaderBoardID.CompletionTimeAirlift;
				break;
			case StageTheme.Hero:
				id = eLeaderBoardID.CompletionTimeOtherworld;
				break;
		}

		return id;
	}

	public override void UpdateLeaderboard()
	{
		if (IsAuthenticated())
		{
			Plugins.GameCenter.ReportScore(eLeaderBoardID.TotalMonsterCollected, CharacterDataManager.GetOpenedCharacterCount());
			// 클리어 한 테마만 보고
			for (int i = 1; i <= CommonUtil.NumOfTheme; i++)
			{
				if (CommonUtil.IsClearedTheme(i))
				{
					Plugins.GameCenter.ReportScore(Plugins.GameCenter.GetDungeonLeaderBoardID(i), SharedData.GetThemeClearTime(i));
				}
			}
		}
	}

	public override void LoadTable(string fileName, string propertyName, ref Dictionary<int, string> table)
	{
		// The table is built only while the reference is null, so each file is parsed once per
		// field; ref lets the caller's field receive the new dictionary.
		if (table == null)
		{
			table = new Dictionary<int, string>();

			// Loads text/data/ plus the file name from the asset bundle as a TextAsset.
			TextAsset asset = (AssetBundleLoader.Load("text/data/" + fileName, typeof(TextAsset)) as TextAsset);
			JsonReader reader = new JsonReader(asset.text);
			int index = 0;
			string value = string.Empty;
			while (reader.Read())
			{
				if (JsonUtil.IsObjectStartToken(reader))
				{

				}
				else if (JsonUtil.IsObjectEndToken(reader))
				{
					// Each object end adds the latest index and value read; Dictionary.Add throws
					// if the same index appears twice.
					table.Add(index, value);
				}
				else if (JsonUtil.IsPropertyToken(reader))
				{
					if (JsonUtil.IsPropertyName(reader, "index"))
					{
						index = JsonUtil.GetValueInt(reader);
					}
					else if (JsonUtil.IsPropertyName(reader, propertyName))
					{
						value = JsonUtil.GetValue(reader);
					}
				}
			}
		}
	}

	public override void ShowAchievements()
	{
		if (Plugins.FenretoS.isGooglePlusConnected)
		{
			android_jo.CallStatic("showAchievements");
		}
	}
	public override void ShowLeaderboards()
	{
		if (Plugins.FenretoS.isGooglePlusConnected)
		{
			android_jo.CallStatic("showLeaderboards");
		}
	}
	public override void ShowQuests()
	{
		if (Plugins.FenretoS.isGooglePlusConnected)
		{
			android_jo.CallStatic("showQuests");
		}
	}

	public override void ReportScore(eLeaderBoardID leaderBoardID, long score)
	{
		// Scores of zero or below are dropped before any table load.
		if (score > 0 && Plugins.FenretoS.isGooglePlusConnected)
		{
			LoadTable("LEADERBOARD_ID_ANDROID.txt", "leaderBoardID", ref mLeaderBoardID);
			if (mLeaderBoardID.ContainsKey((int)leaderBoardID))
			{
				android_jo.CallStatic("reportScore", new object[] { mLeaderBoardID[(int)leaderBoardID], score });
				Debug.Log("[ReportScore] " + mLeaderBoardID[(int)leaderBoardID]);
			}
		}
	}
	public override void ReportAchievement(int achivementID, int percent)
	{
		// Only a complete achievement (percent 100 or more) is reported; 99 sends nothing.
		if (percent >= 100 && Plugins.FenretoS.isGooglePlusConnected)
		{
			LoadTable("ACHIEVEMENT_ID_ANDROID.txt", "achievementID", ref mAchivementID);
			if (mAchivementID.ContainsKey(achivementID))
			{
				android_jo.CallStatic("reportAchivement", new string[] { mAchivementID[achivementID] });
				Debug.Log("[ReportAchievement] " + mAchivementID[achivementID]);
			}
		}
	}

	public override void ReportEvent(int eventID, int count)
    {
        if (Plugins.FenretoS.isGooglePlusConnected)
        {
    		LoadTable("EVENT_ID_ANDROID.txt", "eventID", ref mEventID);
    		if (mEventID.ContainsKey(eventID))
    		{
    		    // Unlike achievements, events carry a count and are sent whatever its value.
    		    android_jo.CallStatic("reportEvent", new object[] { mEventID[eventID], count });
    		    Debug.Log("[reportEvent] " + mEventID[eventID] + "value : " + count);
    		}
        }
	}

	public override bool IsAuthenticated()
	{
		return Plugins.FenretoS.isGooglePlusConnected;
	}
}
