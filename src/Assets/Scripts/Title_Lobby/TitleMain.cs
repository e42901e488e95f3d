using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;
using LitJson;

public class TitleMain : MonoBehaviour
{
	private class CheckSuperUser
	{
		private string playerId = string.Empty;

		public CheckSuperUser(string id)
		{
			playerId = id;
		}

		public bool Check(string id)
		{
			return playerId.Equals(id);
		}
	}

	//// Title Scene의 변수들 ////
	// 닉네임 입력 화면

	public UILabel		uiLabelNickNameFlow;
	public UILabel label;
	public UIButton button;
	public GameObject biObj;
	public GameObject nicknameCamera;
	public GameObject nicknamePanel;
	public GameObject topObj;
	public UIInput nicknameInput;
	public UILabel versionLabel;
	public UISprite[] bg;

	public NoticePanel noticePanel;

	public GameObject	bgObject;
	public UISlider patchGauge;
	public UISprite BI_typo;
	public GameObject buttom;

	// System's variable
	private bool isConnecting;
	private bool isLoginProcessing;
	private int readyStartFlag;

	// Login info
	private int selectedRandomNickname = -1;
	private string nickname_;
	private string loginNickname_;
	private string svrToken = string.Empty;
	private string cancelLoginMethod = string.Empty;

	private int totalFileCount_;
	private int curFileCount_;

	private List<string> banWordList_ = null;

	private string[] randomNicknames;

	private int nSignUpStep = (int)SignUpStep.SignUpStep_SignIn;

	enum SignUpStep : int
	{
		SignUpStep_SignIn = 0,
		SignUpStep_ConnectToChannal = 1,
		SignUpStep_PromotionView = 2,
		SignUpStep_NoticeView = 3,
	}

	private System.DateTime record_start;

	public AudioClip bgmSource;

	private int ConnectToChannelFlag;

	//-------------------------------------------------------------------------
	void Awake()
	{
		nicknameCamera.SetActive(false);
		cancelLoginMethod = "CancelLoginRoutine";

		SharedData.isLoadTitleScene = true;

		SharedData.gameTip = PlayerPrefs.GetInt("FAIL_TIP");

		if (FriendManager.IsTutorialPlaying(TUTORIAL_STEP.STAGE))
		{
			uiLabelNickNameFlow.text = string.Empty;
			nicknameCamera.SetActive(true);
		}

		AudioManager.Install();
	}

	void OnDestory()
	{
	}

	void Start()
	{
		Resources.UnloadUnusedAssets();

		if (ConfigUI.bgm == (int)Bgm.ON)
		{
			AudioManager.PlayBGM(bgmSource, loop: true);
		}

		SetBI_Typo();

		SharedData.Reset();
		SharedData.stageIndex = -1;
		SharedData.isConnected = true;
		SharedData.isEnteredFromTitle = true;

		SharedData.unlockedStageTheme = StageTheme.None;
		SharedData.clearRewardNoticeType = ClearRewardNoticeType.None;
		SharedData.lobbyEnterBehavior = LobbyEnterBehavior.None;
		SharedData.autoPlay = false;
		SharedData.prevItemInfo = 0;
		SharedData.friendAutoSelect = true;

		WWWUtil.Reset();

		button.isEnabled = false;

		versionLabel.text = "v" + Plugins.common.bundleVersion;

		HideLoginButtons();
		if (!PluginsCallback.IsCreated())
		{
			PluginsCallback.instance.Install();
		}

		record_start = DateTime.Now;

		// 버전체크
		CheckVersion();

		if (PlayerPrefs.GetString("PATCH_STORY_VER") != Plugins.common.bundleVersion)
		{
			PlayerPrefs.SetString("PATCH_STORY_VER", Plugins.common.bundleVersion);
			PlayerPrefs.Save();
		}
		else
		{
			ResetBI();
		}
	}

	private void OnRetryCheckVersion()
	{
		DeleteLoginLimitWaitTime();
		CheckVersion();
	}

	void AndroidLog(string log)
	{
		Debug.Log(log);
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Plugins.common.ShowExit();
		}	
	}

	private void LoadCDNText()
	{
		Localization.LoadCDNText();
	}

	private bool IsFileNotFoundResponse(string text)
	{
		// Nginx 404;
		if (text.Contains("404"))
		{
			return true;
		}

		// Apache 404;
		if (text.Contains("<html"))
		{
			return true;
		}

		// IIS on Azure storage
		if (text.Contains("File not found"))
		{
			return true;
		}

		return false;
	}

	private void WaitGameStart()
	{
		FriendManager.Clear();
		login();
	}

	private void OnExitGame()
	{
		Plugins.common.Quit();
	}

	private void OnChangePlatform()
	{
		SendLogout();

		ShowLoginButtons();
	}

	private void CheckVersion()
	{
		WaitGameStart();
	}

	private void CheckServer()
	{
		string json = ServerInfo.ReadLocalServerFile();
		if (String.IsNullOrEmpty(json))
		{
			WWWUtil.instance.Get2(PatchSystem.url + ServerInfo.GetServerFileName(),
								gameObject, "SetServerData", string.Empty);
		}
		else
		{
			SetServerData(json);
		}
	}

	private void SetServerData(string text)
	{
		try
		{
			ServerInfo.ParseVersionFile(text);
			if (ServerInfo.contain_common_data)
			{
				JsonReader reader = new JsonReader(text);
				while (reader.Read())
				{
					if (JsonUtil.IsPropertyName(reader, "common_data"))
					{
						CommonData.ParseData(reader);
						break;
					}
				}
			}

			Plugins.FenretoS.SetZone(ServerInfo.nm_zone);

			Plugins.thirdparty.AdjustInit(!Debug.isDebugBuild ? 6 : 1);

			Plugins.FenretoS.SignIn(this.gameObject);
		}
		catch (Exception e)
		{
			Debug.Log(e);
			Plugins.thirdparty.CrittercismLogHandledException(e);
			PopupUI.instance.ShowOk(Localization.LocalizeStatic("ERROR2"),
									this.gameObject, "LoadTitle");
		}
	}

	private void CheckServerInfoNotice()
	{
		if (string.IsNullOrEmpty(ServerInfo.notice) || ServerInfo.su == null || Array.Exists<string>(ServerInfo.su, new CheckSuperUser(Plugins.FenretoS.playerId).Check))
		{
			ServerInfo.su = null;
			this.onCheckServerComplete();
		}
		else
		{
			PopupUI.instance.ShowOk(ServerInfo.notice, this.gameObject, "OnClickNotice");
		}
	}

	private void OnClickNotice()
	{
		CheckServer();
	}

	private bool CheckNeedForUpdate()
	{
		float curVersion = ServerInfo.GetVersionFloat(Plugins.common.bundleVersion); //패치버전을 얻는다
		float minVersion = ServerInfo.min_ver; // 본 버전이 패드의 내용과 호환되는 마지막 버전
		float currentVersion = ServerInfo.max_ver; // 앱 버전의 현재 최종 버전

		Debug.Log(string.Format("VER : {0} MIN_VER : {1} MAX_VER : {2}", curVersion, minVersion, currentVersion));

		bool hasMinVersion = false;
		bool hasCurVersion = false;

		if (!(Mathf.Approximately(curVersion, minVersion))
			&& (curVersion < minVersion)) // 앱의 버전이 패치의 최저보다 낮다면 
		{
			hasMinVersion = true;
		}

		if (!(Mathf.Approximately(curVersion, currentVersion))
			&& (curVersion < currentVersion)) // 앱의 버전이 패치의 최대보다 낮다면 
		{
			hasCurVersion = true;
		}

		if (hasMinVersion)
		{
			PlayerPrefs.DeleteKey("VersionLowError");
			PopupUI.instance.ShowOk(Localization.Localize("PATCH11"), gameObject, "OpenMarket");
			return true;
		}
		else if (VersionLowErrorPopupIsOpenable() && hasCurVersion)
		{
			PlayerPrefs.SetString("VersionLowError", DateTime.Today.Ticks.ToString());
			PopupUI.instance.ShowOkCancel(Localization.Localize("PATCH12"), gameObject, "OpenMarket", "onCheckServerComplete");
			return true;
		}
		PlayerPrefs.DeleteKey("VersionLowError");

		return false;
	}

	private void StartPatch()
	{
		SetGauge(Localization.LocalizeStatic("PATCH1"));
		PatchSystem.Instance.StartPatch(gameObject);
	}

	private void OnPatchStarted(int totalFileCount)
	{
		totalFileCount_ = totalFileCount;

		Plugins.thirdparty.AdjustTrackEvent(PluginsThirdParty.ADJUST_EVENT_GAME_PATCH);
	}

	public void OnPatchEnded()
	{
		SetGauge(string.Empty, false);
		if (PatchSystem.Instance.IsFinishPatch())
		{
			Debug.Log("OnPatchEnded");
			CharacterDataManager.Reset();

			ConfigUI.ResetOptions();

			MissionManager.Reset();

			PointShopDataManager.ChangeOfLanguageUpdate();

			// NoticableStar init..
			NotificationManager.Install();

			LoadCDNText();

			Invoke("PlayBI", 0.2f);
			ShowNotice();

			LocalizationModule.currentStringTableLanguage = LocalizationModule.GetLanguageCode();
		}
	}

	public void CloseStorySlideUI()
	{
	}

	private void OnPatchFailed()
	{
		print("OnPatchFailed");
		SetGauge(string.Empty, false);
		PopupUI.instance.ShowOkCancel(Localization.LocalizeStatic("PATCH2"),
									this.gameObject, "StartPatch", "LoadTitle");
	}

	private void OnPatchDownloadStarted(int curFileCount)
	{
		// 여기서 최소한의 설치 직후 사용자경험을 위해 BI 재생.
		Invoke("PlayBI", 0.2f);
		this.curFileCount_ = curFileCount;
	}

	private void OnPatchDownloadStarted(string showText)
	{
		// 여기서 최소한의 설치 직후 사용자경험을 위해 BI 재생.
		Invoke("PlayBI", 0.2f);
		SetGauge(showText);
	}

	private void OnPatchDownloadEnded(int curFileCount)
	{
	}

	private void OnPatchDownloadEnded(string showText)
	{
	}

	private void OnPatchDownloadFailed(string showText)
	{
		print("OnPatchDownloadFailed");
		SetGauge(string.Empty);

		if (showText.Equals("1"))
		{
			PopupUI.instance.ShowOkCancel(Localization.LocalizeStatic("PATCH4"),
									this.gameObject, "StartPatch", "LoadTitle");
		}
		else
		{
			PopupUI.instance.ShowOk(Localization.LocalizeStatic("PATCH7"),
										this.gameObject, "Quit");
		}
	}

	private void OnPatchDownloadProgress(string showText)
	{
		SetGauge(showText);
	}

	private void OnPatchDownloadProgress(float progress)
	{
		float curProgress = (curFileCount_ + progress - 1) / totalFileCount_;
		if (curProgress < 1.0f) {
			SetGauge(string.Format(Localization.LocalizeStatic("PATCH8"), string.Format("{0:#0.00}", curProgress * 100), curFileCount_, totalFileCount_));
			patchGauge.sliderValue = curProgress;
		} else {
			patchGauge.sliderValue = 1;
			SetGauge(Localization.LocalizeStatic("PATCH6"));
		}

		if (progress == 1.0f)
		{
			NMLog.DownloadCDN(curFileCount_, totalFileCount_);
		}
	}

	private void OnPatchLoadProgress(float delta)
	{
	}

	private void OnClearText()
	{
		SetConnectStatusLabel(string.Empty);
	}

	private void ShowLoginButtons()
	{
		Debug.Log("ShowLoginButtons");
		SetConnectStatusLabel(string.Empty);
	}

	private void HideLoginButtons()
	{
	}

	private void ClickLoginWeixin()
	{
	}

	private void ClickLoginQQ()
	{
	}

	// 게스트 로그인
	private void ClickGuestLogin()
	{
		// 팝업이 출력되고 예/아니오 버튼이 나온다.
		PopupUI.instance.ShowOkCancel(Localization.Localize("LOBBY12"), gameObject, "SendGuestLogin", "ShowLoginButtons");
	}

	private void SendGuestLogin()
	{
	}
	
	//////// 타이틀 화면 Button ////////
	public void login()
	{
		int loginPlatform = PlayerPrefs.GetInt("LOGIN_PLATFORM", (int)Platform.Guest);
		if (isLoginProcessing) return;
		isLoginProcessing = true;
		FriendManager.Clear();
		HideLoginButtons();

		SetConnectStatusLabel(Localization.LocalizeStatic("TITLE1"));

		Debug.Log("System Memory : " + SystemInfo.systemMemorySize);
		
		switch (loginPlatform)
		{
		case (int)Platform.Guest:
			{
				this.onLoginComplete();
				break;
			}
		case (int)Platform.WeChat:
			{
				break;
			}
		case (int)Platform.QQ:
			{
				break;
			}
		case (int)Platform.GoogleOrGameCenter:
			{
				break;
			}

		default:
			{
				break;
			}
		}
	}

	private void onLoginComplete()
	{
		Debug.Log("onLoginComplete");
        isLoginProcessing = false;
        if (IsInvoking(cancelLoginMethod)) {
            CancelInvoke(cancelLoginMethod);
        }
		HideLoginButtons();
		SetConnectStatusLabel(Localization.LocalizeStatic("TITLE2"));
		
		CheckServer();
	}

	private void onCheckServerComplete()
	{
		//////////// 패치 체크
		if (CheckNeedForUpdate()) return;
		StartPatch();
	}

	private void onLoginError(string result)
	{
		isLoginProcessing = false;
        if (IsInvoking(cancelLoginMethod))
        {
            CancelInvoke(cancelLoginMethod);
        }
		Debug.Log("onLoginError : " + result);

		if (!string.IsNullOrEmpty(result) && result.CompareTo("cancel") == 0) 
		{
			ShowLoginButtons();
			return;
		}

        SendLogout();
		PopupUI.instance.ShowOk(Localization.Localize("ERROR20"), this.gameObject, "ShowLoginButtons");
	}

	// 인게임에서 facebook 초대를 사용하고 돌아올 때
	// 타이틀에서 해당 이벤트가 출력되지 않는 문제가 발생하여 보조 코드 삽입
	void OnApplicationPause(bool pause) {
		if (!pause) {
			if (isLoginProcessing && !IsInvoking(cancelLoginMethod)) {
				Invoke(cancelLoginMethod, 10f);
			}
		}
	}

	void OnApplicationFocus(bool focus) {
		if (focus) {
			if (isLoginProcessing && !IsInvoking(cancelLoginMethod)) {
				Invoke(cancelLoginMethod, 10f);
			}
		}
	}

	private void CancelLoginRoutine() {
		if (isLoginProcessing) {
            ShowLoginButtons();
            isLoginProcessing = false;
		}
	}

	private void onLocalUserComplete(string result)
	{
		SetConnectStatusLabel(Localization.LocalizeStatic("TITLE3"));
	}

	private void onLocalUserError(string result)
	{
		Debug.Log("onLocalUserError : " + result);
        SendLogout();
		PopupUI.instance.ShowOk(Localization.Localize("ERROR20"), this.gameObject, "ShowLoginButtons");
	}

	private void onFriendsComplete(string result)
	{
		Debug.Log("onFriendsComplete");
		StartPatch();
	}

	private void onFriendsError(string result)
	{
		Debug.Log("onFriendsError : " + result);
		StartPatch();
	}

	private void ShowNotice()
	{
		ReadyToLogin();
	}

	private void onGetNotice(string text)
	{
		try
		{
			noticePanel.Show(text);
		}
		catch (Exception e)
		{
			Debug.Log(e);
			Plugins.thirdparty.CrittercismLogHandledException(e);

			int errorCode = Error.StringToCode("notice-error");
			PopupUI.instance.ShowOkCancel(string.Format(Localization.Localize(string.Format("ERROR_COMMENT{0}", Mathf.Abs(errorCode))), errorCode),
										this.gameObject, "ShowNotice", "LoadTitle");
		}
	}

	private void ReadyToLogin()
	{
		noticePanel.gameObject.SetActive(false);
		SetConnectStatusLabel(string.Empty);

		connect();
	}
	
	private void OnSignIn()
	{
		Debug.Log("OnSignIn");
		nSignUpStep = (int)SignUpStep.SignUpStep_ConnectToChannal;
		ConnectToChannel();
	}

	private void ConnectToChannel()
	{
		if (PlayerPrefs.GetInt("PLATFORM_LOGIN", 0) == 0)
		{
			PlayerPrefs.SetInt("PLATFORM_LOGIN", 1);

			if (Application.platform == RuntimePlatform.Android)
			{
				if (!Plugins.FenretoS.isGooglePlusConnected)
				{
					Debug.Log("ConnectToChannel GooglePlus");
					ConnectToChannelFlag = 1;
					Plugins.FenretoS.ConnectToChannel(PluginsFenretoS.Channel.GooglePlus, this.gameObject);
				}
				else
				{
					CheckServerInfoNotice();
				}
			}
			else if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				if (!Plugins.FenretoS.isGameCenterConnected)
				{
					Debug.Log("ConnectToChannel GameCenter");
					ConnectToChannelFlag = 1;
					Plugins.FenretoS.ConnectToChannel(PluginsFenretoS.Channel.GameCenter, this.gameObject);
				}
				else
				{
					CheckServerInfoNotice();
				}
			}
			else
			{
				CheckServerInfoNotice();
			}
		}
		else
		{
			CheckServerInfoNotice();
		}
	}

	private void OnSignInFailed(string error)
	{
		Debug.Log("OnSignInFailed");

		int nResult = 0;

		JsonReader reader = new JsonReader(error);
		while (reader.Read())
		{
			if (JsonUtil.IsPropertyName(reader, "result"))
			{
				nResult = JsonUtil.GetValueInt(reader);
			}
		}

		if (nResult == PluginsFenretoS.CONNECT_CHANNEL_OPTION_CHANNEL_CONNECTION_MODIFIED)
		{
			SelectChannelConnectOption_Update();
		} else	{
			PopupUI.instance.ShowOk(Localization.LocalizeStatic("ERROR1"),
									this.gameObject, "SignInRetry");
		}
	}

	private void SignInRetry()
	{
		Plugins.FenretoS.SignIn(this.gameObject);
	}

	private void OnConnectToChannel()
	{
		Debug.Log("[TitleMain] OnConnectToChannel");
		ConnectToChannelFlag = 2;
		CheckServerInfoNotice();
	}

	private void OnConnectToChannelFailed(string error)
	{
		if (ConnectToChannelFlag != 1)	return;
		Debug.Log("[TitleMain] OnConnectToChannelFailed : " + error);
	 	ConnectToChannelFlag = 3;
		int nResult = 0;
		string nPlayerId = string.Empty;

		LitJson.JsonReader reader = new LitJson.JsonReader(error);
		while (reader.Read())
		{
			if (JsonUtil.IsPropertyName(reader, "result"))
			{
				nResult = JsonUtil.GetValueInt(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "playerId"))
			{
				nPlayerId = JsonUtil.GetValue(reader);
			}
		}

		if (nResult == PluginsFenretoS.CONNECT_CHANNEL_OPTION_USED_CHANNELID)
		{
			WWWUtil.instance.Get2("getnickname?pid=" + nPlayerId, this.gameObject, "onShowUsedChannelIdPopup", "onShowUsedChannelIdPopupFail");
		}
		else if (nResult == PluginsFenretoS.CONNECT_CHANNEL_OPTION_NEW_CHANNELID) 
		{
			ThreeBtnPopupUI.instance.ShowPopup(Localization.LocalizeStatic("CHANNAL1"),
												Localization.LocalizeStatic("CHANNAL2"),
												Localization.LocalizeStatic("CHANNAL4"),
												Localization.LocalizeStatic("CHANNAL5"),
												Localization.LocalizeStatic("CHANNAL6"),
												this.gameObject, "SelectChannelConnectOption_Update", "SelectChannelConnectOption_Create", "SelectChannelConnectOption_Cancel");
		}
		else if (nResult == PluginsFenretoS.USER_CANCELED || nResult == PluginsFenretoS.USER_CANCELED_2)
		{
			Debug.Log("[TitleMain] OnConnectToChannelFailed user cancel");
			CheckServerInfoNotice();
		}
		else
		{
 			Debug.Log("[TitleMain] OnConnectToChannelFailed  network error nResult : " + nResult);
			PopupUI.instance.ShowOk(Localization.LocalizeStatic("ERROR1") + nPlayerId, 
										this.gameObject, "ConnectToChannel");
		}

		Debug.Log("[TitleMain] OnConnectToChannelFailed nResult : " + nResult);
	}

	private void onShowUsedChannelIdPopupFail(string text)
	{
		CheckServerInfoNotice();
	}

	private void onShowUsedChannelIdPopup(string text)
	{
		string nickname = string.Empty;

		LitJson.JsonReader reader = new LitJson.JsonReader(text);
		while (reader.Read())
		{
			if (JsonUtil.IsPropertyName(reader, "nick"))
			{
				nickname = JsonUtil.GetValue(reader);
			}
		}

		string message;
		if (string.IsNullOrEmpty(nickname))
		{
			message = string.Format(Localization.LocalizeStatic("CHANNAL7"));
		}
		else
		{
			message = string.Format(Localization.LocalizeStatic("CHANNAL3"), nickname);
		}

		PopupUI.instance.ShowOkCancel(message,
								this.gameObject, "SelectChannelConnectOption_Load", "SelectChannelConnectOption_Cancel");
	}

	private void OnSelectChannelConnectOption(PluginsFenretoS.ChannelConnectOption option)
	{
		Debug.Log("[TitleMain] OnSelectChannelConnectOption");
		switch(option)
	 	{
		case PluginsFenretoS.ChannelConnectOption.CREATE_CHANNEL_CONNECTION:
			nSignUpStep = (int)SignUpStep.SignUpStep_SignIn;
			LevelLoaderUtil.LoadTitleLevel ();
			break;

		case PluginsFenretoS.ChannelConnectOption.LOAD_CHANNEL_CONNECTION:
			nSignUpStep = (int)SignUpStep.SignUpStep_SignIn;
			// Change Level
			LevelLoaderUtil.LoadTitleLevel ();
		 break;
	 
		case PluginsFenretoS.ChannelConnectOption.UPDATE_CHANNEL_CONNECTION:
			if (nSignUpStep == (int)SignUpStep.SignUpStep_SignIn)
			{
				Plugins.FenretoS.SignIn(this.gameObject);
			}
			else if (nSignUpStep == (int)SignUpStep.SignUpStep_ConnectToChannal)
			{
				CheckServerInfoNotice();
			}
			break;
		
		case PluginsFenretoS.ChannelConnectOption.CANCEL:
			CheckServerInfoNotice();
		 break;
		}
	}
	
	private void OnSelectChannelConnectOptionFailed(string error)
	{
		Debug.Log("[TitleMain] OnSelectChannelConnectOptionFailed");
	}
	
	private void SelectChannelConnectOption_Cancel()
	{
		Plugins.FenretoS.SelectChannelConnectOption(PluginsFenretoS.ChannelConnectOption.CANCEL,
														this.gameObject);
	}

	private void SelectChannelConnectOption_Update()
	{
		Plugins.FenretoS.SelectChannelConnectOption(PluginsFenretoS.ChannelConnectOption.UPDATE_CHANNEL_CONNECTION,
			this.gameObject);
	}

	private void SelectChannelConnectOption_Create()
	{
		Plugins.FenretoS.SelectChannelConnectOption(PluginsFenretoS.ChannelConnectOption.CREATE_CHANNEL_CONNECTION,
			this.gameObject);
	}

	private void SelectChannelConnectOption_Load()
	{
		Plugins.FenretoS.SelectChannelConnectOption(PluginsFenretoS.ChannelConnectOption.LOAD_CHANNEL_CONNECTION,
			this.gameObject);
	}
	
	private void OnBIPlayEnded()
	{
		readyStartFlag |= 2;
	}

	private void ClickConnect()
	{
		connect();
	}

	private void SetConnectStatusLabel(string text) {
		label.text = text;
		uiLabelNickNameFlow.text = text; 
	}

	// 서버 접속 시도
	// - prelogin 요청/응답
	// - login 요청/응답
	// wwwutil.get() ok : onLoginSuccess  , fail : onLoginFail
	private void connect(string nickname = null)
	{
		Debug.Log("[TitleMain] connect");
		if (isConnecting)
		{
			return;
		}

		isConnecting = true;
		loginNickname_ = nickname;
		button.isEnabled = false;

		Debug.Log("prelogin playerID:"+Plugins.FenretoS.playerId);
		Debug.Log("prelogin GameToken:" + (string.IsNullOrEmpty(Plugins.FenretoS.gameToken) ? "empty" : "set"));

		SetConnectStatusLabel(Localization.LocalizeStatic("TITLE4"));

		///////////////Protocol 'prelogin'
		WWWForm param = new WWWForm();
		param.AddField("pid", Plugins.FenretoS.playerId);
		param.AddField("cid", string.Empty);
		param.AddField("usertoken", Plugins.common.uuid);
		param.AddField("gametoken", Plugins.FenretoS.gameToken);
		param.AddField("platform", Plugins.common.platform);
		WWWUtil.instance.PostSSL(ServerInfo.ssl_url + "prelogin", param, gameObject, "onPreLogin");
		
		if (Plugins.FenretoS.isFacebookConnected)
		{
			Plugins.FenretoS.RequestChannelProfile(PluginsFenretoS.Channel.Facebook);
			Invoke("SendGetFBFriendList", 2f);
		}
	}

	private void SendGetFBFriendList() {
		StringBuilder param = new StringBuilder(10000);
		param.Append("getfacebookfriendlist?my_fbid=").Append(Plugins.FenretoS.GetChannelId(PluginsFenretoS.Channel.Facebook));
		IList<FriendData> friendList = FriendManager.GetRealFriendList();
		if (friendList != null && friendList.Count > 0) {
			Debug.Log("userList cnt : " + friendList.Count);
			param.Append("&ffbids=");
			for (int i=0,iend=friendList.Count;i<iend;i++) {
				if (i != 0) param.Append(",");
				param.Append(friendList[i].fbid);
			}
			WWWUtil.instance.Get(param.ToString(), this.gameObject, "OnFBFriendList", string.Empty, true, true);
		}
	}

	private void OnFBFriendList(string text) {
		Debug.Log("OnFBFriendList : " + text);
		FriendManager.FriendList(text);
		NotificationManager.SendFacebookPush(text);
	}

	//wwwresult success
	///////////////Protocol 'prelogin' RESP
	private void onPreLogin(string text)
	{
		Debug.Log("[TitleMain] onPreLogin");
		string reason = null;

		try
		{
			JsonReader reader = new JsonReader(text);
			while (reader.Read())
			{
				if (JsonUtil.IsPropertyToken(reader))
				{
					if (JsonUtil.IsPropertyName(reader, "sid"))
					{
						FriendManager.myData.sid = JsonUtil.GetValue(reader);
					}
					else if (JsonUtil.IsPropertyName(reader, "aeskey"))
					{
						CryptUtil.packetKey = JsonUtil.GetValue(reader);
					}
					else if (JsonUtil.IsPropertyName(reader, "nextkey"))
					{
						CryptUtil.nextPacketKey = JsonUtil.GetValue(reader);
					}
					else if (JsonUtil.IsPropertyName(reader, "reason"))
					{
						reason = JsonUtil.GetValue(reader);
					}
					else if (JsonUtil.IsPropertyName(reader, "openid"))
					{
						FriendManager.myData.data.openid = JsonUtil.GetValue(reader);
					}
					else if (JsonUtil.IsPropertyName(reader, "apk_token"))
					{
						svrToken = JsonUtil.GetValue(reader);
					}
				}
			}
		} catch (Exception e) {
			Debug.Log(e);
			Plugins.thirdparty.CrittercismLogHandledException(e);

			reason = "invalid-response";
		}
		
		if (string.IsNullOrEmpty(reason))
		{
			SendLogin();
		}
		else
		{
			isConnecting = false;

			if (reason == "login-limit-over")
			{
				JsonReader reader = new JsonReader(text);
				int waitTime = 0;
				while (reader.Read())
				{
					if (JsonUtil.IsPropertyName(reader, "errmsg"))
					{
						waitTime = JsonUtil.GetValueInt(reader);
					}
				}

				StoreLoginLimitWaitTime(waitTime);
				CheckLoginLimit("OnRetryPreLogin");
			}
			else if (reason == "invalid-response")
			{
				int errorCode = Error.StringToCode("prelogin-invalid-response");
				PopupUI.instance.ShowOkCancel(string.Format(Localization.Localize(string.Format("ERROR_COMMENT{0}", Mathf.Abs(errorCode))), errorCode),
										this.gameObject, "ClickConnect", "LoadTitle");
			}
			else
			{
				int errorCode = Error.StringToCode(reason);
				PopupUI.instance.ShowOk(string.Format(Localization.Localize(string.Format("ERROR_COMMENT{0}", Mathf.Abs(errorCode))), errorCode),
										this.gameObject, "LoadTitle");
			}
		}
	}

	private void OnRetryPreLogin()
	{
		DeleteLoginLimitWaitTime();
		connect(loginNickname_);
	}

	private void StoreLoginLimitWaitTime(int waitTime)
	{
		DateTime now = DateTime.UtcNow;
		DateTime limitTime = now.AddSeconds(waitTime);

		PlayerPrefs.SetString("LoginLimitWaitTime", limitTime.ToBinary().ToString());
		PlayerPrefs.SetInt("LoginLimitThreshold", waitTime);
	}

	private void DeleteLoginLimitWaitTime()
	{
		PlayerPrefs.DeleteKey("LoginLimitWaitTime");
		PlayerPrefs.DeleteKey("LoginLimitThreshold");
	}

	// Login Limit에 걸렸는지 체크
	private bool CheckLoginLimit(string callbackMethod)
	{
		string waitTimeString = PlayerPrefs.GetString("LoginLimitWaitTime");
		if (String.IsNullOrEmpty(waitTimeString))
		{
			return false;
		}

		DateTime now = DateTime.UtcNow;
		DateTime limitTime = DateTime.FromBinary(Int64.Parse(waitTimeString));
		TimeSpan ts = limitTime.Subtract(now);
		int remainTime = (int)ts.TotalSeconds;
		int limitThreshold = PlayerPrefs.GetInt("LoginLimitThreshold");
		if (remainTime <= 0 || remainTime >= limitThreshold)
		{
			DeleteLoginLimitWaitTime();
			return false;
		}

		PopupUI.instance.ShowTimer(Localization.Localize("ERROR53"), remainTime, gameObject, callbackMethod);
		return true;
	}

	// login 요청
	private void SendLogin()
	{
		StringBuilder param = new StringBuilder(128);

		param.Append("login?userid=").Append(FriendManager.myData.data.openid);
		if (!string.IsNullOrEmpty(FriendManager.myData.data.pictureUrl))
		{
			param.Append("&img_url=").Append(CryptUtil.AESEncrypt(FriendManager.myData.data.pictureUrl));
		}
		if (!string.IsNullOrEmpty(loginNickname_))
		{
			param.Append("&nick=").Append(CommonUtil.EscapeUriString(loginNickname_));
		}
		param.Append("&ver=").Append(Plugins.common.bundleVersion);
		param.Append("&platform=");
#if UNITY_ANDROID
		param.Append("Android");
#elif UNITY_IPHONE
		param.Append("iOS");
#endif
		string cert = Plugins.security.GetCertValue(svrToken);
		param.Append("&cert=").Append(cert);
		param.Append("&locale=").Append(LocalizationModule.GetLanguageCode());

		WWWUtil.instance.Get(param.ToString(), this.gameObject, "onLoginSuccess", "onLoginFail", true, false);
	}

	// wwwresult success
	private void onLoginSuccess(string text)
	{
		Debug.Log("onLoginSuccess begin");
		FriendManager.Login(text);

		NMLog.Login(0);

		Debug.Log("onLoginSuccess 01");
		SendFriendList();

		Debug.Log("onLoginSuccess end");
	}

	// wwwresult success가 온 직후 호출됨.
	private void SendFriendList()
	{
		SetConnectStatusLabel(Localization.LocalizeStatic("TITLE5"));

		StringBuilder param = new StringBuilder(10000);
		param.Append("friendlist?locale=").Append(LocalizationModule.GetLanguageCode());
		WWWUtil.instance.Get(param.ToString(), this.gameObject, "onFriendListSuccess", "LoadTitle", true);
	}

	private void RunStageTutorial()
	{
		Plugins.thirdparty.AdjustTrackEvent(PluginsThirdParty.ADJUST_EVENT_TUTORIAL_START);
		// 배틀튜토리얼
		SharedData.stageIndex = 0;
		LoadingMain.LoadLevel("sceneBase");
	}

	// wwwresult fail
	// executeforstring()중에 예외가 발생하면 호출 됨.
	private void onLoginFail(KeyValuePair<string, string> errpair)
	{
		string reason = errpair.Key;
		isConnecting = false;
		readyStartFlag &= ~(1 << 3);
		
		if ("low-version" == reason)
		{
			// '버전이 낮아서 실행할 수 없습니다. 스토어에서 업데이트 하세요'
			PopupUI.instance.ShowOk(Localization.Localize("PATCH11"), gameObject, "OpenMarket");
		}
		else if ("login-withdraw" == reason)
		{
			// '탈퇴 처리중입니다. 계정을 복구하시겠습니까?'
			PopupUI.instance.ShowOkCancel(Localization.Localize("CONFIG8"), gameObject, "SendWithdrawCancel", "SendUnregister");
		}
		else if ("login-already-exist-nick" == reason)
		{	// '이미 사용중인 닉네임입니다. 다른 닉네임을 입력해주세요'
			PopupUI.instance.ShowOk(Localization.Localize("TITLE6"), this.gameObject, "ShowNickName");
		}
		else if ("login-input-nick" == reason)
		{
			StartCoroutine("CheckTutorial");
		}
		else if ("login-bad-nick" == reason)
		{	// '잘못된 닉네임입니다. 다른 닉네임을 입력해주세요.'
			PopupUI.instance.ShowOk(Localization.Localize("TITLE7"), gameObject, "ShowNickName");
		}
		else if ("login-blocked" == reason)
		{	// '사용할 수 없는 계정 입니다.'
			PopupUI.instance.ShowOk(Localization.Localize("ERROR30"), gameObject, "LoadTitle");
		}
		else if ("punished-login" == reason)
		{	// 유저가 제재 당한 경우..
			string errmsg = string.Empty;
			int nowUnixTime = 0;
			int dtUnixTime = 0;

			JsonReader reader = new JsonReader(errpair.Value);

			while (reader.Read())
			{
				if (JsonUtil.IsPropertyName(reader, "errmsg"))
				{
					errmsg = JsonUtil.GetValue(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "now"))
				{
					nowUnixTime = JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "dt"))
				{
					dtUnixTime = JsonUtil.GetValueInt(reader);
				}
			}

			int leftSec = dtUnixTime - nowUnixTime + 60;

			string message = !string.IsNullOrEmpty(errmsg) ? string.Format("{0}\n", errmsg) : Localization.Localize("PUNISH3");
			
			PopupUI.instance.ShowTimer(message + Localization.Localize("PUNISH14"), leftSec, gameObject, "SendLogin");
		}
		else if ("certification-error" == reason)
		{
			Debug.Log("[TitleMain] certification-error security");
			Plugins.security.DetectAppFalsification();
		}
		else if (reason.Contains("token") || reason.Contains("get-balance") ||
			   reason.Contains("openid") || reason.Contains("expire") || reason.Contains("missing"))
		{
			SendLogout();
			PopupUI.instance.ShowOk(Localization.LocalizeStatic("ERROR2"),
									this.gameObject, "LoadTitle");
		}
		else
		{
			int errorCode = Error.StringToCode(reason);
			PopupUI.instance.ShowOk(string.Format(Localization.Localize(string.Format("ERROR_COMMENT{0}", Mathf.Abs(errorCode))), errorCode),
										this.gameObject, "LoadTitle");
		}
		return;
	}

	private void OnViewOpened()
	{
		if (nSignUpStep == (int)SignUpStep.SignUpStep_PromotionView)
		{
			nSignUpStep = (int)SignUpStep.SignUpStep_NoticeView;
			Plugins.FenretoS.ShowNoticeView(1);
		}
		else if (nSignUpStep == (int)SignUpStep.SignUpStep_NoticeView)
		{
			nSignUpStep = (int)SignUpStep.SignUpStep_SignIn;
			Invoke("MoveToLobby", 1.5f);
		}
	}

	private void CheckPromotionView()
	{
		if (PlayerPrefs.GetInt("PROMOTIONVIEW_ONCE", 0) == 0)
		{
			PlayerPrefs.SetInt("PROMOTIONVIEW_ONCE", 1);
			nSignUpStep = (int)SignUpStep.SignUpStep_SignIn;
			Invoke("MoveToLobby", 1.5f);
		}
		else
		{
			nSignUpStep = (int)SignUpStep.SignUpStep_PromotionView;
			Plugins.FenretoS.ShowPromotionView(this.gameObject, 1);
		}
	}
	
	private void ShowNickName()
	{
		onSuccessNameTable(string.Empty);
	}

	private void onSuccessNameTable(string text)
	{
		Debug.Log("onSuccessNameTable");

		if (!string.IsNullOrEmpty(text))
		{
			randomNicknames = text.Split(new char[] { '\n', '\r', ',' }, StringSplitOptions.RemoveEmptyEntries);
		}

		nicknameCamera.SetActive(true);
		nicknamePanel.SetActive(true);
		SetConnectStatusLabel(string.Empty);

		NewbiePackPopupUI.instance.ResetPackageTime();
	}

	private void onFailNameTable(string error)
	{
		Debug.Log("onFailNameTable");
		nicknameCamera.SetActive(true);
		nicknamePanel.SetActive(true);
		nicknameInput.text = string.Empty;
	}
	
	private void onFriendListSuccess(string text)
	{
		Debug.Log("onFriendListSuccess");
		
		// 친구정보처리
		FriendManager.FriendList(text);
		SetConnectStatusLabel(Localization.LocalizeStatic("TITLE_START"));
		StartCoroutine("CheckBIEnd");
	}

	private IEnumerator CheckBIEnd()
	{
		// Notice End
		// BI End
		while (true)
		{
			if ((readyStartFlag & ( 1 << 1)) != 0)
			{
				break;
			}

			yield return new WaitForSeconds(0.2f);
		}

		yield return new WaitForSeconds(0.1f);

		CheckPromotionView();
	}

	private void MoveToLobby()
	{
		TimeSpan diffSpan = DateTime.Now.Subtract(record_start);
		Debug.Log(string.Format("[TitleMain] Title elapsed Time : {0} s.", diffSpan.TotalSeconds));

		FontSwitchController.ClearSwitchedFont();

		Plugins.thirdparty.AdjustTrackEvent(PluginsThirdParty.ADJUST_EVENT_GAME_START);
		Debug.Log("FenretosIAP.GetRemainTransactions");
		Plugins.FenretosIAP.GetRemainTransactions(true);

		Debug.Log("MoveToLobby");
		readyStartFlag |= 1;
		StartCoroutine("LoadLevel");
	}

	private void SendWithdrawCancel() {
		string param = "withdrawcancel?userid=" + FriendManager.myData.data.openid;
		WWWUtil.instance.Get(param, this.gameObject, "onSuccessWithdrawCancel", "LoadTitle", true, true);
	}

	private void onSuccessWithdrawCancel() {
		PopupUI.instance.ShowOk(Localization.Localize("CONFIG10"), this.gameObject, "ClickConnect");
	}

	private void SendUnregister()
	{
	}

	private void SendLogout()
	{
	}
	
	// BI 완료, wwwresult success 2개의 이벤트가 모두 호출되어야 로딩화면을 띄우고 메인으로 이동한다.
	private IEnumerator LoadLevel()
	{
		if (!FriendManager.IsTutorialPlaying(TUTORIAL_STEP.STAGE))
		{
			while (readyStartFlag != ( 1 | (1 << 1) | (1 << 2)) && readyStartFlag != ( 1 | (1 << 1) | (1 << 3)))
			{
				yield return null;
			}
		}
		
		//DB에 저장하던 스트링 플래그를 제거하고 PlayerPrefs에 플래그를 저장, 하위로직은 PlayerPrefs에 의존적
		FriendManager.SetTutorialCleared(TUTORIAL_STEP.STAGE);
		yield return new WaitForSeconds(0.3f);
		Application.LoadLevel("lobby_main");
		Debug.Log(">>>>>>>> Lobby_main");
	}

	// 이 화면의 rename 이벤트 핸들러
	private void ClickRandomName()
	{
		if (randomNicknames == null) return;
		int validCount = Array.FindAll(randomNicknames, n => n.Length > 1).Length;
		if (validCount == 0) return;
		if (validCount == 1 && selectedRandomNickname >= 0 && selectedRandomNickname < randomNicknames.Length
			&& randomNicknames[selectedRandomNickname].Length > 1) return;
		while (true)
		{
			int nextRnd = UnityEngine.Random.Range(0, randomNicknames.Length) + selectedRandomNickname + 1;
			nextRnd = nextRnd % randomNicknames.Length;
			if (nextRnd == selectedRandomNickname)
			{
				nextRnd = (nextRnd + 1) % randomNicknames.Length;
			}
			Debug.Log(nextRnd);
			if (randomNicknames[nextRnd].Length > 1) {
				nicknameInput.text = randomNicknames[nextRnd];
				selectedRandomNickname = nextRnd;
				break;
			}
		}
	}

	// '생성' 버튼 눌렀을때
	private void ClickCreate()
	{
		// 이미 눌려졌는가..
		if ((readyStartFlag & (1 << 3)) != 0) return;

		string nickname = nicknameInput.text.Trim();
		//잡음 제거
		// RtlFix와 함께 동작되면, 연산자가 뻗어표시됨.
		nickname = nickname.Replace("|", string.Empty);

		if (string.IsNullOrEmpty(nickname)) return;

		int errorCode = CheckValidNickname(nickname);
		if (errorCode == 0)
		{
			nickname_ = nickname;
			PopupUI.instance.ShowOkCancel(string.Format(Localization.Localize("TITLE10"), nickname),
										this.gameObject, "SendCreate", string.Empty);
		}
		else
		{
			PopupUI.instance.ShowOk(Localization.Localize("TITLE" + (-errorCode)),
									null, string.Empty);
		}
	}

	// login 프로토콜 전송
	private void SendCreate() {
		readyStartFlag |= 1 << 1;
		readyStartFlag |= 1 << 3;// 눌렸음.
		isConnecting = true;
		loginNickname_ = nickname_;
		SendLogin(); 
	}

	// 닉네임 규칙에 맞는지 체크
	// 1글자에 1점
	// 많은 영어사용 : +1점
	// 많은 한글사용 : +2점
	private int CheckValidNickname(string nickname)
	{
		if (IsBadName(nickname))
		{
			return -7;
		}
		
		// 2014-08-13 korean rule
		int count = 0;
		int nickScore = 0;
		char[] chArray = nickname.ToCharArray();
		foreach (char ch in chArray)
		{
			var type = char.GetUnicodeCategory(ch);
			switch (type)
			{
			case System.Globalization.UnicodeCategory.UppercaseLetter:
			case System.Globalization.UnicodeCategory.LowercaseLetter:
			case System.Globalization.UnicodeCategory.DecimalDigitNumber:
				count++;
				nickScore += 1;
				break;

			case System.Globalization.UnicodeCategory.OtherLetter:
				count++;
				nickScore += 2;
				break;

			default:
				if (ch == ' ')
				{
					// space
					break;
				}
				else
				{
					// 그외 문자열있으면 오류
					return -8;
				}
			}
		}

		if (count < 2 || count > 14)
		{
			return -9;
		}

		return 0;
	}
	

	private bool IsBadName(string name)
	{
		// 비속어 체크.
		if (null == banWordList_)
		{
			banWordList_ = new List<string>();
			// json parsing..
			TextAsset textAssets = AssetBundleLoader.Load("text_lo/TB_M_BAN_WORD.txt", typeof(TextAsset)) as TextAsset;
			if (null == textAssets)
			{
				return false;
			}

			int type = 0;
			string word = null;
			JsonReader reader = new JsonReader(textAssets.text);
			while (reader.Read())
			{
				if (JsonUtil.IsObjectEndToken(reader))
				{
					if (type == 1 && !string.IsNullOrEmpty(word))
					{
						banWordList_.Add(word);
					}
				}
				else if (JsonUtil.IsPropertyToken(reader))
				{
					if (JsonUtil.IsPropertyName(reader, "word"))
					{
						word = JsonUtil.GetValue(reader);
					}
					else if (JsonUtil.IsPropertyName(reader, "type"))
					{
						type = JsonUtil.GetValueInt(reader);
					}
				}
			}
		}

		foreach (string ban in banWordList_)
		{
			if (name.IndexOf(ban, StringComparison.OrdinalIgnoreCase) >= 0)
			{
				return true;
			}
		}
		return false;
	}

	private void ResetBI()
	{
		CommonUtil.ResetTweens(biObj.GetComponentsInChildren<UITweener>(true), false);
	}

	private void PlayBI()
	{
		if (FriendManager.IsTutorialPlaying(TUTORIAL_STEP.STAGE)) return;
		if ((readyStartFlag & (1 << 2)) != 0) return;
		readyStartFlag |= (1 << 2);
		
		CommonUtil.ResetTweens(biObj.GetComponentsInChildren<UITweener>(true), true);

		// BI Sound.
		if (biObj.activeSelf) AudioManager.PlaySFX("BI_sound", 0.5f);
	}

	private void OnPlayBIWing()
	{
	}

    private bool VersionLowErrorPopupIsOpenable()
    {
        if (!PlayerPrefs.HasKey("VersionLowError")) return true;

        long record = long.Parse(PlayerPrefs.GetString("VersionLowError"));
        DateTime lastDate = new DateTime(record);
        if (DateTime.Today.Year == lastDate.Year)
        {
             if (DateTime.Today.Month == lastDate.Month)
             {
                 if (DateTime.Today.Day == lastDate.Day)
                 {
                    return false;
                 }
             }
        }

        return true;
    }

	private void SetGauge(string text, bool visibleGauge = true)
	{
		label.text = text;
		patchGauge.gameObject.SetActive(visibleGauge);
	}

	private IEnumerator CheckTutorial()
	{
		if (!FriendManager.IsTutorialPlaying(TUTORIAL_STEP.STAGE))
		{
			while (readyStartFlag != ((1 << 1) | (1 << 2)))
			{
				yield return null;
			}
			yield return new WaitForSeconds(1.0f);
			RunStageTutorial();
		}
		else
		{
			TutorialUI.Show(30, gameObject);

			ShowNickName();
			TutorialUI.instance.EnableCollision(false);
			while (!LoadingMain.OnLoadLevelComplete())
			{
				yield return null;
			}
		}
	}

	private void OnStepStart(TutorialData data)
	{
		switch (data.step)
		{
		case 31:
			TutorialUI.instance.EnableCollision(true);
			break;
		}
	}

	private void SetBI_Typo()
	{
		BI_typo.spriteName = "BI_typo_" + LocalizationModule.GetLanguageCode();
	}
}
