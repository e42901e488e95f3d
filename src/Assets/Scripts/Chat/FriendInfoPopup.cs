using UnityEngine;
using LitJson;

// 채팅에서 아이디를 누르면 뜨는 유저 정보 팝업: 닉네임으로 그 유저를 찾아 대표 캐릭터를 보여 주고,
// 친구 신청과 프로필 방문을 할 수 있다.
public class FriendInfoPopup : AbstractPopupUI<FriendInfoPopup>
{
	public UILabel nickLabel;
	public UISprite characterSprite;
	public UIButton addButton;
	public UIButton visitButton;

	private UserData userData_;

	public void SearchUser(string nick, string openid)
	{
		userData_ = FriendManager.FindUserData(openid);
		if (null == userData_)
		{
			userData_ = new UserData();
			userData_.userid = openid;
			userData_.nick = nick;
		}

		OnShow();
		UpdateUI(false);

		string url = "searchuser?nick=" + CommonUtil.EscapeUriString(nick);
		WWWUtil.instance.Get(url, gameObject, "onSuccessSearchUser", "onFailSearchUser", true, true);
	}

	void UpdateUI(bool found)
	{
		nickLabel.text = userData_.nick;

		characterSprite.gameObject.SetActive(userData_.character > 0);
		if (userData_.character > 0)
		{
			CommonUtil.SetCharacterIcon(characterSprite, userData_.character);
		}

		bool isMe = FriendManager.IsMyUserId(userData_.userid);
		addButton.gameObject.SetActive(found && !isMe && !userData_.isFriend);
		visitButton.gameObject.SetActive(found && !isMe);
	}

	// 검색 결과: [{"nick", "ctype", "openid"}, ...] 중에서 openid 가 같은 유저
	void onSuccessSearchUser(string text)
	{
		bool found = false;
		string nick = string.Empty;
		string openid = string.Empty;
		int character = 0;

		JsonReader reader = new JsonReader(text);
		while (reader.Read())
		{
			if (JsonUtil.IsObjectStartToken(reader))
			{
				nick = string.Empty;
				openid = string.Empty;
				character = 0;
			}
			else if (JsonUtil.IsObjectEndToken(reader))
			{
				if (!string.IsNullOrEmpty(openid) && openid == userData_.userid)
				{
					found = true;
					userData_.nick = nick;
					userData_.character = character;
					break;
				}
			}
			else if (JsonUtil.IsPropertyToken(reader))
			{
				if (JsonUtil.IsPropertyName(reader, "nick"))
				{
					nick = JsonUtil.GetValue(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "ctype"))
				{
					character = JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "openid"))
				{
					openid = JsonUtil.GetValue(reader);
				}
			}
		}

		UpdateUI(found);
	}

	void onFailSearchUser(string error)
	{
		UpdateUI(false);
	}

	void ClickAdd()
	{
		PopupUI.instance.ShowOkCancel(string.Format(Localization.Localize("FRIEND1"), userData_.nick), gameObject, "SendAdd");
	}

	void SendAdd()
	{
		string url = "addfriend?fopenid=" + userData_.userid;
		WWWUtil.instance.Get(url, gameObject, "onSuccessAdd", "onFailAdd", true, true);
	}

	void onSuccessAdd(string text)
	{
		JsonReader reader = new JsonReader(text);
		while (reader.Read())
		{
			if (JsonUtil.IsPropertyName(reader, "ret"))
			{
				if (JsonUtil.GetValueInt(reader) == 0)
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
			else if (JsonUtil.IsPropertyName(reader, "exp"))
			{
				userData_.level = CharacterDataManager.GetLevel(JsonUtil.GetValueInt(reader), userData_.character);
			}
			else if (JsonUtil.IsPropertyName(reader, "mission_list"))
			{
				MissionManager.UpdateMissionList(reader, true, true, false);
			}
		}

		if (null == FriendManager.FindUserData(userData_.userid))
		{
			FriendManager.AddFriend(userData_);
		}

		OnClose();
	}

	void onFailAdd(string error)
	{
		if ("already-friend" == error)
		{
			PopupUI.instance.ShowOk(string.Format(Localization.Localize("FRIEND2"), userData_.nick), null);
		}
		else if ("already-request" == error)
		{
			PopupUI.instance.ShowOk(string.Format(Localization.Localize("FRIEND3"), userData_.nick), null);
		}
		else if ("max-request" == error)
		{
			PopupUI.instance.ShowOk(Localization.Localize("FRIEND4"), null);
		}
		else if ("max-friend" == error)
		{
			PopupUI.instance.ShowOk(Localization.Localize("FRIEND8"), null);
		}
		else if ("friend-cannot-recv" == error)
		{
			PopupUI.instance.ShowOk(string.Format(Localization.Localize("FRIEND5"), userData_.nick), null);
		}
		else if ("cooltime" == error)
		{
			PopupUI.instance.ShowOk(Localization.Localize("FRIEND6"), null);
		}
	}

	void ClickVisit()
	{
		UserInfoMain.userData = userData_;
		OnClose();
		LobbySceneBase.SwitchSceneAsync(LobbyScene.UserInfo, false, null);
	}

	void ClickClose()
	{
		OnClose();
	}

	void Update()
	{
		if (CommonUtil.IsBackKeyPressed(gameObject))
		{
			ClickClose();
		}
	}
}
