/*
 * PluginsCommon defines the device and platform services the game needs, and Plugins hands out one
 * shared instance of each plugin, creating it on first access. On this platform every instance is
 * the Android one, and PluginsCommonForAndroid forwards most calls as static calls to a single
 * Java class. PluginsCallback asks common for callbackName to find its GameObject, so common must
 * be usable before any callback arrives.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public abstract class PluginsCommon
{
	/// <summary>
	/// Records the first-run date once, as zero-padded month, day and four-digit year in UTC, and
	/// never overwrites a stored value.
	/// </summary>
	public PluginsCommon()
	{
		if(string.IsNullOrEmpty(joinedDate))
		{
			System.DateTime now = System.DateTime.UtcNow;
			joinedDate = string.Format ("{0:00}{1:00}{2:0000}", now.Month, now.Day, now.Year);
		}
	}

	public virtual int sdkVersion { get { return 100; } }
	/// <summary>
	/// Stored in PlayerPrefs, so it survives restarts; when unset it reads as an empty string.
	/// </summary>
	public string joinedDate { get{ return PlayerPrefs.GetString("JOINED_DATE",string.Empty); } set { PlayerPrefs.SetString("JOINED_DATE", value); } }
	public abstract string productName { get; }
	public abstract string bundleVersion { get; }
	public abstract string uuid { get; }
	public abstract string macAddress { get; }
	public abstract string deviceID { get; }
	public abstract string platform { get; }
	public abstract string country { get; }
	public abstract string language { get; }
	public virtual void OpenWeb(string url) { Application.OpenURL(url); }
	public virtual void OpenMarket () { Application.OpenURL(ServerInfo.market_url); }
	public abstract int maxTextureSize { get;  }
	public abstract string callbackName { get;  }
	
	public virtual void KeepScreenOn(bool enable)
	{
		if(enable)
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		else
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
	}
	public abstract void CopyToClipboard (string str);
	/// <summary>
	/// Each character first rotates num2 left by one bit, then sets hash to num2 * hash +
	/// character, with uint arithmetic wrapping on overflow. An empty string gives 0, and "A" alone
	/// gives 65 because hash starts at 0.
	/// </summary>
	public virtual uint GenerateHash(string chars)
	{
		uint hash = 0;
		int ptr = chars.Length;
		uint num2 = 3988292384;
		for (int i = 0; i < ptr; i++)
		{
			num2 = (num2 << 1) | (num2 >> 0x1f); 
			hash = (num2*hash) + chars[i];
		}
		return hash;
   	}
	public virtual string GetExternalFilesDir()
	{
		
		// The base version returns Unity's temporary cache path; the Android version asks the Java
		// side.
		return Application.temporaryCachePath;
	}
	public virtual void NSLog(string log)
	{
		Debug.Log(log);
	}
	public virtual void ShowToast (string msg, int duration)
	{
	}
	public abstract void ShowActivityIndicator(bool bShow);
	public abstract void ShowExit();
	public abstract void Quit();
	
	public abstract void ShowLocalNotification(string title, string text);
}

public static class Plugins
{
	static PluginsCommon common_ = null;
	/// <summary>
	/// Every property in this class follows the same pattern: created on first read, then the same
	/// object is returned.
	/// </summary>
	public static PluginsCommon common
	{
		get
		{
			if(common_ == null)
				common_ = new PluginsCommonForAndroid();
			return common_;
		}
	}
	static PluginsGameCenter gamecenter_ = null;
	public static PluginsGameCenter GameCenter
	{
		get
		{
			if(gamecenter_ == null)
				gamecenter_ = new PluginsGameCenterForAndroid();
			return gamecenter_;
		}
	}
	
    static PluginFenretoIAP mFenretosIAP = null;
	public static PluginFenretoIAP FenretosIAP
    {
		get
		{
            if (mFenretosIAP == null)
                mFenretosIAP = new PluginsFenretoIAPforAndroid();
            return mFenretosIAP;
        }
    }
	static PluginsFenretoS mFenretoS = null;
	public static PluginsFenretoS FenretoS
	{
		get
		{
			if(mFenretoS == null)
				mFenretoS = new PluginsFenretoSForAndroid();
			return mFenretoS;
		}
	}
	static PluginsFenretoSecurity mFenretoSecurity = null;
	public static PluginsFenretoSecurity security
	{
		get
		{
			if(mFenretoSecurity == null)
				mFenretoSecurity = new PluginsFenretoSecurity();
			return mFenretoSecurity;
		}
	}
	
	static PluginsNetwork network_ = null;
	public static PluginsNetwork network
	{
		get
		{
			if(network_ == null)
				network_ = new PluginsNetwork();
			return network_;
		}
	}
	
	static PluginsThirdParty thirdparty_ = null;
	public static PluginsThirdParty thirdparty
	{
		get
		{
			if(thirdparty_ == null)
				thirdparty_ = new PluginsThirdPartyForAndroid();
			return thirdparty_;
		}
	}
}

//공통
public class PluginsCommonForAndroid : PluginsCommon
{
	/// <summary>
	/// Local notifications go through this native library and not through the Java class.
	/// </summary>
	[DllImport ("UnityAddOn")]
	private static extern void _showLocalNotification(string title, string text);

	AndroidJavaClass android_jo = null;
	public PluginsCommonForAndroid()
	{
		// One class handle serves every call; the getters below call Java on every read and cache
		// nothing.
		android_jo = new AndroidJavaClass("com.galnevia.unityplugins.UnityPluginCommon");
	}
	
	public override string productName { get{return android_jo.CallStatic<string>("getProductName");} }
	public override string bundleVersion { get{return android_jo.CallStatic<string>("getBundleVersion");} }

	public override string uuid { get{return android_jo.CallStatic<string>("getUUID");} }
	public override string macAddress { get{return android_jo.CallStatic<string>("getMacAddress");} }
	public override string deviceID { get{return android_jo.CallStatic<string>("getDeviceID");} }
	public override string platform { get{return "Android";} }
	
	//소문자로 떨어지기 때문에 대문자로 반환.
	public override string country { get{return android_jo.CallStatic<string>("getCountry").ToUpper();} }
	public override string language { get{return android_jo.CallStatic<string>("getLanguage");} }
	public override int maxTextureSize { get{ return android_jo.CallStatic<int>("getMaxTextureSize");}}
	/// <summary>
	/// PluginsCallback.instance uses this name for its GameObject.
	/// </summary>
	public override string callbackName { get{ return android_jo.CallStatic<string>("getCallbackName");}}


	public override void CopyToClipboard (string str)
	{
		android_jo.CallStatic("copyToClipboard", str);
	}
	public override string GetExternalFilesDir()
	{
		return android_jo.CallStatic<string>("getExternalFilesDir");
	}

	public override void ShowActivityIndicator (bool bShow)
	{
		android_jo.CallStatic("showActivityIndicator", bShow);
	}
	
	public override void ShowExit()
	{
		// The exit dialog text is localized before it is passed to Java.
		android_jo.CallStatic("showExit", Localization.LocalizeStatic("EXIT"));
	}
	
	public override void Quit()
	{
		Application.Quit();
	}
	
	public override void ShowLocalNotification(string title, string text)
	{
		_showLocalNotification(title, text);
	}
	
	public override void ShowToast (string msg, int duration)
	{
		android_jo.CallStatic("showToast", msg, duration);
	}
}
