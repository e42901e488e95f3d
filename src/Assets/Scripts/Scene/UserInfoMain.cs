/*
 * Shows another user's profile screen: balances, nickname, picture, three character slots and
 * league emblems, with buttons to add the user as a friend or send a heart. The static userData
 * must be set before the scene is enabled, since OnEnable calls Refresh, which requests friendinfo
 * and routes the reply to onSuccess; that parses slot serials and characters into fields and then
 * calls UpdateUI. Adding goes ClickAdd, SendAdd, then onSuccessAdd or onFailAdd; sending goes
 * ClickSend, SendFriendshipPoint, then onSuccessSend or onFailSend. The send cooldown lives in
 * userData.send_timer, checked by IsSendable and counted down by the UpdateTimer coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

// 프로필

[CustomAttributes.SceneMainAttribute(LobbyScene.UserInfo)]
public class UserInfoMain : SceneMain<UserInfoMain> {

	public UILabel cashLabel;
	public UILabel coinLabel;
	public UILabel friendPointLabel;
	public LobbyCharacterView characterView;
	/// <summary>
	/// nameLabel and gradeGauges are indexed 0 to 2 by the slot loops, so each needs at least three
	/// entries.
	/// </summary>
	public UILabel[] nameLabel;
	public UIImageGauge[] gradeGauges;
	public UITexture profileTexture;
	public UILabel nickLabel;
	public UISprite kakaoSprite;
	public UIButton addButton;
	public GameObject friendInfo;
	public UIButton sendButton;
	public GameObject timeObjectPoint;

	/// <summary>
	/// Characters from the last reply's characters entry; cleared and refilled by
	/// ParseCharacterList.
	/// </summary>
	public List<CharacterData> character_list = new List<CharacterData>();

	/// <summary>
	/// Character serial shown in slot 1; 0 means the slot is empty, since GetCharacterData returns
	/// null for 0. slot2csn_ and slot3csn_ do the same for slots 2 and 3.
	/// </summary>
	private int csn_ = 0;
	private int slot2csn_ = 0;
	private int slot3csn_ = 0;
	/// <summary>
	/// The user being viewed, shared statically and set from outside; Reset and OnDestroy null it,
	/// after which Refresh does nothing.
	/// </summary>
	public static UserData userData = null;
	/// <summary>
	/// When true the profile picture is not loaded; onSuccess forces it false for users
	/// FriendManager reports as real friends.
	/// </summary>
	private bool block_info_;
    /// <summary>
    /// A guest is shown a disabled add button and no send button.
    /// </summary>
    private bool is_guest_;
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null while no instance exists.
    /// </summary>
    public static UserInfoMain instance {get; private set;}


	/// <summary>
	/// Indexed 0 to 2 for the pvp_league, survival_league and boss_league values of the reply.
	/// </summary>
	public UISprite[] leagueEmblem;

	protected override void Awake() {
		base.Awake();
		friendInfo.SetActive (false);
		
		for (int i = 0; i < 3; i++) {
			gradeGauges[i].SetCount (0);
		}

        instance = this;
    }
	
	public void Refresh() {
		if(userData==null) return;
		if(string.IsNullOrEmpty(userData.userid)) return;
		Debug.Log(userData.userid);
		string url = "friendinfo?fopenid="+userData.userid;
		// onSuccess is named by string here, so the method name and this string must stay in step.
		WWWUtil.instance.CachedGet(url, gameObject, "onSuccess", string.Empty, 900f);
	}
	
	protected override void OnEnable() {
		base.OnEnable();
		Refresh();
	}

    void OnDestroy()
    {
        instance = null;
        userData = null;
    }
	
	/// <summary>
	/// Clears the view so the next opening does not show the previous user.
	/// </summary>
	void OnBack() {
		Reset();
	}
	
	private void Reset() {
		userData = null;
		for (int i = 0; i < 3; i++) {
			// Character 0 loads an empty slot, as UpdateUI also does for missing slots.
			characterView.LoadCharacter(i + 1, 0, false);
			nameLabel[i].text = string.Empty;
			gradeGauges[i].SetCount(0);
		}
		profileTexture.transform.parent.gameObject.SetActive(false);
		profileTexture.mainTexture = null;
		nickLabel.text = string.Empty;
		kakaoSprite.gameObject.SetActive(false);
	}

	/// <summary>
	/// Only keys present in the reply are written, so slot serials and flags missing from it keep
	/// their values from an earlier reply.
	/// </summary>
	void onSuccess(string text) {
		JsonReader reader = new JsonReader(text);
		while(reader.Read())
		{
			if(JsonUtil.IsPropertyName(reader, "detail")) {
				// Reads the tokens of the detail object until its end; ParseCharacterList consumes
				// the nested characters array itself, so its object ends never reach this break.
				while(reader.Read()) {
					if(JsonUtil.IsObjectEndToken(reader)) {
						break;
					}
					
					if(JsonUtil.IsPropertyToken(reader)) {
						if(JsonUtil.IsPropertyName(reader, "csn")) {
							csn_ = JsonUtil.GetValueInt(reader);
						} else if(JsonUtil.IsPropertyName(reader, "slot2_csn")) {
							slot2csn_ = JsonUtil.GetValueInt(reader);
						} else if(JsonUtil.IsPropertyName(reader, "slot3_csn")) {
							slot3csn_ = JsonUtil.GetValueInt(reader);
						} else if(JsonUtil.IsPropertyName(reader, "img_url")) {
							// A picture URL already on userData takes priority; the reply's URL is
							// decrypted only when none is set.
							if(string.IsNullOrEmpty(userData.data.pictureUrl)) {
								userData.data.pictureUrl = CryptUtil.AESDecryptURL(JsonUtil.GetValue(reader));								
							}
						} else if(JsonUtil.IsPropertyName(reader, "block_info")) {
							block_info_ = JsonUtil.GetValueBoolean(reader);
                        } else if (JsonUtil.IsPropertyName(reader, "is_guest")) {
                            is_guest_ = JsonUtil.GetValueBoolean(reader);
                        } else if (JsonUtil.IsPropertyName(reader, "characters")) {
							ParseCharacterList(reader);
						} else if(JsonUtil.IsPropertyName(reader, "hunt_pnt")) {
							userData.hunt_score = JsonUtil.GetValueInt(reader);
						} else if(JsonUtil.IsPropertyName(reader, "survival_score")) {
							userData.survival_score = JsonUtil.GetValueInt(reader);
						} 
						else if(JsonUtil.IsPropertyName(reader, "pvp_league")) {
							// Emblem sprite names are built from the league number, e.g. 3 gives
							// emb_3b.
							leagueEmblem[0].spriteName = string.Format("emb_{0}b", JsonUtil.GetValueInt(reader));
						}
						else if(JsonUtil.IsPropertyName(reader, "survival_league")) {
							leagueEmblem[1].spriteName = string.Format("emb_{0}b", JsonUtil.GetValueInt(reader));
						}
						else if(JsonUtil.IsPropertyName(reader, "boss_league")) {
							leagueEmblem[2].spriteName = string.Format("emb_{0}b", JsonUtil.GetValueInt(reader));
						}
					}
				}
			}
		}
		
		// Takes the character type of the slot 1 character, which UpdateUI passes to the picture
		// loader; if csn_ matches no character, userData.character is left as it was.
		int index = character_list.FindIndex(x => x.csn == csn_);
		if(index >= 0) {
			userData.character = character_list[index].character;
		}

		if(FriendManager.IsMyRealFriend(userData.userid)) {
			block_info_ = false;
		}

		// FriendManager gets the final say on the picture URL, with the current one passed in.
		userData.data.pictureUrl = FriendManager.FindUserPictureURL(userData.userid, userData.data.pictureUrl);
		
		UpdateUI();
	}

	/// <summary>
	/// Accepts either an array of character objects or a single object: when no array start has
	/// been seen, reading stops after the first object ends.
	/// </summary>
	private void ParseCharacterList(JsonReader reader) {
		character_list.Clear();
		
		CharacterData characterData = null;
		bool isArray = false;
		while(reader.Read()) {
			if(JsonUtil.IsArrayStartToken(reader)) {
				isArray = true;
			}
			
			if(JsonUtil.IsArrayEndToken(reader)) {
				break;
			}
			
			if(JsonUtil.IsObjectStartToken(reader)) {
				characterData = new CharacterData();
			} else if(JsonUtil.IsObjectEndToken(reader)) {
				character_list.Add(characterData);
				if(!isArray) break;
			} else if(JsonUtil.IsPropertyToken(reader)) {
				if(JsonUtil.IsPropertyName(reader, "exp")) {
					characterData.exp = JsonUtil.GetValueInt(reader);
				} else if(JsonUtil.IsPropertyName(reader, "enchant_lv")) {
					characterData.enchant_lv = JsonUtil.GetValueInt(reader);
				} else if(JsonUtil.IsPropertyName(reader, "csn")) {
					characterData.csn = JsonUtil.GetValueInt(reader);
				} else if(JsonUtil.IsPropertyName(reader, "ctype")) {
					characterData.character = JsonUtil.GetValueInt(reader);
				} else if(JsonUtil.IsPropertyName(reader, "weapon_item_id")) {
					characterData.weapon_item_id = JsonUtil.GetValueInt(reader);
				} else if(JsonUtil.IsPropertyName(reader, "armor_item_id")) {
					characterData.armor_item_id = JsonUtil.GetValueInt(reader);
				} else if(JsonUtil.IsPropertyName(reader, "necklace_item_id")) {
					characterData.necklace_item_id = JsonUtil.GetValueInt(reader);
				} else if(JsonUtil.IsPropertyName(reader, "ring_item_id")) {
					characterData.ring_item_id = JsonUtil.GetValueInt(reader);
				} else if(JsonUtil.IsPropertyName(reader, "weapon_enchant_lv")) {
					characterData.weapon_enchant_lv = JsonUtil.GetValueInt(reader);
				} else if(JsonUtil.IsPropertyName(reader, "armor_enchant_lv")) {
					characterData.armor_enchant_lv = JsonUtil.GetValueInt(reader);
				} else if(JsonUtil.IsPropertyName(reader, "necklace_enchant_lv")) {
					characterData.necklace_enchant_lv = JsonUtil.GetValueInt(reader);
				} else if(JsonUtil.IsPropertyName(reader, "ring_enchant_lv")) {
					characterData.ring_enchant_lv = JsonUtil.GetValueInt(reader);
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds every visible part from FriendManager.myData, userData and the parsed slots;
	/// onSuccessSend also calls it after a send.
	/// </summary>
	private void UpdateUI() {
		MyData myData = FriendManager.myData;

		if(myData.cash >= 0) {
			cashLabel.text = CommonUtil.GetNumFromLanguage(myData.cash);
		} else {
			cashLabel.text = "-";
		}
		
		coinLabel.text = CommonUtil.GetNumFromLanguage(myData.coin);
		friendPointLabel.text = myData.friendship + "/" + myData.max_friendship_point;
	
		profileTexture.transform.parent.gameObject.SetActive(true);
		// With block_info_ set, the picture frame is shown but no image is loaded into it.
		if(!block_info_)
			SingletonMono<ImageCacheLoader>.Instance.LoadImage(userData.data.pictureUrl, profileTexture, userData.userid,userData.character);
		nickLabel.text = userData.nick;
		kakaoSprite.gameObject.SetActive(userData.isRealFriend);
		addButton.gameObject.SetActive(false);

		sendButton.gameObject.SetActive(false);
		timeObjectPoint.SetActive (false);
		// Own profile or guest gets a disabled add button; a friend gets the heart send button
		// through UpdateButton; any other non-dummy user gets an add button enabled unless a
		// request is already pending; a dummy friend gets neither.
		if(FriendManager.IsMyUserId(userData.userid) || is_guest_) {
			addButton.gameObject.SetActive(true);
			addButton.isEnabled = false;
		} else if(userData.isRealFriend || userData.buddystate == FRIEND_STATE.ISFRIEND) {
			UpdateButton();
		} else if(!userData.isDummyFriend) {
			addButton.gameObject.SetActive(true);
			addButton.isEnabled = userData.buddystate != FRIEND_STATE.REQUEST;
		}

		// Keeps friendInfo and the add button's tween in step with the enabled state chosen above.
		if(addButton.gameObject.activeSelf) {
			if(addButton.isEnabled) {
				EnableButton();
			} else {
				DisableButton();
			}
		}
		
		for (int i = 0; i < 3; i++) {
			CharacterData character = GetCharacterDataBySlotIndex(i + 1);
			if(character != null) {
				characterView.LoadCharacter(i + 1, character.character, false);
				// Bracketed hex codes color the text: the localized level word and level, e.g. 12,
				// in one color, then the name in white.
				nameLabel[i].text = "[EEAC4D]" + Localization.Localize("PRIVETOR_COMMON_LEVEL") + character.level + " [FFFFFF]" + character.name;
				gradeGauges[i].SetCharacter(character.character);
			} else {
				characterView.LoadCharacter(i + 1, 0, false);
				nameLabel[i].text = string.Empty;
				gradeGauges[i].SetCount(0);
			}
		}
	}

	/// <summary>
	/// Slots are numbered 1 to 3; any other number maps to serial 0 and so returns null.
	/// </summary>
	public CharacterData GetCharacterDataBySlotIndex(int slotIndex) {
		int csn = 0;
		if(slotIndex == 1) {
			csn = csn_;
		} else if(slotIndex == 2) {
			csn = slot2csn_;
		} else if(slotIndex == 3) {
			csn = slot3csn_;
		}
		
		return GetCharacterData(csn);
	}
	
	/// <summary>
	/// Linear search of character_list; serial 0 is treated as no character.
	/// </summary>
	public CharacterData GetCharacterData(int csn) {
		if(csn == 0) {
			return null;
		}
		
		foreach(var data in character_list) {
			if(data.csn == csn) {
				return data;
			}
		}
		
		return null;
	}
	
	void ClickAdd() {
		// SendAdd is named by string as the popup's callback.
		PopupUI.instance.ShowOkCancel(string.Format(Localization.Localize("FRIEND1"), userData.nick), gameObject, "SendAdd");
	}
	
	void SendAdd() {
		string url = "addfriend?fopenid="+userData.userid;
		WWWUtil.instance.Get(url, gameObject, "onSuccessAdd", "onFailAdd", true, true);
	}
	
	/// <summary>
	/// ret 0 means the user is now a friend; any other value means a request was left pending.
	/// </summary>
	void onSuccessAdd(string text) {
        string openid = string.Empty;

		JsonReader reader = new JsonReader(text);
		while(reader.Read()) {
			if(JsonUtil.IsPropertyName(reader, "ret")) {
				if(JsonUtil.GetValueInt(reader) == 0) {
					PopupUI.instance.ShowOk(string.Format(Localization.Localize("FRIEND9"), userData.nick));
					userData.buddystate = FRIEND_STATE.ISFRIEND;
					userData.isNew = true;

                    NMLog.AddFriend(userData.userid, userData.nick);
                } else {
					PopupUI.instance.ShowOk(string.Format(Localization.Localize("FRIEND10"), userData.nick));
					userData.buddystate = FRIEND_STATE.REQUEST;
                    NMLog.RequestFriend(userData.userid, userData.nick);
                }
			} else if(JsonUtil.IsPropertyName(reader, "exp")) {
				// The level is derived from the returned exp for the viewed user's current
				// character.
				userData.level = CharacterDataManager.GetLevel(JsonUtil.GetValueInt(reader), userData.character);
			} else if(JsonUtil.IsPropertyName(reader, "mission_list")) {
				MissionManager.UpdateMissionList(reader, true, true, false);
			} else if(JsonUtil.IsPropertyName(reader, "f_pid")) {
                openid = JsonUtil.GetValue(reader);
            } else if(JsonUtil.IsPropertyName(reader, "locale")) {
                userData.locale = JsonUtil.GetValue(reader);
            }
		}
		
		// The add button is disabled after any successful reply, whether the friendship took
		// effect or stays a request.
		DisableButton();

		// The user is added to FriendManager's list only once, and the invite event is tracked
		// only on that first add.
		if(FriendManager.FindUserData(userData.userid) == null) {
			FriendManager.AddFriend(userData);
			Plugins.thirdparty.AdjustTrackEvent (PluginsThirdParty.ADJUST_EVENT_INVITE_INGAME_FRIEND);
		}

        //친추시도에서도 푸시 보내도록 변경
        List<string> pids = new List<string>();
        // openid comes from the reply's f_pid and stays empty when that key is missing.
        pids.Add(openid);
        NotificationManager.sendPushNotification(NOtificationStringTag.FRIEND_PUSH, userData.locale, pids, NotificationManager.PUSH_NOTIFICATION.ePUSH_NOTIFICATION_FRIENDINVITE);


    }

	/// <summary>
	/// Maps server error strings to popups; any other string shows nothing.
	/// </summary>
	void onFailAdd(string error) {
		if("already-friend" == error) {
			PopupUI.instance.ShowOk(string.Format(Localization.Localize("FRIEND2"), userData.nick));
		} else if("already-request" == error) {
			PopupUI.instance.ShowOk(string.Format(Localization.Localize("FRIEND3"), userData.nick));
		} else if("max-request" == error) {
			PopupUI.instance.ShowOk(Localization.Localize("FRIEND4"));
		} else if("max-friend" == error) {
			PopupUI.instance.ShowOk(Localization.Localize("FRIEND8"));
		} else if("friend-cannot-recv" == error) {
			PopupUI.instance.ShowOk(string.Format(Localization.Localize("FRIEND5"), userData.nick));
		} else if("cooltime" == error) {
			PopupUI.instance.ShowOk(Localization.Localize("FRIEND6"));
		}
	}

	void ClickSend() {
		// Order matters: a full stored heart count blocks with a plain notice, a used-up daily
		// count asks for confirmation through onAllSendHeart, and only otherwise is the heart sent
		// directly.
		if(FriendManager.myData.friendship >= FriendManager.myData.max_friendship_point) {
			PopupUI.instance.ShowOk(string.Format(Localization.Localize("FRIEND48"), FriendManager.myData.max_friendship_point), gameObject);
		} else if(FriendManager.myData.today_friendship >= FriendManager.myData.max_friendship_point) {
			PopupUI.instance.ShowOkCancel(string.Format(Localization.Localize("FRIEND59"), FriendManager.myData.max_friendship_point, FriendManager.myData.today_friendship), gameObject, "onAllSendHeart");
		} else {
			SendFriendshipPoint();
		}
	}
	

	void SendFriendshipPoint() {
		// The type parameter is 1 for a real friend and 0 otherwise.
		int relation_type = FriendManager.IsMyRealFriend(userData.userid) ? 1 : 0;
		string url = "sendfriendshippnt?fopenid="+userData.userid;
		url += "&type="+relation_type;
		WWWUtil.instance.Get(url, gameObject, "onSuccessSend", "onFailSend", true, true);
	}
	
	void onSuccessSend(string text) {
		bool message_blocked = false;

		JsonReader reader = new JsonReader(text);
		while(reader.Read()) {
			if(JsonUtil.IsPropertyName(reader, "block-message?")) {
				message_blocked = JsonUtil.GetValueBoolean(reader);
			} else if(JsonUtil.IsPropertyName(reader, "mission_list")) {
				MissionManager.UpdateMissionList(reader, true, true, false);
			} else if(JsonUtil.IsPropertyName(reader, "friendship_send_cnt")) {
				Plugins.GameCenter.ReportScore(PluginsGameCenter.eLeaderBoardID.TotalNumberOfSendingFriendPoint, JsonUtil.GetValueInt(reader));

			} else if (JsonUtil.IsPropertyName(reader, "friendship_pnt"))
			{

				int giftCnt = JsonUtil.GetValueInt(reader);
				Plugins.thirdparty.trackHeart (giftCnt);

				// The returned friendship_pnt replaces the player's own heart count, which
				// UpdateUI shows next.
				FriendManager.myData.friendship = giftCnt;
			}

		}
		userData.message_blocked = message_blocked;
		
		// Restarts the cooldown: with remainTime 1 and timeStamp now + 1, IsSendable computes 1 +
		// (now - timeStamp), which is 0 right now and grows by one per timestamp unit.
		userData.send_timer.remainTime = 1;
		userData.send_timer.timeStamp = 1 + CommonUtil.GetCurrentTimestamp();
		
		UpdateButton();
		AudioManager.PlaySFX("Heart_send");
		UpdateUI();

		// A social request is sent only when connected, the receiver does not block messages and
		// the user is a real friend.
		if(Plugins.FenretoS.isFacebookConnected && !userData.isMessageBlocked && userData.isRealFriend) {
			SendSocialMessage();
		}

		if(!TutorialUI.IsPlaying()) {
			MissionSuccessPopupUI.instance.Show();
		}

        NMLog.GiftFPoint(userData.data.openid, userData.isRealFriend ? SharedData.fb_friendship_point : SharedData.game_friendship_point);
    }

	/// <summary>
	/// Every failure still starts the cooldown and plays the send sound; only max-today-pnt also
	/// shows a tooltip.
	/// </summary>
	void onFailSend(string error) {
		if("max-today-pnt" == error) {
			userData.send_timer.remainTime = 1;
			userData.send_timer.timeStamp = 1 + CommonUtil.GetCurrentTimestamp();

			UpdateButton();
			AudioManager.PlaySFX("Heart_send");


			TooltipUI.Show(string.Format(Localization.Localize("FRIEND47"), FriendManager.myData.max_friendship_point),string.Empty);

		} else {
			userData.send_timer.remainTime = 1;
			userData.send_timer.timeStamp = 1 + CommonUtil.GetCurrentTimestamp();
			
			UpdateButton();
			AudioManager.PlaySFX("Heart_send");
		}
	}
	
	void SendSocialMessage() {
		Debug.Log("userinfo SendSocialMessage start");
		Plugins.FenretoS.FacebookRequest(userData.data.fbid, Localization.Localize("FB_REQUEST_MESSAGE"), string.Format(Localization.Localize("FRIEND24"), FriendManager.myData.data.nickName));
	}
	
	/// <summary>
	/// remainTime 0 means no send is pending. Example: after a send at timestamp 1000, timeStamp is
	/// 1001 and remainTime 1, so at 1060 elapsed is 1 + 59 = 60, and sending reopens once that
	/// exceeds CommonData.friendpointCooltime.
	/// </summary>
	bool IsSendable() {
		if(userData.send_timer.remainTime == 0) {
			return true;
		}
		
		long elapsed = userData.send_timer.remainTime + (CommonUtil.GetCurrentTimestamp() - userData.send_timer.timeStamp);
		return elapsed > CommonData.friendpointCooltime;
	}

	
	/// <summary>
	/// Acts only when myData.enabled_gift_cash is set. Stopping UpdateTimer first keeps at most one
	/// countdown running; a friend who can send gets the button, otherwise the countdown starts.
	/// </summary>
	void UpdateButton() {
		if(FriendManager.myData.enabled_gift_cash)
		{
			StopCoroutine("UpdateTimer");
			sendButton.gameObject.SetActive(false);
			timeObjectPoint.SetActive(false);

			if(userData.isFriend) {
				if(IsSendable()) {
					sendButton.gameObject.SetActive(true);
				}
				else{
					StartCoroutine("UpdateTimer");
				}
			}
		}

	}
	
	/// <summary>
	/// Ticks once a second, showing the remaining cooldown as cooldown minus elapsed, and hands
	/// back to UpdateButton once IsSendable turns true.
	/// </summary>
	IEnumerator UpdateTimer() {
		timeObjectPoint.SetActive(true);
		UILabel label = timeObjectPoint.GetComponentInChildren<UILabel>();
		
		while(true) {
			if(IsSendable()) {
				UpdateButton();
				yield break;
			}
			
			long elapsed = userData.send_timer.remainTime + (CommonUtil.GetCurrentTimestamp() - userData.send_timer.timeStamp);
			label.text = TimerManager.GetVeryShortKoreanTimeString(CommonData.friendpointCooltime - (int)elapsed);
			
			yield return new WaitForSeconds(1);
		}
	}
	
	/// <summary>
	/// Reverse of GetCharacterDataBySlotIndex: returns the slot 1 to 3 holding the serial, or 0
	/// when none does.
	/// </summary>
	public int GetUsingSlot(int csn) {
		if(csn == csn_) {
			return 1;
		} else if(csn == slot2csn_) {
			return 2;
		} else if(csn == slot3csn_) {
			return 3;
		}
		return 0;
	}

	/// <summary>
	/// Both helpers expect the add button's first child to carry a TweenScale; enabling starts its
	/// animation and shows friendInfo.
	/// </summary>
	private void EnableButton(){
		addButton.isEnabled = true;
		friendInfo.SetActive(true);
		TweenScale tween = addButton.transform.GetChild(0).GetComponent<TweenScale>();
		tween.enabled = true;
	}
	
	private void DisableButton(){
		addButton.isEnabled = false;
		friendInfo.SetActive(false);
		TweenScale tween = addButton.transform.GetChild(0).GetComponent<TweenScale>();
		// Disabling stops the tween and puts a fixed scale back, so the child is not left
		// mid-animation.
		tween.gameObject.SetLocalScale(142, 146);
		tween.enabled = false;
	}
}
