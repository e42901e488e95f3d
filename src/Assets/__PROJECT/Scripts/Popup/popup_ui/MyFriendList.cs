/*
 * Drives a friend screen with four tabs and two grids: the main grid holds the current tab's list
 * and a side grid shows random or searched users. OpenTab resets the panel, clip area and grid
 * layout, clears both grids and calls one loader per tab. Each loader filters FriendManager's
 * cached friend list, sorts it with SortByName or SortByDate as chosen by sortByName_, and hands
 * the items to the grid. Server calls go through WWWUtil and channel popups with success and
 * failure handlers named by string, so those method names must not be renamed. Sending hearts to
 * everyone is two steps: AllSendHeart builds the request into sendAllParam and shows a confirm
 * popup, then onAllSendHeart sends it and OnSuccessAllSendHeart applies the result.
 */
using static Plugins;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;


/// <summary>
/// Awake takes the UICustomGrid from this same GameObject, so the main list grid must sit on it.
/// </summary>
public class MyFriendList : MonoBehaviour
{
	public	 UIInput					inputText;
	public	 UIPanel					panel;

	public   GameObject					friendPrefab;					// 게임 친구 슬롯
	public   GameObject					kakaoPrefab;					// 회원 친구 슬롯
	public   GameObject					invitePrefab;					// 초대하기 슬롯
	public   GameObject					gameFriendInvitePrefab;			// 친구 목록에서 초대하기 슬롯
	public   GameObject					acceptPrefab;					// 친구 신청 ( 친구 요청 슬롯 )
	public	 GameObject					listPanel;						// 친구 목록 UI
	public	 GameObject					invitePanel;					// 초대하기 UI
	public	 GameObject					acceptPanel;					// 친구 요청 UI
	public	 UILabel					leftDescLabel;
	public	 UILabel					rightDescLabel;
	[HideInInspector]
	private	 bool						isStarted_ = false;
	public	 UICustomGrid				randomUserList;					// 옆에 임의의 유저 아이디 보여주는 그리드
	public	 GameObject					rankButtonGroup;				// 가나다순 / 최근 로그인순 버튼
	public	 GameObject					noFriendFacebook;				// 페이스북 친구가 없을 경우의 안내문구
	public   GameObject					noFriendInGame;					// 게임 내 친구가 없을 경우의 안내문구
	/// <summary>
	/// Set to the number of items UpdateFriendList passes to the grid and lowered by DeleteSlot;
	/// formatted into the FRIEND16 and FRIEND17 labels.
	/// </summary>
	private	 int						slotCount_ = 0;					// 슬롯 개수
	/// <summary>
	/// Raw JSON of the last getrandombuddy response, replayed by UpdateRequestedList when it is
	/// less than 5 seconds old.
	/// </summary>
	private  string						randomFriendParam_ = null;		// 임의의 유저 리스트
	/// <summary>
	/// realtimeSinceStartup when random users were last requested; OnEnable also sets it on return
	/// from the user info scene, so that reload replays the cached response instead of asking the
	/// server again.
	/// </summary>
	private  float						timeStamp_ = 0.0f;
	
	private UICustomGrid grid_;

	/// <summary>
	/// Written by AllSendHeart and read by onAllSendHeart; it holds the full request URL, not only
	/// the ids.
	/// </summary>
	private string						sendAllParam;			// 모두에게 보내기 를 눌렀을 때 friend_user_id를 모두 저장해둠.
	/// <summary>
	/// Tells OnSuccessAllSendHeart whether the last send-to-all went to messenger friends, which
	/// also triggers a request to their channel ids.
	/// </summary>
	private FRIEND_STATE				sendHeartType;

	public UIButton						uiButtonFacebookInvite;		// 페이스북 초대 버튼
	private bool						sortByName_ = true;
	/// <summary>
	/// Static, so every instance shares it; Awake resets it on each creation.
	/// </summary>
	public static FRIEND_TAB			curTab = FRIEND_TAB.FACEBOOK_FRIEND;				// 진입시 페이스북 친구 부터 읽어들임

	/// <summary>
	/// SelectTab indexes this array by (int)FRIEND_TAB, so element order must follow the enum
	/// values.
	/// </summary>
	public UICustomCheckbox[]				checkBoxes;
	public UIButton				btn_AllFacebookSendHeart;
	public UIButton				btn_AllFriendSendHeart;

    /// <summary>
    /// 초기 실행
    /// </summary>
    void Awake()
	{
		curTab = FRIEND_TAB.FACEBOOK_FRIEND;
		grid_ = GetComponent<UICustomGrid>();		
	}

	void Start()
	{
		// Other screens open a tab by dispatching UI_OPEN_FRIEND_TAB; the handler is found by the
		// name "OnSelectTab".
		SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_OPEN_FRIEND_TAB, this.gameObject, "OnSelectTab");
		rankButtonGroup.SetActive(false);
		isStarted_ = true;
		InitTab();
	}
	
	void OnEnable()
	{
		if(isStarted_ == false) return;
			
		// Reload on re-enable only when both grids are empty, which OnBack arranges; otherwise
		// keep the lists and refresh the requests tab only when coming back from the user info
		// scene.
		if(grid_.GetItemCount() == 0 && randomUserList.GetItemCount() == 0)
		{
			InitTab();
		}
		else if(curTab == FRIEND_TAB.REQUESTED)
		{
			if(LobbySceneBase.IsPrevScene(LobbyScene.UserInfo))
			{
				timeStamp_ = Time.realtimeSinceStartup;
				InitTab();
			}
		}
	}

	void OnBack()
	{
		// Emptying both grids here makes the next OnEnable take the InitTab path.
		grid_.Clear();
        randomUserList.Clear();
	}

	void InitTab()
	{
		OpenTab(curTab);
	}

	void SelectTab(FRIEND_TAB tab)
	{
		// Only ticks the checkbox and does not call OpenTab here.
		checkBoxes[(int)tab].isChecked = true;
	}

	void OpenTab(FRIEND_TAB tab)
	{
		curTab = tab;
		// UI 대한 정리.
		UIPanel UIPanel_controller = NGUITools.FindInParents<UIPanel>(gameObject);
		UIPanel_controller.transform.localPosition = new Vector3(0, -136, 0);
		UIPanel_controller.clipRange = new Vector4(0, 0, 1512, 588);
		grid_.transform.localPosition = new Vector3(-754, 294, -2);

		// Both grids are emptied before any loader runs, so a loader that returns early leaves the
		// tab blank.
		grid_.ClearImmediate();
		randomUserList.Clear();

		noFriendFacebook				.SetActive(false);
		noFriendInGame					.SetActive(false);
		// Hidden for every tab first; only the messenger tab shows it again, and UpdateLabels
		// reads its activeSelf to decide whether leftDescLabel shows.
		uiButtonFacebookInvite			.gameObject.SetActive(false);
		switch (tab)
		{
			case FRIEND_TAB.FACEBOOK_FRIEND:
				uiButtonFacebookInvite		.gameObject.SetActive(FenretoS.isFacebookConnected);
				noFriendFacebook			.SetActive(!FenretoS.isFacebookConnected);
				rankButtonGroup				.SetActive(true);
				grid_.maxPerLine			= 0;
				grid_.cellWidth				= 1520;
				// Fills the grid directly or, when a request is sent, later in a callback after
				// OpenTab has returned.
				SendGetFBFriendList();
			break;
			case FRIEND_TAB.FRIEND:
				rankButtonGroup				.SetActive(true);
				grid_.maxPerLine			= 0;
				grid_.cellWidth				= 1520;
				UpdateFriendList();
            break;
			case FRIEND_TAB.REQUESTED:
				rankButtonGroup				.SetActive(false);
				UIPanel_controller			.transform.localPosition = new Vector3(0, -136, 0);
				UIPanel_controller			.clipRange = new Vector4(0, 0, 1512, 588);
				grid_						.transform.localPosition = new Vector3(-754, 294, -2);
				grid_						.maxPerLine = 0;
				grid_						.cellWidth = 1520;
				UpdateRequestedList();
            break;
			case FRIEND_TAB.INVITE:
				rankButtonGroup				.SetActive(false);
				UIPanel_controller			.transform.localPosition = new Vector3(380, -122, 0);
				UIPanel_controller			.clipRange = new Vector4(0, 0, 752, 306);
				grid_						.transform.localPosition = new Vector3(-376, 306, -2);
				// One item per line with the smaller clip area gives the invite tab a narrow
				// single column.
				grid_						.maxPerLine = 1;
				grid_						.cellWidth = 1520;
				UpdateInviteList();
            break;
		}
		grid_.repositionNow = true;
		grid_.ResetScrollPosition();
		// Runs after the loaders so FRIEND16 and FRIEND17 are formatted with the slotCount_ they
		// just set.
		UpdateLabels();
	}

	void OnSelectTab(CustomEventObj evt)
	{
		// The cast throws unless "param" holds a FRIEND_TAB value.
		FRIEND_TAB tab = (FRIEND_TAB)evt.arguments["param"];
		OpenTab(tab);
	}

	void UpdateLabels()
	{
		btn_AllFacebookSendHeart	.gameObject.SetActive(FenretoS.isFacebookConnected && curTab == FRIEND_TAB.FACEBOOK_FRIEND);
		btn_AllFriendSendHeart		.gameObject.SetActive(curTab == FRIEND_TAB.FRIEND);
		// Both friend tabs share listPanel; each other tab has its own panel.
		listPanel					.SetActive(curTab == FRIEND_TAB.FACEBOOK_FRIEND || curTab == FRIEND_TAB.FRIEND);
		invitePanel					.SetActive(curTab == FRIEND_TAB.INVITE);
		acceptPanel					.SetActive(curTab == FRIEND_TAB.REQUESTED);
		rightDescLabel				.gameObject.SetActive(false);
		// With the messenger tab connected the invite button is shown, so the left label is hidden
		// and its empty text does not matter.
		leftDescLabel				.gameObject.SetActive(!uiButtonFacebookInvite.gameObject.activeSelf);
		switch (curTab)
		{
			case FRIEND_TAB.FACEBOOK_FRIEND:	leftDescLabel.text = string.Empty; break;
			case FRIEND_TAB.FRIEND:				leftDescLabel.text = string.Format(Localization.Localize("FRIEND16"), slotCount_); rightDescLabel.gameObject.SetActive(false); break;
			case FRIEND_TAB.REQUESTED:			leftDescLabel.text = string.Format(Localization.Localize("FRIEND17"), slotCount_); break;
			case FRIEND_TAB.INVITE:				leftDescLabel.text = string.Empty; break;
		}
	}

	/// <summary>
	/// In-game list shared by the friends and requests tabs: it keeps entries that are neither real
	/// (messenger) nor dummy friends and whose buddystate equals state, then sorts them and records
	/// the count in slotCount_.
	/// </summary>
	void UpdateFriendList(FRIEND_STATE state, GameObject prefab)
	{
		IList<UserData> friendList = FriendManager.GetFriendList();

		List<object> viewFriendList = new List<object>();

		for (int i = 0, cnt = friendList.Count; i < cnt; i++)
		{
			if (friendList[i].isRealFriend == true) continue;
			if (friendList[i].isDummyFriend == true) continue;
			if (friendList[i].buddystate != state) continue;

			viewFriendList.Add(friendList[i]);
		}

		Debug.Log(string.Format("Game Friend List Count : {0}, View List Count : {1}", friendList.Count, viewFriendList.Count));

		if (sortByName_)
		{
			viewFriendList.Sort(SortByName);
		}
		else
		{
			viewFriendList.Sort(SortByDate);
		}

		grid_.SetDataList(prefab, viewFriendList);
		grid_.repositionNow = true;

		slotCount_ = viewFriendList.Count;
	}



	/// <summary>
	/// 메신저 친구 불러오기
	/// </summary>
	void SendGetFBFriendList()
	{
		Debug.Log("SendGetFBFriendList begin");
		if (ProgressUI.IsVisible() == true) return;
		if (curTab != FRIEND_TAB.FACEBOOK_FRIEND) return;

		if (FenretoS.isFacebookConnected == true)
		{
			StringBuilder sb = new StringBuilder(10000);
			sb.Append("getfacebookfriendlist?my_fbid=").Append(FenretoS.GetChannelId(PluginsFenretoS.Channel.Facebook));


			IList<FriendData> userList = FriendManager.GetRealFriendList();

			if (userList != null)
			{
				if (userList.Count > 0)
				{
					Debug.Log("userList cnt : " + userList.Count);
					sb.Append("&ffbids=");
					for (int i = 0, cnt = userList.Count; i < cnt; i++)
					{
						if (i != 0) sb.Append(",");
						sb.Append(userList[i].fbid);
					}

					// Success goes to OnFBFriendList; failure falls back to UpdateKakaoFriendList,
					// so the grid is still filled from cached data.
					WWWUtil.instance.Get(sb.ToString(), gameObject, "OnFBFriendList", "UpdateKakaoFriendList", true, true);
				}
				else
				{
					UpdateKakaoFriendList();
				}
			}
			else
			{
				UpdateKakaoFriendList();
			}
		}
		else
		{
			UpdateKakaoFriendList();
		}
	}

	void OnFBFriendList(string text)
	{
		Debug.Log("OnFBFriendList : " + text);

		// The response is loaded into FriendManager before the grid is rebuilt from it.
		FriendManager.FriendList(text);

		UpdateKakaoFriendList();
		NotificationManager.SendFacebookPush(text);
	}

	/// <summary>
	/// Messenger list: it keeps real, non-dummy friends with a non-empty nick. It calls
	/// UpdateLabels itself because after a server reply OpenTab has already finished.
	/// </summary>
	void UpdateKakaoFriendList()
	{
		List<object> userList = new List<object>();

		IList<UserData> friendList = FriendManager.GetFriendList();
		for (int i = 0, cnt = friendList.Count; i < cnt; i++)
		{
			if (friendList[i].isRealFriend == false) continue;
			if (friendList[i].isDummyFriend == true) continue;
			if (string.IsNullOrEmpty(friendList[i].nick) == true) continue;
			userList.Add(friendList[i]);
		}

		Debug.Log(string.Format("Messager Friend List Count : {0}, View List Count : {1}", friendList.Count, userList.Count));

		if (sortByName_)
		{
			userList.Sort(SortByName);
		}
		else
		{
			userList.Sort(SortByDate);
		}

		grid_.SetDataList(kakaoPrefab, userList);
		grid_.repositionNow = true;

		UpdateLabels();
	}

	void UpdateFriendList()
	{
		UpdateFriendList(FRIEND_STATE.ISFRIEND, friendPrefab);
		// Shows the empty-list notice when the grid holds no items.
		if (grid_.GetItemCount() == 0)
		{
			noFriendInGame.SetActive(true);
		}
	}

	/// <summary>
	/// Loads pending requests into the main grid and random users into the side grid, asking the
	/// server for random users at most once every 5 seconds. For example, after a request at 10.0
	/// s, a reload at 13.2 s replays randomFriendParam_, while one at 15.0 s sends a new request.
	/// </summary>
	void UpdateRequestedList()
	{
		UpdateFriendList(FRIEND_STATE.REQUESTED, acceptPrefab);

		randomUserList.Clear();

		float timeCheck = Time.realtimeSinceStartup;
		if(string.IsNullOrEmpty(randomFriendParam_) == true || timeCheck - timeStamp_ >= 5.0f)
		{
			string url = "getrandombuddy";
			WWWUtil.instance.Get(url, gameObject, "onGetRandomBuddy", "LoadTitle", true, true);

			// The time is recorded when the request is sent, not when the reply arrives.
			timeStamp_ = timeCheck;
		}
		else
		{
			onGetRandomBuddy(randomFriendParam_);
		}
	}

	/// <summary>
	/// 임의의 유저 가져오기 
	/// </summary>
	/// <param name="text"></param>
	void onGetRandomBuddy(string text)
	{
		// Stored first so both a fresh response and a replay leave the cache holding the text just
		// shown.
		randomFriendParam_ = text;

		string openID = string.Empty;
		UserData userData = null;

		List<object> userList = new List<object>();
		// Streams the JSON: inside "buddy_list" each object start creates a UserData, "nick",
		// "ctype" and "openid" fill it, and at object end it is kept only if that openid is
		// neither a known friend nor this player.
		JsonReader reader = new JsonReader(text);
		while (reader.Read())
		{
			if (JsonUtil.IsPropertyName(reader, "buddy_list"))
			{
				while (reader.Read())
				{
					// Leaves the inner loop at the end of the buddy_list array; the outer loop
					// reads the rest of the text.
					if (JsonUtil.IsArrayEndToken(reader)) break;

					if (JsonUtil.IsObjectStartToken(reader))
					{
						userData = new UserData();
					}
					else if (JsonUtil.IsObjectEndToken(reader))
					{
						// 친구 목록에 없는 것만 걸러낸다.
						if (FriendManager.FindUserData(openID) == null && FriendManager.IsMyUserId(openID) == false)
						{
							userData.data = new FriendData();
							userData.userid = openID;
							userList.Add(userData);
						}
					}
					else if (JsonUtil.IsPropertyToken(reader))
					{
						if (JsonUtil.IsPropertyName(reader, "nick"))
						{
							userData.nick = JsonUtil.GetValue(reader);
						}
						else if (JsonUtil.IsPropertyName(reader, "ctype"))
						{
							userData.character = JsonUtil.GetValueInt(reader);
						}
						else if (JsonUtil.IsPropertyName(reader, "openid"))
						{
							openID = JsonUtil.GetValue(reader);
						}
					}
				}
			}
		}

		randomUserList.SetDataList(gameFriendInvitePrefab, userList);
		randomUserList.repositionNow = true;
	}

	void UpdateInviteList()
	{
		List<object> viewUserList = new List<object>();

		grid_.SetDataList(invitePrefab, viewUserList);
	}

	GameObject GetListSlot(GameObject prefab)
	{
		// Setting transform.parent keeps the world transform, so local position and scale are
		// reset to sit at this object's origin at unit size.
		GameObject go = Instantiate(prefab) as GameObject;
		go.transform.parent			= transform;
		go.transform.localPosition	= Vector3.zero;
		go.transform.localScale		= Vector3.one;
		return go;
	}

	void DeleteSlot(object obj)
	{
		// Removes one item, lowers the count and refreshes the labels so the count text stays in
		// step.
		grid_.DeleteObject(obj);
		slotCount_--;
		UpdateLabels();
	}

	void UpdateInviteCountUI()
	{
		// DontRequireReceiver keeps SendMessage from logging an error when invitePanel has no such
		// method.
		invitePanel.SendMessage("UpdateInviteCountUI", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Counts non-real friends whose state is ISFRIEND; unlike UpdateFriendList it does not skip
	/// dummy friends.
	/// </summary>
	private int GetGameFriendCount()
	{
		int count = 0;		
		var friendList = FriendManager.GetFriendList();
		for(int i=0; i<friendList.Count; ++i)
		{
			if (friendList[i].isRealFriend == true) continue;
			if (friendList[i].buddystate == FRIEND_STATE.ISFRIEND)
			{
				count++;
			}
		}

		return count;
	}

	void OnSubmit()
	{
		// NGUI markup symbols are stripped first; input that is empty after stripping sends no
		// request.
		string search_str = NGUITools.StripSymbols(inputText.text);
		if(string.IsNullOrEmpty(search_str) == false)
		{
			string url = "searchuser?nick=" + CommonUtil.EscapeUriString(search_str);
			WWWUtil.instance.Get(url, gameObject, "onSuccessSearchUser", "onFailSearchUser", true, true);
		}
	}

	/// <summary>
	/// Search results replace the side grid; unlike onGetRandomBuddy, existing friends and this
	/// player are not filtered out, and parsing stops at the first array end.
	/// </summary>
	void onSuccessSearchUser(string text)
	{
		UserData userData = new UserData();
		userData.data = new FriendData();
		List<object> userList = new List<object>();
		JsonReader reader = new JsonReader(text);
		while (reader.Read())
		{
			if (JsonUtil.IsArrayEndToken(reader)) break;

			if (JsonUtil.IsObjectStartToken(reader))
			{
				userData = new UserData();
			}
			else if (JsonUtil.IsObjectEndToken(reader))
			{
				userList.Add(userData);
			}
			else if (JsonUtil.IsPropertyToken(reader))
			{
				if (JsonUtil.IsPropertyName(reader, "nick"))
				{
					userData.nick = JsonUtil.GetValue(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "ctype"))
				{
					userData.character = JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "openid"))
				{
					userData.userid = JsonUtil.GetValue(reader);
				}
			}
		}

		randomUserList.SetDataList(gameFriendInvitePrefab, userList);
		randomUserList.repositionNow = true;
	}

	void onFailSearchUser(string error)
	{
		// A failed search empties the side grid rather than leaving stale results.
		randomUserList.Clear();
	}

	// 이름순으로 정렬
	void OnSelectByName(bool isChecked)
	{
		// Unchecked events are ignored; the other checkbox's checked event carries the switch, and
		// the stored choice also sorts later reloads.
		if (isChecked == true)
		{
			sortByName_ = true;
			grid_.Sort(SortByName);
		}
	}

	// 최근접속순으로 정렬
	void OnSelectByDate(bool isChecked)
	{
		if (isChecked == true)
		{
			sortByName_ = false;
			grid_.Sort(SortByDate);
		}
	}

	/// <summary>
	/// Both arguments must be UserData or the cast throws. Order: new entries first, then real
	/// friends before game friends, then by nick with string.Compare, so a new entry named "Z"
	/// comes before an older one named "A".
	/// </summary>
	public static int SortByName(object a_, object b_)
	{
		UserData a = (UserData)a_;
		UserData b = (UserData)b_;
        if (a.isNew == true && b.isNew == false)
        {
            return -1;
        }
        if (a.isNew == false && b.isNew == true)
        {
            return 1;
        }
		if (a.isRealFriend == true && b.isRealFriend == false)
		{
			return -1;
		}
		if (a.isRealFriend == false && b.isRealFriend == true)
		{
			return 1;
		}
		return string.Compare(a.nick, b.nick);
	}

	/// <summary>
	/// Same first two rules as SortByName, then the smaller login_timer.remainTime comes first (30
	/// before 120), with nick breaking ties.
	/// </summary>
	public static int SortByDate(object a_, object b_)
	{
		UserData a = (UserData)a_;
		UserData b = (UserData)b_;
        if (a.isNew == true && b.isNew == false)
        {
            return -1;
        }
        if (a.isNew == false && b.isNew == true)
        {
            return 1;
        }
		if (a.isRealFriend == true && b.isRealFriend == false)
		{
			return -1;
		}
		if (a.isRealFriend == false && b.isRealFriend == true)
		{
			return 1;
		}
		if (a.login_timer.remainTime < b.login_timer.remainTime)
		{
			return -1;
		}
		if (a.login_timer.remainTime > b.login_timer.remainTime)
		{
			return 1;
		}
		return string.Compare(a.nick, b.nick);
	}

	void OnFacebookLogin()
	{
		// This GameObject is passed as the receiver for the connection result.
		FenretoS.ConnectToChannel(PluginsFenretoS.Channel.Facebook, gameObject);
	}

	void OnConnectToChannel()
	{
		if (FenretoS.isFacebookConnected == true)
		{
			noFriendFacebook				.SetActive(false);
			uiButtonFacebookInvite			.gameObject.SetActive(true);

			// Reloading after 2 seconds by name; SendGetFBFriendList does nothing if the user has
			// left the messenger tab by then.
			Invoke("SendGetFBFriendList", 2.0f);
		}
	}

	/// <summary>
	/// Reads "result" and "playerId" from the error JSON. A used channel id asks the server for
	/// that player's nickname; a new channel id offers update, create or cancel; a user cancel is
	/// only logged; any other code shows ERROR1.
	/// </summary>
	void OnConnectToChannelFailed(string error)
	{
		int nResult = 0;
		string strPID = string.Empty;
		JsonReader reader = new JsonReader(error);
		while (reader.Read())
		{
			if (JsonUtil.IsPropertyName(reader, "result"))
			{
				nResult = JsonUtil.GetValueInt(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "playerId"))
			{
				strPID = JsonUtil.GetValue(reader);
			}
		}

		if (nResult == PluginsFenretoS.CONNECT_CHANNEL_OPTION_USED_CHANNELID)
		{
			// No failure handler is named, so a failed nickname request shows no popup.
			WWWUtil.instance.Get2("getnickname?pid=" + strPID, gameObject, "onShowUsedChannelIdPopup", "");
		}
		else if (nResult == PluginsFenretoS.CONNECT_CHANNEL_OPTION_NEW_CHANNELID)
		{
			ThreeBtnPopupUI.instance.ShowPopup(Localization.LocalizeStatic("CHANNAL1"), Localization.LocalizeStatic("CHANNAL2"), Localization.LocalizeStatic("CHANNAL4"), Localization.LocalizeStatic("CHANNAL5"), Localization.LocalizeStatic("CHANNAL6"), gameObject, "SelectChannelConnectOption_Update", "SelectChannelConnectOption_Create", "SelectChannelConnectOption_Cancel");
		}
		else if (nResult == PluginsFenretoS.USER_CANCELED || nResult == PluginsFenretoS.USER_CANCELED_2)
		{
			Debug.Log("OnConnectToChannelFailed user cancel");
		}
		else
		{
			Debug.Log("OnConnectToChannelFailed  network error nResult : " + nResult);
            // 네트워크 에러만 고객에게 알림
            PopupUI.instance.ShowOk(Localization.LocalizeStatic("ERROR1"), gameObject, "ConnectToChannel");

		}
		Debug.Log("OnConnectToChannelFailed nResult : " + nResult);
	}

	void onShowUsedChannelIdPopup(string text)
	{
		// "nick": string
		JsonReader reader = new JsonReader(text);
		string nick	= string.Empty;

		while (reader.Read())
		{
			if (JsonUtil.IsPropertyName(reader, "nick"))
			{
				nick = JsonUtil.GetValue(reader);
			}
		}

		string strMessage;
		// Without a nickname the CHANNAL7 text is used with no argument; otherwise CHANNAL3 is
		// formatted with the nick.
		if (string.IsNullOrEmpty(nick) == true)
		{
			strMessage = string.Format(Localization.LocalizeStatic("CHANNAL7"));
		}
		else
		{
			strMessage = string.Format(Localization.LocalizeStatic("CHANNAL3"), nick);
		}

		PopupUI.instance.ShowOkCancel(strMessage, this.gameObject, "SelectChannelConnectOption_Load", "SelectChannelConnectOption_Cancel");
	}

	void OnSelectChannelConnectOption(PluginsFenretoS.ChannelConnectOption option)
	{
		Debug.Log("[TitleMain] OnSelectChannelConnectOption");

		// Create and load both reload the title level; update refreshes the channel profile;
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
				// 페북 친구 정보를 항상 최신으로 갖고 있도록.
				FenretoS.RequestChannelProfile(FenretoS.channelCode);
				break;

			case PluginsFenretoS.ChannelConnectOption.CANCEL:
				FenretoS.DisconnectFromChannel(FenretoS.channelCode, gameObject);
				break;
		}
	}

	void OnSelectChannelConnectOptionFailed(string error)
	{
		Debug.Log("[AccountOptionPanel] OnSelectChannelConnectOptionFailed");
	}

	/// <summary>
	/// These four popup button handlers each pass one option to FenretoS.SelectChannelConnectOption
	/// with this object as receiver.
	/// </summary>
	void SelectChannelConnectOption_Cancel()
	{
		Debug.Log("[AccountOptionPanel] SelectChannelConnectOption_Cancel");
		FenretoS.SelectChannelConnectOption(PluginsFenretoS.ChannelConnectOption.CANCEL, gameObject);
	}

	void SelectChannelConnectOption_Update()
	{
		Debug.Log("[AccountOptionPanel] SelectChannelConnectOption_Update");
		FenretoS.SelectChannelConnectOption(PluginsFenretoS.ChannelConnectOption.UPDATE_CHANNEL_CONNECTION, gameObject);
	}

	void SelectChannelConnectOption_Create()
	{
		Debug.Log("[AccountOptionPanel] SelectChannelConnectOption_Create");
		FenretoS.SelectChannelConnectOption(PluginsFenretoS.ChannelConnectOption.CREATE_CHANNEL_CONNECTION, gameObject);
	}

	void SelectChannelConnectOption_Load()
	{
		Debug.Log("[AccountOptionPanel] SelectChannelConnectOption_Load");
		FenretoS.SelectChannelConnectOption(PluginsFenretoS.ChannelConnectOption.LOAD_CHANNEL_CONNECTION, gameObject);
	}

	void OnClickFacebookInvite()
	{
		if (FenretoS.isFacebookConnected == true)
		{
			Debug.Log("[ProgressUI] show OnClickFacebookInvite");
			// The progress popup stays up until OnInviteFacebookFriends hides it, and while it
			// shows SendGetFBFriendList returns early.
			ProgressUI.instance.Show();

			FenretoS.InviteFacebookFriends(Localization.Localize("FB_INVITE_MESSAGE"), string.Format(Localization.Localize("FRIEND22"), FriendManager.myData.nick), gameObject);
		}
	}

	void OnInviteFacebookFriends(string result)
	{
		Debug.Log("[ProgressUI] hide OnInviteFacebookFriends()");
		ProgressUI.instance.Hide();
	}

	void OnFacebookInvitableFriendList(string jsonData)
	{
		InviteFacebookPopupUI.Show(jsonData);
	}

	void OnClickMakeFriend()
	{
		// Goes through the checkbox rather than OpenTab.
		SelectTab(FRIEND_TAB.REQUESTED);
	}

	void OnAllSendFacebookHeart()
	{
		Debug.Log("OnAllSendFacebookHeart begin");
		// Type "1" is the messenger send; OnAllSendFriendHeart uses "0" for in-game friends.
		AllSendHeart("1", FRIEND_STATE.ISFACEBOOK_FRIEND);
	}

	void OnAllSendFriendHeart()
	{
		AllSendHeart("0", FRIEND_STATE.ISFRIEND);
	}

	void AllSendHeart(string strType, FRIEND_STATE state)
	{
		Debug.Log("AllSendHeart begin");

		int sendable_cnt = 0;
		sendHeartType = state;

		StringBuilder sb_heartBuilder = new StringBuilder(1000);
		// Each sendable friend then appends one pair, so u1 and u2 give
		// "sendfriendshippntmulti?type=0&fopenids=u1&fopenids=u2".
		sb_heartBuilder.Append("sendfriendshippntmulti?type=" + strType);		
		sendAllParam = sb_heartBuilder.ToString();

		IList<UserData> friendList = FriendManager.GetFriendList();
		int i;

		int heart_sum = 0;

		for (i = 0; i < friendList.Count; i++)
		{
			// 모두에게 게임 내 하트 전송 일경우 (하트 계산을 위해 친구 상태로 분기 함.)
			if (state == FRIEND_STATE.ISFRIEND)
			{
				if (friendList[i].isRealFriend == true) continue;
				if (friendList[i].buddystate != state) continue;
			}
			// 모두에게 페이스북 하트 전송일 경우
			else
			{
				if (friendList[i].isRealFriend == false) continue;
				if (string.IsNullOrEmpty(friendList[i].nick) == true) continue;
			}
			if (friendList[i].isDummyFriend == true) continue;
			if (IsSendable(friendList[i].send_timer) == false) continue;
			if (string.IsNullOrEmpty(friendList[i].userid) == true) continue;

			++sendable_cnt;
			// Each recipient adds game_friendship_point or fb_friendship_point, depending on
			// whether it is a real friend.
			heart_sum += friendList[i].isRealFriend == false ? SharedData.game_friendship_point : SharedData.fb_friendship_point;

			sendAllParam += "&fopenids=" + friendList[i].userid;
		}

		if (sendable_cnt <= 0)
		{
			// No one can receive a heart, so the popup has no follow-up action.
			PopupUI.instance.ShowOk(Localization.Localize("ALL_HEART2"), gameObject, string.Empty);
		}
		else
		{
			// 이번에 내 하트가 변경되는 수량
			int after_friendship = FriendManager.myData.friendship + heart_sum;
			// Blocks the send when the total would exceed the cap or is already at it: with
			// friendship 90, cap 100 and a sum of 15, 105 > 100 shows FRIEND58 and nothing is
			// sent.
			if (after_friendship > FriendManager.myData.max_friendship_point || FriendManager.myData.friendship >= FriendManager.myData.max_friendship_point)
			{
				PopupUI.instance.ShowOk(string.Format(Localization.Localize("FRIEND58"), FriendManager.myData.max_friendship_point, FriendManager.myData.friendship), gameObject, string.Empty);
			}
			else
			{
				// 내 하트 갱신될 경우.
				int after_today_friendship = FriendManager.myData.today_friendship + heart_sum;
				// This only warns: with friendship 80, today 95, sum 10 and cap 100, the total
				// passes (90) but 105 ≥ 100 shows FRIEND59, and OK still sends.
				if (after_today_friendship >= FriendManager.myData.max_friendship_point)
				{
					PopupUI.instance.ShowOkCancel(string.Format(Localization.Localize("FRIEND59"), FriendManager.myData.max_friendship_point, FriendManager.myData.today_friendship), gameObject, "onAllSendHeart", string.Empty);
				}
				else
				{
					PopupUI.instance.ShowOkCancel(Localization.Localize("ALL_HEART1"), gameObject, "onAllSendHeart", string.Empty);
					Debug.Log("AllSendHeart end");
				}
			}
		}
	}

	void onAllSendHeart()
	{
		// Sends whatever the last AllSendHeart built, so it must only run from that method's
		// confirm popup.
		WWWUtil.instance.Get(sendAllParam, gameObject, "OnSuccessAllSendHeart", "OnFailAllSendHeart" , true, true);
	}

	/// <summary>
	/// A zero remainTime means never sent. Otherwise remainTime plus the time since timeStamp must
	/// strictly exceed friendpointCooltime, in CommonUtil.GetCurrentTimestamp units.
	/// </summary>
	bool IsSendable(TimerData userData_send_timer)
	{
		// 보낸적이 없는 대상이네요. 이 경우는 TRUE.
		if (userData_send_timer.remainTime == 0) return true;

		// 예전에 보냈다가 쿨타임이 아직 안 끝난 대상이에요. 이 경우엔 경우에 따라서 TRUE 또는 FALSE.
		long currentRemainTime = userData_send_timer.remainTime + (CommonUtil.GetCurrentTimestamp() - userData_send_timer.timeStamp);
		return (currentRemainTime > CommonData.friendpointCooltime);
	}

	void OnSuccessAllSendHeart(string text)
	{
		AudioManager.PlaySFX("Heart_send", 0.0f);
		Debug.Log("OnSuccessAllSendHeart begin");
		string strList = string.Empty;
		int add_hurts = 0;

		JsonReader reader = new JsonReader(text);
		while (reader.Read())
		{
			if (JsonUtil.IsPropertyName(reader, "mission_list"))
			{
				MissionManager.UpdateMissionList(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "friendship_send_cnt"))
			{
				// The server's total send count is reported to the leaderboard as is.
				GameCenter.ReportScore(PluginsGameCenter.eLeaderBoardID.TotalNumberOfSendingFriendPoint, JsonUtil.GetValueInt(reader));
			}
			else if (JsonUtil.IsPropertyName(reader, "friendship_pnt"))
			{
				int pnt = JsonUtil.GetValueInt(reader);
				// 백분위수 트래킹
				thirdparty.trackHeart(pnt);

				add_hurts = pnt - FriendManager.myData.friendship;
				// The local heart total is replaced by the server value rather than adjusted.
				FriendManager.myData.friendship = pnt;
			}
			else if (JsonUtil.IsPropertyName(reader, "today_friendship_pnt"))
			{
				FriendManager.myData.today_friendship = JsonUtil.GetValueInt(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "fopenids"))
			{
				Debug.Log("fopenids 1");
				// Comma-separated ids; empty entries from stray commas are dropped.
				string[] openidsCache = JsonUtil.GetValue(reader).Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
				foreach (string openid in openidsCache)
				{
					Debug.Log("fopenids:" + openid);
					// 선물을 받았기 때문에 다시 보낼 수 없도록 상태 변경.
					UserData myFriend = FriendManager.FindUserData(openid);
					if (myFriend != null)
					{
						// remainTime 1 with timeStamp now+1 makes IsSendable's sum equal the time
						// since now, so the friend is blocked until friendpointCooltime has
						// passed.
						myFriend.send_timer.remainTime = 1;
						myFriend.send_timer.timeStamp = 1 + CommonUtil.GetCurrentTimestamp();
						NMLog.GiftFPoint(myFriend.data.openid, myFriend.isRealFriend == false ? SharedData.game_friendship_point : SharedData.fb_friendship_point);
					}

					if (sendHeartType == FRIEND_STATE.ISFACEBOOK_FRIEND && myFriend != null)
					{
						Debug.Log("fopenids facebook friendUserId :" + myFriend.data.fbid);
						// Channel ids are collected with a trailing comma that is removed before
						// the request below.
						strList += (myFriend.data.fbid + ",");
						Debug.Log("fopenids facebook realUserData. :" + myFriend.data.fbid);
					}
				}
			}
		}

		// Refreshes every slot so they show the new send timers.
		grid_.UpdateUIAllList();

		// UI갱신
		SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_UPDATE));

		// The mission popup is skipped while a tutorial is playing.
		if (TutorialUI.IsPlaying() == false)
		{
			MissionSuccessPopupUI.instance.Show();
		}

		if (sendHeartType == FRIEND_STATE.ISFACEBOOK_FRIEND && strList.Length > 0)
		{
			Debug.Log("strList begin:" + strList);
			strList = strList.Remove(strList.Length - 1);
			Debug.Log("strList end:" + strList);
			FenretoS.FacebookRequest(strList, Localization.Localize("FB_REQUEST_MESSAGE"), string.Format(Localization.Localize("FRIEND24"), FriendManager.myData.data.nickName));
		}
	}

	void OnFailAllSendHeart(string text)
	{
	}
}
