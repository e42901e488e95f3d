/*
 * Shows one owned character in a list row: SetData stores the data and UpdateUI fills level, name,
 * grade, attack type, new badge, enchant level, max-level marker and portrait from it. A click on
 * a filled row dispatches UI_CLICK_CHARACTER with the data under the key "data".
 */
using UnityEngine;

public class CharacterListSlot : MonoBehaviour
{
	public UIAtkTypeIcons uiAtkTypeIcons;
	public UIImageGauge uiGrade;
	public UILabel uiLabelEnhance;
	public UILabel uiLabelLevel;
	public UILabel uiLabelName;
	public UISprite uiSpriteNew;
	public GameObject selectedObj;
	public UITexture uiTexCharacter;
    public GameObject maxLevelObj;

	private CharacterData mData;

    public CharacterData Data { get { return mData; } }

    public void SetData(CharacterData data)
    {
        mData = data;

        UpdateUI();
    }

    public void UpdateUI()
    {
        // Until SetData supplies data, the widgets keep whatever they showed before.
        if (mData == null)
        {
            return;
        }

        // The highlight is synced from EnchantMain only in the Enchant scene; elsewhere
        // selectedObj keeps the state OnSelect last gave it.
        if (LobbySceneBase.IsCurrentScene(LobbyScene.Enchant))
        {
            selectedObj.SetActive(EnchantMain.instance.IsSelectSlot(mData));
        }

        CommonUtil.SetLevelText(uiLabelLevel, mData.character, mData.level);
        uiLabelName.text = mData.name;
        uiGrade.SetCharacter(mData.character);
        uiAtkTypeIcons.attackType = mData.attackType;
        uiSpriteNew.gameObject.SetActive(mData.isNew);
        // The enhance label's whole parent object is shown or hidden, so level 0 or below shows
        // nothing; level 3 shows the localized prefix followed by "3".
        if (mData.enchant_lv > 0)
        {
            uiLabelEnhance.text = Localization.Localize("PRIVETOR_COMMON_ENCHANT_LEVEL") + mData.enchant_lv;
            uiLabelEnhance.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            uiLabelEnhance.transform.parent.gameObject.SetActive(false);
        }

        // maxLevelObj is optional and skipped when unassigned.
        if(maxLevelObj != null)
        {
            maxLevelObj.SetActive(CharacterDataManager.IsHistoryMaxLv(mData.character));
        }

        CommonUtil.SetCharacterTexture(uiTexCharacter, mData.character);
    }

	void OnClick()
	{
		if (mData == null)
		{
			return;
		}

        CustomEventObj obj = new CustomEventObj(CustomEventObj.UI_CLICK_CHARACTER);
        obj.arguments.Add("data", mData);

        EventManager.Instance.dispatchEvent(obj);
	}

    public void OnSelect()
    {
        // The highlight is flipped from its current visibility, so two calls restore it. In the
        // Enchant scene, UpdateUI may overwrite it.
        selectedObj.SetActive(!selectedObj.activeInHierarchy);
    }
}
