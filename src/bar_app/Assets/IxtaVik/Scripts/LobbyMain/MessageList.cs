/*
 * Drives the inbox screen: it fetches the message list from the server, parses it into
 * MessageData, sorts it by remaining time and shows one of two tabs, friend points or everything
 * else, in a grid of slot prefabs. Fetches are deferred: OnEnable raises isRequested_ and the next
 * Update sends the request, whose callback onSuccess fills allDataList_ and rebuilds the visible
 * dataList_. Reading one message or a whole tab goes through SendReadMessage, with isBlocked_
 * allowing one read in flight at a time. onSuccessRead applies the returned totals to
 * FriendManager.myData, shows reward popups and removes the read entries, while onErrorRead maps
 * server errors to popups.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using LitJson;

//==================================================
//
//  受信BOXリスト
//
//==================================================
[SceneMain(LobbyScene.Message)]
public class MessageList : SceneMain<MessageList> {
    public GameObject prefab = null;
    public UIButton receiveButton;
	public UICustomGrid grid;
	public UILabel titleLabel;
    public UISprite[] newIcons;
    public GameObject noneMsg;

    /// <summary>
    /// Set by OnEnable and by a no-messages read error; Update consumes it, so several requests
    /// within one frame become a single fetch.
    /// </summary>
    private bool isRequested_ = false;
    /// <summary>
    /// False between a fetch and its response, which makes UpdateUI return early so a tab switch
    /// cannot rebuild from the emptied lists.
    /// </summary>
    private bool isDataReceived_ = false;
    /// <summary>
    /// True while a read request is outstanding; each early return in SendReadMessage and both read
    /// callbacks clear it again.
    /// </summary>
    private bool isBlocked_ = false;
	/// <summary>
	/// Every parsed message, sorted; dataList_ holds the same objects filtered for the current tab,
	/// so removals have to go from both.
	/// </summary>
	private List<System.Object> allDataList_ = new List<System.Object>();
    private List<System.Object> dataList_ = new List<System.Object>();
	/// <summary>
	/// True shows every message that is not a FRIENDPOINT reward; false shows only FRIENDPOINT
	/// ones.
	/// </summary>
	private bool isGift_ = true;
	/// <summary>
	/// Captured by SendReadMessage from the message being read and used by onSuccessRead for
	/// popups, summon parsing and logging; when no listed message has the sn, reward_type_ is NONE
	/// and send_type_ keeps its previous value.
	/// </summary>
	private REWARD_TYPE reward_type_;
    private int send_type_;
    
    /// <summary>
    /// Re-enabling the screen schedules a fresh fetch and clears any leftover read lock.
    /// </summary>
    protected override void OnEnable () {
		base.OnEnable ();

        this.isRequested_ = true;
        this.isDataReceived_ = false;
        this.isBlocked_ = false;
    }

    /// <summary>
    /// Switching tabs filters the already loaded list again without a new request.
    /// </summary>
    private void OnActivate(bool bActive) {
		this.isGift_ = bActive;
		this.UpdateUI();
    }

    //===========================
    // 多重リクエスト回避用
    //===========================
    void Update() {
        if (this.isRequested_ == true) {
            this.SendGetMessageList();
            this.isRequested_ = false;
        }
    }

    //===========================
    // メール一覧取得
    //===========================
    void SendGetMessageList() {
        // Marking data as not received before clearing keeps UpdateUI from drawing the emptied
        // lists while the request is pending.
        this.isDataReceived_ = false;
        this.dataList_.Clear();
        this.allDataList_.Clear();

        string api = "messages";
        WWWUtil.instance.Get(api, this.gameObject, "onSuccess");
    }

    /// <summary>
    /// now is read where it appears, so keep_dt timers get the server time only when now precedes
    /// the messages array in the response; otherwise Setup receives 0.
    /// </summary>
    void onSuccess(string text) {
        this.isDataReceived_ = true;
        MessageData md = null;
        long now = 0;

        var reader = new JsonReader(text);
        while (reader.Read()) {
            if (reader.IsPropertyName("now")) now = reader.GetValueLong();
            else if (reader.IsPropertyName("messages")) {
                // Token loop over the messages array: an object start creates a MessageData, its
                // properties fill it, the object end appends it, and the array end leaves the
                // loop.
                while (reader.Read()) {
                    if (reader.IsArrayEndToken()) break;
                    if (reader.IsObjectStartToken()) {
                        md = new MessageData();
                    } else if (reader.IsObjectEndToken()) {
                        this.allDataList_.Add(md);
                    } else if (reader.IsPropertyToken()) {
                        if (reader.IsPropertyName("send_openid")) md.send_userid = reader.GetValue();
                        else if (reader.IsPropertyName("msg_type")) md.msg_type = reader.GetValueInt();
                        else if (reader.IsPropertyName("sn")) md.sn = reader.GetValueLong();
                        else if (reader.IsPropertyName("qty")) md.qty = reader.GetValueInt();
                        else if (reader.IsPropertyName("send_nick")) md.send_nick = reader.GetValue();
                        else if (reader.IsPropertyName("send_ctype")) md.send_ctype = reader.GetValueInt();
                        else if (reader.IsPropertyName("send_type")) md.send_type = reader.GetValueInt();
                        else if (reader.IsPropertyName("msg_value")) md.msg_value = reader.GetValueInt();
                        else if (reader.IsPropertyName("char_id")) md.char_id = reader.GetValueInt();
                        else if (reader.IsPropertyName("keep_dt")) md.timer.Setup(now, reader.GetValueLong());
                    }
                }
            }
        }

        // The unread count covers both tabs, taken before any filtering.
        FriendManager.SetUnreadMessage(this.allDataList_.Count);

        this.allDataList_.Sort(SortFunc);

        this.UpdateUI();
        this.UpdateNewIcons();
    }
    
    //===========================
    // NEW Icon のアップデート
    //===========================
    void UpdateNewIcons() {
        // Badges come from the full list, so both show regardless of the selected tab: newIcons[0]
        // lights for any non-FRIENDPOINT message and newIcons[1] for any FRIENDPOINT one, which
        // needs at least two entries in the array.
        foreach (UISprite icon in this.newIcons) icon.gameObject.SetActive(false);

        for (int ii = 0; ii < this.allDataList_.Count; ++ii) {
            var md = this.allDataList_[ii] as MessageData;
            if (md.msg_type != (int)REWARD_TYPE.FRIENDPOINT) this.newIcons[0].gameObject.SetActive(true);
            else this.newIcons[1].gameObject.SetActive(true);
        }
    }

	//===========================
	// UI アップデート
	//===========================
	void UpdateUI() {
        // Nothing to draw until onSuccess has run.
        if (this.isDataReceived_ == false) return;
		this.dataList_.Clear();
		for (int ii = 0; ii < this.allDataList_.Count; ++ii) {
			var data = this.allDataList_[ii] as MessageData;
            // Example: with isGift_ true, a COIN message gives true == !false and is kept, while a
            // FRIENDPOINT message gives true == !true and is skipped.
            if (this.isGift_ == !(data.msg_type == (int)REWARD_TYPE.FRIENDPOINT))
                this.dataList_.Add(data);
		}
        this.noneMsg.SetActive(this.dataList_.Count == 0);
        
		// Rebuilding the grid and resetting the parent draggable panel returns the list to its top
		// on every refresh or tab change.
		this.grid.SetDataList(this.prefab, this.dataList_);
		this.grid.repositionNow = true;

		// 上に戻す
		UIDraggablePanel panel = NGUITools.FindInParents<UIDraggablePanel>(this.grid.gameObject);
		panel.ResetPosition();

        this.UpdateButtonState();
		this.UpdateLabel();
	}

	void UpdateLabel() {
		if (this.isGift_) {
			this.titleLabel.text = Localization.LocalizeStaticCDN("LOBBYMAIN13");
		}
		else {
			this.titleLabel.text = Localization.LocalizeStaticCDN("LOBBYMAIN14");
		}
	}

    //===========================
    // 受取ボタンの状態更新
    //===========================
    void UpdateButtonState() {
		// Enabled only if the visible tab holds a non-JUST_MESSAGE entry rewarding COIN, CASH,
		// STAMINA or FRIENDPOINT; a tab holding only characters or equipment leaves it disabled.
		bool enabled = false;
		foreach(MessageData data in this.dataList_) {
			if ((data as MessageData).send_type == (int)MessageSendType.JUST_MESSAGE) continue;

			REWARD_TYPE msg_type = (REWARD_TYPE)(data as MessageData).msg_type;
			if (msg_type == REWARD_TYPE.COIN
				|| msg_type == REWARD_TYPE.CASH
				|| msg_type == REWARD_TYPE.STAMINA
				|| msg_type == REWARD_TYPE.FRIENDPOINT) {
				enabled = true;
				break;
			}
		}
		this.receiveButton.isEnabled = enabled;
    }

	/// <summary>
	/// Longest remaining time first. Example: remainTime values 100, 500 and 300 sort to 500, 300,
	/// 100; equal values return 0, and List.Sort may then place them in any order.
	/// </summary>
	public static int SortFunc(System.Object obj1, System.Object obj2) {
		MessageData data1 = obj1 as MessageData;
		MessageData data2 = obj2 as MessageData;
		if (data1.timer.remainTime > data2.timer.remainTime) return -1;
		else if (data1.timer.remainTime < data2.timer.remainTime) return 1;
		return 0;
	}

    /// <summary>
    /// Only the current tab's list is searched. The loop breaks right after removing, because
    /// continuing a foreach over a list just changed would throw.
    /// </summary>
    void RemoveMessage(long sn) {
        foreach (MessageData data in this.dataList_) {
            if (data.sn == sn) {
                this.grid.DeleteObject(data);
                this.dataList_.Remove(data);
                this.allDataList_.Remove(data);
                break;
            }
        }

        UpdateButtonState();
        // The grid is not rebuilt here; only the button state and the unread count follow the
        // removal.
        FriendManager.SetUnreadMessage(this.allDataList_.Count);
    }

    //===========================
    // 全て受取
    //===========================
    void SendReadAllMessages() {
		// Adds the visible tab's friend-point and stamina gifts to the current values to warn
		// before reading. Example: friendship 90, max 100, gifts of 5 and 10 give 95 then 105, so
		// ERROR29 shows and the check stops; the request below is sent either way.
		int fPoint = FriendManager.myData.friendship;
		int stamina = FriendManager.myData.life;
		foreach(MessageData data in this.dataList_) {
			if (data.msg_type == (int)REWARD_TYPE.FRIENDPOINT) {
				fPoint += data.qty;
				if (fPoint > FriendManager.myData.max_friendship_point) {
					PopupUI.instance.ShowOk(Localization.Localize("ERROR29"));
					break;
				}
			}
			else if (data.msg_type == (int)REWARD_TYPE.STAMINA) {
				stamina += data.qty;
				if (stamina > FriendManager.myData.max_life) {
					PopupUI.instance.ShowOk(Localization.Localize("SHOP24"));
					break;
				}
			}
		}
        
        // The tab decides which all-receive value is sent in place of a message sn.
        this.SendReadMessage(this.isGift_ == true ? (long)MessageSendType.ALL_RECEIVE : (long)MessageSendType.ALL_RECEIVE_FPOINT);
    }

    //===========================
    // メール受取
    //===========================
    void SendReadMessage(long sn) {
        // Drops the call while an earlier read is pending.
        if (this.isBlocked_ == true) return;
        this.isBlocked_ = true;

        // readData stays a fresh MessageData when no listed message matches, so the checks below
        // then use its default qty.
        var readData = new MessageData();
		this.reward_type_ = REWARD_TYPE.NONE;
        foreach (MessageData data in this.dataList_) {
            if (data.sn == sn) {
                readData = data;
				this.reward_type_ = (REWARD_TYPE)data.msg_type;
                this.send_type_ = data.send_type;
                break;
            }
        }
        // Refuses a single read that would push friendship or life over its maximum, releasing the
        // lock first so later reads still work. Example: life 9, qty 2, max_life 10 gives 11 > 10,
        // so SHOP24 shows and nothing is sent.
        if (this.reward_type_ == REWARD_TYPE.FRIENDPOINT && FriendManager.myData.friendship + readData.qty > FriendManager.myData.max_friendship_point) {
            this.isBlocked_ = false;
            PopupUI.instance.ShowOk(Localization.Localize("ERROR29"));
            return;
        }
        if (this.reward_type_ == REWARD_TYPE.STAMINA && FriendManager.myData.life + readData.qty > FriendManager.myData.max_life) {
            this.isBlocked_ = false;
            PopupUI.instance.ShowOk(Localization.Localize("SHOP24"));
            return;
        }

        string api = "readmessage?sn=" + sn;
        WWWUtil.instance.Get(api, this.gameObject, "onSuccessRead", "onErrorRead");
    }

    /// <summary>
    /// The response carries new totals, not amounts: each is compared with FriendManager.myData
    /// before being stored, which yields the gain. Example: coin 100 locally and 150 returned gives
    /// coin 50, plays the sound, reports 50, then stores 150.
    /// </summary>
    void onSuccessRead(string text) {
        long now = 0;
        long lifeChargeRemainTime = 0;
		long expBoosterRemainTime = 0;
        int count = 0;

		int coin = 0;
		int cash = 0;
		int life = 0;
		int fPoint = 0;
		int characterCtype = 0;
		int equipId = 0;
		int characterCsn = 0;
        List<long> sns = new List<long>();

		var reader = new JsonReader(text);
		while (reader.Read()) {
			if (reader.IsPropertyName("now")) now = reader.GetValueLong();
			else if (reader.IsPropertyName("coin")) {
				int resultCoin = reader.GetValueInt();
				coin = resultCoin - FriendManager.myData.coin;
				Plugins.thirdparty.trackCoin(resultCoin);
				if (resultCoin > FriendManager.myData.coin) {
					AudioManager.PlaySFX("event_cash");
					Plugins.GameCenter.ReportEvent(1,coin);
				}
				FriendManager.myData.coin = resultCoin;
			}
			else if (reader.IsPropertyName("cash")) {
				int resultCash = reader.GetValueInt();
				cash = resultCash - FriendManager.myData.cash;
				Plugins.thirdparty.trackCash(resultCash);
				if (resultCash > FriendManager.myData.cash) {
					AudioManager.PlaySFX("event_crystal");
				}
				FriendManager.myData.cash = resultCash;
			}
			else if (reader.IsPropertyName("life")) {
				int result = reader.GetValueInt();
				life = result - FriendManager.myData.life;
				Plugins.thirdparty.trackKey(result);
				if (result > FriendManager.myData.life) {
					AudioManager.PlaySFX("event_key");
				}
				FriendManager.myData.life = result;
			}
			else if (reader.IsPropertyName("lifecharge")) lifeChargeRemainTime = reader.GetValueLong();
			else if (reader.IsPropertyName("friendship_pnt")) {
				int result = reader.GetValueInt();
				fPoint = result - FriendManager.myData.friendship;
				Plugins.thirdparty.trackHeart(result);
            	if (fPoint > 0) {
                	AudioManager.PlaySFX("Heart_rev");
					NMLog.GetFPoint(fPoint);
            	}
				FriendManager.myData.friendship = result;
			}
            else if (reader.IsPropertyName("read_sn_list")) {
                // Collects the sn of every message the server marked read; count decides below
                // whether the scroll position is reset.
                while (reader.Read()) {
                    if (reader.IsArrayEndToken()) break;
                    if (reader.IsArrayStartToken()) continue;
                    else {
                    	sns.Add(reader.GetValueLong());
                    	count++;
                    }
                }
            }
			else if (reader.IsPropertyName("character")) {	// キャラクター受け取り
				// Fields are gathered until the object end, where the character is added and its
				// popup shown; a null value ends the loop with nothing added. ctype and csn live
				// outside this block because the chat check and logging use them later.
				int exp = 0;
				bool isNew = false;
				while (reader.Read()) {
					if (reader.IsValueNull()) break;
					if (reader.IsObjectEndToken()) {
						var charData = new CharacterData();
						charData.csn = characterCsn;
						charData.character = characterCtype;
						charData.exp = exp;
						FriendManager.AddMyCharacter(charData);
                        
						if (isNew == true) CharacterDataManager.SetHistoryNew(charData.character, true);
                        
                        RewardCharacterUI.ShowGachaResult(new int[]{ characterCtype }, null, false, false, false);
						break;
					}
					else if (reader.IsPropertyToken()) {
						if (reader.IsPropertyName("ctype")) characterCtype = reader.GetValueInt();
						else if (reader.IsPropertyName("csn")) characterCsn = reader.GetValueInt();
						else if (reader.IsPropertyName("new_char_hist")) isNew = reader.GetValueBoolean();
						else if (reader.IsPropertyName("exp")) exp = reader.GetValueInt();
					}
				}
			}
			else if (reader.IsPropertyName("item")) {	// 装備受け取り
				// Same pattern for an item; an EQUIPMENT message uses the plain equipment popup
				// and any other reward type the gacha-style one, both titled from reward_type_.
				long isn = 0;
				while (reader.Read()) {
					if (reader.IsValueNull()) break;
					if (reader.IsObjectEndToken()) {
						FriendManager.AddInventory(isn, equipId);
						if (this.reward_type_ == REWARD_TYPE.EQUIPMENT) 
							RewardItemUI.ShowEquipment(equipId, Localization.Localize("REWARDNAME" + (int)this.reward_type_), null, string.Empty);
						else 
							RewardItemUI.ShowEquipmentGacha(equipId, Localization.Localize("REWARDNAME" + (int)this.reward_type_), null, string.Empty);
						break;
					}
					else if (reader.IsPropertyToken()) {
						if (reader.IsPropertyName("isn")) {
							isn = reader.GetValueLong();
						}
						else if (reader.IsPropertyName("item_id")) {
							equipId = reader.GetValueInt();
						}						
					}
				}
			}
			else if (reader.IsPropertyName("max_today_pnt")) {
				if (reader.GetValueInt() == 1) {
                    PopupUI.instance.ShowOk(Localization.Localize("ERROR23"));
				}
			}
			else if (reader.IsPropertyName("fortune_qty")) {
				FriendManager.myData.fortune_qty = reader.GetValueInt();
				AudioManager.PlaySFX("event_lottery");
			} else if (reader.IsPropertyName("mission_list")) MissionManager.UpdateMissionList(reader, true, true);
			else if (reader.IsPropertyName("total_coin")) Plugins.GameCenter.ReportScore(PluginsGameCenter.eLeaderBoardID.CumulativeGold, reader.GetValueInt());	//累計ゴールド
            else if (reader.IsPropertyName("gameItem")) FriendManager.ParseMyOneshotItemData(reader);
			else if (reader.IsPropertyName("exp_booster_end_dt")) expBoosterRemainTime = reader.GetValueLong();
            else if (reader.IsPropertyName("char_summon_list")) FriendManager.ParseSummonList(reader, this.send_type_); // 召喚結果受け取り
            else if (reader.IsPropertyName("item_summon_list")) FriendManager.ParseSummonList(reader, 0); // 召喚結果受け取り
            else if (reader.IsPropertyName("honor_pnt")) FriendManager.myData.honor_pnt = reader.GetValueInt();
            else if (reader.IsPropertyName("survival_honor_pnt")) FriendManager.myData.conquest_pnt = reader.GetValueInt();
            else if (reader.IsPropertyName("pvp_honor_pnt")) FriendManager.myData.victory_pnt = reader.GetValueInt();
            else if (reader.IsPropertyName("today_friendship_pnt")) FriendManager.myData.today_friendship = reader.GetValueInt();
			else if (reader.IsPropertyName("unread_msg_cnt")) FriendManager.myData.unread_msg = reader.GetValueInt();
		}

        // 受け取ったメールを削除
        for (int ii = 0; ii < sns.Count; ++ii) {
            long sn = sns[ii];
            // The inner loop breaks right after removing, so shifted indexes are never used. A
            // grade 5 or higher character or item that arrived with a message of a different
            // reward type is announced in chat with GACHATKT before the entry goes.
            for (int jj = 0; jj < this.dataList_.Count; ++jj) {
                MessageData data = this.dataList_[jj] as MessageData;
                if (data != null && data.sn == sn) {
                    if (data.msg_type != (int)REWARD_TYPE.CHARACTER && characterCtype != 0
                        && CharacterDataManager.GetCharacterGrade(characterCtype) >= 5) {
                        ChatUI.SendChat("GACHATKT", characterCtype.ToString());
                    }
                    else
                    if (data.msg_type != (int)REWARD_TYPE.EQUIPMENT && equipId != 0) {
                        var eData = EquipDataManager.GetEquipData(equipId);
                        if (eData != null && eData.grade >= 5) {
                            ChatUI.SendChat("GACHATKT", equipId.ToString());
                        }
                    }
                    this.grid.DeleteObject(data);
                    this.dataList_.Remove(data);
                    this.allDataList_.Remove(data);
                    break;
                }
            }
        }
        
        this.UpdateNewIcons();
		this.UpdateButtonState();
		this.grid.repositionNow = true;
		// With more than one read the list jumps back to the top; a single read keeps the scroll
		// position.
		if (count > 1) {
			UIDraggablePanel panel = NGUITools.FindInParents<UIDraggablePanel>(this.grid.gameObject);
			panel.ResetPosition();
		}

        // The life charge timer is reset from the response's now, and a UI_UPDATE event is
        // dispatched so listeners can refresh shown totals.
        TimerManager.instance.SetupLifeChargeTimer(now, lifeChargeRemainTime);
        EventManager em = SingletonMono<EventManager>.Instance;
        em.dispatchEvent(new CustomEventObj(CustomEventObj.UI_UPDATE));
		// The exp booster timer is touched only when the response gave a positive value.
		if (expBoosterRemainTime > 0) TimerManager.instance.expBoosterData.Setup(now, expBoosterRemainTime);

        // The lock is released only after all parsing and list updates, and the empty placeholder
        // then reflects what is left in the tab.
        this.isBlocked_ = false;
        this.noneMsg.SetActive(this.dataList_.Count == 0);

		NMLog.GetMessageRewardItem(send_type_, characterCtype, equipId, coin, cash, life, fPoint, characterCsn);
    }

    void onErrorRead(string error) {
        // Known server error strings get their own popup; slot shortages offer a way to the Manage
        // scene through onMoveToManage.
        if ("not-enough-character-slot" == error) {
            RewardCharacterUI.Close();
           	PopupUI.instance.ShowCharacterError(this.gameObject, "onMoveToManage");
        }
        else if ("not-enough-inventory-slot" == error) {
            EquipmentSell.instance.ShowShop(Localization.Localize("ERROR37"), this.gameObject, "onMoveToManage");
        }
        else if ("max-today-pnt" == error) {
            PopupUI.instance.ShowOk(Localization.Localize("ERROR23"));
        }
        else if ("already-max-life" == error) {
            PopupUI.instance.ShowOk(Localization.Localize("ERROR45"));
        }
        else if ("punished-income" == error) {
            PopupUI.instance.ShowOk(FriendManager.GetPunishText(Punish.ZeroProfit));
        }
        else if ("no-messages" == error) {
            // No messages left on the server: a refetch is scheduled for the next Update instead
            // of a popup.
            this.isRequested_ = true;
        }
        else {
            // Any other error picks its text by absolute code. Example: code -12 reads
            // ERROR_COMMENT12 and formats it with -12; the popup's callback sends LoadTitle to
            // this object.
            int errorCode = Error.StringToCode(error);
            PopupUI.instance.ShowOk(string.Format(Localization.Localize(string.Format("ERROR_COMMENT{0}", Math.Abs(errorCode))), errorCode), this.gameObject, "LoadTitle");
        }
        // Cleared for every error so the inbox can be used again.
        this.isBlocked_ = false;
    }

    void onMoveToManage() {
		LobbySceneBase.SwitchSceneAsync(LobbyScene.Manage);
    }
}
