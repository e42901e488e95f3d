/*
 * Shows one dungeon history entry, and RunDungeon starts that stage by leaving the main lobby
 * scene for the dungeon scene.
 */
using UnityEngine;

public class HistoryDungeonSlot : MonoBehaviour
{
    public UISprite iconSprite;
    public UILabel nameLabel;
    public UIButton methodButton;

    int dungeonIdx;

	void OnEnable()
	{
    }

    public void SetData(int idx)
    {
        dungeonIdx = idx;

		// Index 30205 gives chapter 3 and stage 5. The digits in between are not used here.
		int chapter = idx / 10000;
		int stage = idx % 100;
        
		
		if ((bool)iconSprite)
			iconSprite.spriteName = CommonUtil.GetThemeSpriteName(chapter);
		
		if ((bool)nameLabel)
			nameLabel.text = string.Format("{0} {1}", Localization.Localize("CHAPTER" + chapter), stage);
    }

    void RunDungeon()
    {
        // Ignored while a scene switch is pending.
        if (LobbySceneBase.instance.isWaitForSwitchScene) return;

        CustomEventObj eventObj = new CustomEventObj(CustomEventObj.UI_HISTORY_INFOCAMERA_CHANGED);
		eventObj.arguments.Add("transform",this.transform);
		
		SingletonMono<EventManager>.Instance.dispatchEvent(eventObj);

		LobbySceneBase.instance.RemoveToStopScene(LobbyScene.Main);
		
		SharedData.selectStageIndex = dungeonIdx;
		LobbySceneBase.SwitchSceneAsync (LobbyScene.Dungeon, true, null);
    }
}
