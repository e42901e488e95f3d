/*
 * One row in the list of game friend candidates. Add asks for confirmation, then sends an
 * addfriend request. The reply decides whether the user is now a friend or a request is pending,
 * updates level and locale, sends a push notification and tells the parent to remove the row.
 * Visit opens the user info scene for this user.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameFriendInviteListSlot : MonoBehaviour {

	public UISprite iconSprite;
	public UILabel nameLabel;
	public UIButton visitBtn;
	public UIButton addBtn;

	/// <summary>
	/// Either the stored FriendManager record or the data that was passed in. Changes made here
	/// reach the stored record when one was found.
	/// </summary>
	UserData data_;

	void Start() {
	
	}

	void SetData( UserData data ) 
	{
		data_ = FriendManager.FindUserData(data.userid);	//닉네임이 바뀌었을 수도 있기때문에 레퍼런스에서 찾아옴
		
		if(data_==null) {
			data_ = data;
		}
		
		UpdateUI();
	}

	void UpdateUI() 
	{
		nameLabel.text = CommonUtil.CompactNickname(data_.nick, 6);
		CommonUtil.SetCharacterIcon( iconSprite,data_.character );
		// The add button shows only for users who are not friends and not the player.
		addBtn.gameObject.SetActive( !data_.isFriend && !FriendManager.IsMyUserId(data_.userid));
	}

	void ClickAdd() {
		PopupUI.instance.ShowOkCancel( string.Format( Localization.Localize("FRIEND1"),data_.nick ),gameObject,"SendAdd" );
	}

	void ClickVisit() {
		UserInfoMain.userData = data_;
		LobbySceneBase.SwitchSceneAsync(LobbyScene.UserInfo, false, null);
	}

	void SendAdd() {
		string url = "addfriend?fopenid=" + data_.userid;
		WWWUtil.instance.Get( url,gameObject,"onSuccessAdd","onFailAdd",true,true );
	}

	void onSuccessAdd(string text) {
			Debug.Log("[GameFriendInviteListSlot] onSuccessAdd");
		string friendUserId = string.Empty;

		LitJson.JsonReader reader = new LitJson.JsonReader( text );
		while( reader.Read() ) {
			if( JsonUtil.IsPropertyName( reader,"ret" ) ) {
				// A ret of 0 means the friendship took effect at once. Any other value leaves it
				// as a pending request.
				if( JsonUtil.GetValueInt( reader )==0 ) {
					PopupUI.instance.ShowOk( string.Format( Localization.Localize("FRIEND9"),data_.nick ),null );
					data_.buddystate = FRIEND_STATE.ISFRIEND;
					data_.isNew = true;
					NMLog.AddFriend(data_.userid, data_.nick);
					NMLog.InviteFriend( data_.userid );
				} else {
					PopupUI.instance.ShowOk( string.Format( Localization.Localize("FRIEND10"),data_.nick ),null );
					data_.buddystate = FRIEND_STATE.REQUEST;
					NMLog.RequestFriend( data_.userid, data_.nick );
				}
			} else if( JsonUtil.IsPropertyName( reader,"exp" ) ) {
				// The reply gives experience, which is turned into a level for this user's
				// character.
				data_.level = CharacterDataManager.GetLevel( JsonUtil.GetValueInt( reader ),data_.character );
			} else if( JsonUtil.IsPropertyName( reader,"f_pid" ) ) {
				Debug.Log("[GameFriendInviteListSlot] f_pid");
				// Collected for the push notification sent after parsing. It stays empty if the
				// reply has no f_pid.
				friendUserId = JsonUtil.GetValue( reader );
			} else if( JsonUtil.IsPropertyName( reader,"mission_list" ) ) {
				MissionManager.UpdateMissionList(reader, true, true, false);
			} else if( JsonUtil.IsPropertyName( reader,"locale" ) ) {
				data_.locale = JsonUtil.GetValue( reader );
			}
		}

		List<string> arr = new List<string>();
		arr.Add( friendUserId );
		// Sent whatever the ret result was, using the locale that may have been updated from this
		// reply.
		NotificationManager.sendPushNotification(NOtificationStringTag.FRIEND_PUSH, 
												data_.locale,
									arr, 
									NotificationManager.PUSH_NOTIFICATION.ePUSH_NOTIFICATION_FRIENDINVITE);

		// 추천 친구를 통해 보냈을 경우 친구목록에서 삭제하지 않고 추천 친구를 다시 전송할 수 있음.
		if( FriendManager.FindUserData( data_.userid )==null ) {
			// Users not yet known to FriendManager are added, and only then is the invite event
			// tracked.
			FriendManager.AddFriend( data_ );
			
			Plugins.thirdparty.AdjustTrackEvent ( PluginsThirdParty.ADJUST_EVENT_INVITE_INGAME_FRIEND);
		}
		
		// The parent list gets a DeleteObject message; no error occurs if nothing handles it.
		transform.parent.SendMessage( "DeleteObject",data_,SendMessageOptions.DontRequireReceiver );
	}

	void onFailAdd(string error) {
	
		// Each known error string maps to its own popup. Any other error shows nothing.
		if( "already-friend"==error ) {
			PopupUI.instance.ShowOk( string.Format( Localization.Localize("FRIEND2"),data_.nick ),null );
		} else if( "already-request"==error ) {
			PopupUI.instance.ShowOk( string.Format( Localization.Localize("FRIEND3"),data_.nick ),null );
		} else if( "max-request"==error ) {
			PopupUI.instance.ShowOk( Localization.Localize("FRIEND4"),null );
		} else if( "max-friend"==error ) {
			PopupUI.instance.ShowOk( Localization.Localize("FRIEND8"),null );
		} else if( "friend-cannot-recv"==error ) {
			PopupUI.instance.ShowOk( string.Format( Localization.Localize("FRIEND5"),data_.nick ),null );
		} else if( "cooltime"==error ) {
			PopupUI.instance.ShowOk( Localization.Localize("FRIEND6"),null );
		}

	}
}
