/*
 * Account settings panel that shows and toggles social-channel connections (Facebook, Google Plus,
 * Game Center) through the Plugins.FenretoS plugin. On enable it requests the Facebook friend list
 * from the server, refreshes the buttons, subscribes to Game Center events and shows only the
 * current platform's object group. Plugin, server and popup results come back as named messages on
 * this gameObject, and most of them end in UpdateButtonUI. When a connect fails because the
 * channel ID is already used or new, popups offer choices whose buttons call the
 * SelectChannelConnectOption_ handlers, and the plugin's answer arrives in
 * OnSelectChannelConnectOption. Game Center without an ID opens the Game Center app and sets a
 * flag that the resume handler checks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;

public class AccountOptionPanel : MonoBehaviour
{
    /// <summary>
    /// Each button has its tweenTarget sprite and its "Label_connectState" child label rewritten by
    /// UpdateButtonUI to show the connection state.
    /// </summary>
    public UIButton uiButtonFacebookConnect;
    public UIButton uiButtonGoogleConnect;
    public UIButton uiButtonGameCenterConnect;

    /// <summary>
    /// Shown only off iOS; UpdateButtonUI looks up its "Google" child as the connected marker.
    /// </summary>
    public GameObject androidObjs;
    /// <summary>
    /// Shown only on iOS; UpdateButtonUI looks up its "GameCenter" child as the connected marker.
    /// </summary>
    public GameObject iOSObjs;
    /// <summary>
    /// Set when the "gamecenter:" URL was opened because no Game Center ID existed.
    /// OnApplicationPause reads it on resume, and CheckGameCenterRefresh clears it.
    /// </summary>
    protected bool isGameCenterOpened_ = false;
    
    /// <summary>
    /// On resume (pause false) after Game Center was opened, shows the progress UI and calls
    /// CheckGameCenterRefresh 10 seconds later. Pausing, or resuming without the flag, does
    /// nothing.
    /// </summary>
    protected virtual void OnApplicationPause(bool pause)
    {
        Debug.Log("OnApplicationPause pause :" + pause);
        
        Debug.Log("Plugins.FenretoS.isGameCenterConnected  :" + Plugins.FenretoS.isGameCenterConnected);
        
        if (!pause && isGameCenterOpened_)
        {
            ProgressUI.instance.Show();
            Invoke( "CheckGameCenterRefresh", 10.0f);
        }
    }
    

    protected void ShowProgress(bool bShow)
    {
        // CancelInvoke with no argument cancels every pending Invoke on this component, including
        // CheckGameCenterRefresh, HideProgress, UpdateButtonUI and SendGetFBFriendList.
        CancelInvoke();

        if (bShow)
        {
            ProgressUI.instance.Show();
        }
        else
        {
            ProgressUI.instance.Hide();
        }
    }

    /// <summary>
    /// Ends the resume wait: hides progress, clears the flag so later resumes do nothing, redraws
    /// the buttons, and hides progress once more after 3 seconds.
    /// </summary>
    void CheckGameCenterRefresh()
    {
        ProgressUI.instance.Hide();
        Debug.Log("CheckGameCenterRefresh");
        isGameCenterOpened_ =false;
        UpdateButtonUI();
        Invoke("HideProgress", 3.0f);
    }

    void HideProgress()
    {
        ProgressUI.instance.Hide();
    }

    void OnEnable()
    {
        // Builds "getfacebookfriendlist?my_fbid=<own id>" and, only when friends exist, appends
        // "&ffbids=" with comma-separated fbids. For example, friends 11 and 22 give
        // "...&ffbids=11,22". SendGetFBFriendList builds the same query.
        StringBuilder param = new StringBuilder(10000);
        param.Append("getfacebookfriendlist?my_fbid=").Append(Plugins.FenretoS.GetChannelId(PluginsFenretoS.Channel.Facebook));

        IList<FriendData> userList = FriendManager.GetRealFriendList();
        if (userList != null && userList.Count > 0)
        {
            Debug.Log("userList cnt : " + userList.Count);
            param.Append("&ffbids=");
            for (int i = 0, max = userList.Count; i < max; i++)
            {
                if (i != 0)
                {
                    param.Append(",");
                }
                param.Append(userList[i].fbid);
            }
        }
        Debug.Log("OnConnectToChannel : 1");

        // The response text is passed to OnFBFriendList.
        WWWUtil.instance.Get(param.ToString(), gameObject, "OnFBFriendList");

        UpdateButtonUI();
        
        // Paired with the removals in OnDisable; both events only redraw the buttons.
        SingletonMono<EventManager>.Instance.addEventListener(PluginsGameCenter.GAMECENTER_CONNECT, gameObject,"OnGameCenterConnect");
        SingletonMono<EventManager>.Instance.addEventListener(PluginsGameCenter.GAMECENTER_DISCONNECT, gameObject,"OnGameCenterDisConnect");
        
        // Exactly one of the two groups is active: the iOS group on IPhonePlayer, the Android
        // group everywhere else.
        androidObjs.SetActive(Application.platform != RuntimePlatform.IPhonePlayer);
        iOSObjs.SetActive(Application.platform == RuntimePlatform.IPhonePlayer);
    }

    void OnDisable()
    {
        // The listeners are removed only while activeSelf is still true when this runs.
        if (gameObject.activeSelf)
        {
            SingletonMono<EventManager>.Instance.removeEventListener(PluginsGameCenter.GAMECENTER_CONNECT, gameObject);
            SingletonMono<EventManager>.Instance.removeEventListener(PluginsGameCenter.GAMECENTER_DISCONNECT, gameObject);
        }
    }

    /// <summary>
    /// Android updates the Google button, iPhone updates Game Center, and every platform updates
    /// Facebook. On any other platform, such as the editor, only the Facebook button changes. A
    /// connected state uses label ACCOUNT19 and an unconnected one uses ACCOUNT18 with sprite
    /// "btn_9".
    /// </summary>
    void UpdateButtonUI()
    {
        Debug.Log( "UpdateButtonUI Plugins.facebook.IsLoggedIn() = " + Plugins.FenretoS.isFacebookConnected);
        if(Application.platform == RuntimePlatform.Android)
        {
            androidObjs.transform.Find("Google").gameObject.SetActive(Plugins.FenretoS.isGooglePlusConnected);
            uiButtonGoogleConnect.gameObject.SetActive(true);
            
            Debug.Log("UpdateButtonUI Plugins.googleplus.IsSignedIn = " + Plugins.FenretoS.isGooglePlusConnected);
            if( Plugins.FenretoS.isGooglePlusConnected )
            {
                // 라벨 변경
                uiButtonGoogleConnect.tweenTarget.GetComponent<UISprite>().spriteName = "btn_6";
                uiButtonGoogleConnect.transform.FindChild("Label_connectState").GetComponent<UILabel>().text = Localization.LocalizeStaticCDN("ACCOUNT19");
            }
            else
            {
                // 라벨 변경
                uiButtonGoogleConnect.tweenTarget.GetComponent<UISprite>().spriteName = "btn_9";
                uiButtonGoogleConnect.transform.FindChild("Label_connectState").GetComponent<UILabel>().text = Localization.LocalizeStaticCDN("ACCOUNT18");
            }
        }
        else if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
            iOSObjs.transform.Find("GameCenter").gameObject.SetActive(Plugins.FenretoS.isGameCenterConnected);
            uiButtonGameCenterConnect.gameObject.SetActive(true);
            
            Debug.Log("UpdateButtonUI Plugins.GameCenter.IsSignedIn = " + Plugins.FenretoS.isGameCenterConnected);
            // This if/else overrides the two SetActive calls above. When connected, the connect
            // button is hidden and the marker is shown; when not connected, the reverse.
            if( Plugins.FenretoS.isGameCenterConnected )
            {
                uiButtonGameCenterConnect.gameObject.SetActive(false);
                iOSObjs.transform.Find("GameCenter").gameObject.SetActive(true);
            }
            else
            {
                uiButtonGameCenterConnect.gameObject.SetActive(true);
                iOSObjs.transform.Find("GameCenter").gameObject.SetActive(false);

                // 라벨 변경
                uiButtonGameCenterConnect.tweenTarget.GetComponent<UISprite>().spriteName = "btn_9";
                uiButtonGameCenterConnect.transform.FindChild("Label_connectState").GetComponent<UILabel>().text = Localization.LocalizeStaticCDN("ACCOUNT18");
            }
        }
        if (Plugins.FenretoS.isFacebookConnected)
        {
            uiButtonFacebookConnect.tweenTarget.GetComponent<UISprite>().spriteName = "btn_facebook";
            uiButtonFacebookConnect.transform.FindChild("Label_connectState").GetComponent<UILabel>().text = Localization.LocalizeStaticCDN("ACCOUNT19");
        }
        else
        {
            uiButtonFacebookConnect.tweenTarget.GetComponent<UISprite>().spriteName = "btn_9";
            uiButtonFacebookConnect.transform.FindChild("Label_connectState").GetComponent<UILabel>().text = Localization.LocalizeStaticCDN("ACCOUNT18");
        }
    }
    
    /// <summary>
    /// Game Center only connects here and has no disconnect path. With an ID it connects through
    /// the plugin; without one it opens the Game Center app, and the resume handler later redraws
    /// the buttons.
    /// </summary>
    void OnClickGameCenterConnect()
    {   
        Debug.Log("OnClickGameCenterConnect begin");
        if (!Plugins.FenretoS.isGameCenterConnected)
        {
            if (!string.IsNullOrEmpty(Plugins.FenretoS.GetGameCenterId()))
            {
                Debug.Log("ConnectToChannel GameCenter");
                Plugins.FenretoS.ConnectToChannel(PluginsFenretoS.Channel.GameCenter, gameObject);
            }
            else
            {
                isGameCenterOpened_ =true;
                Debug.Log("openurl GameCenter");
                Application.OpenURL("gamecenter:");
            }
        }
    }
    
    /// <summary>
    /// Toggles Google Plus, connecting or disconnecting based on the plugin's current flag.
    /// </summary>
    void OnClickGoogleConnect()
    {
        if (!Plugins.FenretoS.isGooglePlusConnected)
        {
            Debug.Log("ConnectToChannel GooglePlus");
            Plugins.FenretoS.ConnectToChannel(PluginsFenretoS.Channel.GooglePlus, gameObject);
        }
        else
        {
            Debug.Log("DisconnectFromChannel GooglePlus");
            
            Plugins.FenretoS.DisconnectFromChannel(PluginsFenretoS.Channel.GooglePlus, gameObject);
        }
    }

    /// <summary>
    /// On disconnect the real friend list is cleared first, and the buttons are redrawn 0.2 seconds
    /// later by Invoke, separately from OnDisconnectFromChannel.
    /// </summary>
    void OnClickFacebookConnect()
    {
        if (Plugins.FenretoS.isFacebookConnected)
        {
            FriendManager.RemoveRealFriends();
            Plugins.FenretoS.DisconnectFromChannel(PluginsFenretoS.Channel.Facebook, this.gameObject);
            Invoke("UpdateButtonUI", 0.2f);
        }
        else
        {
            Plugins.FenretoS.ConnectToChannel(PluginsFenretoS.Channel.Facebook, this.gameObject);
        }
    }

    void OnDisconnectFromChannel()
    {
        UpdateButtonUI();
    }

    /// <summary>
    /// Sends the same friend-list query as OnEnable. It is scheduled 2 seconds after a connect that
    /// leaves Facebook connected.
    /// </summary>
    void SendGetFBFriendList()
    {
        StringBuilder param = new StringBuilder(10000);
        param.Append("getfacebookfriendlist?my_fbid=").Append(Plugins.FenretoS.GetChannelId(PluginsFenretoS.Channel.Facebook));

        IList<FriendData> userList = FriendManager.GetRealFriendList();
        if (userList != null && userList.Count > 0)
        {
            Debug.Log("userList cnt : " + userList.Count);
            param.Append("&ffbids=");
            for (int i = 0, max = userList.Count; i < max; i++)
            {
                if (i != 0)
                {
                    param.Append(",");
                }
                param.Append(userList[i].fbid);
            }
        }
        Debug.Log("OnConnectToChannel : 1");

        WWWUtil.instance.Get(param.ToString(), gameObject, "OnFBFriendList");
    }

    /// <summary>
    /// Runs after any channel connects. It requests the friend list only if Facebook is now
    /// connected, and it always redraws the buttons.
    /// </summary>
    void OnConnectToChannel()
    {
        Debug.Log("OnConnectToChannel : begin");
        if (Plugins.FenretoS.isFacebookConnected)
        {
            Invoke("SendGetFBFriendList", 2.0f);
        }

        UpdateButtonUI();
    }

    /// <summary>
    /// The response goes to FriendManager first and then to NotificationManager's push sender.
    /// </summary>
    void OnFBFriendList(string text)
    {
        Debug.Log("OnFBFriendList : " + text);
        FriendManager.FriendList(text);

        NotificationManager.SendFacebookPush(text);
    }

    /// <summary>
    /// Sends at most one round of pushes per player per Facebook ID. It returns early if the text
    /// is empty or if PlayerPrefs key "PID"+playerId already holds the current Facebook ID, and it
    /// stores that ID at the end.
    /// </summary>
    void SendFacebookPush(string text)
    {
        Debug.Log("AccountOptionPanel SendFacebookPush begin");
        if( string.IsNullOrEmpty(text) )
            return;

        Debug.Log("AccountOptionPanel SendFacebookPush 1");

        string strPID = PlayerPrefs.GetString("PID" + Plugins.FenretoS.playerId, string.Empty);
        if (strPID.Equals(Plugins.FenretoS.GetChannelId(PluginsFenretoS.Channel.Facebook)))
            return;

        Debug.Log("AccountOptionPanel SendFacebookPush 2");

        List<string> reveicerList = new List<string>();

        // After the "friendlist" property, an object start clears the receiver list, each "pid"
        // property adds its value, each object end sends a push to the collected pids, and the
        // array end stops the inner loop. For example, [{"pid":"7"},{"pid":"9"}] sends one push to
        // ["7"] and one to ["9"].
        JsonReader reader = new JsonReader(text);
        while (reader.Read())
        {
            if (reader.Token == JsonToken.PropertyName && JsonUtil.IsPropertyName(reader, "friendlist"))
            {
                while (reader.Read())
                {
                    if( JsonUtil.IsObjectStartToken(reader) )
                    {
                        Debug.Log("AccountOptionPanel SendFacebookPush friendlist start");
                        reveicerList.Clear();
                       
                        continue;
                    }
                    else if( reader.Token == JsonToken.ObjectEnd )
                    {
                        Debug.Log("AccountOptionPanel SendFacebookPush friendlist end");
                        NotificationManager.sendPushNotification(Localization.Localize("FACEBOOK_PUSH"), reveicerList, NotificationManager.PUSH_NOTIFICATION.ePUSH_NOTIFICATION_FACEBOOK_LOGIN);
                        continue;
                    }
                    else if( reader.Token == JsonToken.ArrayEnd )
                    {
                        break;
                    }
                    else if (reader.Token == JsonToken.PropertyName && JsonUtil.IsPropertyName(reader, "pid") )
                    {
                        string strResult = JsonUtil.GetValue(reader);    
                        reveicerList.Add(strResult);

                        continue;
                    }
                }
            }
        }

        PlayerPrefs.SetString("PID" + Plugins.FenretoS.playerId, Plugins.FenretoS.GetChannelId(PluginsFenretoS.Channel.Facebook));
    }

    /// <summary>
    /// Reads "result" and "playerId" from the error JSON, and nResult stays 0 if "result" is
    /// absent. A used channel ID asks the server for the owning player's nickname. A new channel ID
    /// offers Update, Create or Cancel. User cancels are only logged. Any other code shows an error
    /// whose OK sends "ConnectToChannel" to this gameObject.
    /// </summary>
    void OnConnectToChannelFailed(string error)
    {
        int nResult = 0;
        string playerId = string.Empty;

        JsonReader reader = new JsonReader(error);
        while (reader.Read())
        {
            if (JsonUtil.IsPropertyName(reader, "result"))
            {
                nResult = JsonUtil.GetValueInt(reader);
            }
            else if (JsonUtil.IsPropertyName(reader, "playerId"))
            {
                playerId = JsonUtil.GetValue(reader);
            }
        }

        if (nResult == PluginsFenretoS.CONNECT_CHANNEL_OPTION_USED_CHANNELID)
        {
            WWWUtil.instance.Get2("getnickname?pid="+playerId, gameObject, "onShowUsedChannelIdPopup");
        }
        else if(nResult == PluginsFenretoS.CONNECT_CHANNEL_OPTION_NEW_CHANNELID)
        {
            ThreeBtnPopupUI.instance.ShowPopup(
                Localization.LocalizeStatic("CHANNAL1"),
                Localization.LocalizeStatic("CHANNAL2"),
                Localization.LocalizeStatic("CHANNAL4"),
                Localization.LocalizeStatic("CHANNAL5"), 
                Localization.LocalizeStatic("CHANNAL6"),
                gameObject,
                "SelectChannelConnectOption_Update",
                "SelectChannelConnectOption_Create",
                "SelectChannelConnectOption_Cancel");
        }
        else if( nResult == PluginsFenretoS.USER_CANCELED ||  nResult == PluginsFenretoS.USER_CANCELED_2)
        {
            Debug.Log("OnConnectToChannelFailed user cancel");
        }
        else
        {
            Debug.Log("OnConnectToChannelFailed  network error nResult : " + nResult );
            PopupUI.instance.ShowOk(Localization.LocalizeStatic("ERROR1"), gameObject, "ConnectToChannel");
        }
        Debug.Log("OnConnectToChannelFailed nResult : " + nResult);
    }
    
    /// <summary>
    /// Shows CHANNAL3 formatted with the nickname, or CHANNAL7 when "nick" is missing or empty. OK
    /// chooses the Load option and Cancel chooses the Cancel option.
    /// </summary>
    void onShowUsedChannelIdPopup(string text)
    {
        JsonReader reader = new JsonReader(text);
        string nick = string.Empty;

        while (reader.Read())
        {
            if (JsonUtil.IsPropertyName(reader, "nick"))
            {
                nick = JsonUtil.GetValue(reader);
            }
        }

        string strPopup;
        if (string.IsNullOrEmpty(nick))
        {
            strPopup = string.Format(Localization.LocalizeStatic("CHANNAL7"));
        }
        else
        {
            strPopup = string.Format(Localization.LocalizeStatic("CHANNAL3"), nick);
        }

        PopupUI.instance.ShowOkCancel(strPopup, gameObject, "SelectChannelConnectOption_Load", "SelectChannelConnectOption_Cancel");
    }

    /// <summary>
    /// Receives the plugin's result for a chosen option. Create and Load both reload the title
    /// level, Update requests the profile for the current channelCode, and Cancel disconnects that
    /// channel.
    /// </summary>
    void OnSelectChannelConnectOption(PluginsFenretoS.ChannelConnectOption option)
    {
        Debug.Log("[TitleMain] OnSelectChannelConnectOption");

        switch(option)
        {
        case PluginsFenretoS.ChannelConnectOption.CREATE_CHANNEL_CONNECTION:
            {
                LevelLoaderUtil.LoadTitleLevel();
            }
            break;
        case PluginsFenretoS.ChannelConnectOption.LOAD_CHANNEL_CONNECTION:
            {
                LevelLoaderUtil.LoadTitleLevel();
            }
            break;
        case PluginsFenretoS.ChannelConnectOption.UPDATE_CHANNEL_CONNECTION:
            {
                Plugins.FenretoS.RequestChannelProfile(Plugins.FenretoS.channelCode);
            }
            break;
        case PluginsFenretoS.ChannelConnectOption.CANCEL:
            {
                Plugins.FenretoS.DisconnectFromChannel(Plugins.FenretoS.channelCode, gameObject);
            }
            break;
        }
    }

    void OnSelectChannelConnectOptionFailed(string error)
    {
        Debug.Log("[AccountOptionPanel] OnSelectChannelConnectOptionFailed");
    }
    
    /// <summary>
    /// Each of these four handlers forwards one option to the plugin. They are called from the
    /// popups built in OnConnectToChannelFailed and onShowUsedChannelIdPopup.
    /// </summary>
    void SelectChannelConnectOption_Cancel()
    {
        Debug.Log("[AccountOptionPanel] SelectChannelConnectOption_Cancel");
        Plugins.FenretoS.SelectChannelConnectOption(PluginsFenretoS.ChannelConnectOption.CANCEL, gameObject);
    }

    void SelectChannelConnectOption_Update()
    {
        Debug.Log("[AccountOptionPanel] SelectChannelConnectOption_Update");
        Plugins.FenretoS.SelectChannelConnectOption(PluginsFenretoS.ChannelConnectOption.UPDATE_CHANNEL_CONNECTION, gameObject);
    }

    void SelectChannelConnectOption_Create()
    {
        Debug.Log("[AccountOptionPanel] SelectChannelConnectOption_Create");
        Plugins.FenretoS.SelectChannelConnectOption(PluginsFenretoS.ChannelConnectOption.CREATE_CHANNEL_CONNECTION, gameObject);
    }

    void SelectChannelConnectOption_Load()
    {
        Debug.Log("[AccountOptionPanel] SelectChannelConnectOption_Load");
        Plugins.FenretoS.SelectChannelConnectOption(PluginsFenretoS.ChannelConnectOption.LOAD_CHANNEL_CONNECTION, gameObject);
    }
    
    void OnGameCenterConnect()
    {
        UpdateButtonUI();
    }
    
    void OnGameCenterDisConnect()
    {
        UpdateButtonUI();
    }

    /// <summary>
    /// Opens leaderboards only while Google Plus is connected; otherwise it starts a Google Plus
    /// connect instead.
    /// </summary>
    void ShowLeaderboard()
    {
        if (Plugins.FenretoS.isGooglePlusConnected)
        {
            Plugins.GameCenter.ShowLeaderboards();
        }
        else
        {
            Plugins.FenretoS.ConnectToChannel(PluginsFenretoS.Channel.GooglePlus, gameObject);
        }
    }

    /// <summary>
    /// Gated on the Google Plus connection in the same way as ShowLeaderboard.
    /// </summary>
    void ShowAchievement()
    {
        if (Plugins.FenretoS.isGooglePlusConnected)
        {
            Plugins.GameCenter.ShowAchievements();
        }
        else
        {
            Plugins.FenretoS.ConnectToChannel(PluginsFenretoS.Channel.GooglePlus, gameObject);
        }
    }

    /// <summary>
    /// Unlike the two methods above, this one checks no connection.
    /// </summary>
    void ShowQuests()
    {
        Plugins.GameCenter.ShowQuests();
    }
}
