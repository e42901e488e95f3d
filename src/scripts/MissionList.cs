/*
 * Lobby mission screen. On enable it flags a request, and the next Update sends "getmissionlist".
 * onSuccess hands the reply to MissionManager and rebuilds the screen for the static selectedTab.
 * UpdateUI picks the panel and grid, sorts that tab's missions into the grid, then refreshes
 * new-icons, title and reset timer. Reward claims send mission ids to "getmissionreward";
 * ParseSuccessReward writes the returned currencies into the player data, marks missions as
 * rewarded and gathers entries for RewardItemUI. The rest handles Game Center and Google Play
 * connection and channel-conflict popups, with callbacks named by method-name strings.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using LitJson;

[SceneMain(LobbyScene.Mission)]
public class MissionList : SceneMain<MissionList>
{
    /// <summary>
    /// Index into checkBoxes and newIcons, cast to TAB (0 EVENT, 1 DAILY, 2 CONTINUE, 3 WEEK).
    /// Being static, it keeps the chosen tab across instances of this screen; it starts on DAILY.
    /// </summary>
    public static int selectedTab = 1;

	public UISprite uiSpriteGamecenterButtonBG;
	public UISprite uiSpriteGamecenterIcon;
	public GameObject questsButton;	// Android utill

    /// <summary>
    /// Item prefab the current grid instantiates for each mission in UpdateUI.
    /// </summary>
    public GameObject prefab;

    public UIButton receiveButton;
    public UILabel  titleLabel;

    public UICustomCheckbox[] checkBoxes;
    public UISprite[] newIcons;

    public GameObject defaultPanel;
    public GameObject achievementPanel;
    public GameObject achievementObj;
    public UICustomGrid defaultGrid;
    public UICustomGrid achievementGrid;

    public ResetProgress progress;

    public UILabel countLabel;
    public UISprite countRewardIcon;
    public UILabel countRewardName;
    public UISlider countSlider;
    public UIButton countRewardBtn;
    public UISprite countRewardDisableBtnSprite;

	/// <summary>
	/// Set in OnEnable and consumed by the next Update, so each enable sends one list request.
	/// </summary>
	bool		isRequested_;
	/// <summary>
	/// Gates UpdateUI and OnActivate until a mission list has arrived; cleared again when a new
	/// request goes out.
	/// </summary>
	bool		isDataReceived_;
	/// <summary>
	/// Set when the Game Center app is opened by URL, cleared on the next resume.
	/// </summary>
	protected	bool		isGameCenterOpened_	= false;

    protected override void Awake()
    {
        base.Awake();

		uiSpriteGamecenterIcon.spriteName = "ico_google";
		uiSpriteGamecenterButtonBG.spriteName	= "btn_3";
    }

	protected virtual void OnApplicationPause(bool pause)
	{
		Debug.Log("OnApplicationPause pause :" + pause);
		Debug.Log("Plugins.FenretoS.isGameCenterConnected  :" + Plugins.FenretoS.isGameCenterConnected);
		Debug.Log("Plugins.FenretoS.GetGameCenterId()  :" + Plugins.FenretoS.isGameCenterConnected);

		// On resume, refresh the screen and hide the progress indicator after 3 seconds through
		// Invoke.
		if( pause == false )
		{
			isGameCenterOpened_	= false;
			UpdateUI();
			Invoke("HideProgress", 3.0f);
		}
	}

    void Start()
    {
    }

    protected override void OnEnable()
    {
        base.OnEnable();

		// The list request goes out on the first Update after enabling, not here.
		isRequested_	= true;
    }

    void OnDisable()
    {

    }
    
    void Update()
    {
		if( isRequested_ == true )
		{
			SendGetMissionList();

			isRequested_	= false;
		}
    }

	protected void ShowProgress(bool bShow)
	{
		// CancelInvoke without arguments drops every pending Invoke on this component, including
		// HideProgress and SendGetFBFriendList.
		CancelInvoke();
		if( bShow == true )
		{
			ProgressUI.instance.Show();
		}
		else
		{
			ProgressUI.instance.Hide();
		}
	}

	private void HideProgress()
	{
		ProgressUI.instance.Hide();
	}

    #region Mission
    void SendGetMissionList()
    {
		// Clearing this blocks tab switches and UI rebuilds until the new reply arrives.
		isDataReceived_	= false;

        string url = "getmissionlist";
		// "onSuccess" and "LoadTitle" are handler method names passed to WWWUtil for the success
		// and failure replies.
		WWWUtil.instance.Get(url, gameObject, "onSuccess", "LoadTitle");
    }

    void onSuccess(string text)
    {
		// Set before ReceiveMissionList and UpdateUI so UpdateUI's gate passes.
		isDataReceived_	= true;

        MissionManager.ReceiveMissionList(text);
        UpdateUI();
    }

    void OnActivate(bool isActive)
    {
        if (!isActive)
            return;

		// Tab clicks before the list arrives leave selectedTab unchanged.
		if( isDataReceived_ == false )	return;

		// If several checkboxes are checked, the highest index wins; if none are, selectedTab
		// keeps its value.
		for( int ii = 0 ; ii < checkBoxes.Length ; ++ii )
		{
			if( checkBoxes[ii].isChecked == true )
				selectedTab		= ii;
		}

        UpdateUI();
    }

    private void UpdateUI()
    {
		if( isDataReceived_ == false )	return;

        // Marking the checkbox and toggling panels first ensures GetCurrentGrid and the visible
        // panel agree.
        SelectMissionTab();
        SetAcievementUI();

        // Old rows are removed before the sorted list is set, so rows from the previous tab never
        // remain.
        GetCurrentGrid().ClearImmediate();

        MissionData[] dataArray = MissionManager.GetMissionDataArray(GetMissionDailyType(selectedTab), false);
        // SortFunc puts unclaimed missions first, then accomplished ones, then lower ids.
        Array.Sort(dataArray, SortFunc);

        List<object> objList = new List<object>();

        foreach (var item in dataArray)
        {
            objList.Add((object)item);
        }

        GetCurrentGrid().SetDataList(prefab, objList);
        GetCurrentGrid().repositionNow = true;

        UIDraggablePanel dp = NGUITools.FindInParents<UIDraggablePanel>(GetCurrentGrid().gameObject);
        // Scrolls the list back to its start after the contents change.
        dp.ResetPosition();

        UpdateNewIcons();
        UpdateLabel();
        UpdateProgress();
    }

    private void UpdateLabel()
    {
        // DAILY uses LOBBYMAIN7, CONTINUE uses LOBBYMAIN9, EVENT uses LOBBYMAIN11 and WEEK uses
        // LOBBYMAIN8; any other index leaves the title unchanged.
        switch (selectedTab)
        {
            case 1:
                titleLabel.text = Localization.LocalizeStaticCDN("LOBBYMAIN7");
                break;
            case 2:
                titleLabel.text = Localization.LocalizeStaticCDN("LOBBYMAIN9");
                break;
            case 0:
                titleLabel.text = Localization.LocalizeStaticCDN("LOBBYMAIN11");
                break;
            case 3:
                titleLabel.text = Localization.LocalizeStaticCDN("LOBBYMAIN8");
                break;
        }
    }

    private void UpdateNewIcons()
    {
        for (int i = 0; i < newIcons.Length; i++)
        {
            if (newIcons[i] == null) continue;

            // A tab's icon shows while MissionManager reports a reward to collect for that tab's
            // mission type.
            newIcons[i].gameObject.SetActive(MissionManager.IsRewardExist(GetMissionDailyType(i)));

            if (i == selectedTab)
            {
                // The claim-all button is enabled only when the selected tab has a reward to
                // collect.
                receiveButton.isEnabled = newIcons[i].gameObject.activeSelf;
            }
        }
    }

    private void UpdateProgress()
    {
        if (progress)
        {
            // The reset timer is shown only on DAILY, with the daily cooltime, and on WEEK, with
            // the weekly one; other tabs hide it.
            if (selectedTab == 1)
            {
                progress.gameObject.SetActive(true);
                progress.SetProgress(TimerManager.instance.daily_cooltime, TimerManager.instance.dayliyRemainData);
            }
            else if (selectedTab == 3)
            {
                progress.gameObject.SetActive(true);
                progress.SetProgress(TimerManager.instance.weekly_cooltime, TimerManager.instance.weeklyRemainData);
            }
            else
            {
                progress.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Example: missions 5 (accomplished, unclaimed), 2 (not accomplished) and 1 (claimed) sort as
    /// 5, 2, 1. The reward flag decides first, then the accomplish flag, then ascending id.
    /// </summary>
    public static int SortFunc(MissionData a, MissionData b)
    {
        if (!a.reward_yn && b.reward_yn)
        {
            return -1;
        }

        if (a.reward_yn && !b.reward_yn)
        {
            return 1;
        }

        if (a.accomplish_yn  && !b.accomplish_yn)
        {
            return -1;
        }

        if (!a.accomplish_yn && b.accomplish_yn)
        {
            return 1;
        }

        if (a.id < b.id)
        {
            return -1;
        }

        if (a.id > b.id)
        {
            return 1;
        }

        return 0;
    }

    void SendGetAllRewards()
    {
        SendGetAllRewardWithHandler("onSuccessReward");
    }

    void SendGetAllRewardWithHandler(string handlerFunc, string failHandlerFunc = "onFailReward")
    {          
        string url = "getmissionreward?";
        string idList = string.Empty;

        // Builds the query from the current tab's accomplished but unclaimed missions, e.g. ids 3
        // and 7 give "getmissionreward?id=3&id=7". With none, the bare "getmissionreward?" is
        // sent.
        MissionData[] dataArray = MissionManager.GetMissionDataArray(GetMissionDailyType(selectedTab), true);

        foreach (MissionData data in dataArray)
        {
            if (data.accomplish_yn && !data.reward_yn)
            {
                if (idList.Length > 0)
                {
                    idList += "&";
                }

                idList += "id=" + data.id;
            }
        }

        WWWUtil.instance.Get(url + idList, gameObject, handlerFunc, failHandlerFunc);
    }

    void onFailReward(string error)
    {
		// The "punished-income" error shows the punishment text. Other errors map to a code and
		// the key "ERROR_COMMENT" plus its absolute value, e.g. -12 gives "ERROR_COMMENT12" with
		// -12 as the format argument; OK then runs LoadTitle.
		if( "punished-income" == error )
		{
			PopupUI.instance.ShowOk(FriendManager.GetPunishText(Punish.ZeroProfit));
		}
		else
		{
	        int errorCode = Error.StringToCode(error);
	        PopupUI.instance.ShowOk(string.Format(Localization.Localize("ERROR_COMMENT"+Mathf.Abs(errorCode)), errorCode), gameObject, "LoadTitle");
		}
    }

    /// <summary>
    /// Claims one mission; OnClickCountRewardBtn uses it for the tab's count mission.
    /// </summary>
    private void SendGetReward(int mission_id)
    {           
        string url = "getmissionreward?id=" + mission_id;

        WWWUtil.instance.Get(url, gameObject, "onSuccessReward", "onFailReward");
    }

    public	static	void	ParseSuccessReward(
		string									text,
		GameObject								obj,
		out	bool								isShowMsg,
		out	bool								bIncludeEventMission,
		List<KeyValuePair<REWARD_TYPE, int>>	rewardList	)
    {
        // Rewards other than characters and equipment are summed per type here and added to
        // rewardList after the loop.
        Dictionary<REWARD_TYPE, int>    dic = new Dictionary<REWARD_TYPE, int>();
        REWARD_TYPE type = REWARD_TYPE.NONE;
        int v = 0;
        MissionData mData = null;

        long lifeCharge = 0;
        long now = 0;

		isShowMsg			= true;
		bIncludeEventMission = false;

        // Reads the reply token by token; keys outside reward_list overwrite the player's values
        // as they are met.
        JsonReader reader = new JsonReader(text);

        while (reader.Read())
        {
            if (JsonUtil.IsPropertyName(reader, "coin"))
            {
                Plugins.thirdparty.trackCoin (JsonUtil.GetValueInt (reader));
                FriendManager.myData.coin = JsonUtil.GetValueInt(reader);
            }
            else if (JsonUtil.IsPropertyName(reader, "cash"))
            {
                Plugins.thirdparty.trackCash (JsonUtil.GetValueInt (reader));
                FriendManager.myData.cash = JsonUtil.GetValueInt(reader);
            }
            else if (JsonUtil.IsPropertyName(reader, "fortune_qty"))
            {
                FriendManager.myData.fortune_qty = JsonUtil.GetValueInt(reader);
            }
            else if (JsonUtil.IsPropertyName(reader, "send_message"))
            {
                // A value of 0 blanks the second message line in onSuccessReward; any other value,
                // or no key, keeps it.
                isShowMsg = JsonUtil.GetValueInt(reader) == 0 ? false : true;
            }
            else if (JsonUtil.IsPropertyName(reader, "life"))
            {
                FriendManager.myData.life = JsonUtil.GetValueInt(reader);
            }
            else if (JsonUtil.IsPropertyName(reader, "now"))
            {
                now = JsonUtil.GetValueLong(reader);
            }
            else if (JsonUtil.IsPropertyName(reader, "lifeCharge"))
            {
                lifeCharge = JsonUtil.GetValueLong(reader);
            }
            else if (JsonUtil.IsPropertyName(reader, "friendship_pnt"))
            {
                FriendManager.myData.friendship = JsonUtil.GetValueInt(reader);
            }
            else if (JsonUtil.IsPropertyName(reader, "reward_list"))
            {
                // Walks reward_list until its closing bracket. type, v and mData hold the latest
                // values read, and each object end commits them as one reward.
                while (reader.Read())
                {
                    if (JsonUtil.IsArrayEndToken(reader))
                    {
                        break;
                    }

                    if (JsonUtil.IsObjectEndToken(reader))
                    {
						switch( type )
						{
							// Each character is listed separately, and one of grade 5 or above is
							// also announced in chat with its id.
							case REWARD_TYPE.CHARACTER:
								rewardList.Add(new KeyValuePair<REWARD_TYPE,int>(type, v));

								if( CharacterDataManager.GetCharacterGrade(v) >= 5 )
								{
									ChatUI.SendChat("MISSIONCHARWD", v.ToString());
								}
							break;

							case REWARD_TYPE.EQUIPMENT:
								rewardList.Add(new KeyValuePair<REWARD_TYPE,int>(type, v));
							break;

							default:
								// Example: two coin entries of 100 and 50 become one coin entry of
								// 150.
								if( dic.ContainsKey(type) )
								{
									dic[type]	+= v;
								}
								else
								{
									dic.Add(type, v);
								}
							break;
						}

                        // An unknown id leaves mData null, so logging is skipped but the reward
                        // still counts.
                        if (mData != null)
                        {
                            NMLog.MissionReward(mData.id, type, v);
                        }
                    }
                    else if (JsonUtil.IsPropertyToken(reader))
                    {
                        if (JsonUtil.IsPropertyName(reader, "id"))
                        {
                            mData = MissionManager.GetMissionData(JsonUtil.GetValueInt(reader));
                            if (mData != null)
                            {
                                // Marks the mission as claimed locally so later sorts and buttons
                                // reflect it without a new list request.
                                mData.reward_yn = true;
								// Missions of types 25 or 41 set bIncludeEventMission, which
								// onSuccessReward uses to refresh the count widget.
								if( mData.mission_type == 25 || mData.mission_type == 41 )
								{
									bIncludeEventMission		= true;
								}
                            }
                        }
                        else if (JsonUtil.IsPropertyName(reader, "msg_type"))
                        {
                            type = (REWARD_TYPE)JsonUtil.GetValueInt(reader);

                        }
                        else if (JsonUtil.IsPropertyName(reader, "qty"))
                        {
                            v = JsonUtil.GetValueInt(reader);
                        }
                    }
                    }
                }
            }

        // now and lifeCharge stay 0 when the reply lacks them.
        TimerManager.instance.SetupLifeChargeTimer(now, lifeCharge);

		// Summed entries come after the individual characters and equipment already in rewardList.
		foreach( KeyValuePair<REWARD_TYPE, int>	kvp in dic )
		{
			rewardList.Add(kvp);

            CommonUtil.UpdateNewIconByReward(kvp.Key);
        }

        // DontRequireReceiver keeps the broadcast from erroring when no component on obj or its
        // children has UpdateStatusUI.
        obj.BroadcastMessage("UpdateStatusUI", SendMessageOptions.DontRequireReceiver);
        SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_UPDATE));
	}

    private void onSuccessReward(string text)
    {
		bool							isShowMsg;
		bool							bIncludeEventMission = false;
		List<KeyValuePair<REWARD_TYPE, int>>	rewardList			= new List<KeyValuePair<REWARD_TYPE, int>>();

		ParseSuccessReward(text, gameObject, out isShowMsg, out bIncludeEventMission, rewardList);

		// The list is shown before it is cleared.
		RewardItemUI.ShowList(Localization.Localize("MISSION7"), isShowMsg == false ? string.Empty : Localization.Localize("MISSION8"), rewardList);
		rewardList.Clear();

        UpdateNewIcons();
        // Only tabs with a count mission (DAILY, WEEK) return data. The widget is redrawn only
        // when an event-type mission was claimed; the grid itself is not rebuilt here.
        MissionData data = GetCountMissionData(selectedTab);
        if (data != null)
        {
			if( bIncludeEventMission == true )	// widget refresh
            {
                SetAcievementUI();
            }
        }

        AudioManager.PlaySFX("mission_reward");
    }

    private void onSuccessTutorialReward(string text)
    {
        // The reward is shown first, then the tutorial continues at step 2704.
        onSuccessReward(text);
        onTutorialAfterReward();
    }

    private void onTutorialFailReward(string error)
    {
		if( "punished-income" == error )
		{
			// Here OK continues the tutorial; any other error goes through onFailReward, whose OK
			// runs LoadTitle instead.
			PopupUI.instance.ShowOk(FriendManager.GetPunishText(Punish.ZeroProfit), gameObject, "onTutorialAfterReward");
		}
		else
		{
			onFailReward( error );
		}
    }

    private void onTutorialAfterReward()
    {
        TutorialUI.Show(2704, gameObject);
    }

    private void onTutorialSuccessMission()
    {
        // Tutorial variant of the claim-all request, with tutorial success and failure handlers.
        SendGetAllRewardWithHandler("onSuccessTutorialReward", "onTutorialFailReward");
    }

    #endregion

    #region google quest

    // gameCenter connect
	void OnClickGameCenter()
	{
		Debug.Log("OnClickGameCenter");

        // On Android, authenticated users see achievements; otherwise a Google Plus channel
        // connection starts. Other platforms besides iOS do nothing.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Plugins.GameCenter.IsAuthenticated())
            {
                Plugins.GameCenter.ShowAchievements();
            }
            else
            {
				Plugins.FenretoS.ConnectToChannel(PluginsFenretoS.Channel.GooglePlus, gameObject);
            }
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
			Debug.Log("OnClickGameCenterConnect begin");

			if( Plugins.FenretoS.isGameCenterConnected == false )
			{
				// With a Game Center id present, connect the channel. Without one, open the Game
				// Center app and set the flag that OnApplicationPause clears on return.
				if (string.IsNullOrEmpty(Plugins.FenretoS.GetGameCenterId()) == false )
				{
					Debug.Log("ConnectToChannel GameCenter");

					Plugins.FenretoS.ConnectToChannel(PluginsFenretoS.Channel.GameCenter, gameObject);
				}
				else
				{
					isGameCenterOpened_	= true;
                    Debug.Log("openurl GameCenter");
					Application.OpenURL("gamecenter:");
				}
			}
			else
			{
				Plugins.GameCenter.ShowAchievements();
			}
        }
    }

	protected void OnConnectToChannel()
	{
		Debug.Log("MissionList OnConnectToChannel : begin");

        if (Plugins.FenretoS.isFacebookConnected)
        {
            // friend
			Invoke("SendGetFBFriendList", 2.0f);
        }

        UpdateUI();
    }
    
    private void OnFBFriendList(string text)
    {
        Debug.Log("MissionListOnFBFriendList : " + text);
   
        // Hands the friend list to FriendManager, then to NotificationManager for the push.
        FriendManager.FriendList(text);
        NotificationManager.SendFacebookPush(text);
    }

    private void SendFacebookPush(string text)
    {
        Debug.Log("MissionList SendFacebookPush begin");

        if (string.IsNullOrEmpty(text))
        {
            return;
        }
        Debug.Log("MissionList SendFacebookPush 1");

        // The key "PID" plus the player id stores the Facebook channel id already pushed for. A
        // match returns early, so each player and channel pair is pushed once.
        string setString = PlayerPrefs.GetString("PID" + Plugins.FenretoS.playerId, string.Empty);

        if (setString.Equals(Plugins.FenretoS.GetChannelId(PluginsFenretoS.Channel.Facebook)))
        {
            return;
        }
        Debug.Log("MissionList SendFacebookPush 2");

        List<string> pidList = new List<string>();

        JsonReader reader = new JsonReader(text);

        while (reader.Read())
        {
            if (reader.Token == JsonToken.PropertyName && JsonUtil.IsPropertyName(reader, "friendlist"))
            {
                while (reader.Read())
                {
                    // Each object in friendlist starts a fresh pid list, and its closing brace
                    // sends one push with the pids gathered inside it.
                    if (JsonUtil.IsObjectStartToken(reader))
                    {
                        Debug.Log("MissionList SendFacebookPush friendlist start");
                        pidList.Clear();
                    }
                    else if (reader.Token  == JsonToken.ObjectEnd)
                    {
                        Debug.Log("MissionList SendFacebookPush friendlist end");

                        NotificationManager.sendPushNotification(Localization.Localize("FACEBOOK_PUSH"), pidList, NotificationManager.PUSH_NOTIFICATION.ePUSH_NOTIFICATION_FACEBOOK_LOGIN);
                    }
                    else if (reader.Token  == JsonToken.ArrayEnd)
                    {
                        break;
                    }
                    else if (reader.Token  == JsonToken.PropertyName && JsonUtil.IsPropertyName(reader, "pid"))
                    {
                        string str = JsonUtil.GetValue(reader);

                        pidList.Add(str);
                    }
                }
            }
        }

        // Saved after parsing, so a repeat call with the same channel id stops at the check above.
        PlayerPrefs.SetString("PID" + Plugins.FenretoS.playerId, Plugins.FenretoS.GetChannelId(PluginsFenretoS.Channel.Facebook));
    }

    protected void OnConnectToChannelFailed(string error)
    {
        int nResult = 0;
        string strPid = string.Empty;
        LitJson.JsonReader reader = new LitJson.JsonReader(error);

        // Reads the result code and the conflicting player id from the failure JSON.
        while (reader.Read())
        {
            if (JsonUtil.IsPropertyName(reader, "result"))
            {
                nResult = JsonUtil.GetValueInt(reader);
            }
            else if (JsonUtil.IsPropertyName(reader, "playerId"))
            {
                strPid = JsonUtil.GetValue(reader);
            }
        }

        if (nResult == PluginsFenretoS.CONNECT_CHANNEL_OPTION_USED_CHANNELID)
        {
            // An id already linked to another player: fetch that player's nickname, then
            // onShowUsedChannelIdPopup asks whether to load that account.
            WWWUtil.instance.Get2("getnickname?pid=" + strPid, gameObject, "onShowUsedChannelIdPopup", string.Empty);
        }
        else if (nResult == PluginsFenretoS.CONNECT_CHANNEL_OPTION_NEW_CHANNELID)
        {
            // A new channel id: offer update, create or cancel, mapped to the three
            // SelectChannelConnectOption_ handlers.
            ThreeBtnPopupUI.instance.ShowPopup(Localization.LocalizeStatic("CHANNAL1"), Localization.LocalizeStatic("CHANNAL2"), Localization.LocalizeStatic("CHANNAL4"), Localization.LocalizeStatic("CHANNAL5"), Localization.LocalizeStatic("CHANNAL6"), gameObject, "SelectChannelConnectOption_Update", "SelectChannelConnectOption_Create", "SelectChannelConnectOption_Cancel");
        }
        else if (nResult == PluginsFenretoS.USER_CANCELED || nResult == PluginsFenretoS.USER_CANCELED_2)
        {
            Debug.Log("OnConnectToChannelFailed user cancel");
        }
        else
        {
            Debug.Log("OnConnectToChannelFailed  network error nResult : " + nResult);
            // Other results are treated as network errors; OK calls "ConnectToChannel" on this
            // object.
            PopupUI.instance.ShowOk(Localization.LocalizeStatic("ERROR1"), gameObject, "ConnectToChannel");
        }

        Debug.Log("OnConnectToChannelFailed nResult : " + nResult);
    }

    private void onShowUsedChannelIdPopup(string text)
    {
        LitJson.JsonReader reader = new LitJson.JsonReader(text);

        string name = string.Empty;

        while (reader.Read())
        {
            if (JsonUtil.IsPropertyName(reader, "nick"))
            {
                name = JsonUtil.GetValue(reader);
            }
        }

        string message;

        // Without a nickname, the message omits the name (CHANNAL7); otherwise CHANNAL3 is
        // formatted with it.
        if (string.IsNullOrEmpty(name))
        {
            message = string.Format(Localization.LocalizeStatic("CHANNAL7"));
        }
        else
        {
            message = string.Format(Localization.LocalizeStatic("CHANNAL3"), name);
        }

        PopupUI.instance.ShowOkCancel(message, gameObject, "SelectChannelConnectOption_Load", "SelectChannelConnectOption_Cancel");
    }

    protected void OnSelectChannelConnectOption(PluginsFenretoS.ChannelConnectOption option)
    {
        Debug.Log("OnSelectChannelConnectOption");

        // Create and load both reload the title level. Update requests the channel profile, and
        // cancel disconnects the channel.
        switch (option)
        {
            case PluginsFenretoS.ChannelConnectOption.CREATE_CHANNEL_CONNECTION:
                LevelLoaderUtil.LoadTitleLevel();
                break;
            case PluginsFenretoS.ChannelConnectOption.LOAD_CHANNEL_CONNECTION:
                LevelLoaderUtil.LoadTitleLevel();
                break;
            case PluginsFenretoS.ChannelConnectOption.UPDATE_CHANNEL_CONNECTION:
                Plugins.FenretoS.RequestChannelProfile(Plugins.FenretoS.channelCode);
                break;
            case PluginsFenretoS.ChannelConnectOption.CANCEL:
				Plugins.FenretoS.DisconnectFromChannel(Plugins.FenretoS.channelCode, gameObject);
                break;
        }
    }

    protected void OnSelectChannelConnectOptionFailed(string error)
    {
        Debug.Log("OnSelectChannelConnectOptionFailed");
    }

    /// <summary>
    /// Popup button targets; each passes one option to the plugin with this object as the receiver.
    /// </summary>
    private void SelectChannelConnectOption_Cancel()
    {
        Plugins.FenretoS.SelectChannelConnectOption(PluginsFenretoS.ChannelConnectOption.CANCEL, gameObject);
    }

    private void SelectChannelConnectOption_Update()
    {
        Plugins.FenretoS.SelectChannelConnectOption(PluginsFenretoS.ChannelConnectOption.UPDATE_CHANNEL_CONNECTION, gameObject);
    }

    private void SelectChannelConnectOption_Create()
    {
        Plugins.FenretoS.SelectChannelConnectOption(PluginsFenretoS.ChannelConnectOption.CREATE_CHANNEL_CONNECTION, gameObject);
    }

    private void SelectChannelConnectOption_Load()
    {
        Plugins.FenretoS.SelectChannelConnectOption(PluginsFenretoS.ChannelConnectOption.LOAD_CHANNEL_CONNECTION, gameObject);
    }

    void OnClickQuests()
    {   
        // Unlike OnClickGameCenter, authentication is checked before the platform, so an
        // authenticated user sees quests on any platform.
        if(Plugins.GameCenter.IsAuthenticated())
        {
            Plugins.GameCenter.ShowQuests();
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
			Plugins.FenretoS.ConnectToChannel(PluginsFenretoS.Channel.GooglePlus, gameObject);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {           
			Plugins.FenretoS.ConnectToChannel(PluginsFenretoS.Channel.GameCenter, gameObject);
        }
    }

    #endregion

    #region tab action

    UICustomGrid GetCurrentGrid()
    {
        // DAILY and WEEK use achievementGrid; EVENT and CONTINUE use defaultGrid, matching the
        // panels SetAcievementUI shows.
        if (selectedTab == (int)TAB.DAILY || selectedTab == (int)TAB.WEEK)
        {
            return achievementGrid;
        }

        return defaultGrid;
    }

    void SetAcievementUI()
    {
        // The achievement panel and count widget appear only on DAILY and WEEK; other tabs show
        // the default panel.
        bool isVisible = selectedTab == (int)TAB.DAILY || selectedTab == (int)TAB.WEEK;

        defaultPanel.SetActive(!isVisible);
        achievementPanel.SetActive(isVisible);
        achievementObj.SetActive(isVisible);

        if (isVisible)
        {
            MissionData data = GetCountMissionData(selectedTab);

            if (data != null)
            {
                if (null != countLabel)
                {
                    if (selectedTab == (int)TAB.DAILY)
                    {
                        countLabel.text = string.Format(Localization.Localize("MISSIONACHEIVEMENT5"), data.acc_cnt, data.cond1);
                    }
                    else if (selectedTab == (int)TAB.WEEK)
                    {
                        countLabel.text = string.Format(Localization.Localize("MISSIONACHEIVEMENT6"), data.acc_cnt, data.cond1);
                    }
                }

                if (countSlider)
                {
                    // Fill fraction, e.g. acc_cnt 3 of cond1 5 gives 0.6.
                    countSlider.sliderValue = (float)data.acc_cnt / (float)data.cond1;
                }

                // Only an accomplished, unclaimed count mission gets its claim button's scale
                // tween running.
                bool scaleValue = (!data.reward_yn && data.accomplish_yn);
                countRewardName.text = GetRewardText(data.reward_type, data.reward_qty);

                // Claimed hides both buttons; accomplished shows the claim button; otherwise only
                // the disabled sprite shows.
                if (data.reward_yn)
                {
                    countRewardDisableBtnSprite.gameObject.SetActive(false);
					countRewardBtn.gameObject.SetActive(false);
                }
                else if (data.accomplish_yn)
                {
                    countRewardDisableBtnSprite.gameObject.SetActive(false);
					countRewardBtn.gameObject.SetActive(true);
                }
                else
                {
                    countRewardDisableBtnSprite.gameObject.SetActive(true);
					countRewardBtn.gameObject.SetActive(false);
                }

				TweenScale tween = countRewardBtn.GetComponent<TweenScale>();
				if(tween)
				{
                	tween.enabled = scaleValue;
				}

                CommonUtil.SetRewardSprite(countRewardIcon, (REWARD_TYPE)data.reward_type, 0, 0.6f);
                Vector2 size = CommonUtil.CalculatePrintedSize(countRewardName);
                // The icon sits left of the reward name: label x minus the printed width, capped
                // at 400, minus 45. For example, x 100 and width 120 give -65, and width 500 is
                // capped, giving -345.
                CommonUtil.SetLocalPositionX(countRewardIcon.gameObject, countRewardName.gameObject.transform.localPosition.x - Mathf.Min(400f, size.x) - 45f);
            }
            else
            {
                // Without count-mission data, the widget stays hidden while the achievement panel
                // stays up.
                achievementObj.SetActive(false);
            }
        }
    }

    private MissionData GetCountMissionData(int selectedTab)
    {
        if (selectedTab == (int)TAB.DAILY)
        {
            // Each tab's count widget reads one fixed mission id; tabs other than DAILY and WEEK
            // return null.
            return MissionManager.GetMissionData(10007);
        }
        else if (selectedTab == (int)TAB.WEEK)
        {
            return MissionManager.GetMissionData(30001);
        }

        return null;
    }

    private void OnClickCountRewardBtn()
    {
        MissionData data = GetCountMissionData(selectedTab);

        if (data != null)
        {
            SendGetReward(data.id);
        }
    }

    #endregion

    #region etc

    private int GetMissionDailyType(int tab)
    {
        TAB missionTab = (TAB)tab;

        // Maps a tab index to MissionManager's mission type; unknown indices fall back to DAILY.
        switch (missionTab)
        {
            case TAB.DAILY:
                return (int)MissionManager.MISSIION_DAILY_TYPE.DAILY;
            case TAB.CONTINUE:
                return (int)MissionManager.MISSIION_DAILY_TYPE.CONTINUE;
            case TAB.EVENT:
                return (int)MissionManager.MISSIION_DAILY_TYPE.EVENT;
            case TAB.WEEK:
                return (int)MissionManager.MISSIION_DAILY_TYPE.WEEK;
            default:
                return (int)MissionManager.MISSIION_DAILY_TYPE.DAILY;
        }
    }

    private string GetRewardText(int rewardtype, int qty)
    {
        switch ((REWARD_TYPE)rewardtype)
        {
            // Stat points and max AP show the bare quantity; other types use CommonUtil's text.
            case REWARD_TYPE.STAT_PNT1:
            case REWARD_TYPE.STAT_PNT2:
            case REWARD_TYPE.STAT_PNT3:
            case REWARD_TYPE.MAX_AP:
                return qty.ToString();
            default:
                return CommonUtil.GetRewardText((REWARD_TYPE)rewardtype, qty, qty);
        }
    }

    private void SelectMissionTab()
    {
        // selectedTab must lie within checkBoxes, or this indexing throws.
        checkBoxes[selectedTab].isChecked = true;
    }

    #endregion

    /// <summary>
    /// Values equal the checkBoxes and newIcons indices, which is why selectedTab is cast to TAB
    /// directly.
    /// </summary>
    enum TAB
    {
        EVENT = 0,
        DAILY,
        CONTINUE,
        WEEK
    }

}
