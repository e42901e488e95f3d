/*
 * Drives the equipment enhancement panel, mirroring the character version but with
 * EquipDataManager for points and price and EnchantMain's equipment source slots. SetData stores
 * the target item, passes it to the progress view and the slot, and clears the price. Adding or
 * removing a source item moves points, recomputes the price and refreshes the button. SetData must
 * come first, because both source methods read mData.data.grade.
 */
using UnityEngine;

public class EquipEnhanceInfo : MonoBehaviour
{
    public GameObject nextInfoContainer;
    public GameObject enhanceSliderContainer;
    public UILabel uiLabelEnhancePrice;
    public UIButton uiButtonEnhance;
    public EnhancePointProgress enhancePointProgress;
    public EquipmentItemSlotBase targetSlot;

    /// <summary>
    /// Zero keeps the enhance button disabled.
    /// </summary>
    int mEnhancePrice;
    InventoryData mData;
    /// <summary>
    /// Running sum of points contributed by the current source items; it can also be set from
    /// outside.
    /// </summary>
    int totalAddPoint;
    public int TotalAddPoint
    {
        set { totalAddPoint = value; }
        get { return totalAddPoint; }
    }
    /// <summary>
    /// 강화할 장비 세팅 
    /// </summary>
    /// <param name="data"></param>
    
    public void SetData(InventoryData data)
    {
        // 1 장비 강화 SetData 
        if (data == null) return;
        
        mData = data;

        enhancePointProgress.SetData(data);
        targetSlot.SetData(data);
        // 강화 대상 정보 수정 및 Update Text정보 수정
        mEnhancePrice = 0;
        uiLabelEnhancePrice.text = "0";
        uiButtonEnhance.isEnabled = false;

        // 이전 씬이 상점에서 들어왔으면 , 재료 장비 정보 셋
        if (LobbySceneBase.IsPrevScene(LobbyScene.Shop) || LobbySceneBase.IsPrevScene(LobbyScene.History))
        {
            // Coming back from the shop or history scene, items still in EnchantMain's source
            // slots are applied again to the freshly reset target.
            for (int i = 0; i < EnchantMain.instance.sourceEquipmentSlots.sourceEquipmentSlot.Length; ++i)
            {
                if (EnchantMain.instance.sourceEquipmentSlots.sourceEquipmentSlot[i].item != null)
                {
                    AddEnhanceSourceData(EnchantMain.instance.sourceEquipmentSlots.sourceEquipmentSlot[i].item);
                }
            }
        }
    }
    /// <summary>
    /// 강화 재료 장비 셋
    /// </summary>
    public void AddEnhanceSourceData(InventoryData sourceData)
    {
        // Points come from the target's item grade paired with the source item's grade; the same
        // value goes to the progress view and the total.
        enhancePointProgress.AddPoint(EquipDataManager.GetEnhancePoint(mData.data.grade, sourceData.data.grade));
        totalAddPoint += EquipDataManager.GetEnhancePoint(mData.data.grade, sourceData.data.grade);
        // The price is recalculated each time from the target grade, the progress level and the
        // number of filled source slots.
        mEnhancePrice = EquipDataManager.GetEnhancePrice(mData.data.grade, enhancePointProgress.ChangeLevel,
                                                                            EnchantMain.instance.sourceEquipmentSlots.GetChacaterCount());
        UpdateEnhanceButton();
    }

    /// <summary>
    /// 강화 재료 해제 
    /// </summary>
    public void RemoveEnhanceSourceData(InventoryData sourceData) 
    {
        // Removal reads EquipDataManager's point table directly as [target grade][source grade].
        int point = EquipDataManager.enhancePointDic[mData.data.grade][sourceData.data.grade];
        enhancePointProgress.RemovePoint(point); 
        totalAddPoint -= point;
        mEnhancePrice = EquipDataManager.GetEnhancePrice(mData.data.grade, enhancePointProgress.ChangeLevel, 
                                                                            EnchantMain.instance.sourceEquipmentSlots.GetChacaterCount());
        UpdateEnhanceButton();
    }

    /// <summary>
    /// 강화 버튼 갱신
    /// </summary>
    void UpdateEnhanceButton()
    {
        // The button is enabled only for a positive price.
        uiButtonEnhance.isEnabled = mEnhancePrice > 0 ? true : false;

        // The growth tutorial shows a price label of 0, while EnhancePrice still returns the
        // computed value.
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
