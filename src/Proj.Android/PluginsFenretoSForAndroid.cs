/*
 * Android platform plugin that forwards sign-in, channel connection, web views, push settings,
 * local notifications and log sending to static methods of one Java plugin class. Calls whose
 * answer arrives later first store the listener in the single shared
 * PluginsCallback.instance.eventReceiver, so only the most recent listener gets replies. Many view
 * and push-setting calls show ProgressUI before the native call and do not hide it here. Channel
 * and option enums are sent as their integer values, for example GooglePlus as 2.
 */
using UnityEngine;
using LitJson;

public class PluginsFenretoSForAndroid : PluginsFenretoS
{
	private AndroidJavaClass android_jo;

	public PluginsFenretoSForAndroid()
	{
		android_jo = new AndroidJavaClass("com.galnevia.unityplugins.UnityPluginFenretoS");
	}

	public override void SetLanguage(string language)
	{
		// new[] { language } is a string[], which CallStatic takes as its whole argument list, so
		// Java receives one string argument.
		android_jo.CallStatic("setLanguage", new[] { language });
	}

	public override void SetZone(string zone)
	{
		Debug.Log("[FENRETOS] SetZone : " + zone);
		android_jo.CallStatic("setZone", new[] { zone });
	}

	public override void SignIn(GameObject listener)
	{
		callback.eventReceiver = listener;
		android_jo.CallStatic("signIn");
	}

	public override void ConnectToChannel(Channel channelCode, GameObject listener)
	{
		// Stores the requested channel in the base channelCode field before calling Java;
		// DisconnectFromChannel leaves that field as it was.
		this.channelCode = channelCode;
		callback.eventReceiver = listener;
		android_jo.CallStatic("connectToChannel", new object[] { (int)channelCode });
	}

	public override void DisconnectFromChannel(Channel channelCode, GameObject listener)
	{
		callback.eventReceiver = listener;
		android_jo.CallStatic("disconnectFromChannel", new object[] { (int)channelCode });
	}

	protected override void selectChannelConnectOption_Internal()
	{
		// Sends the option stored by the base SelectChannelConnectOption, for example
		// LOAD_CHANNEL_CONNECTION as 2.
		android_jo.CallStatic("selectChannelConnectOption", new object[] { (int)channelConnectOption });
	}
	public override string GetChannelId(Channel channelCode)
	{
		// Asked of Java on every call; the base isFacebookConnected, isGooglePlusConnected and
		// isGameCenterConnected properties use this, so each check makes a native call and logs.
		string channel = android_jo.CallStatic<string>("getChannelId", new object[] { (int)channelCode });
		Debug.Log("[CHANNELID] " + channel);
		return channel;
	}

	public override void RequestChannelProfile(Channel channelCode)
	{
		android_jo.CallStatic("requestChannelProfile", new object[] { (int)channelCode });
	}

	public override void InviteFacebookFriends(string title, string message, GameObject listener)
	{
		callback.eventReceiver = listener;
		android_jo.CallStatic("inviteFacebookFriends", new object[] { title, message });
	}

	public override void FacebookFeed(string message, string picture, GameObject listener)
	{
		callback.eventReceiver = listener;
		android_jo.CallStatic("facebookFeed", new object[] { message, picture });
	}

	public override void GetUsePushNotification(GameObject listener)
	{
        Debug.Log("[ProgressUI] show GetUsePushNotification");
        // The progress overlay is shown before the listener is stored and the native request is
        // made.
        ProgressUI.instance.Show();
		callback.eventReceiver = listener;
		android_jo.CallStatic("getUsePushNotification");
	}

	public override void SetUsePushNotification(bool use, GameObject listener)
	{
        Debug.Log("[ProgressUI] show SetUsePushNotification");
        ProgressUI.instance.Show();
		callback.eventReceiver = listener;
		android_jo.CallStatic("setUsePushNotification", new object[] { use });
	}

	public override string gameToken
	{
		get
		{
			// Read from Java on every access, replacing the base constant "1".
			return android_jo.CallStatic<string>("getGameToken");
		}
	}

	public override void SendLog(int logId, int detailId, string pcSeq, string logJson)
	{
		Debug.Log(string.Format("LogID={0}, LogDetailID={1}, PcSeq={2}, LogDetail={3}", logId, detailId, pcSeq, logJson));
		// The same four values are logged and then sent to Java in this order.
		android_jo.CallStatic("sendLog", new object[] { logId, detailId, pcSeq, logJson });
	}

	public override void ShowReviewView()
	{
        Debug.Log("[ProgressUI] show ShowReviewView");
        ProgressUI.instance.Show();
		android_jo.CallStatic("showReviewView");
	}
	public override void ShowCSView()
	{
        Debug.Log("[ProgressUI] show ShowCSView");
        ProgressUI.instance.Show();
		android_jo.CallStatic("showCSView");
	}
	public override void ShowCouponView()
	{
        Debug.Log("[ProgressUI] show ShowCouponView");
        ProgressUI.instance.Show();
		android_jo.CallStatic("showCouponView");
	}
	public override void ShowNoticeView(int location)
	{
        Debug.Log("[ProgressUI] show ShowNoticeView");
        ProgressUI.instance.Show();
		android_jo.CallStatic("showNoticeView", new object[] { location });
	}
	public override void ShowPromotionView(GameObject listener, int location)
	{
		callback.eventReceiver = listener;
        Debug.Log("[ProgressUI] show ShowPromotionView");
        ProgressUI.instance.Show();
		android_jo.CallStatic("showPromotionView", new object[] { location });
	}

	public override void FacebookRequest(string strFbid, string strTitle, string strMessage)
	{
		android_jo.CallStatic("FacebookRequest", new object[] { strFbid, strTitle, strMessage });
	}

	public override void ShowGuideView()
	{
        Debug.Log("[ProgressUI] show ShowGuideView");
        ProgressUI.instance.Show();
		android_jo.CallStatic("showGuideView");
	}

	public override int SetLocalNotification(int sec, string message, int notificationID)
	{
		// Returns the ID chosen on the Java side instead of the base -1.
		return android_jo.CallStatic<int>("setLocalNotification", new object[] { sec, message, notificationID });
	}
	public override void CancelLocalNotification(int pushID)
	{
		android_jo.CallStatic("cancelLocalNotification", new object[] { pushID });
	}
	public override void CancelAllLocalNotifications()
	{
		android_jo.CallStatic("cancelAllLocalNotifications");
	}
	public override void sendPushNotification(string[] pidList, int nListSize, string strMessage, int notificationID)
	{
		// Wrapping pidList in object[] makes it one Java array argument, next to the message and
		// notification ID.
		android_jo.CallStatic("sendPushNotification", new object[] { pidList, strMessage, notificationID });
	}
	public override void getUsePushNotificationList()
	{
		android_jo.CallStatic("getUsePushNotificationList");
	}
	public override void setUsePushNotificationWithNotificationID(int notificationID, bool use)
	{
		// Sets push reception for one notification ID, unlike SetUsePushNotification, which has no
		// ID.
		android_jo.CallStatic("setUsePushNotificationWithNotificationID", new object[] { notificationID, use });
	}
}
