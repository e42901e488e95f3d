/*
 * Drives the character enhancement panel. SetData stores the target card, passes it to the
 * progress view and the target slot, clears the price and disables the button. Adding or removing
 * a source card shifts the progress points and a running total by a grade-pair point value. The
 * price is then recomputed and the button refreshed. SetData must run first, because both source
 * methods read mData.grade.
 */
using UnityEngine;

public class EnhanceInfo : MonoBehaviour
{
    public GameObject nextInfoContainer;
    public GameObject enhanceSliderContainer;
    public UILabel uiLabelEnhancePrice;
    public UIButton uiButtonEnhance;
    public EnhancePointProgress enhancePointProgress;
    public TargetCharacterSlot targetSlot;

    /// <summary>
    /// Price shown on the button; zero keeps the button disabled.
    /// </summary>
    int mEnhancePrice;
    CharacterData mData;
    /// <summary>
    /// Running sum of points from the current source cards; it can also be set from outside.
    /// </summary>
    int totalAddPoint;
    public int TotalAddPoint
    {
        set { totalAddPoint = value; }
        get { return totalAddPoint; }
    }
    /// <summary>
    /// 강화할 카드 세팅 
    /// </summary>
    /// <param name="data"></param>
    
    public void SetData(CharacterData data)
    {
        // 1 카드 강화 SetData 
        if (data == null) return;
        
        mData = data;

        enhancePointProgress.SetData(data);
        targetSlot.SetData(data.character, data.name);
        // 강화 대상 정보 수정 및 Update Text정보 수정
        mEnhancePrice = 0;
        uiLabelEnhancePrice.text = "0";
        uiButtonEnhance.isEnabled = false;

        // 이전 씬이 상점에서 들어왔으면 , 재료 카드 정보 셋
        if (LobbySceneBase.IsPrevScene(LobbyScene.Shop) || LobbySceneBase.IsPrevScene(LobbyScene.History))
        {
            // After returning from the shop or history scene, EnchantMain's source slots may still
            // hold cards, so their points and price are applied again to the freshly reset target.
            for (int i = 0; i < EnchantMain.instance.sourceCharacterSlots.sourceCharacterSlot.Length; ++i)
            {
                if (EnchantMain.instance.sourceCharacterSlots.sourceCharacterSlot[i].Data != null)
                {
                    AddEnhanceSourceData(EnchantMain.instance.sourceCharacterSlots.sourceCharacterSlot[i].Data);
                }
            }
        }
    }
    /// <summary>
    /// 강화 재료 카드 셋
    /// </summary>
    public void AddEnhanceSourceData(CharacterData sourceData)
    {
        // The point value comes from the target grade paired with the source grade, and the same
        // value goes to both the progress view and totalAddPoint.
        enhancePointProgress.AddPoint(CharacterDataManager.EnhanceDatas.GetEnhancePoint(mData.grade, sourceData.grade));
        totalAddPoint += CharacterDataManager.EnhanceDatas.GetEnhancePoint(mData.grade, sourceData.grade);
        // The price is computed from scratch each time, not accumulated, using the target grade,
        // the progress level and the current number of filled source slots.
        mEnhancePrice = CharacterDataManager.EnhanceDatas.GetEnhancePrice(mData.grade, enhancePointProgress.ChangeLevel,
                                                                            EnchantMain.instance.sourceCharacterSlots.GetChacaterCount());
        UpdateEnhanceButton();
    }

    /// <summary>
    /// 강화 재료 해제 
    /// </summary>
    public void RemoveEnhanceSourceData(CharacterData sourceData)
    {
        // Removal reads the point table directly as [target grade][source grade].
        int point = CharacterDataManager.EnhanceDatas.enhancePointDic[mData.grade][sourceData.grade];
        // RemovePoint floors the progress at zero, but totalAddPoint here is reduced by the full
        // point value.
        enhancePointProgress.RemovePoint(point); 
        totalAddPoint -= point;
        mEnhancePrice = CharacterDataManager.EnhanceDatas.GetEnhancePrice(mData.grade, enhancePointProgress.ChangeLevel, 
                                                                            EnchantMain.instance.sourceCharacterSlots.GetChacaterCount());
        UpdateEnhanceButton();
    }

    /// <summary>
    /// 강화 버튼 갱신
    /// </summary>
    void UpdateEnhanceButton()
    {
        // The button is enabled only while the computed price is positive.
        uiButtonEnhance.isEnabled = mEnhancePrice > 0 ? true : false;

        // During the growth tutorial the label shows 0, but mEnhancePrice and EnhancePrice keep
        // the computed value.
        if (FriendManager.IsTutorialPlaying(TUTORIAL_STEP.GROWTH))
            uiLabelEnhancePrice.text = "0";
        else
            uiLabelEnhancePrice.text = CommonUtil.GetNumFromLanguage(mEnhancePrice);
        
    }
    #region PROPERTY
    /// <summary>
    /// 강화에 필요한 비용
    /// </summary>
    public int EnhancePrice
    {
        get { return mEnhancePrice; }
    }

    /// <summary>
    /// 강화 Percent
    /// </summary>
    public float EnhancePercent
    {
        get { return enhancePointProgress.EnhancePercent; }
    }
    #endregion
}
