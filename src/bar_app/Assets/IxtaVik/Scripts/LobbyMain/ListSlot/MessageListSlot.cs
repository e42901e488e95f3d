/*
 * Renders one inbox entry as a list slot: assigning data stores the MessageData and rebuilds every
 * label and sprite from it. UpdateUI sets the reward and sender sprites first, then hides all
 * optional icons and picks a branch from send_type and msg_type. Each SetReward helper fills the
 * {0} of the localized MESSAGETYPE template and turns on only the icons it needs. The text is then
 * formatted a second time with qty, and a coroutine counts down the expiry. Reading and expiry are
 * reported by SendMessage to LobbySceneBase.instance.messageMain with the message's sn.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

//==================================================
//
//	メール表示
//
//==================================================
public class MessageListSlot : MonoBehaviour {
    public UILabel descLabel;
    public UILabel timeLabel;
    public UISprite iconSprite;
    public UISprite systemIconSprite;
    public UISprite rewardSprite;
    public UISprite rewardCharSprite; //< メッセージアイテムの右下に出るキャラアイコン
    public UISprite charSummonSprite;
    public UISprite equipSummonSprite;
    public UITexture textureItem;

    /// <summary>
    /// Null until the first assignment through data; every method below reads it, so the slot must
    /// get data before UpdateUI or the click handlers run.
    /// </summary>
    MessageData data_ = null;

    /// <summary>
    /// Setting this property does more than store: it rebuilds the whole slot and restarts the
    /// countdown, so assigning the same object again refreshes it.
    /// </summary>
    public MessageData data {
        get { return this.data_; }
        set { SetData(value); }
    }

    //===========================
    // ステータス表示
    //===========================
	void SetData(MessageData data) {
		this.data_ = data;
		this.UpdateUI();
	}

    /// <summary>
    /// Puts the character name for msg_value into {0} and shows that character's icon in the corner
    /// sprite; msg is passed by ref because UpdateUI formats it again afterwards.
    /// </summary>
    private void SetRewardCharacter(ref string msg) {  
        msg = string.Format(msg, CharacterDataManager.GetCharacterName(this.data.msg_value));
        this.rewardCharSprite.gameObject.SetActive(true);
        CommonUtil.SetCharacterIcon(rewardCharSprite, this.data.msg_value);
    }

    /// <summary>
    /// Same pattern for equipment keyed by msg_value; the texture is shown even when no EquipData
    /// is found, and it then keeps whatever image it had before.
    /// </summary>
    private void SetRewardEquipment(ref string msg) { 
        msg = string.Format(msg, EquipDataManager.GetEquipName(this.data.msg_value)); 
        this.textureItem.gameObject.SetActive(true);
        EquipData equip = EquipDataManager.GetEquipData(this.data.msg_value);
        if (equip != null) {
            CommonUtil.SetExtendEquipTexture(this.textureItem, equip.iconpath); 
        }
    }
    /// <summary>
    /// The name comes from msg_value through the ONESHOTITEMNAME key, but the icon path is built
    /// from char_id, so both fields are read for these messages.
    /// </summary>
    private void SetRewardOneshotItem(ref string msg) { 
        msg = string.Format(msg, Localization.Localize("ONESHOTITEMNAME" + this.data.msg_value)); 
        this.textureItem.gameObject.SetActive(true);
        CommonUtil.SetExtendOneshotItemIconTexture(this.textureItem, "ui/oneshotItemIcon/" + this.data.char_id + ".png"); 
    }

    /// <summary>
    /// Two-step format: the SUMMON2 template is filled with the character name from char_id and
    /// with qty, and that whole string becomes {0} of msg.
    /// </summary>
    private void SetRewardSummonCharacter(ref string msg) { 
        string str = string.Format(Localization.Localize("SUMMON2"), CharacterDataManager.GetCharacterName(this.data.char_id), this.data.qty) ;
        msg = string.Format(msg, str); 
        this.charSummonSprite.gameObject.SetActive(true); 
        this.rewardCharSprite.gameObject.SetActive(true); 
       CommonUtil.SetCharacterIcon(rewardCharSprite, this.data.char_id); 
    }

    /// <summary>
    /// Like the character summon, but the name comes from msg_value and the icon from its
    /// EquipData; the summon badge and the texture are both shown.
    /// </summary>
    private void SetRewardSummonEquipment(ref string msg) { 
        string str = string.Format(Localization.Localize("SUMMON2"), EquipDataManager.GetEquipName(this.data.msg_value), this.data.qty);
        msg = string.Format(msg, str);
        this.equipSummonSprite.gameObject.SetActive(true); 
        this.textureItem.gameObject.SetActive(true);
        EquipData equip = EquipDataManager.GetEquipData(this.data.msg_value);
        if (equip != null) {
            CommonUtil.SetExtendEquipTexture(this.textureItem, equip.iconpath);
        }
    }

    /// <summary>
    /// Fallback for reward types without their own helper: {0} gets the localized MESSAGE name of
    /// msg_type and the reward sprite is picked from msg_type and msg_value.
    /// </summary>
    private void SetRewardCommon(ref string msg) {
        msg = string.Format(msg, Localization.Localize("MESSAGE" + this.data.msg_type));
        this.rewardSprite.gameObject.SetActive(true);
        CommonUtil.SetSprite(this.rewardSprite, CommonUtil.GetRewardSpriteNewName((REWARD_TYPE)this.data.msg_type, this.data_.msg_value, false), 0.7f);
    }


    /// <summary>
    /// Order matters: the status and sender sprites are set first, then every optional icon is
    /// hidden, so a slot reused for other data keeps none of its earlier icons; each branch below
    /// turns back on only what it uses.
    /// </summary>
    void UpdateUI() {
		this.UpdateStatusUI();
		this.UpdateSendUI();

		string msg = Localization.Localize("MESSAGETYPE" + this.data.send_type);
        this.textureItem.gameObject.SetActive(false);
 		this.rewardCharSprite.gameObject.SetActive(false);
		this.rewardSprite.gameObject.SetActive(false);
 		this.charSummonSprite.gameObject.SetActive(false);
        this.equipSummonSprite.gameObject.SetActive(false); 
		this.iconSprite.gameObject.SetActive(false);
		this.systemIconSprite.gameObject.SetActive(true);

        // Each branch fills {0} of the MESSAGETYPE template; the URL case leaves it unfilled, so
        // any {0} in its template is taken by qty at the final format.
        switch ((MessageSendType)this.data.send_type) {
            case MessageSendType.MISSION:
                if (this.data.msg_type == (int)REWARD_TYPE.ITEM_BOX) { //一部の感謝アイテムは見た目が違う
                    msg = string.Format(msg, Localization.Localize("MESSAGE" + this.data.msg_type));
                    this.rewardSprite.gameObject.SetActive(true);
                    // A fixed sprite name replaces the reward-sprite lookup, so every ITEM_BOX
                    // mission message shows the same box art.
                    CommonUtil.SetSprite(this.rewardSprite, "message_christmasbox", 1f, true);
                } else if (this.data.msg_type == (int)REWARD_TYPE.CHARACTER) { 
                    SetRewardCharacter(ref msg); 
                } else if (this.data.msg_type == (int)REWARD_TYPE.EQUIPMENT) { 
                    SetRewardEquipment(ref msg);
                 } else if (this.data.msg_type == (int)REWARD_TYPE.GAMEITEM) { 
                    SetRewardOneshotItem(ref msg);
                } else SetRewardCommon(ref msg);
                break;
            case MessageSendType.USER_MSG: // User→User
                // Braces in the sender's name are doubled because msg goes through string.Format
                // again with qty below; an unescaped { or } from a nickname would be read as a
                // placeholder there.
                msg = string.Format(msg, GetName().Replace("{", "{{").Replace("}", "}}"), Localization.Localize("MESSAGE" + this.data.msg_type));
                // User messages show the sender's character icon from send_ctype in place of the
                // system icon.
                this.iconSprite.gameObject.SetActive(true);
                this.systemIconSprite.gameObject.SetActive(false);
                CommonUtil.SetCharacterIcon(iconSprite, data.send_ctype);
                this.rewardSprite.gameObject.SetActive(true);
                CommonUtil.SetSprite(this.rewardSprite, CommonUtil.GetRewardSpriteNewName((REWARD_TYPE)this.data.msg_type, data_.msg_value, false), 0.7f);
                break;
            case MessageSendType.MAX_LEVEL: // キャラ限界突破によるメール
                msg = string.Format(msg, CharacterDataManager.GetCharacterName(data.char_id));
                this.rewardSprite.gameObject.SetActive(true);
                CommonUtil.SetSprite(this.rewardSprite, CommonUtil.GetRewardSpriteNewName((REWARD_TYPE)this.data.msg_type, data_.msg_value, false), 0.7f);
                break;
            case MessageSendType.URL:
                break;
            case MessageSendType.FROM_GM:
            case MessageSendType.HONOR_PNT:
            case MessageSendType.MARKET:
            case MessageSendType.SURVIVAL_PNT:
            case MessageSendType.PVP_PNT:
            case MessageSendType.FRIEND_NUM:
            case MessageSendType.BUY_ACCUMULATE:
                // These senders reach every helper, including the two summon types; THEME_CLEAR
                // and FORTUNE_EVENT below only tell characters and equipment apart.
                switch ((REWARD_TYPE)this.data.msg_type) {
                    case REWARD_TYPE.CHARACTER: SetRewardCharacter(ref msg);  break;
                    case REWARD_TYPE.EQUIPMENT: SetRewardEquipment(ref msg); break;
                    case REWARD_TYPE.GAMEITEM: SetRewardOneshotItem(ref msg); break;
                    case REWARD_TYPE.CHARACTER_SUMMON: SetRewardSummonCharacter(ref msg); break;
                    case REWARD_TYPE.EQUIPMENT_SUMMON: SetRewardSummonEquipment(ref msg); break;
                    default: SetRewardCommon(ref msg); break;
                }
                break;
            case MessageSendType.THEME_CLEAR:
            case MessageSendType.FORTUNE_EVENT:
                switch ((REWARD_TYPE)this.data.msg_type) {
                    case REWARD_TYPE.CHARACTER: SetRewardCharacter(ref msg);  break;
                    case REWARD_TYPE.EQUIPMENT: SetRewardEquipment(ref msg); break;
                    default: SetRewardCommon(ref msg); break;
                }
                break;
            // Any other send type uses the character helper only for CHARACTER rewards; everything
            // else, equipment included, goes through SetRewardCommon.
            default:
                if (this.data.msg_type == (int)REWARD_TYPE.CHARACTER) SetRewardCharacter(ref msg);
                else SetRewardCommon(ref msg);
                break;
        }
        
        // Second pass over the already filled text with qty as its only argument, which is why
        // branch output must not carry stray braces.
        this.descLabel.text = string.Format(msg, this.data.qty);// 受取装備数など
        // StartCoroutine runs UpdateTime up to its first yield, so this LOBBY47 text stays only
        // when the expiry is beyond seven days; otherwise it is replaced at once.
        this.timeLabel.text = Localization.Localize("LOBBY47");

        // Stopping by name before starting leaves a single countdown even when data is assigned
        // several times.
        StopCoroutine("UpdateTime");
        StartCoroutine("UpdateTime");
    }

    /// <summary>
    /// A real friend found in FriendManager is shown as the nickname cut by CompactNickname with 7,
    /// then send_nick in parentheses; an unknown sender or non-friend gets send_nick alone.
    /// </summary>
    private string GetName() {
        var userData = FriendManager.FindUserData(data.send_userid);
        if (userData == null || userData.isRealFriend == false) {
            return data.send_nick;
        }
        else return CommonUtil.CompactNickname(userData.data.nickName, 7) + " (" + data.send_nick + ")";
    }

    IEnumerator UpdateTime() {
		// 604800 is seven days counted in the same units as remainTime.
		if (this.data.timer.remainTime > 60 * 60 * 24 * 7) {// 期限が7日より長いなら、残り時間は表示しない
			yield break;
		}
        while (true) {
            // Example: remainTime 3600 with 600 elapsed since timeStamp shows LOBBY46 followed by
            // 3000 formatted by GetShortKoreanTimeString; once elapsed reaches 3600 the message is
            // reported for removal and the loop ends.
            long elapsedTime = CommonUtil.GetCurrentTimestamp() - this.data.timer.timeStamp;
            if (elapsedTime >= this.data.timer.remainTime) {
                this.OnTimeOut();
                yield break;
            }
            this.timeLabel.text = Localization.Localize("LOBBY46") + TimerManager.GetShortKoreanTimeString((int)(this.data.timer.remainTime - elapsedTime));
            // Refreshes once a second until timeout, reassignment of data, or deactivation of the
            // slot object, which stops its coroutines.
            yield return new WaitForSeconds(1.0f);
        }
    }

    //===========================
    // ステータス表示アップデート
    //===========================
	void UpdateStatusUI() {
        // JUST_MESSAGE entries use a fixed sprite and others look the name up from msg_type and
        // msg_value; UpdateUI hides this sprite right after, and only branches that show it set it
        // again.
        string spriteName = "";
        if (data_.send_type == (int)MessageSendType.JUST_MESSAGE) {
            spriteName = "ico_send_box";
        }
        else {
			spriteName =  CommonUtil.GetRewardSpriteNewName((REWARD_TYPE)data_.msg_type, data_.msg_value, false);
		}
		CommonUtil.SetSprite(this.rewardSprite, spriteName, 0.7f);
	}

    //===========================
    // 送信主アイコンの表示アップデート
    //===========================
    void UpdateSendUI() {
        // Default icon for every send type not listed in the switch.
        var iconName = "ico_mss";
        switch (data.send_type) {
            case (int)MessageSendType.BINGO: iconName = "ico_mss_luckybox"; break;
            case (int)MessageSendType.UNITE_EVENT: iconName = "message_luckybag"; break;
            case (int)MessageSendType.RALLY: iconName = "dano_missionicon"; break;
            case (int)MessageSendType.BUY_ACCUMULATE: iconName = "ico_shopmss"; break;
        }
		CommonUtil.SetSprite(this.systemIconSprite, iconName, 2f, true);
    }

    //===========================
    // メール受取
    //===========================
    void OnClickRead() { this.SendRead(); }

    /// <summary>
    /// A CHARACTER reward whose msg_value differs from what CheckDummyCharacter returns for it is
    /// not read; the LOBBY48 tooltip appears at textureItem's position instead. Otherwise
    /// messageMain is asked by method name to run SendReadMessage with this sn, and
    /// DontRequireReceiver keeps the call silent if nothing handles it.
    /// </summary>
    void SendRead() {
        if (this.data.msg_type == (int)REWARD_TYPE.CHARACTER && this.data.msg_value != CharacterDataManager.CheckDummyCharacter(this.data.msg_value)) {
            TooltipUI.Show(Localization.Localize("LOBBY48"), string.Empty, this.textureItem.transform.position.x, this.textureItem.transform.position.y, this.iconSprite.transform.localScale.x*1.5f);
        }
        else LobbySceneBase.instance.messageMain.SendMessage("SendReadMessage", this.data.sn, SendMessageOptions.DontRequireReceiver);
    }

    //===========================
    // 残り時間が 0の処理
    //===========================
    void OnTimeOut() {
		// MessageList declares a RemoveMessage taking a long sn, the same name and argument sent
		// here.
		LobbySceneBase.instance.messageMain.SendMessage("RemoveMessage", this.data.sn, SendMessageOptions.DontRequireReceiver);
    }


    //===========================
    // チェック（非受け取り）
    //===========================
    bool CheckStaminaNotSendRead() {
        // True when a STAMINA reward would bring life to max_life or above. Example: life 8, qty
        // 2, max_life 10 gives 10 >= 10, so true.
        if (this.data.msg_type == (int)REWARD_TYPE.STAMINA && FriendManager.myData.life + this.data.qty >= FriendManager.myData.max_life) return true;
        return false;
    }
}
