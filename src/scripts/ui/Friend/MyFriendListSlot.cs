/*
 * Shows one friend row in the friend list and drives its buttons: accepting, deleting or refusing
 * a request, visiting the friend, and sending or receiving friendship points ("hearts"). SetData
 * stores the UserData and builds the row, and UpdateButton picks which heart control to show. When
 * no control fits, the UpdateTimer coroutine counts down the send cooldown. Each button action
 * makes a WWWUtil request and names a callback method here by string, and those callbacks update
 * userData_, FriendManager.myData and the buttons. The active tab comes from the static
 * MyFriendList.curTab, which every slot shares.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class MyFriendListSlot : MonoBehaviour
{
	public GameObject heartCntObj = null;
	public GameObject heeartObject;

	public UISprite sprite;
	public UITexture texture;	

	public UILabel nameLabel;
	public UILabel timeLabel;

	public UIButton visitBtn;
	public UIButton acceptBtn;

	public UIButton sendBtn;
	public UIButton sendAndRecvBtn;
	public UIButton recvBtn;
	public GameObject timeObjectPoint;

	public UISprite newSprite;

	/// <summary>
	/// Row data given through SetData; almost every method reads it without a null check, so
	/// SetData has to run first.
	/// </summary>
	private UserData userData_;

	private bool isStarted_ = false;
	
	void Start()
	{
		isStarted_ = true;
	}
	
	/// <summary>
	/// Unity stops coroutines when the object is deactivated, so a running cooldown timer is lost
	/// while the row is hidden; rebuilding the buttons on re-enable starts it again. isStarted_
	/// skips the first enable, which comes before Start.
	/// </summary>
	void OnEnable()
	{
		if(isStarted_ && userData_ != null)
		{
			UpdateButton();
		}
	}

	private void SetData(UserData data)
	{
		userData_ = data;
		UpdateUI();
	}
	
	private void UpdateUI()
	{
		UpdateButton();

		string nickname;
		// A real friend with a non-empty second name is shown as "nick (nickName)", for example
		// "Kim (Lee)"; everyone else shows only the nick.
		if(userData_.isRealFriend && !string.IsNullOrEmpty(userData_.data.nickName)) {
			nickname = string.Format("{0} ({1})", userData_.nick, userData_.data.nickName);
		} else {
			nickname = userData_.nick;
		}
		nameLabel.text = nickname;

		// The remaining login time is rounded up to whole seconds before formatting; an empty
		// formatted string leaves the label blank.
		var remainTimeString = TimerManager.GetShortKoreanTimeString(Mathf.CeilToInt((float)userData_.login_timer.remainTime));
		if(!string.IsNullOrEmpty(remainTimeString)) {
			timeLabel.text = string.Format(Localization.Localize("FRIEND11"), remainTimeString);
		} else {
			timeLabel.text = string.Empty;
		}

		if(userData_.isRealFriend) {
			SingletonMono<ImageCacheLoader>.Instance.LoadImage(userData_.data.pictureUrl, texture, userData_.userid, userData_.character, null);
		}
		else if(null != sprite) {
			CommonUtil.SetCharacterIcon(sprite, userData_.character);
		}

		// The "new" badge shows only once, on the friend tab: isNew is cleared right away, and the
		// tab's own new icon is turned off.
		if(curTab == FRIEND_TAB.FRIEND && userData_.isNew)
		{
			newSprite.gameObject.SetActive(true);
			userData_.isNew = false;
			FriendManager.SetFriendTapNewIcon(false);

			Vector2 nameLength = CommonUtil.CalculatePrintedSize(nameLabel);
			Vector3 newIconPos = newSprite.gameObject.transform.localPosition;
			// The badge is placed 40 local units to the right of the printed end of the name, so
			// it follows the name's real width.
			newIconPos.x = nameLabel.transform.localPosition.x + nameLength.x + 40f;
			newSprite.gameObject.transform.localPosition = newIconPos;
		}
		else
		{
			newSprite.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// First hides every heart control and the timer. Then, only on the friend or none tab and only
	/// while cash gifting is enabled, it shows at most one of them: send-and-receive, receive,
	/// send, or the cooldown timer.
	/// </summary>
	private void UpdateButton()
	{
		// 수락 버튼.
		acceptBtn.gameObject.SetActive(curTab == FRIEND_TAB.REQUESTED);


		// 하트 버튼.
		if(null != sendBtn)
		{
			sendBtn.gameObject.SetActive(false);
		}
		if(null != sendAndRecvBtn)
		{
			sendAndRecvBtn.gameObject.SetActive(false);
		}
		if(null != recvBtn)
		{
			recvBtn.gameObject.SetActive(false);
		}
		if(null != timeObjectPoint)
		{
			timeObjectPoint.SetActive(false);
		}

		if(curTab == FRIEND_TAB.FRIEND || curTab == FRIEND_TAB.NONE)
		{
			if(FriendManager.myData.enabled_gift_cash)
			{
				// The timer is stopped before choosing, so at most one countdown runs even if this
				// is called many times; it is started by name so this string-based stop can find
				// it.
				StopCoroutine("UpdateTimer");

				if(IsReceivable())
				{
					if(IsSendable())
					{
						sendAndRecvBtn.gameObject.SetActive(true);
					}
					else
					{
						recvBtn.gameObject.SetActive(true);
					}
				}
				else
				{
					if(IsSendable())
					{
						sendBtn.gameObject.SetActive(true);
					}
					else
					{
						StartCoroutine("UpdateTimer");
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Shows the remaining send cooldown once a second. As soon as IsSendable turns true, it
	/// rebuilds the buttons (which brings back the send button) and ends.
	/// </summary>
	private IEnumerator UpdateTimer()
	{
		timeObjectPoint.SetActive(true);

		var label = timeObjectPoint.GetComponentInChildren<UILabel>() as UILabel;

		while(true) {
			if(IsSendable()) {
				UpdateButton();
				yield break;
			}

			var elapsed = (userData_.send_timer.remainTime + (CommonUtil.GetCurrentTimestamp() - userData_.send_timer.timeStamp));
			// Shows the cooldown minus the seconds elapsed; elapsed is worked out the same way as
			// in IsSendable.
			label.text = TimerManager.GetVeryShortKoreanTimeString(CommonData.friendpointCooltime - (int)elapsed);

			yield return new WaitForSeconds(1f);
		}
	}
	
	
	private void ClickSend()
	{
		// Checks in order: total friendship at the cap shows a plain notice; today's amount at the
		// cap asks for confirmation through "onAllSendHeart"; otherwise the request goes out
		// directly.
		if(FriendManager.myData.friendship >= FriendManager.myData.max_friendship_point)
		{	
			PopupUI.instance.ShowOk(string.Format(Localization.Localize("FRIEND48"), FriendManager.myData.max_friendship_point), gameObject, string.Empty);
		}
		else if(FriendManager.myData.today_friendship >= FriendManager.myData.max_friendship_point)
		{	
			PopupUI.instance.ShowOkCancel(string.Format(Localization.Localize("FRIEND59"), 
				FriendManager.myData.max_friendship_point, FriendManager.myData.today_friendship),
				gameObject, "onAllSendHeart", string.Empty);
		}
		else
		{
			SendFriendshipPoint();
		}
	}
	
	private void SendFriendshipPoint()
	{
		// type is 1 for a real friend and 0 otherwise.
		var isReal = FriendManager.IsMyRealFriend(userData_.userid) ? 1 : 0;
		var parameter = "sendfriendshippnt?fopenid=" + userData_.userid;
		parameter += "&type=" + isReal;

		WWWUtil.instance.Get(parameter, gameObject, "onSuccessSend", "onFailSend");
	}
	
	/// <summary>
	/// Receives first; the success callback onSuccessRecvAndSend then sends, so the send happens
	/// only if the receive succeeds.
	/// </summary>
	private void ClickRecvAndSend()
	{
		SendGetFriendshipPoint();
	}
	
	private void SendGetFriendshipPoint()
	{
		string parameter = "getfriendshippnt?fopenid=" + userData_.userid;
		WWWUtil.instance.Get(parameter, gameObject, "onSuccessRecvAndSend", "onFailRecv");
	}
	
	private void ClickRecv()
	{
		string parameter = "getfriendshippnt?fopenid=" + userData_.userid;
		WWWUtil.instance.Get(parameter, gameObject, "onSuccessRecv", "onFailRecv");
	}
	
	private void ClickVisit()
	{
		UserInfoMain.userData = userData_;
		LobbySceneBase.SwitchSceneAsync(LobbyScene.UserInfo, false);
	}
	
	private void ClickAccept()
	{
		PopupUI.instance.ShowOkCancel(string.Format(Localization.Localize("FRIEND1"), userData_.nick),  gameObject, "SendAccept");
	}
	
	private void ClickDelete()
	{
		// Only the friend and requested tabs have a delete action; on any other tab nothing
		// happens.
		switch(curTab) {
		case FRIEND_TAB.FRIEND:
		PopupUI.instance.ShowOkCancel(string.Format(Localization.Localize("FRIEND12"), userData_.nick),  gameObject, "SendDelete");
		break;
		
		case FRIEND_TAB.REQUESTED:
		PopupUI.instance.ShowOkCancel(string.Format(Localization.Localize("FRIEND14"), userData_.nick),  gameObject, "SendRefuse");
		break;
		}
	}
	
	private void SendAccept()
	{
		string parameter = "acceptfriend?fopenid=" + userData_.userid;
		WWWUtil.instance.Get(parameter, gameObject, "onSuccessAccept", "onFailAccept");
	}
	
	private void SendDelete()
	{
		string parameter = "deletefriend?fopenid=" + userData_.userid;
		WWWUtil.instance.Get(parameter, gameObject, "onSuccessDelete", "onFailDelete");
	}
	
	private void SendCancel()
	{
		string parameter = "canceladdfriend?fopenid=" + userData_.userid;
		WWWUtil.instance.Get(parameter, gameObject, "onSuccessDelete", string.Empty, true, true);
	}
	
	private void SendRefuse()
	{
		string parameter = "refusefriend?fopenid=" + userData_.userid;
		WWWUtil.instance.Get(parameter, gameObject, "onSuccessDelete", string.Empty);
	}
	
	/// <summary>
	/// Turns the request into a friendship and flags it as new for the friend tab. The row is
	/// removed from this list through the parent, and the friend tab's new icon is lit.
	/// </summary>
	private void onSuccessAccept()
	{
		userData_.buddystate = FRIEND_STATE.ISFRIEND;
		userData_.isNew = true;

		DeleteSlot();

		FriendManager.SetFriendTapNewIcon(true);
	}
	
	private void onFailAccept(string error)
	{
		// Only these two server error codes show a popup; any other error is ignored.
		if("max-friend" == error)
		{
			PopupUI.instance.ShowOk(Localization.Localize("FRIEND8"), null);
		}
		else if("friend-cannot-recv" == error)
		{	
			PopupUI.instance.ShowOk(string.Format(Localization.Localize("FRIEND5"), userData_.nick), null);
		}
	}
	
	private void onSuccessDelete()
	{
		userData_.buddystate = FRIEND_STATE.NOT;

		DeleteSlot();
	}
	
	private void onFailDelete(string error)
	{
		if("delete-count-over" == error)
		{
			PopupUI.instance.ShowOk(Localization.Localize("FRIEND15"), null);
		}
	}
	
	/// <summary>
	/// Reads the server's JSON reply. diff is the new friendship total minus the old one and drives
	/// the floating "+N" effect; for example, 120 after 100 gives "+20". Then it starts the send
	/// cooldown, refreshes the buttons and the shared UI, may send a Facebook request, and logs the
	/// gift.
	/// </summary>
	private void onSuccessSend(string text)
	{
		int diff = 0;
		bool isMessageBlock = false;

		JsonReader jr = new JsonReader(text);
		while(jr.Read())
		{
			if(JsonUtil.IsPropertyName(jr, "block-message?"))
			{
				isMessageBlock = JsonUtil.GetValueBoolean(jr);
			}
			else if(JsonUtil.IsPropertyName(jr, "mission_list"))
			{
				MissionManager.UpdateMissionList(jr, true , true);
			}
			else if(JsonUtil.IsPropertyName(jr, "friendship_send_cnt"))
			{
				Plugins.GameCenter.ReportScore(PluginsGameCenter.eLeaderBoardID.TotalNumberOfSendingFriendPoint, JsonUtil.GetValueInt(jr));
			}
			else if(JsonUtil.IsPropertyName(jr, "friendship_pnt"))
			{
				{
					int friendship = JsonUtil.GetValueInt(jr);
					Plugins.thirdparty.trackHeart(friendship);
					diff = friendship - FriendManager.myData.friendship;
					FriendManager.myData.friendship = friendship;
				}
			}
			else if(JsonUtil.IsPropertyName(jr, "today_friendship_pnt"))
			{
				FriendManager.myData.today_friendship = JsonUtil.GetValueInt(jr);
			}
		}
		userData_.message_blocked = isMessageBlock;
		// Starts the cooldown: remainTime 1 with timeStamp now+1 makes IsSendable's elapsed equal
		// the seconds since now. remainTime must not be 0, because 0 means sendable at once. For
		// example, sent at 1000 gives timeStamp 1001, and at 1500 elapsed = 1 + (1500 - 1001) =
		// 500.
		userData_.send_timer.remainTime = 1;
		userData_.send_timer.timeStamp  = 1 + CommonUtil.GetCurrentTimestamp();

		UpdateButton();
		AudioManager.PlaySFX("Heart_send");

		if(Plugins.FenretoS.isFacebookConnected && !userData_.isMessageBlocked && userData_.isRealFriend)
		{
			SendSocialMessage();
		}
		
		SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_UPDATE));

		OnSendHeartCountEffect(diff);
		
		if(!TutorialUI.IsPlaying()) {
			MissionSuccessPopupUI.instance.Show();
		}
		
		NMLog.GiftFPoint(userData_.data.openid,
			userData_.isRealFriend ? SharedData.fb_friendship_point : SharedData.game_friendship_point);
	}
	
	/// <summary>
	/// Both branches start the same cooldown and play the send sound as on success, so the row
	/// moves to its timer state even on failure; "max-today-pnt" also shows a tooltip with the cap.
	/// </summary>
	private void onFailSend(string error)
	{
		if("max-today-pnt" == error)
		{
			userData_.send_timer.remainTime = 1;
			userData_.send_timer.timeStamp = 1 + CommonUtil.GetCurrentTimestamp();

			UpdateButton();
			AudioManager.PlaySFX("Heart_send");
			
			TooltipUI.Show(string.Format(Localization.Localize("FRIEND47"), FriendManager.myData.max_friendship_point));
		}
		else
		{
			userData_.send_timer.remainTime = 1;
			userData_.send_timer.timeStamp = 1 + CommonUtil.GetCurrentTimestamp();

			UpdateButton();
			AudioManager.PlaySFX("Heart_send");
		}
	}
	
	private void SendSocialMessage()
	{
		Debug.Log("myfriend SendSocialMessage start");
		Plugins.FenretoS.FacebookRequest(userData_.data.fbid,
			Localization.Localize("FB_REQUEST_MESSAGE"),
			string.Format(Localization.Localize("FRIEND24"), FriendManager.myData.data.nickName));
	}
	
	/// <summary>
	/// Acts like a successful send without a server call: it clears the message block and starts
	/// the same cooldown.
	/// </summary>
	private void onTutorialSend()
	{
		userData_.message_blocked = false;
		userData_.send_timer.remainTime = 1;
		userData_.send_timer.timeStamp = 1 + CommonUtil.GetCurrentTimestamp();
		
		UpdateButton();
		AudioManager.PlaySFX("Heart_send");
	}
	
	private void onSuccessRecv(string text)
	{
		JsonReader jr = new JsonReader(text);
		while(jr.Read())
		{
			if(JsonUtil.IsPropertyName(jr, "friendship_pnt"))
			{
				Plugins.thirdparty.trackHeart(JsonUtil.GetValueInt(jr));
				FriendManager.myData.friendship = JsonUtil.GetValueInt(jr);
			}
		}
		
		SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_UPDATE));

		// Resetting the receive timer to 0 before rebuilding the buttons updates the heart
		// controls to match.
		userData_.recv_timer.remainTime = 0;
		UpdateButton();
	}
	
	private void onSuccessRecvAndSend(string text)
	{
		onSuccessRecv(text);
		SendFriendshipPoint();
	}
	
	/// <summary>
	/// A failed receive is handled like a failed send, so it also starts the send cooldown.
	/// </summary>
	private void onFailRecv(string error)
	{
		onFailSend(error);
	}
	
	private void DeleteSlot()
	{
		// The parent object must handle a "DeleteSlot" message taking the UserData; this is how
		// the row leaves the list.
		transform.parent.SendMessage("DeleteSlot", userData_);
	}
	
	/// <summary>
	/// Sendable when remainTime is 0, or when remainTime plus the seconds since timeStamp is
	/// greater than CommonData.friendpointCooltime. Equal to the cooldown still counts as not
	/// ready.
	/// </summary>
	private bool IsSendable()
	{
		if(0 == userData_.send_timer.remainTime) {
			return true;
		}

		var elapsed = (userData_.send_timer.remainTime + (CommonUtil.GetCurrentTimestamp() - userData_.send_timer.timeStamp));
		return elapsed > CommonData.friendpointCooltime;
	}
	
	private bool IsReceivable()
	{
		return false;
	}
	
	private FRIEND_TAB curTab { get { return MyFriendList.curTab; } }
	
	public bool IsTutorialDummyFriend()
	{
		return userData_.userid == FriendMain.TUTORIAL_DUMMY_USERID;
	}
	
	/// <summary>
	/// Only one floating count can exist at a time: while heartCntObj is set, new calls return, and
	/// FinishHeartCountEffect clears it.
	/// </summary>
	private void OnSendHeartCountEffect(int cnt)
	{
		if(null != heartCntObj){
			return;
		}
		// The count text is written on the template before cloning so the clone carries it; the
		// clone goes under the camera for its layer, at the template's world position and scale.
		UILabel lbl = heeartObject.transform.FindChild("Label").GetComponent<UILabel>();
		lbl.text = "+"+cnt.ToString();
		heartCntObj = (GameObject)Instantiate(heeartObject.gameObject);
		heartCntObj.SetActive(true);
		Transform heartCntTransform =heartCntObj.transform;
		heartCntTransform.parent = (NGUITools.FindCameraForLayer(heartCntObj.layer)).transform;
		heartCntTransform.transform.localScale = heeartObject.transform.localScale;
		heartCntTransform.transform.position = heeartObject.transform.position;
		
		heartCntObj.GetComponent<TweenAlpha>().Play(true);
		
		TweenPosition tweenPos = heartCntObj.GetComponent<TweenPosition>();
		tweenPos.from = heartCntTransform.transform.localPosition;
		Vector3 pos = heartCntTransform.transform.localPosition;
		// The position tween moves the count 50 local units up from where it starts while the
		// alpha tween plays.
		pos.y += 50;
		tweenPos.to = pos;
		
		tweenPos.Play(true);
	}
	private void FinishHeartCountEffect()
	{
		NGUITools.Destroy(heartCntObj);
		heartCntObj = null;
	}
}
