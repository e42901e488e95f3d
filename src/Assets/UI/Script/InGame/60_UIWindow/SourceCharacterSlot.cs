/*
 * Shows one material character slot. With no data only the empty sprite is visible; otherwise the
 * base slot shows level, enchant level, icon and grade. A click on a filled slot dispatches
 * UI_CLICK_CHARACTER with the data, the current lobby scene and this slot as sender.
 */
using UnityEngine;

public class SourceCharacterSlot : MonoBehaviour 
{
    public UILabel uiLabelEnhance;
    public UILabel uiLabelLevel;
    public UIImageGauge uiGrade;
    public GameObject baseSlot;
	public UISprite uiSpriteEmpty;
    public UISprite uiSpriteCharacter;

    private CharacterData mData;

    public CharacterData Data
    {
        get { return mData; }
        // The setter only stores the value; unlike SetData, it refreshes nothing.
        set { mData = value; }
    }

    void Awake()
    {
        // Shows the empty or filled state for whatever mData holds at wake, normally null, which
        // means empty.
        UpdateUI();
    }

    public void SetData(CharacterData data)
    {
        mData = data;
        // UpdateUI runs first to toggle empty versus filled. With null data, the level, enchant,
        // icon and grade fields are not cleared.
        UpdateUI();

        if (mData != null)
        {
            CommonUtil.SetLevelText(uiLabelLevel, mData.character, mData.level);
            if (mData.enchant_lv > 0)
            {
                // Enchant level 3 shows the localized prefix followed by "3"; 0 or below hides the
                // label's parent.
                uiLabelEnhance.text = Localization.Localize("PRIVETOR_COMMON_ENCHANT_LEVEL") + mData.enchant_lv;
                uiLabelEnhance.transform.parent.gameObject.SetActive(true);
            }
            else
            {
                uiLabelEnhance.transform.parent.gameObject.SetActive(false);
            }
            CommonUtil.SetCharacterIcon(uiSpriteCharacter, mData.character);
            uiGrade.SetCharacter(mData.character);
        }
    }

    private void UpdateUI()
    {
        if (mData == null)
        {
            baseSlot.SetActive(false);
            uiSpriteEmpty.gameObject.SetActive(true);
        }
        else
        {
            baseSlot.SetActive(true);
            uiSpriteEmpty.gameObject.SetActive(false);
        }
    }

    void OnClick()
    {
        if(mData == null)
        {
            return ;
        }

        CustomEventObj obj = new CustomEventObj(CustomEventObj.UI_CLICK_CHARACTER);
        obj.arguments.Add("data", mData);
		obj.arguments.Add("scene", LobbySceneBase.GetCurrentScene());
		obj.arguments.Add("sender", this);

        EventManager.Instance.dispatchEvent(obj);
    }
}
