/*
 * One monster cell on a theme page. It shows the character's icon and grade plus disabled,
 * max-level, new and reward markers. On click it either requests the theme reward from the server
 * or dispatches a slot-selection event that HistoryMain uses to open the info panel. A cell that
 * IsHistoryRewardID marks as the theme's reward cell takes its state from whether every other
 * character in the theme is opened. A successful reward reply is parsed into a character, which is
 * added to the player's characters and shown in a reward popup.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

using Rappelz;

public class HistoryMonsterSlot : MonoBehaviour
{
    public UISprite iconSprite;
    public UISprite disabledSprite;
    public UISprite newSprite;
    public UISprite maxLvSprite;
    
    public UISprite rewardSprite;
    public UIImageGauge gradeGauge;
    public GameObject rewardEffect;

    /// <summary>
    /// Set when a reward request is sent, so later clicks send no second request; nothing in this
    /// class clears it.
    /// </summary>
    bool clickReward = false;

    CharacterTheme theme_ = 0;
    int id_ = 0;

    void OnEnable()
    {
        // An id_ of 0 means SetData has not run yet, so there is nothing to refresh.
        if (id_ != 0)
        {
            UpdateState();
        }
    }

    public void SetData(int id, CharacterTheme theme)
    {
        // A negative id hides the cell and keeps its earlier data.
        if (id < 0)
        {
            gameObject.SetActive(false);
            return;
        }
        id_ = id;

        theme_ = theme;

        CommonUtil.SetCharacterIcon(iconSprite, id_);
        gradeGauge.SetCharacter(id);
        
        UpdateState();

        // When the scene was opened for a specific character, the matching cell clicks itself so
        // its info opens at once.
        if(HistoryMain.eOpenType == eHistoryOpenPath.eOPENPATH_CHARACTER_OPEN)
        {
            if(HistoryMain.characterinInfo == id_)
            {   
                OnClick();
            }
        }
    }

	/// <summary>
	/// Clicks this cell if it holds the evolve target (bEvolve true) or the degeneration target of
	/// the current character. It returns true in that case so the caller can stop searching.
	/// </summary>
	public bool OpenSelectCharacter(bool bEvolve)
	{
		int target_id_ = 0;

		if(bEvolve)
		{
			target_id_ = CharacterDataManager.GetCharacterEvolveID(HistoryMain.characterinInfo);
		}
		else
		{
			target_id_ = CharacterDataManager.GetCharacterDegenerationID(HistoryMain.characterinInfo);
		}

		if(target_id_ == id_)
		{
			OnClick();
			return true;
		}

		return false;
	}

    void UpdateState()
    {
        bool opened = CharacterDataManager.IsHistoryOpened(id_);

        maxLvSprite.gameObject.SetActive(CharacterDataManager.IsHistoryMaxLv(id_));
        disabledSprite.gameObject.SetActive(!opened);
        bool isNew = CharacterDataManager.IsHistoryNew(id_);
        newSprite.gameObject.SetActive(isNew);
        // For reward cells, completed is true when every other non-negative id in the theme is
        // opened; the cell's own id is skipped. Example: theme {10, 11, 12} with 12 as reward and
        // 10 and 11 opened gives completed. If 12 is not opened yet, the effect and new marker
        // show.
        if (CharacterDataManager.IsHistoryRewardID(theme_, id_))
        {
            List<int> themes = CharacterDataManager.GetCharacterListByTheme(theme_);
            bool completed = true;
            for (int i = 0; i < themes.Count; i++)
            {
                int character_id = themes[i];
                if (character_id == id_ || character_id < 0)
                    continue;
                if (CharacterDataManager.IsHistoryOpened(character_id) == false)
                {
                    completed = false;
                    break;
                }
            }
            disabledSprite.gameObject.SetActive(!completed);
            // The reward sprite stays visible until the theme is completed and this character is
            // opened, which blocks OnClick's selection branch.
            rewardSprite.gameObject.SetActive(!completed || !opened);
            rewardEffect.gameObject.SetActive(completed && !opened);
            newSprite.gameObject.SetActive(rewardEffect.gameObject.activeSelf);
        }
    }

    void OnClick()
    {
        // A showing effect means the reward is ready to claim. If neither the effect nor the
        // reward sprite is showing, a click clears the new flag and announces the selection;
        // otherwise nothing happens.
        if (rewardEffect.gameObject.activeSelf)
        {
            if (clickReward == false)
            {
                clickReward = true;

                // The query carries the player's sid and the theme's integer value.
                string url = "getcharacterhistoryreward?sid=" + FriendManager.myData.sid;
                url += "&theme=" + (int)theme_;

                WWWUtil.instance.Get(url, gameObject, "onSuccessReward", "onErrorReward", true, true);
            }
        }
        else if (rewardSprite.gameObject.activeSelf == false)
        {
            Debug.Log("[History Selet] character:" + id_);

            newSprite.gameObject.SetActive(false);
            CharacterDataManager.SetHistoryNew(id_, false);
            CustomEventObj evt = new CustomEventObj(CustomEventObj.UI_SELECT_HISTORY_SLOT);
            evt.arguments.Add("transform", transform);
            evt.arguments.Add("id", id_);
            SingletonMono<EventManager>.Instance.dispatchEvent(evt);
        }
    }

    void onSuccessReward(string text)
    {
        CharacterData character = new CharacterData();
        JsonReader reader = new JsonReader(text);
        // Walks the reply token by token. mission_list is handed to MissionManager. Inside
        // character, only ctype and csn are read, and reading stops at that object's end.
        while (reader.Read())
        {
            if (JsonUtil.IsPropertyName(reader, "mission_list"))
            {
                MissionManager.UpdateMissionList(reader, true, true, false);
            }            
            else if (JsonUtil.IsPropertyName(reader, "character"))
            {
                while (reader.Read())
                {
                    if (JsonUtil.IsObjectEndToken(reader))
                    {
                        break;
                    }

                    if (JsonUtil.IsPropertyToken(reader))
                    {
                        if (JsonUtil.IsPropertyName(reader, "ctype"))
                        {
                            character.character = JsonUtil.GetValueInt(reader);
                        }
                        else if (JsonUtil.IsPropertyName(reader, "csn"))
                        {
                            character.csn = JsonUtil.GetValueInt(reader);
                        }
                    }
                }
            }
        }

        FriendManager.AddMyCharacter(character);
        // Only the reward markers are turned off; clickReward stays set.
        rewardSprite.gameObject.SetActive(false);
        rewardEffect.gameObject.SetActive(false);
        RewardCharacterUI.Show(character.character, Localization.Localize("LOBBY22"),null,string.Empty);
        NMLog.CharHistReward((int)theme_, character.csn);
    }

    void onErrorReward(string error)
    {
        // The two slot-shortage codes get their own popups, and any other error is shown through
        // the ERROR4 format.
        if ("not-enough-character-slot" == error)
        {
            PopupUI.instance.ShowCharacterError(null, "MoveToManage");
        }
        else if ("vip_not-enough-character-slot" == error)
        {
            PopupUI.instance.ShowOk(Localization.Localize("ERROR78"), gameObject, "NewPresidentData");
        }
        else
        {
            PopupUI.instance.ShowOk(string.Format(Localization.Localize("ERROR4"), error), gameObject, "LoadTitle");
        }
    }
}
