using UnityEngine;
using LitJson;

// 채팅에서 아이디를 누르면 뜨는 유저 정보 팝업: 닉네임으로 그 유저를 찾아 대표 캐릭터를 보여 주고,
// 찾은 유저는 검색 결과 슬롯(SearchFriendListSlot)으로 보여 주어 친구 신청과 프로필 방문을 그 슬롯이 한다.
public class FriendInfoPopup : AbstractPopupUI<FriendInfoPopup>
{
	public UILabel nickLabel;
	public SearchFriendListSlot slot;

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
		nickLabel.text = nick;
		slot.gameObject.SetActive(false);

		string url = "searchuser?nick=" + CommonUtil.EscapeUriString(nick);
		WWWUtil.instance.Get(url, gameObject, "onSuccessSearchUser", "onFailSearchUser", true, true);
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

		slot.gameObject.SetActive(found);
		if (found)
		{
			slot.SendMessage("SetData", userData_);
		}
	}

	void onFailSearchUser(string error)
	{
		slot.gameObject.SetActive(false);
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
