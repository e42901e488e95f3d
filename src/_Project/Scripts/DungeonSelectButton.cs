/*
 * One stage button in the dungeon list. DungeonSlotList sends it SetTime and then SetData by
 * message. SetData stores the stage and derives the lock and new-stage state from the player's
 * progress. It then fills the label, the theme sprite and the monster icons. Rank and enter clicks
 * put the stage into SharedData.stageIndex first, then either ask the parent for the info view or
 * switch to the ready scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class DungeonSelectButton : MonoBehaviour {
	public UISprite themeSprite;
	public UILabel indexLabel;
	public UILabel timeLabel;
	public UIAtlas iconsAtlas;
	public UIButton rankButton;
	public UIButton enterButton;
	
	public GameObject lockObject;
	public UISprite newSprite;
	
	public UISprite[] iconSprites;

	int stageIndex_;
	void Start () {
	
	}
	
	/// <summary>
	/// The parent handles ShowInfo; in DungeonSlotList, that activates the info UI.
	/// </summary>
	void ClickRank() {
		SharedData.stageIndex = stageIndex_;
		transform.parent.SendMessage("ShowInfo");
	}
	
	void ClickEnter() {
		SharedData.stageIndex = stageIndex_;
		LobbySceneBase.SwitchSceneAsync( LobbyScene.Ready ,false);
	}
	
	void SetData(int stageIndex)
	{
		stageIndex_ = stageIndex;
		// Only the next playable stage shows the new badge. A stage is locked when it is neither
		// that stage nor cleared, and both buttons follow the lock.
		newSprite.gameObject.SetActive( IsOpened());
		lockObject.SetActive(!IsOpened() && !IsCleared());
		rankButton.isEnabled = !lockObject.activeSelf;
		enterButton.isEnabled = !lockObject.activeSelf;
		UpdateUI();		
	}

	void SetTime(int sec) 
	{
		// Zero, negative values and the 99999 no-record value all show a dash.
		if(sec > 0 && sec != 99999)
		{
			timeLabel.text = TimerManager.GetTimeString(sec);
		}else
		{
			timeLabel.text = "-";
		}
	}
	
	void UpdateUI()
	{
		int themeIndex = stageIndex_ / 10000;
		int index = stageIndex_ % 100;
				
		themeSprite.spriteName = CommonUtil.GetThemeSpriteName(themeIndex);
		indexLabel.text = themeIndex + "-" + index;
		LoadMonsterList();	
	}
	
	void LoadMonsterList()
    {
        // A stage without mobs hides the whole button.
        List<int> list = StageDataManager.GetStageMobList(stageIndex_);
        if (list == null || list.Count == 0)
        {
            gameObject.SetActive(false);
        }
        else
        {

            int index = 0;
            // Mob ids with no sprite in the current icon's atlas are skipped without using up an
            // icon. For example, with ids 101, 102 and 103, 102 missing and four icons, the button
            // shows 101 and 103 and hides the last two icons.
            for (int i = 0; i < list.Count && index < iconSprites.Length; ++i)
            {
                string spriteName = list[i].ToString();
                if(iconSprites[index].atlas.GetSprite(spriteName) == null)  
                {                    
                    continue;
                }                
                iconSprites[index].spriteName = spriteName;
                iconSprites[index++].gameObject.SetActive(true);
            }
            for(int i = index; i < iconSprites.Length; ++i)
            {
                iconSprites[i].gameObject.SetActive(false);
            }
        }
    }
	
	string GetThemeName(int themeIndex)
	{
		return Localization.Localize("CHAPTER" + themeIndex);
	}
	
	/// <summary>
	/// A stage counts as cleared when its index is at most the player's recorded stage.
	/// </summary>
	bool IsCleared() 
	{
		int myStage = FriendManager.myData.stage;
		return stageIndex_ <= myStage;
	}
	
	bool IsOpened()
	{		
		if(IsCleared()) return false;
		// Hero-theme stages stay closed while hell is locked, even when they are next in line.
		if(!UnlockManager.isOpenHell() && CommonUtil.GetStageTheme(stageIndex_) == StageTheme.Hero) return false;
		int myStage = FriendManager.myData.stage;
		// Open only if this is the next stage after the player's recorded progress.
		return stageIndex_ == CommonUtil.GetNextStageIndex(myStage);
	}
	
	Color GetLabelOutlineColor(int currentChapter)
	{		
		// Chapters 1 to 5 map to fixed outline colors; any other value gets black.
		switch(currentChapter)
		{
		case 1:
			return new Color((0x61/255.0f), (0x80/255.0f), (0x0c/255.0f), 1.0f);
		case 2:
			return new Color((0x06/255.0f), (0x61/255.0f), (0xb0/255.0f), 1.0f);
		case 3:
			return new Color((0x29/255.0f), (0x0a/255.0f), (0x3f/255.0f), 1.0f);
		case 4:
			return new Color((0xab/255.0f), (0x19/255.0f), (0x00/255.0f), 1.0f);
		case 5:
			return new Color((0xd1/255.0f), (0x7d/255.0f), (0x00/255.0f), 1.0f);		
		}	
		return Color.black;
	}
	void OnClick() {
		if(lockObject.activeSelf)
		{
			// The tooltip sits 300 units to the right in the parent's local space, then is
			// converted to world space for TooltipUI.
			Vector3 position = transform.localPosition;
			position.x += 300;
			position = transform.parent.TransformPoint(position);
			// A locked Hero stage with hell closed gets its own message; other locked stages share
			// a generic one.
			if(CommonUtil.GetStageTheme(stageIndex_) == StageTheme.Hero && !UnlockManager.isOpenHell()) {
				TooltipUI.Show(Localization.Localize("KB_LOBBY1"), string.Empty, position.x, position.y, 0, TextAnchor.UpperLeft, 3);
			} else {
				TooltipUI.Show(Localization.Localize("LOBBY32"), string.Empty, position.x, position.y, 0, TextAnchor.UpperLeft, 3);		
			}
		}
	}
}
