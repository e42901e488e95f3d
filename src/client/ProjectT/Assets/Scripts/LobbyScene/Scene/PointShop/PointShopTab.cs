/*
 * A point shop tab button. Init shows it, sets both its normal and active text from the
 * localization key POINTSHOP plus the tab type number, picks an icon, and stores the tab type as
 * the checkbox radio id, which PointShopMain reads back when the tab is activated.
 */
using UnityEngine;

public class PointShopTab : MonoBehaviour
{
    [SerializeField]
    UILabel baseName_;
    [SerializeField]
    UILabel activeName_;
    [SerializeField]
    UISprite activeIcon_;
    [SerializeField]
    UICustomCheckbox checkBox_;


    public void Init(PointShopTabType tabType)
    {
        gameObject.SetActive(true);

        baseName_.text = Localization.Localize("POINTSHOP" + (int)tabType);
        activeName_.text = Localization.Localize("POINTSHOP" + (int)tabType);

        activeIcon_.spriteName = GetSprByTabType(tabType);

        checkBox_.radioButtonID = (int)tabType;
    }

    /// <summary>
    /// Maps each tab type to an icon sprite name. Any type not listed gets an empty name.
    /// </summary>
    string GetSprByTabType(PointShopTabType tabType)
    {
        string sprName = string.Empty;

        if (tabType == PointShopTabType.Cash)
        {
            sprName = "ico_send_Crystal";
        }
        else if (tabType == PointShopTabType.Grow)
        {
            sprName = "ico_potion";
        }
        else if (tabType == PointShopTabType.GearSummonTicket)
        {
            sprName = "ico_tap04";
        }
        else if (tabType == PointShopTabType.GearSelectTicket)
        {
            sprName = "ico_box3";
        }
        else if (tabType == PointShopTabType.CharSummonTicket)
        {
            sprName = "ico_tap02";
        }
        else if (tabType == PointShopTabType.CharSelectTicket)
        {
            sprName = "ico_box";
        }

        return sprName;
    }
}
