/*
 * Provides default hooks for crash reporting and event tracking. The virtual methods here only
 * write to the Unity log, and a platform subclass can override them to call native code. The
 * integer constants are the event ids passed to AdjustTrackEvent. The track methods compare a new
 * amount with the value stored for the local player in FriendManager.myData, and they send one
 * usage event whenever the two differ.
 */
using UnityEngine;
using System;

public class PluginsThirdParty
{
	/// <summary>
	/// Event ids are sent as they are to AdjustTrackEvent.
	/// </summary>
	public static readonly int ADJUST_EVENT_GAME_PATCH = 1;
	public static readonly int ADJUST_EVENT_GAME_START = 2;
	public static readonly int ADJUST_EVENT_INVITE_FB_FRIEND = 3;
	public static readonly int ADJUST_EVENT_INVITE_INGAME_FRIEND = 4;
	public static readonly int ADJUST_EVENT_FB_CONNECT = 5;
	public static readonly int ADJUST_EVENT_FIRST_LANGUAGE_EN = 6;
	public static readonly int ADJUST_EVENT_FIRST_LANGUAGE_TR = 7;
	public static readonly int ADJUST_EVENT_FIRST_LANGUAGE_AR = 8;
	public static readonly int ADJUST_EVENT_TUTORIAL_START = 9;
	public static readonly int ADJUST_EVENT_TUTORIAL_COMPLETE = 10;
	public static readonly int ADJUST_GEM_USED = 11;
	public static readonly int ADJUST_HEART_USED = 12;
	public static readonly int ADJUST_GOLD_USED = 13;
	public static readonly int ADJUST_KEY_USED = 14;
	public static readonly int ADJUST_ARENA_MODE = 15;
	public static readonly int ADJUST_SURVIVAL_MODE = 16;
	public static readonly int ADJUST_BOSS_MODE = 17;
	
	public static readonly int ADJUST_GEM_PACKAGE = 300;
	public static readonly int ADJUST_GEM_PACKAGE_1 = 301;
	public static readonly int ADJUST_GEM_PACKAGE_2 = 302;
	public static readonly int ADJUST_GEM_PACKAGE_3 = 303;
	public static readonly int ADJUST_GEM_PACKAGE_4 = 304;
	public static readonly int ADJUST_GEM_PACKAGE_5 = 305;
	public static readonly int ADJUST_GEM_PACKAGE_6 = 306;
	public static readonly int ADJUST_ZONE1_CLEAR = 10101;
	public static readonly int ADJUST_ZONE2_CLEAR = 20101;
	public static readonly int ADJUST_ZONE3_CLEAR = 30101;
	public static readonly int ADJUST_ZONE4_CLEAR = 40101;
	public static readonly int ADJUST_ZONE5_CLEAR = 50101;
	public static readonly int ADJUST_ZONE6_CLEAR = 60101;
	
	/// <summary>
	/// Does nothing; any setup happens in a subclass constructor.
	/// </summary>
	public void Init() {}
	
	public virtual void CrittercismSetUsername(string playerId) {	Debug.Log("[CRITTERCISM] " + playerId); }
	
	public virtual void AdjustInit(int logLevel) { Debug.Log("[ADJUST/INIT] " + logLevel); }
	public virtual void AdjustTrackEvent(int eventId) { Debug.Log("[ADJUST/TRACK] " + eventId); }
	public virtual void AdjustTrackRevenue(double amountInCents) { Debug.Log("[ADJUST/REVENUE] " + amountInCents); }
	
	public void CrittercismLogHandledException(Exception e)
	{
		// Not virtual, so a subclass cannot replace this call.
		CrittercismAndroid.LogHandledException(e);
	}
	
	public void CrittercismSetMetaData()
	{
	}
	
	public void CrittercismLeaveBreadcrumb(string l)
	{
	}
	
	
	public void trackCash(int nNowCash)
	{
		// restCash is the new amount minus the stored one, for example 45 - 50 = -5. Any nonzero
		// result sends one event, whether the amount fell or rose, and the amount itself is not
		// reported.
		int restCash = nNowCash - FriendManager.myData.cash;
		if (restCash != 0)
		{
			// Routed through Plugins.thirdparty rather than this instance, so the active platform
			// object's override receives the event.
			Plugins.thirdparty.AdjustTrackEvent(ADJUST_GEM_USED);
		}
	}
	
	public void trackCoin(int nNowCoin)
	{
		int restCoin = nNowCoin - FriendManager.myData.coin;
		if (restCoin != 0)
		{
			Plugins.thirdparty.AdjustTrackEvent(ADJUST_GOLD_USED);
		}
	}
	
	public void trackHeart(int nNowHeart)
	{
		// Hearts are compared against the stored friendship value.
		int restHeart = nNowHeart - FriendManager.myData.friendship;
		
		if (restHeart != 0)
		{
			Plugins.thirdparty.AdjustTrackEvent(ADJUST_HEART_USED);
		}
	}
	
	public void trackKey(int nNowKey)
	{
		// Keys are compared against the stored life value.
		int restKey = nNowKey - FriendManager.myData.life;
		if (restKey != 0)
		{
			Plugins.thirdparty.AdjustTrackEvent(ADJUST_KEY_USED);
		}
	}
}
