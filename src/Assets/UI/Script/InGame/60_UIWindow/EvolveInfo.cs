/*
 * Drives the evolve/compose panel from one target character and a list of sacrifice characters.
 * SetData sets the target and either keeps or clears the sacrifice list, depending on the previous
 * lobby scene. Callers add or remove sacrifices and then call SetUpdateUI, which classifies the
 * state once and refreshes the sacrifice slot, tooltip, centre text, result slot and button from
 * that classification. A second view, clickCharacterInfo, replaces the evolve view to show stats
 * of the current or evolved character. OnEnable and OnClickCharacterClose switch back.
 */
using UnityEngine;
using System.Collections.Generic;

public class EvolveInfo : MonoBehaviour
{
    /// <summary>
    /// Result of SetUpdateUI's classification; UPGRADETYPE_END is not chosen by any code here.
    /// </summary>
    private enum eUpgradeType
    {
        UPGRADETYPE_DEFAULT,    // 기본 ?
        UPGRADETYPE_EVOLVE,     // 진화
        UPGRADETYPE_COMPOSE,    // 합체
        UPGRADETYPE_END,
    }

    /// <summary>
    /// Character index passed when the sacrifice or result slot has nothing to show.
    /// </summary>
    private static readonly int UNKOWN_INDEX = 0;
    /// <summary>
    /// Character index given to the result slot in compose mode, together with SetQuestionGrade
    /// using the target's character.
    /// </summary>
    private static readonly int DEFAULT_COMPOSE_INDEX = -1;
    /// <summary>
    /// Reported by isSacrificeFullSlot. AddEvolveSourceData only rejects duplicates, so callers
    /// must check fullness before adding.
    /// </summary>
    private static readonly int SACRIFICE_MAX_COUNT = 1;
    public GameObject evolveDesc;

    public GameObject objCenterEffect;  // 진화/합체/NOT 상태에 따라 텍스트가 변경되고,
    public UILabel uiLabelCenter;       // 해당 이펙트가 나오게 함

    public UIButton uiButtonEvolve;

    public TargetCharacterSlot targetSlotPrev;      // "진화 전" 슬롯
    public TargetCharacterSlot targetSlotNext;      // "진화 후" 슬롯
    public TargetCharacterSlot targetSlotSacrifice; // "강화 소재" 슬롯

    private AnimationCurve mMoveControlCurve;

    private CharacterData mCharacterData = null;
    /// <summary>
    /// Sacrifice candidates, unique by csn when added through AddEvolveSourceData. Index 0 alone
    /// decides the upgrade type and the selection highlight.
    /// </summary>
    private List<CharacterData> mSacrificeCharacterDataList = new List<CharacterData>();
    
    public List<CharacterData> SacrificeCharacterDataList { get { return mSacrificeCharacterDataList; } }

    #region 캐릭터 정보창
    public GameObject clickCharacterInfo;       // 정보 창
    public GameObject evolveCharacterInfo;      // 진화 합성 화면

    public UILabel uiLabelHpValue;              // 정보 창에서 사용  체력
    public UILabel uiLabelDefenceValue;         // 정보 창에서 방어력
    public UILabel uiLabelPowerValue;           // 정보 창에서 공격력
    public UILabel uiLabelTypeValue;            // 정보 창에서 캐릭터 타입

    public TargetCharacterSlot clickCharacterSlot;

    public MyCharacterSkillIcons skillIcons;    // 개인 보유 스킬들
    #endregion

    #region Unitiy Methods

    private void Awake()
    {
        // A straight line mapping 0 to 0 and 1 to 1, so evaluating at t in that range returns t.
        mMoveControlCurve = new AnimationCurve();
        mMoveControlCurve.AddKey(0f, 0f);
        mMoveControlCurve.AddKey(1f, 1f);
    }

    private void OnEnable()
    {
        // Each time the panel opens, it starts on the evolve view, not on an info view left over
        // from an earlier visit.
        if (clickCharacterInfo.activeInHierarchy)
        {
            clickCharacterInfo.SetActive(false);
        }
        if (!evolveCharacterInfo.activeInHierarchy)
        {
            evolveCharacterInfo.SetActive(true);
        }
    }

    private void OnDisable()
    {

    }

    #endregion

    #region Event Methond

    public void SetData(CharacterData data)
    {
        if (data == null)
        {
            return;
        }

        mCharacterData = data;
        targetSlotPrev.SetData(data.character, data.name, data.level, data.enchant_lv);

        // 캐릭터 목록, '분해' 에서 강화창으로 진입 했을 때 이전 데이터를 기억해서 진행한다.
        if (LobbySceneBase.IsPrevScene(LobbyScene.Shop) || LobbySceneBase.IsPrevScene(LobbyScene.History))
        {
            // Each kept entry is already in the list, so every re-add hits the csn duplicate check
            // and returns early. The list therefore keeps its current contents unchanged.
            foreach (CharacterData data2 in mSacrificeCharacterDataList)
            {
                AddEvolveSourceData(data2);
            }
        }
        else
        {
            // Entering from any other scene starts with no sacrifice.
            mSacrificeCharacterDataList.Clear();
        }

        targetSlotNext.OnEnableSpecial();
        // SetUpdateUI must follow so the slots reflect the new target and the list.
        SetUpdateUI();
    }

    private bool IsUsingCharacter()
    {
        // True when the target's csn equals any of the three csn fields on FriendManager.myData.
        if (mCharacterData.csn == FriendManager.myData.csn || mCharacterData.csn == FriendManager.myData.slot2csn || mCharacterData.csn == FriendManager.myData.slot3csn)
        {
            return true;
        }
        return false;
    }

    public void AddEvolveSourceData(CharacterData sourceData)
    {
        if (sourceData == null)
        {
            return;
        }

        // Duplicates are matched by csn, not by reference, so a new CharacterData object for an
        // already listed character is ignored.
        foreach(CharacterData data in mSacrificeCharacterDataList)
        {
            if (data.csn == sourceData.csn)
            {
                return;
            }
        }
        mSacrificeCharacterDataList.Add(sourceData);
    }

    public void RemoveEvolveSourceData(CharacterData sourceData)
    {
        if (sourceData == null)
        {
            return;
        }

        // Removal goes through List.Remove, which uses CharacterData's equality, whereas adding
        // matched on csn.
        mSacrificeCharacterDataList.Remove(sourceData);
    }

    #region Evolve Chracter Info
    // 진화 캐릭터, '화살표' 버튼 누르면 
    private void OnClickNextCharacter()
    {
        // 진화/ 합성이 아니면 진화캐릭터 정보화면 안나옴.
        if (!EnchantMain.instance.evolveInfo.isEvolve())
        {
            return;
        }
        // 캐릭터 슬롯 선택 화면
        if (!clickCharacterInfo.activeInHierarchy)
        {
            clickCharacterInfo.SetActive(true);
        }
        // 진화 화면
        if (evolveCharacterInfo.activeInHierarchy)
        {
            evolveCharacterInfo.SetActive(false);
        }

        // 진화후 캐릭터 인덱스.
        int nextIndex = mCharacterData.evolveID;

        // 최대 레벨 , 캐릭터 희귀도, 공격타입 정보.
        sStatusData data = CharacterDataManager.GetStatusData(CharacterDataManager.GetMaxLevel(nextIndex), CharacterDataManager.GetCharacterGrade(nextIndex),CharacterDataManager.GetAttackType(nextIndex), CharacterType.Player);

        // The stats shown come from table values at the evolved character's maximum level, grade
        // and attack type, not from the target's current level.
        clickCharacterSlot.SetData(nextIndex, CharacterDataManager.GetCharacterName(nextIndex));
        uiLabelHpValue.text = data.hp.ToString();
        uiLabelPowerValue.text = data.atk.ToString();
        uiLabelDefenceValue.text = data.def.ToString();
        uiLabelTypeValue.text = CommonUtil.GetAtkTypeText(CharacterDataManager.GetAttackType(nextIndex));

        skillIcons.UpdateUI(nextIndex);
    }

    // 캐릭터 '화살표' 버튼 누르면 진화슬롯의 캐릭터 정보보기.
    private void OnClickPrevCharacter()
    {
        // 캐릭터 슬롯 선택 화면
        if (!clickCharacterInfo.activeInHierarchy)
        {
            clickCharacterInfo.SetActive(true);
        }
        // 진화 화면
        if (evolveCharacterInfo.activeInHierarchy)
        {
            evolveCharacterInfo.SetActive(false);
        }

        // The current target's stats come from its own csn, character and level, unlike the
        // evolved preview, which uses max-level table values.
        sStatusData data = CharacterDataManager.GetStatusData(mCharacterData.csn, mCharacterData.character, mCharacterData.level, CharacterType.Player, false);


        clickCharacterSlot.SetData(mCharacterData.character, mCharacterData.name);
        uiLabelHpValue.text = data.hp.ToString();
        uiLabelPowerValue.text = data.atk.ToString();
        uiLabelDefenceValue.text = data.def.ToString();
        uiLabelTypeValue.text = CommonUtil.GetAtkTypeText(CharacterDataManager.GetAttackType(mCharacterData.character));

        skillIcons.UpdateUI(mCharacterData.character);
    }

    // 승급 캐릭터 정보 창 닫기
    private void OnClickCharacterClose()
    {
        if (clickCharacterInfo.activeInHierarchy)
        {
            clickCharacterInfo.SetActive(false);
        }
        if (!evolveCharacterInfo.activeInHierarchy)
        {
            evolveCharacterInfo.SetActive(true);
        }
    }
    #endregion

    #region Update UI
    public void SetUpdateUI()
    {
        // Classification: an empty list gives DEFAULT, a first sacrifice that passes isEvolve
        // gives EVOLVE, and any other first sacrifice gives COMPOSE. Entries after index 0 are
        // never examined.
        eUpgradeType upgradeType = eUpgradeType.UPGRADETYPE_DEFAULT;
        CharacterData sacrificeData = null;

        if (mSacrificeCharacterDataList.Count != 0)
        {
            sacrificeData = mSacrificeCharacterDataList[0];
        }

        // 아무것도 없을 때
        if (sacrificeData == null)
        {
            upgradeType = eUpgradeType.UPGRADETYPE_DEFAULT;
        }
        // 진화 여부
        else if (isEvolve())
        {
            upgradeType = eUpgradeType.UPGRADETYPE_EVOLVE;
        }
        else
        {
            upgradeType = eUpgradeType.UPGRADETYPE_COMPOSE;
        }

        // 재프 슬롯 갱신
        UpdateSacrificeSlot();
        // 설명 창 업데이트
        UpdateTooltip(upgradeType);
        // 가운데 텍스트 업데이트
        UpdateCenterText(upgradeType);
        // 결과 슬롯 갱신
        UpdateResultSlot(upgradeType);
        // 버튼 업데이트
        UpdateClickButton(upgradeType);
    }

    private void UpdateTooltip(eUpgradeType e)
    {
        // Casting a Unity object to bool is false when it is unassigned or destroyed, so a missing
        // description object skips the tooltip.
        if (!(bool)evolveDesc)
        {
            return;
        }

        eUpgradeType type = e;
        switch (type)
        {
            case eUpgradeType.UPGRADETYPE_EVOLVE:
            case eUpgradeType.UPGRADETYPE_COMPOSE:
                // The description is visible only when no sacrifice is set.
                evolveDesc.SetActive(false);
                break;
            default:
                evolveDesc.SetActive(true);
                break;
        }
    }

    private void UpdateCenterText(eUpgradeType e)
    {
        if (!(bool)objCenterEffect && !uiLabelCenter)
        {
            return;
        }

        // The effect is switched on first and off only in the default branch. If uiButtonEvolve is
        // unassigned, the switch is skipped and the effect stays on with empty text and black
        // colours.
        objCenterEffect.SetActive(true);

        // All four colours default to black; only EVOLVE and COMPOSE replace them.
        Color color1 = new Color(0.0f, 0.0f, 0.0f);
        Color color2 = new Color(0.0f, 0.0f, 0.0f);
        Color color3 = new Color(0.0f, 0.0f, 0.0f);
        Color color4 = new Color(0.0f, 0.0f, 0.0f);

        string strText = string.Empty;
        if ((bool)uiButtonEvolve)
        {
            eUpgradeType type = e;
            switch (type)
            {
                // 진화
                case eUpgradeType.UPGRADETYPE_EVOLVE:
                    strText = Localization.LocalizeStaticCDN("COMMON48");    // 진화
                    color1 = new Color32(254, 250, 0, 255);
                    color2 = new Color32(254, 176, 0, 255);
                    color3 = new Color32(211, 86, 0, 255);
                    color4 = new Color32(255, 255, 255, 255);
                    break;
                // 합성
                case eUpgradeType.UPGRADETYPE_COMPOSE:
                    strText = Localization.LocalizeStaticCDN("ENCHANT18");    // 합성
                    color1 = new Color32(211, 226, 99, 255);
                    color2 = new Color32(126, 181, 16, 255);
                    color3 = new Color32(51, 99, 0, 255);
                    color4 = new Color32(122, 207, 60, 255);
                    break;
                default:
                    objCenterEffect.SetActive(false);
                    break;
            }
        }

        uiLabelCenter.text = strText;
        // color1 and color2 form the label's top-to-bottom gradient, color3 is its effect colour,
        // and color4 tints the two frame sprites below.
        uiLabelCenter.gradientTop = color1;
        uiLabelCenter.gradientBottom = color2;
        uiLabelCenter.effectColor = color3;

        // Children are found by exact name on every refresh. If one is renamed, FindChild returns
        // null and GetComponent on it throws.
        objCenterEffect.transform.FindChild("Label_CenterShadow").GetComponent<UILabel>().text = strText;
        objCenterEffect.transform.FindChild("Sprite1(HUD_frame_3)").GetComponent<UISprite>().color = color4;
        objCenterEffect.transform.FindChild("Sprite2(HUD_frame_3)").GetComponent<UISprite>().color = color4;
    }

    private void UpdateClickButton(eUpgradeType e)
    {
        if ((bool)uiButtonEvolve)
        {
            // The button is enabled first and disabled only in the default case, so it can be
            // clicked only while a sacrifice is set.
            uiButtonEvolve.isEnabled = true;

            eUpgradeType type = e;
            switch (type)
            {
                case eUpgradeType.UPGRADETYPE_EVOLVE:    // 진화 || 합성
                    uiButtonEvolve.transform.FindChild("Label_enhance").GetComponent<UILabel>().text = Localization.LocalizeStaticCDN("COMMON48");
                    break;
                case eUpgradeType.UPGRADETYPE_COMPOSE:
                    uiButtonEvolve.transform.FindChild("Label_enhance").GetComponent<UILabel>().text = Localization.LocalizeStaticCDN("ENCHANT18");
                    break;
                default:
                    uiButtonEvolve.isEnabled = false;
                    uiButtonEvolve.transform.FindChild("Label_enhance").GetComponent<UILabel>().text = Localization.LocalizeStaticCDN("ENCHANT6");
                    break;
            }
        }
    }

    private void UpdateResultSlot(eUpgradeType e)
    {
        // The help sprite is hidden first and shown again only in the default case with no
        // sacrifice.
        UISprite uiSpriteEvolveHelp = evolveCharacterInfo.transform.FindChild("Sprite(firned_btn01)").GetComponent<UISprite>();
        if ((bool)uiSpriteEvolveHelp)
        {
            uiSpriteEvolveHelp.gameObject.SetActive(false);
        }

        eUpgradeType type = e;
        switch (type)
        {
            // 진화
            case eUpgradeType.UPGRADETYPE_EVOLVE:
                // Evolve previews the evolved character at level 1 with enchant level 0.
                targetSlotNext.SetData(mCharacterData.evolveID, CharacterDataManager.GetCharacterName(mCharacterData.evolveID), 1, 0);
                break;
            // 합성
            case eUpgradeType.UPGRADETYPE_COMPOSE:
                targetSlotNext.SetData(DEFAULT_COMPOSE_INDEX, CharacterDataManager.GetCharacterName(DEFAULT_COMPOSE_INDEX), 1, 0);
                targetSlotNext.SetQuestionGrade(mCharacterData.character);
                break;
            default:
                if ((bool)uiSpriteEvolveHelp)
                {
                    uiSpriteEvolveHelp.gameObject.SetActive(true);
                }
                targetSlotNext.SetData(UNKOWN_INDEX);
                break;
        }
    }

    private void UpdateSacrificeSlot()
    {
        UISprite uiSpritePlus = evolveCharacterInfo.transform.FindChild("Sprite(enhance_plus)").GetComponent<UISprite>();

        if (mSacrificeCharacterDataList.Count == 0)
        {
            if ((bool)uiSpritePlus)
            {
                uiSpritePlus.gameObject.SetActive(true);
            }
            // An empty list shows the plus sprite and an empty sacrifice slot.
            targetSlotSacrifice.SetData(UNKOWN_INDEX);
        }
        else
        {
            if ((bool)uiSpritePlus)
            {
                uiSpritePlus.gameObject.SetActive(false);
            }

            // 재료 대상은 딱 하나
            foreach (var data in mSacrificeCharacterDataList)
            {
                // Each entry overwrites the same single slot, so with several entries the slot
                // ends up showing the last one.
                targetSlotSacrifice.SetData(data.character, data.name, data.level, data.enchant_lv);
            }
        }
    }
    #endregion

    #endregion

    #region Custom Method
    public CharacterData getCurrentSacrificeData()
    {
        if (mSacrificeCharacterDataList.Count == 0)
            return null;

        // Returns the last entry, while isEvolve and IsSelectSlot read the first; with one entry
        // these are the same.
        return mSacrificeCharacterDataList[mSacrificeCharacterDataList.Count -1];
    }

    public bool isSacrificeEmpty()
    {
        return (mSacrificeCharacterDataList.Count == 0);
    }

    /// <summary>
    /// Matches on csn and stops at the first hit; _data must not be null.
    /// </summary>
    public bool isSacrificeSame(CharacterData _data)
    {
        bool bSame = false;
        foreach (CharacterData data in mSacrificeCharacterDataList)
        {
            if (_data.csn == data.csn)
            {
                bSame = true;
                break;
            }
        }
        return bSame;
    }

    public bool isSacrificeFullSlot()
    {
        // True only when the count is exactly SACRIFICE_MAX_COUNT, which is 1.
        return (mSacrificeCharacterDataList.Count == SACRIFICE_MAX_COUNT);
    }

    public bool isEvolve()
    {
        // The count test runs first, so index 0 is read only on a non-empty list; an empty list
        // never counts as evolve.
        return (mSacrificeCharacterDataList.Count > 0 && CommonUtil.IsEvolve(mCharacterData, mSacrificeCharacterDataList[0]));
    }

    /// <summary>
    /// True only when _data's csn equals the first sacrifice's csn; null data or an empty list
    /// gives false.
    /// </summary>
    public bool IsSelectSlot(CharacterData _data)
    {
        if (null == _data)
            return false;

        if (mSacrificeCharacterDataList.Count == 0)
            return false;

        return mSacrificeCharacterDataList[0].csn == _data.csn;
    }
    #endregion
}
