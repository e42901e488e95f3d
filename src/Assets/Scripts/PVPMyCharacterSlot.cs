/*
 * Shows one PvP party member and lets the player pick its strategy with a group of checkboxes.
 * UpdateUI looks the member up by slotIndex, hides this object when the slot is empty, and checks
 * the box for the stored strategy. OnActivate writes the index of the checked box back into the
 * character and updates the text, colour and arrow.
 */
using UnityEngine;

public class PVPMyCharacterSlot : MonoBehaviour
{
    public int slotIndex = 1;

    public UILabel nameLabel;
    public UILabel levelLabel;
    public UILabel enchantLabel;
    public UIImageGauge gradeGauge;

    public UISprite iconSprite;

    public UILabel descLabel;
    public UISprite arrowSprite;

    public UICustomCheckbox[] checkBoxes;

    public UILabel atkTypeLabel;

    private CharacterData data_;

    public void UpdateUI()
    {
        data_ = FriendManager.GetMyCharacterDataBySlotIndex(slotIndex);
        if (data_ == null)
        {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);
        nameLabel.text = data_.name;
        CommonUtil.SetLevelText(levelLabel, data_.character, data_.level);
        enchantLabel.text = Localization.Localize("PRIVETOR_COMMON_ENCHANT_LEVEL") + data_.enchant_lv;
        enchantLabel.transform.parent.gameObject.SetActive(data_.enchant_lv > 0);
        gradeGauge.SetCharacter(data_.character);

        CommonUtil.SetCharacterIcon(iconSprite, data_.character);

        atkTypeLabel.text = CommonUtil.GetAtkTypeText(data_.attackType);

        // The strategy's enum value is used directly as a box index, so checkBoxes must cover
        // every value.
        checkBoxes[(int)data_.strategyType].isChecked = true;
    }

    private void OnActivate(bool isActivate)
    {
        for (int i = 0; i < checkBoxes.Length; i++)
        {
            if (!checkBoxes[i].isChecked)
            {
                continue;
            }
            // The first checked box wins. Index 0, 1 and anything higher choose among three texts
            // and colours. The arrow sits at (i - 1) * 60, so index 2 puts it at x = 60.
            string locKey = (i == 0 ? "LOBBY13" : (i == 1 ? "LOBBY14" : "LOBBY15"));
            Color color = (i == 0 ? new Color(250 / 255f, 47 / 255f, 0f) : (i == 1 ? new Color(50 / 255f, 155 / 255f, 253 / 255f) : new Color(68 / 255f, 144 / 255f, 13 / 255f)));
            descLabel.text = Localization.Localize(locKey);
            descLabel.color = color;
            if (data_ != null)
            {
                data_.strategyType = (StrategyType)i;
            }

            Vector3 pos = arrowSprite.transform.localPosition;
            pos.x = (i - 1) * 60;
            arrowSprite.transform.localPosition = pos;
            
            break;
        }
    }
}
