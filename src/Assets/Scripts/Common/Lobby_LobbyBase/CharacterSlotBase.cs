/*
 * Base UI slot that shows one character: name, grade gauge, attack-type icons, portrait texture,
 * and optionally level, enchant level and a max-level marker. Assigning data or calling
 * SetData/SetCharacter stores a CharacterData and redraws through the virtual UpdateUI, which
 * subclasses can extend.
 */
using UnityEngine;

public class CharacterSlotBase : MonoBehaviour
{
    public UILabel nameLabel;
    public UILabel levelLabel;
    public UILabel enchantLabel;
    public UITexture texture;
    public GameObject labelObject;

    public UIImageGauge gradeGauge;
    public UIAtkTypeIcons atkTypeIcons;
    public GameObject maxLevelObj;

    /// <summary>
    /// Most recently assigned character; UpdateUI and csn read from it.
    /// </summary>
    protected CharacterData data_;

    protected virtual void Awake()
    {
        if (null != labelObject)
        {
            labelObject.SetActive(false);
        }
    }

    /// <summary>
    /// The setter goes through the virtual SetData, so assigning here also redraws the slot.
    /// </summary>
    public CharacterData data
    {
        get
        {
            return data_;
        }
        set
        {
            SetData(value);
        }
    }

    public virtual void SetData(CharacterData data)
    {
        data_ = data;
        UpdateUI();
    }

    /// <summary>
    /// Builds a new CharacterData with only the character id set; all other fields keep their
    /// defaults.
    /// </summary>
    public void SetCharacter(int character)
    {
        data_ = new CharacterData();
        data_.character = character;
        UpdateUI();
    }

    /// <summary>
    /// Writes the labels, gauge, icons and texture directly and leaves data_ unchanged, so csn and
    /// later UpdateUI calls still use the previously stored data.
    /// </summary>
    public void SetData(int character, string name, int grade, AttackType attackType = AttackType.None)
    {
        nameLabel.text = name;
        gradeGauge.SetCount(grade);
        atkTypeIcons.attackType = attackType;
        CommonUtil.SetCharacterTexture(texture, character);
    }

    /// <summary>
    /// Does nothing while no data is set. Level, enchant and max-level widgets are optional and
    /// skipped when unassigned.
    /// </summary>
    protected virtual void UpdateUI()
    {
        if (data_ == null)
        {
            return;
        }

        if (null != levelLabel)
        {
            CommonUtil.SetLevelText(levelLabel, data_.character, data_.level);
        }

        nameLabel.text = data_.name;
        gradeGauge.SetCharacter(data_.character);
        atkTypeIcons.attackType = data_.attackType;

        if (null != enchantLabel)
        {
            // The enchant label's parent is hidden at enchant level 0 unless that parent is named
            // "baseSlot".
            if (enchantLabel.transform.parent.name != "baseSlot")
                enchantLabel.transform.parent.gameObject.SetActive(data_.enchant_lv > 0);
            if (data_.enchant_lv > 0)
            {
                // For enchant_lv 3 this is the localized enchant prefix followed by "3".
                enchantLabel.text = Localization.Localize("PRIVETOR_COMMON_ENCHANT_LEVEL") + data_.enchant_lv;
            }
        }
        if (maxLevelObj != null)
        {
            maxLevelObj.SetActive(CharacterDataManager.IsHistoryMaxLv(data_.character));
        }
        CommonUtil.SetCharacterTexture(texture, data_.character);
    }

    protected void SetLabelText(string text)
    {
    }

    /// <summary>
    /// Returns -1 when no data has been assigned.
    /// </summary>
    public int csn
    {
        get
        {
            if (data_ == null)
            {
                return -1;
            }
            return data_.csn;
        }
    }
}
