/*
 * Shows one friend in a list with their name, picture and an invite button, and runs the invite
 * exchange with the server. SetData stores the friend, resets the buttons and calls UpdateUI to
 * fill the label and picture. When a messaging result arrives, onSendKakaoMessage reads its status
 * and may send an invite request that carries the friend's openid. On success the reply updates
 * the mission list and the invite count, the invite is logged, the parent is asked to refresh its
 * count display, and a reward popup is shown. Both success and failure disable the invite button.
 */
using UnityEngine;

public class KakaoFriendListSlot : MonoBehaviour
{
	public UITexture texture;

	public UILabel nameLabel;

	public UIButton inviteBtn;

	public UIButton visitBtn;

	public UIButton addBtn;

	private FriendData userData_;

	private void Start()
	{
	}

	private FriendData data
	{
		get
		{
			return userData_;
		}
	}

	private void SetUserData(FriendData data)
	{
		userData_ = data;
		// A fresh friend gets only the invite button; the visit and add buttons are hidden.
		inviteBtn.gameObject.SetActive(true);
		visitBtn.gameObject.SetActive(false);
		addBtn.gameObject.SetActive(false);
	}

	private void SetData(FriendData data)
	{
		SetUserData(data);
		// Clears any picture left from earlier data before the new one is requested in UpdateUI.
		texture.mainTexture = null;
		UpdateUI();
	}

	private void UpdateUI()
	{
		nameLabel.text = CommonUtil.CompactNickname(data.nickName);
		inviteBtn.isEnabled = true;
		SingletonMono<ImageCacheLoader>.Instance.LoadImage(data.pictureUrl, texture, data.openid);
	}

	private void ClickInvite()
	{
		SendInvite();
	}

	private void SendInvite()
	{
	}

	private void onSendKakaoMessage(string result)
	{
		// num stays 0 when result is null, empty or has no "status" property, so these cases also
		// send the invite request; a later "status" overwrites an earlier one.
		int num = 0;
		if (!string.IsNullOrEmpty(result))
		{
			LitJson.JsonReader reader = new LitJson.JsonReader(result);
			while (reader.Read())
			{
				if (JsonUtil.IsPropertyName(reader, "status"))
				{
					num = JsonUtil.GetValueInt(reader);
				}
			}
		}
		if (num == 0)
		{
			string path = "invitekakao?fid=" + data.openid;
			WWWUtil.instance.Get(path, base.gameObject, "onSuccessInvite", "onFailInvite");
		}
	}

	private void onSuccessInvite(string text)
	{
		LitJson.JsonReader reader = new LitJson.JsonReader(text);
		while (reader.Read())
		{
			if (JsonUtil.IsPropertyToken(reader))
			{
				if (JsonUtil.IsPropertyName(reader, "mission_list"))
				{
					MissionManager.UpdateMissionList(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "invite_cnt"))
				{
					FriendManager.myData.invite_cnt = JsonUtil.GetValueInt(reader);
				}
			}
		}
		NMLog.InviteFriend(data.openid);
		// DontRequireReceiver means no error is raised if the parent has no UpdateInviteCountUI
		// handler.
		base.transform.parent.SendMessage("UpdateInviteCountUI", SendMessageOptions.DontRequireReceiver);
		ShowReward();
		inviteBtn.isEnabled = false;
	}

	private void onFailInvite(string error)
	{
		if ("daily-limit" == error)
		{
			PopupUI.instance.ShowOk(Localization.Localize("FRIEND40"));
		}
		else if ("monthly-limit-same-user" == error)
		{
			PopupUI.instance.ShowOk(Localization.Localize("FRIEND21"));
		}
		inviteBtn.isEnabled = false;
	}

	private void ShowReward()
	{
		string text = null;
		// For example, an invite_cnt of 20 shows FRIEND37, and any count other than 10, 20, 30 or
		// 40 shows FRIEND34. The default case means text is never null here, so a popup always
		// appears.
		switch (FriendManager.myData.invite_cnt)
		{
		case 10:
			text = "FRIEND36";
			break;
		case 20:
			text = "FRIEND37";
			break;
		case 30:
			text = "FRIEND38";
			break;
		case 40:
			text = "FRIEND39";
			break;
		default:
			text = "FRIEND34";
			break;
		}
		if (text != null)
		{
			CommonUtil.UpdateNewIcon();
			PopupUI.instance.ShowOk(Localization.Localize(text));
		}
	}
}
