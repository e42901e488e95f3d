#if UNITY_ANDROID
using UnityEngine;
using System;

public class PluginsThirdPartyForAndroid : PluginsThirdParty {

	private AndroidJavaClass android_jo;
	
	public PluginsThirdPartyForAndroid() : base()
	{
		try
		{
			android_jo = new AndroidJavaClass("com.galnevia.unityplugins.UnityPluginThirdParty");
			Debug.Log("PluginsThirdPartyForAndroid");
			CrittercismAndroid.Init("YOUR_CRITTERCISM_APP_ID"); 
		}
		catch(Exception e)
		{
			Debug.LogError(e.ToString());
		}
	}
	
	public override void CrittercismSetUsername(string playerId)
	{
		try
		{	
			CrittercismAndroid.SetUsername(playerId);
		}
		catch(Exception e)
		{
			Debug.LogError(e.ToString());
		}
	}

	public override void AdjustTrackEvent(int eventId)
	{
		try
		{
			android_jo.CallStatic("adjustTrackEvent", eventId);
		}
		catch(Exception e)
		{
			Debug.LogError(e.ToString());
		}
	}
	
	public override void AdjustTrackRevenue(double amountInCents)
	{
		try
		{
			android_jo.CallStatic("adjustTrackRevenue", amountInCents);
		}
		catch(Exception e)
		{
			Debug.LogError(e.ToString());
		}
	}
}
#endif
