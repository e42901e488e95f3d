/*
 * Shows enhancement progress for either a character or an equipment target. Each SetData overload
 * stores the target, lays out rank icons up to its maximum enhance level, fills the current stat
 * labels and resets the points to zero. AddPoint, RemovePoint and SetPoint only change
 * mUpdatePoint and raise a dirty flag. The next Update then lights or dims the next-rank icon,
 * shows or hides next-level stats and refreshes the percent label. The info panels read
 * ChangeLevel and EnhancePercent to compute prices.
 */
using UnityEngine;

public class EnhancePointProgress : MonoBehaviour
{
    /// <summary>
    /// Cap used only for display; mUpdatePoint itself may go above it.
    /// </summary>
    private const int MAX_PERCENT = 100;

    public EnhanceRankIcon[] enhanceRankIconArr;
    public UILabel uiLabelHpValue;
    public UILabel uiLabelUHpUpValue;
    public UILabel uiLabelDefenceValue;
    public UILabel uiLabelDefenceUpValue;
    public UILabel uiLabelPowerValue;
    public UILabel uiLabelPowerUpValue;


    public EnhanceLabelEffect uiLabelEnhancePercent;
    public EnhanceLabelEffect uiLabelEnhancePercentMax;

    public UILabel uiLabelHp;
    public UILabel uiLabelDefence;
    public UILabel uiLabelPower;
	public GameObject nextLevelInfoContainer;
	public GameObject[] nextInfoArrow;
    public bool onProgressSoundFx = false;
    public UIImageGauge grade;

    /// <summary>
    /// Set to the target's current enchant_lv in SetData. Icon i shows rank i+1, so this value is
    /// also the index of the next-rank icon; for enchant_lv 2 it is index 2, which shows rank 3.
    /// </summary>
    int mChangeLevel;
    /// <summary>
    /// Accumulated points, displayed as a percent. RemovePoint floors it at zero; there is no upper
    /// bound.
    /// </summary>
    float mUpdatePoint;
                           
    /// <summary>
    /// Dirty flag set by the point methods and consumed once by Update.
    /// </summary>
    bool isUpdate;
    
    int[] mPointTable;       // 재료 그레이드별 포인트 테이블 
    CharacterData mData;     // 강화 대상 카드
    InventoryData mEquipData;     // 강화 대상 장비

    #region PROPERTY
    /// <summary>
    /// 강화된 레벨
    /// </summary>
    public int ChangeLevel
    {
        get { return mChangeLevel; }
    }

    /// <summary>
    /// 강화 퍼센트 반환
    /// </summary>
    public float EnhancePercent
    {
        get { return mUpdatePoint; }
    }
    #endregion

    void Awake()
    {
    }

    /// <summary>
    /// Drops any pending refresh, so a change queued just before disabling is not applied when the
    /// object is re-enabled.
    /// </summary>
    void OnDisable()
    {
        isUpdate = false;
    }

    /// <summary>
    /// 강화 대상 카드 설정 
    /// </summary>
    /// <param name="data"></param>
    public void SetData(CharacterData data)
    {
        if (data == null) 
            return;
            
        mData = data;

        // Row of the enhance point table for the target's grade.
        mPointTable = CharacterDataManager.EnhanceDatas.enhancePointDic[data.grade];

        // The first loop shows only as many icons as the maximum enhance level; the second loop
        // styles those visible icons.
        for (int i = 0; i < enhanceRankIconArr.Length; ++i)
        {
            if (i < CharacterDataManager.GetMaxEnhance(data.character))
                enhanceRankIconArr[i].gameObject.SetActive(true);
            else
                enhanceRankIconArr[i].gameObject.SetActive(false);
        }
            
        // 강화 레벨에 따른 별표시 
        for (int i = 0; i <  CharacterDataManager.GetMaxEnhance(data.character); ++i)
        {
            // Levels already reached are fully opaque with no animation; the remaining ones are
            // dimmed.
            if(i < data.enchant_lv)
                enhanceRankIconArr[i].OnDefault();
            else
                enhanceRankIconArr[i].Off();

            enhanceRankIconArr[i].SetRank(i+1);
        }

        mChangeLevel = data.enchant_lv;
            
		mUpdatePoint = 0f;

        // Stats at the current level fill the base labels; the next-level labels are filled later,
        // once points are added.
        sStatusData statusData = CharacterDataManager.GetStatusData(data.csn, data.character, data.level, CharacterType.Player, false);
        // 강화 정보 UI세팅 
        uiLabelHpValue.text = statusData.hp.ToString();
        uiLabelPowerValue.text = statusData.atk.ToString();
        uiLabelDefenceValue.text = statusData.def.ToString();
		// The next-level block stays hidden until Update sees a positive point total.
		nextLevelInfoContainer.SetActive (false);

		UpdateEnhanceProgress();
    }

	/// <summary>
	/// 강화 대상 장비 설정 
	/// </summary>
	/// <param name="data"></param>
	public void SetData(InventoryData data)
	{
		if (data == null)
			return;
		
		mEquipData = data;
		
		// The equipment overload takes its row from the same character point table, keyed by the
		// equipment's grade.
		mPointTable = CharacterDataManager.EnhanceDatas.enhancePointDic[data.data.grade];
		
		for (int i = 0; i < enhanceRankIconArr.Length; ++i)
		{
			if (i < EquipDataManager.GetMaxEnhanceLevel (data.item_id))
				enhanceRankIconArr[i].gameObject.SetActive (true);
			else
				enhanceRankIconArr[i].gameObject.SetActive (false);
		}
		
		// 강화 레벨에 따른 별표시 
		for (int i = 0; i <  EquipDataManager.GetMaxEnhanceLevel (data.item_id); ++i)
		{
			if(i < data.enchant_lv)
				enhanceRankIconArr[i].OnDefault();
			else
				enhanceRankIconArr[i].Off();
			
			enhanceRankIconArr[i].SetRank(i+1);
		}
		
		mChangeLevel = data.enchant_lv;
		
		mUpdatePoint = 0f;
		
		EquipData equipData = data.data;
        // The Hp labels are reused for ability 1 and the Power labels for ability 2, and Defence
        // is hidden. Keys are the prefix plus the enum's integer, so a type value of 3 gives
        // "EQUIPABILTYPE3".
        if (equipData.type1 != EquipAbilityType.NONE)
        {
            uiLabelHp.text = Localization.Localize("EQUIPABILTYPE" + (int)equipData.type1);

            // The localized pattern is filled with GetValue for the base value, the current
            // enchant level and the grade.
            uiLabelHpValue.text = string.Format(Localization.Localize("EQUIPABILVALUE" + (int)equipData.type1),
                                                    EquipmentEnchantFunc.GetValue(equipData.type1,
                                                                                  equipData.value1,
                                                                                  data.enchant_lv,
                                                                                  data.data.grade));

        }
        // A NONE ability hides its name, its value and its next-level arrow together.
        uiLabelHp.gameObject.SetActive(equipData.type1 == EquipAbilityType.NONE ? false : true);
        uiLabelHpValue.gameObject.SetActive(equipData.type1 == EquipAbilityType.NONE ? false : true);
		nextInfoArrow[0].SetActive (!(equipData.type1 == EquipAbilityType.NONE));

	    if (equipData.type2 != EquipAbilityType.NONE)
	    {
	        uiLabelPower.text = Localization.Localize("EQUIPABILTYPE" + (int) equipData.type2);

	        uiLabelPowerValue.text = string.Format(Localization.Localize("EQUIPABILVALUE" + (int) equipData.type2),
	                                                EquipmentEnchantFunc.GetValue(equipData.type2,
	                                                                              equipData.value2,
	                                                                              data.enchant_lv,
	                                                                              data.data.grade));
	    }
        uiLabelPower.gameObject.SetActive(equipData.type2 == EquipAbilityType.NONE ? false : true);
        uiLabelPowerValue.gameObject.SetActive(equipData.type2 == EquipAbilityType.NONE ? false : true);
		nextInfoArrow [1].SetActive (!(equipData.type2 == EquipAbilityType.NONE));

	    uiLabelDefence.gameObject.SetActive(false);
	    uiLabelDefenceValue.gameObject.SetActive(false);	    

		nextLevelInfoContainer.SetActive (false);

        // The grade gauge is optional and updated only when it is assigned.
        if (grade != null)
            grade.SetCount(data.data.grade);

		UpdateEnhanceProgress();
	}

    /// <summary>
    /// With the default of 100, a single call reaches MAX_PERCENT.
    /// </summary>
    public void AddPoint(int point = 100)
    {
        mUpdatePoint += point;             
        isUpdate = true;
    }

    public void RemovePoint(int point)
    {
        mUpdatePoint -= point;
        if (mUpdatePoint < 0)
            mUpdatePoint = 0;
        isUpdate = true;
    }

    /// <summary>
    /// Replaces the total outright, without the zero floor RemovePoint applies.
    /// </summary>
    public void SetPoint(int point)
    {
        isUpdate = true;
        mUpdatePoint = point;
    }

    /// <summary>
    /// Deferred refresh: it runs once per raised flag, so several point changes within one frame
    /// cost a single UI pass.
    /// </summary>
    void Update()
    {
        if (isUpdate)
        {
            // For example, at enchant_lv 2 with 30 points, icon index 2 (rank 3) animates on and
            // the next-level stats are computed for level 3. At 0 points the same icon is dimmed
            // and the next-level block is hidden.
            if (mUpdatePoint <= 0)
            {
                enhanceRankIconArr[mChangeLevel].Off();
                DownEnhanceInfoUI();
            }
            else
            {
                enhanceRankIconArr[mChangeLevel].On();

			    if ( mEquipData != null )
				    UpEquipEnhanceInfoUI();
                else
                    UpEnhanceInfoUI();
            }

            // The flag is cleared before the label refresh; the refresh itself does not set it
            // again.
            isUpdate = false;
			UpdateEnhanceProgress();
        }
    }
    #region DOWN, UP UI설정
    void DownEnhanceInfoUI()
    {
        nextLevelInfoContainer.SetActive(false);
    }

    void UpEnhanceInfoUI()
    {
        if (!nextLevelInfoContainer.activeInHierarchy)
            nextLevelInfoContainer.SetActive(true);

        if (FriendManager.IsTutorialPlaying(TUTORIAL_STEP.GROWTH))
        {
            // The tutorial ignores mData. It takes a fixed tutorial character at level 1 with csn
            // -1 and applies the next enchant level to that character's stats.
            sStatusData statusData = CharacterDataManager.GetStatusData(-1, CharacterId.TutorialTargetEnchant, 1, CharacterType.Player, false);
            CharacterDataManager.ApplyEnchantStatus(mChangeLevel + 1, ref statusData);
            // 강화 정보 UI세팅
            uiLabelUHpUpValue.text = statusData.hp.ToString();
            uiLabelPowerUpValue.text = statusData.atk.ToString();
            uiLabelDefenceUpValue.text = statusData.def.ToString();
        }
        else
        {
            // GetStatusData takes no enchant level, so the next level is written into the shared
            // mData for that call and restored right after it.
            int tempLv = mData.enchant_lv;
            // 강화 정보 UI세팅
            mData.enchant_lv = mChangeLevel + 1;
            sStatusData statusData = CharacterDataManager.GetStatusData(mData.csn, mData.character, mData.level, CharacterType.Player, false);
            uiLabelUHpUpValue.text = statusData.hp.ToString();
            uiLabelPowerUpValue.text = statusData.atk.ToString();
            uiLabelDefenceUpValue.text = statusData.def.ToString();
            mData.enchant_lv = tempLv;
        }//if-else
    }

    void UpEquipEnhanceInfoUI()
    {
        if (!nextLevelInfoContainer.activeInHierarchy)
            nextLevelInfoContainer.SetActive(true);

        EquipData equipData = mEquipData.data;
        if (equipData.type1 != EquipAbilityType.NONE)
        {
            // Next-level values use the same formula as SetData, but with mChangeLevel + 1 in
            // place of the current level.
            uiLabelUHpUpValue.text = string.Format(Localization.Localize("EQUIPABILVALUE" + (int)equipData.type1),
                                                    EquipmentEnchantFunc.GetValue(equipData.type1,
                                                                                  equipData.value1,
                                                                                  mChangeLevel+1,
                                                                                  equipData.grade));

        }
        uiLabelUHpUpValue.gameObject.SetActive(equipData.type1 == EquipAbilityType.NONE ? false : true);

        if (equipData.type2 != EquipAbilityType.NONE)
        {
            uiLabelPowerUpValue.text = string.Format(Localization.Localize("EQUIPABILVALUE" + (int)equipData.type2),
                                                        EquipmentEnchantFunc.GetValue(equipData.type2,
                                                                                      equipData.value2,
                                                                                      mChangeLevel + 1,
                                                                                      equipData.grade));
        }
        uiLabelPowerUpValue.gameObject.SetActive(equipData.type2 == EquipAbilityType.NONE ? false : true);

        uiLabelDefenceUpValue.gameObject.SetActive(false);
    }
    #endregion

    void UpdateEnhanceProgress()
    {
        if (uiLabelEnhancePercent == null)
            return;

        // The displayed value is clamped to MAX_PERCENT. For example, 130 points shows 100.
        float percent = mUpdatePoint;
        if (percent > MAX_PERCENT)
            percent = MAX_PERCENT;

        // Without a max label, the normal label is always shown. With one, the normal label shows
        // below 100 and the max label only at exactly 100.
        if (uiLabelEnhancePercentMax == null)
        {
            uiLabelEnhancePercent.gameObject.SetActive(true);
        }
        else
        {
            uiLabelEnhancePercent.gameObject.SetActive(percent < MAX_PERCENT);
            uiLabelEnhancePercentMax.gameObject.SetActive(percent == MAX_PERCENT);
            uiLabelEnhancePercentMax.SetText(string.Format(Localization.Localize("ENHANCE_PERCENT"), percent));
            uiLabelEnhancePercent.SetText(string.Format(Localization.Localize("ENHANCE_PERCENT"), percent));
        }//if-else

        if (uiLabelEnhancePercentMax != null)
            uiLabelEnhancePercentMax.SetText(string.Format(Localization.Localize("ENHANCE_PERCENT"), percent));
        uiLabelEnhancePercent.SetText(string.Format(Localization.Localize("ENHANCE_PERCENT"), percent));
    }

	/// <summary>
	/// Plays only when onProgressSoundFx is set.
	/// </summary>
	void PlayProgressSound(string soundName)
	{
		if(onProgressSoundFx)
			AudioManager.PlaySFX(soundName, 0f);
	}
}
