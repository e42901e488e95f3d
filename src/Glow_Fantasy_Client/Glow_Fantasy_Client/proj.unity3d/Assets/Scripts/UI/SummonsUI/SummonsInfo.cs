/*
 * Shows the detail panel for one summon target, either a character or a piece of equipment. The
 * two index properties exclude each other, and UpdateInfo picks the character view when
 * characterIdx_ is non-zero and the equipment view otherwise. Both views then fill in the summon
 * count, which also enables the matching summon button. SetCommonInfo lists up to three
 * acquisition spots for the selected entry.
 */
using UnityEngine;

public class SummonsInfo : MonoBehaviour {

    public UILabel uiLabelLevel;
    public UILabel uiLabelName;
    public UIImageGauge gradeGauge;
    public UILabel atkTypeLabel;

    public UILabel hpLabel;
    public UILabel atkLabel;
    public UILabel defLabel;
    public MyCharacterSkillIcons skillIcons;

    public LobbyCharacterView characterView;

    public Transform closeButton;

    public UILabel equipNameLabel;
    public UIImageGauge equipGrade;
    public UILabel equipSkill1;
    public UILabel equipSkill2;

    public UILabel equipSet1;
    public UILabel equipSet2;

    public UITexture equiptexture;

    public GameObject setObj;

    public GameObject characterInfoObj;
    public GameObject equipmentInfoObj;

    public GameObject[] spotInfo;

    public UILabel summonLabel1;
    public UILabel summonLabel2;

    public GameObject summonBG;
    public UIButton equipsummonButton;
    public UIButton charsummonButton;

    public EnchantResultEffects resultEffect;
    /// <summary>
    /// At most one of characterIdx_ and equipmentIdx_ is non-zero when set through the properties;
    /// 0 means nothing is selected.
    /// </summary>
    private int characterIdx_;

    private int equipmentIdx_;

    void Start () {

    }

    void OnEnable () {

    }

    void Update () {

    }

    /// <summary>
    /// Setting a character clears the equipment index, so that UpdateInfo takes the character
    /// branch.
    /// </summary>
    public int characterIdx {
        get {
            return characterIdx_;
        }
        set {
            characterIdx_ = value;
            equipmentIdx_ = 0;
        }
    }

    /// <summary>
    /// Setting equipment clears the character index; UpdateInfo then takes the equipment branch
    /// because characterIdx_ is 0.
    /// </summary>
    public int equipmentIdx {
        get {
            return equipmentIdx_;
        }
        set {
            equipmentIdx_ = value;
            characterIdx_ = 0;
        }
    }

    /// <summary>
    /// Caller sets characterIdx or equipmentIdx first. If the equipment lookup returns null, the
    /// method returns before SetCommonInfo, so the spot list keeps whatever the previous item
    /// showed.
    /// </summary>
    public void UpdateInfo() {
        // 캐릭터 정보
        if(characterIdx_ != 0) {
            characterInfoObj.SetActive(true);
            equipmentInfoObj.SetActive(false);

            characterView.LoadCharacter (1, characterIdx_, false);

            uiLabelLevel.text = Localization.Localize("PRIVETOR_COMMON_LEVEL") + CharacterDataManager.GetMaxLevel(characterIdx_);
            uiLabelName.text = CharacterDataManager.GetCharacterName(characterIdx_);
            atkTypeLabel.text = Localization.Localize("ATKTYPE" + (int)CharacterDataManager.GetAttackType(characterIdx_));
            gradeGauge.SetCharacter(characterIdx_);

            // Stats shown are those at the character's maximum level, matching the level label
            // above.
            sStatusData sData = CharacterDataManager.GetStatusData(-1, characterIdx_, CharacterDataManager.GetMaxLevel(characterIdx_), CharacterType.Player);
            hpLabel.text = sData.hp.ToString();
            atkLabel.text = sData.atk.ToString();
            defLabel.text = sData.def.ToString();

            skillIcons.UpdateUI(characterIdx_);

            SetSummonCount( FriendManager.GetCharacterSummonsData( characterIdx_ ) );
            resultEffect.gameObject.SetActive(false);

        }
        // 장비 정보
        else {
            characterInfoObj.SetActive(false);
            equipmentInfoObj.SetActive(true);

            EquipData sData = EquipDataManager.GetEquipData( equipmentIdx_ );
            if( sData == null ) {
                return;
            }

            CommonUtil.SetExtendEquipTexture(equiptexture, sData.iconpath);
            
            equipNameLabel.text = sData.name;
            equipGrade.SetCount(sData.grade);

            // Each ability line uses the localized "EQUIPABIL" plus the ability type's int value
            // as a format string, with the ability's value filled in; a NONE type gives an empty
            // line.
            if(sData.type1 != EquipAbilityType.NONE) {
                equipSkill1.text = string.Format(Localization.Localize("EQUIPABIL" + (int)sData.type1), sData.value1);
            }
            else {
                equipSkill1.text = string.Empty;
            }

            if(sData.type2 != EquipAbilityType.NONE) {
                equipSkill2.text = string.Format(Localization.Localize("EQUIPABIL" + (int)sData.type2), sData.value2);
            }
            else {
                equipSkill2.text = string.Empty;
            }

            // The set block is hidden entirely when the equipment belongs to no set.
            SetAbilData setData = EquipDataManager.GetSetDataByEquip( equipmentIdx_ );
            if( setData == null ) {
                setObj.SetActive( false );
            }
            else {
                setObj.SetActive( true );

                if(setData.type1 != EquipAbilityType.NONE) {
                    equipSet1.text = string.Format(Localization.Localize("EQUIPABIL" + (int)setData.type1), setData.value1);
                }
                else {
                    equipSet1.text = string.Empty;
                }

                if(setData.type2 != EquipAbilityType.NONE) {
                    equipSet2.text = string.Format(Localization.Localize("EQUIPABIL" + (int)setData.type2), setData.value2);
                }
                else {
                    equipSet2.text = string.Empty;
                }
            }

            SetSummonCount( FriendManager.GetEquipmentSummonsData( equipmentIdx_ ) );
			resultEffect.gameObject.SetActive(true);
			resultEffect.Show(sData.grade);

        }
        SetCommonInfo();
    }

    /// <summary>
    /// isCount is true only when summon data exists and haveCount is at least needCount; for
    /// example, 10 of 10 enables the button, while 9 of 10 or no data hides the labels and disables
    /// it. The label text is only rewritten when it will be visible.
    /// </summary>
    void SetSummonCount( SummonsData summonData ) {
        bool isCount = ((summonData != null) && (summonData.haveCount >= summonData.needCount));

        if( isCount != false ) {
            summonLabel1.text = string.Format( Localization.Localize("SUMMON1"), summonData.needCount );
            summonLabel2.text = string.Format( Localization.Localize("SUMMON5"), summonData.haveCount, summonData.needCount );
        }
        
        summonLabel1.gameObject.SetActive(isCount);
        summonLabel2.gameObject.SetActive(isCount);
        summonBG.gameObject.SetActive(isCount);

        // Only the button for the current mode is updated; the other keeps its last state.
        if(characterIdx_ != 0)
            charsummonButton.isEnabled = isCount;
        else
            equipsummonButton.isEnabled = isCount;
    }

    /// <summary>
    /// Looks up the summon table entry for whichever index is set and fills the spot rows from its
    /// acquire_spot values. Zero spots are skipped without using a row, and only the first three
    /// non-zero spots are shown, so spotInfo needs at least three entries.
    /// </summary>
    void SetCommonInfo() {
        sSummonsData sdata = null;
        if(characterIdx_ != 0) {
            sdata = SummonsDataManager.instance.characterTable_[characterIdx_];
        }
        else if(equipmentIdx_ != 0) {
            sdata = SummonsDataManager.instance.EquipmentTable_[equipmentIdx_];
        }

        if(sdata == null) return;

        int cnt = 0;

        UILabel nameLabel = null;
        UISprite spriteTheme = null;

        int chapter = 0;
        int stage = 0;

        // Every row is hidden first, so that rows from a previously shown item do not linger.
        foreach (GameObject obj in spotInfo)
            obj.SetActive(false);

        foreach( int spot in sdata.acquire_spot ) {
            if( spot == 0 ) continue;

            if( cnt < 3 ) {
                spotInfo[cnt].SetActive(true);
                nameLabel = spotInfo[cnt].GetComponentInChildren<UILabel>();
                spriteTheme = spotInfo[cnt].GetComponentInChildren<UISprite>();

                if(spot == 16) {
                    spriteTheme.spriteName = "ico_honor_UP02";
                    nameLabel.text = Localization.LocalizeStaticCDN("SUMMONINFO1");
                }
                else if(spot == 8) {
                    spriteTheme.spriteName = "ico_honor_UP";
                    nameLabel.text = Localization.LocalizeStaticCDN("SUMMONINFO2");
                }
                else if(spot >= 80000 && spot < 90000) {
                    // For example, spot 80300 gives idx (80300 % 80000) / 100 = 3.
                    int idx = (spot % 80000) / 100;
                    spriteTheme.spriteName = "ico_theme_dailydungeon_"+idx;
                    nameLabel.text = Localization.LocalizeStaticCDN("DAILYDUNGEONSTATIC" + idx);
                }
                else {
                    // For example, spot 30215 gives chapter 30215 / 10000 = 3 and stage 30215 %
                    // 100 = 15.
                    chapter = spot / 10000;
                    stage = spot % 100;
                    spriteTheme.spriteName = CommonUtil.GetThemeSpriteName(chapter);
                    nameLabel.text = string.Format(Localization.Localize("SUMMON6"), Localization.Localize("CHAPTER"+chapter), chapter, stage);
                    Localization.Localize("CHAPTER"+chapter);
                }
            }
            // Counts every non-zero spot, including those past the third, but only the first three
            // reach a row.
            cnt++;
        }
    }
    
}
