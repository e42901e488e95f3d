/*
 * One row of friend-search results, with visit and add-friend buttons. SetData stores the user and
 * draws the row once; isInit_ stops later visibility calls from drawing it again. Adding goes
 * through a confirm popup, then an "addfriend" request, and onSuccessAdd reads the reply. That
 * reply updates the user's state, sends a push notice and records the user in FriendManager.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class SearchFriendListSlot : MonoBehaviour
{
	public UISprite sprite;
	
	public UILabel nameLabel;

	public UIButton visitBtn;
	public UIButton addBtn;
	
	private UserData userData_;

	/// <summary>
	/// True once the row has been drawn for the current data; SetData resets it, and SetUserData
	/// does not.
	/// </summary>
	private bool isInit_ = false;
	
	void 	Start()
	{
	}
	
	private void SetUserData(UserData data)
	{
		userData_= data;	
	}
	
	private void SetData(UserData data)
	{
		userData_= data;
		isInit_ = false;
		
		UpdateUI();
	}
	
	private void OnVisible(bool bVisible)
	{
		// Draws the row only if it hasn't been drawn since the last SetData.
		if(bVisible)
		{
			UpdateUI();
		}
	}

	private void UpdateUI()
	{
		if(!isInit_)
		{
			string nickname = userData_.nick;
			if(userData_.isRealFriend) {
				// A real friend's second name is shortened by CompactNickname with a limit of 7
				// and added in brackets after the nick.
				nickname += " (" + CommonUtil.CompactNickname(userData_.data.nickName, 7) + ")";
			}
			nameLabel.text = nickname;
			
			sprite.spriteName = userData_.character.ToString();

			// 친구 여부 확인해서 버튼 활성화 말기 처리.
			UpdateButtonState();

			isInit_ = true;
		}
	}
	
	private void UpdateButtonState()
	{
		// My id
		if(FriendManager.IsMyUserId(userData_.userid)) {
			addBtn.gameObject.SetActive(false);
		}
		// Friend.
		else {
			// The add button is hidden for your own id and for users who are already friends or
			// already requested.
			addBtn.gameObject.SetActive(!(userData_.buddystate == FRIEND_STATE.ISFRIEND || userData_.buddystate == FRIEND_STATE.REQUEST));
		}
	}
	
	private void ClickAdd()
	{
		PopupUI.instance.ShowOkCancel(string.Format(Localization.Localize("FRIEND1"), userData_.nick),  gameObject, "SendAdd");
	}
	
	private void ClickVisit()
	{
		UserInfoMain.userData = userData_;
		LobbySceneBase.SwitchSceneAsync(LobbyScene.UserInfo, false);
	}
	
	private void SendAdd()
	{
		string parameter = "addfriend?fopenid=" + userData_.userid;
		WWWUtil.instance.Get(parameter, gameObject, "onSuccessAdd", "onFailAdd");
	}
	
	private void onSuccessAdd(string text)
	{
		string push_target = string.Empty;
		
		JsonReader jr = new JsonReader(text);
		while(jr.Read())
		{
			if(JsonUtil.IsPropertyName(jr, "ret"))
			{
				// A ret of 0 means the two are friends at once, and the user is flagged new. Any
				// other value leaves a pending request.
				if(JsonUtil.GetValueInt(jr) == 0)
				{
					PopupUI.instance.ShowOk(string.Format(Localization.Localize("FRIEND9"), userData_.nick), null);
					userData_.buddystate = FRIEND_STATE.ISFRIEND;
					userData_.isNew = true;
					
					NMLog.AddFriend(userData_.userid, userData_.nick);
				}
				else
				{
					PopupUI.instance.ShowOk(string.Format(Localization.Localize("FRIEND10"), userData_.nick), null);
					userData_.buddystate = FRIEND_STATE.REQUEST;
					
					NMLog.RequestFriend(userData_.userid, userData_.nick);
				}
			}
			else if(JsonUtil.IsPropertyName(jr, "exp"))
			{
				userData_.level = CharacterDataManager.GetLevel(JsonUtil.GetValueInt(jr), userData_.character);
			}
			else if(JsonUtil.IsPropertyName(jr, "mission_list"))
			{
				MissionManager.UpdateMissionList(jr, true , true);
			}
			else if(JsonUtil.IsPropertyName(jr, "f_pid"))
			{
				push_target = JsonUtil.GetValue(jr);
			}

		}
		
		UpdateButtonState();

		List<string> pushTargetList = new List<string>();
		// If the reply had no "f_pid", the list holds the empty start value.
		pushTargetList.Add(push_target);
		NotificationManager.sendPushNotification(NOtificationStringTag.FRIEND_PUSH, userData_.locale, pushTargetList, NotificationManager.PUSH_NOTIFICATION.ePUSH_NOTIFICATION_FRIENDINVITE);

		// The user is added to FriendManager only if it isn't already known there, so repeated
		// adds don't duplicate it.
		if(null == FriendManager.FindUserData(userData_.userid))
		{
			FriendManager.AddFriend(userData_);

			Plugins.thirdparty.AdjustTrackEvent(PluginsThirdParty.ADJUST_EVENT_INVITE_INGAME_FRIEND);
		}
	}
	
	/// <summary>
	/// Each known server error code maps to its own popup; unknown codes show nothing.
	/// </summary>
	private void onFailAdd(string error)
	{
		if("already-friend" == error)
		{
			PopupUI.instance.ShowOk(string.Format(Localization.Localize("FRIEND2"), userData_.nick), null);
		}
		else if("already-request" == error)
		{	
			PopupUI.instance.ShowOk(string.Format(Localization.Localize("FRIEND3"), userData_.nick), null);
		}
		else if("max-request" == error)
		{	
			PopupUI.instance.ShowOk(Localization.Localize("FRIEND4"), null);
		}
		else if("max-friend" == error)
		{	
			PopupUI.instance.ShowOk(Localization.Localize("FRIEND8"), null);
		}
		else if("friend-cannot-recv" == error)
		{	
			PopupUI.instance.ShowOk(string.Format(Localization.Localize("FRIEND5"), userData_.nick), null);
		}
		else if("cooltime" == error)
		{
			PopupUI.instance.ShowOk(Localization.Localize("FRIEND6"), null);
		}
	}
}
