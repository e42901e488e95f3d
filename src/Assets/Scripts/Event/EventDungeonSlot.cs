/*
 * Displays one event dungeon entry and turns its button clicks into either a reward popup or a
 * switch to the Ready scene. SetData stores the info and redraws at once, and the click handlers
 * read the stored copy.
 */
using UnityEngine;

public class EventDungeonSlot : MonoBehaviour
{
    public UIButton buttonGo;
    public UITexture texture;
    public UILabel title;
    public UILabel subTitle;
    public UILabel difficulty;
    public UISprite icon;

    private EventDungeonInfo _data;

    public void SetData(EventDungeonInfo data)
    {
        _data = data;
        UpdateUI();
    }

    void UpdateUI()
    {
        Texture tex = AssetBundleLoader.Load(_data.texName, typeof(Texture)) as Texture;
        texture.mainTexture = tex;
        texture.alphaTexture = AssetBundleLoader.Load("ui/event/bg_alpha.png", typeof(Texture)) as Texture;
        title.text = Localization.Localize(_data.title);
        subTitle.text = Localization.Localize(_data.sub);
        difficulty.text = Localization.Localize(_data.diff);
		// The theme sprite uses difficulty divided by 10000 with integer division, so 23005 gives
		// 2.
		if( icon )
			icon.spriteName = CommonUtil.GetThemeSpriteName(_data.difficulty / 10000);
    }

    void OnClickReward()
    {
        EventDungeonMain.instance.RewardInfoPopup(_data.stageIndex);
    }

    /// <summary>
    /// When entry is allowed, copies the stage index and reward settings into SharedData, then
    /// switches to the Ready scene. Otherwise it shows the ERROR33 message.
    /// </summary>
    void OnClickGo()
    {
        if (EventDungeonMain.instance.IsGoIn() == true)
        {
            SharedData.stageIndex = _data.stageIndex;
            SharedData.bEventDungeonSurvivor = _data.survivor;
            SharedData.bEventDungeonExp = _data.exp;
            SharedData.eventDungeonGoldRate = _data.goldRate;
		    SharedData.eventDungeonExpValue = _data.expValue;
            LobbySceneBase.SwitchSceneAsync(LobbyScene.Ready, false, null);
        }
        else
        {
            PopupUI.instance.ShowOk(Localization.Localize("ERROR33"), null, string.Empty);
        }
    }
}
