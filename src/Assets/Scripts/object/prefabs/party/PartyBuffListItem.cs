/*
 * Draws one party-buff row: SetData stores the buff, marks it when applied, fills three slot icons
 * according to the buff's kind and writes up to four effect lines.
 */
using UnityEngine;

public class PartyBuffListItem : MonoBehaviour
{
    public GameObject selectObj;
    public CharacterSlotBase[] slots;
    public UILabel nameLabel;
    public UILabel[] buffLabels;

    sPartyBuffData data_;

    private void UpdateUI()
    {
        selectObj.SetActive(data_.IsApplied());
        nameLabel.text = Localization.Localize(data_.name);

        if(data_.IsCharacterType())
        {
            // Character-type buffs always show the first slot; the second and third slots are
            // shown only when their id is above 0.
            slots[0].SetCharacter(data_.char1);
            if(data_.char2 > 0) slots[1].SetCharacter(data_.char2);
            slots[1].gameObject.SetActive(data_.char2 > 0);
            if (data_.char3 > 0) slots[2].SetCharacter(data_.char3);
            slots[2].gameObject.SetActive(data_.char3 > 0);
        }
        else if(data_.IsGradeType())
        {
            // Shows one icon per counted member; for example, a count of 2 gives 1, so slots 0 and
            // 1 are shown and slot 2 is hidden.
            int count = data_.count - 1;
            int grade = data_.grade;
            for(int i=0;i<3;++i)
            {
                slots[i].SetData(0, string.Format(Localization.LocalizeStaticCDN("KB_PARTYBUFF1"), grade,
                Localization.LocalizeStaticCDN("PARTYBUFF1")), grade);
                slots[i].gameObject.SetActive(count >= i);
            }
        }
        else // data.IsAttackType()
        {
            int count = data_.count - 1;
            AttackType type = data_.atkType;
            for (int i = 0; i < 3; ++i)
            {
                // The label key is built from the attack type's int value.
                slots[i].SetData(0, string.Format(Localization.Localize("PARTYBUFFATKTYPE"+(int)type), Localization.LocalizeStaticCDN("PARTYBUFF1")), 0, type);
                slots[i].gameObject.SetActive(count >= i);
            }
        }

        SetText(0, data_.type1, data_.value1);
        SetText(1, data_.type2, data_.value2);
        SetText(2, data_.type3, data_.value3);
        SetText(3, data_.type4, data_.value4);
    }

    private void SetText(int slot, int type, float value)
    {
        // A type of 0 or less leaves the line blank; otherwise the effect is formatted under the
        // EQUIPABIL key for that type.
        if(type > 0)
        {
            buffLabels[slot].text = string.Format(Localization.Localize("EQUIPABIL"+type), value);
        }
        else
        {
            buffLabels[slot].text = string.Empty;
        }
    }

    void SetData(sPartyBuffData data)
    {
        data_ = data;
        UpdateUI();
    }
}
