/*
 * Wraps a Java plugin class: Init passes the player ID and two file URLs built from
 * PatchSystem.url, DetectAppFalsification calls its Java method with two true flags, and
 * GetCertValue exchanges a server token for a string. Each native call catches and logs
 * exceptions, and GetCertValue then returns an empty string.
 */
using System;
using UnityEngine;

public class PluginsFenretoSecurity
{
	private AndroidJavaClass android_jo;

	public PluginsFenretoSecurity()
	{
		android_jo = new AndroidJavaClass("com.galnevia.unityplugins.UnityPluginFenretoSecurity");
	}

	public void Install()
	{
	}

	public void Init(string playerId)
	{
		try
		{
			android_jo.CallStatic("initSecurity", new object[] { playerId, PatchSystem.url + "nmss/nmssgt.ssv", PatchSystem.url + "nmss/nmssgt.ssd" });
		}
		catch (Exception e)
		{
			Debug.LogError(e.ToString());
		}
	}

	public void DetectAppFalsification()
	{
		try
		{
			android_jo.CallStatic("detectAppFalsification", new object[] { true, true });
		}
		catch (Exception e)
		{
			Debug.LogError(e.ToString());
		}
	}

	public string GetCertValue(string svrToken)
	{
		try
		{
			// A failed Java call falls through to the empty-string return below.
			return android_jo.CallStatic<string>("getCertValue", new object[] { svrToken });
		}
		catch (Exception e)
		{
			Debug.LogError(e.ToString());
		}

		return string.Empty;
	}
}
