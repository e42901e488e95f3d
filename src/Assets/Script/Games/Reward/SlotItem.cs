/*
 * Shows one reward item's icon and optional count label, and returns a localized description
 * chosen by reward type. Most types use either a GAMESREWARD0 format with the reward's name or a
 * MESSAGE key numbered by the type value. Point types and some numeric ranges also build a count
 * string.
 */
using UnityEngine;

public class SlotItem : MonoBehaviour
{
    public UISprite rewardItemSprite;
    public UILabel rewardLabel;

    public string SetData(REWARD_TYPE rewardType, int count, bool isNumVisible)
    {
        string spriteName = CommonUtil.GetRewardSpriteName(rewardType, count, true);
        string countStr = string.Empty;

        string descStr = string.Empty;

        if (rewardType == REWARD_TYPE.CHARACTER)
        {
            descStr = string.Format(Localization.Localize("GAMESREWARD0"), Localization.Localize("REWARDNAME" + (int)rewardType), count);
        }	

        else if (rewardType == REWARD_TYPE.EQUIPMENT)
        {
            descStr = string.Format(Localization.Localize("GAMESREWARD0"), Localization.Localize("REWARDNAME" + (int)rewardType), count);
        }
        
        else if (rewardType == REWARD_TYPE.CASH)
        {
            // Cash builds a count string only when more than one is given.
            descStr = string.Format(Localization.Localize("MESSAGE" + (int)rewardType), count);
            
            if (1 < count)
            {
                countStr = Localization.LocalizeStaticCDN("KB_COMMON114") + count.ToString();
            }
        }
		
		else if (rewardType == REWARD_TYPE.COIN)
		{
			descStr = string.Format(Localization.Localize("MESSAGE" + (int)rewardType), count);
		}
		
		else if (rewardType == REWARD_TYPE.STAMINA)
		{
            descStr = string.Format(Localization.Localize("MESSAGE" + (int)rewardType), count);
        }
        else if (rewardType == REWARD_TYPE.FRIENDPOINT)
        {
            descStr = string.Format(Localization.Localize("MESSAGE" + (int)rewardType), count);
        }

        else if (rewardType == REWARD_TYPE.PONG_GACHA)
        {
            descStr = string.Format(Localization.Localize("GAMESREWARD0"), Localization.Localize("REWARDNAME" + (int)rewardType), count);
        }

        else if (rewardType == REWARD_TYPE.SURVIVAL_POINT)
        {
            descStr = string.Format(Localization.Localize("MESSAGE" + (int)rewardType), count);

            // These point types always build a count string, even for a count of 1.
            countStr = Localization.LocalizeStaticCDN("KB_COMMON114") + count.ToString();
        }

        else if (rewardType == REWARD_TYPE.PVP_POINT)
        {
            descStr = string.Format(Localization.Localize("MESSAGE" + (int)rewardType), count);

            countStr = Localization.LocalizeStaticCDN("KB_COMMON114") + count.ToString();
        }
        
        else if (rewardType == REWARD_TYPE.HONOR_POINT)
        {
            descStr = string.Format(Localization.Localize("MESSAGE" + (int)rewardType), count);

            countStr = Localization.LocalizeStaticCDN("KB_COMMON114") + count.ToString();
        }
        else if(101 <= (int)rewardType && (int)rewardType <= 614)
        {
            descStr = string.Format(Localization.Localize("GAMESREWARD0"), Localization.Localize("REWARDNAME" + (int)rewardType), count);

            if (1 < count)
            {
                countStr = Localization.LocalizeStaticCDN("KB_COMMON114") + count.ToString();
                rewardLabel.color = new Color(254 / 255f, 237 / 255f, 208 / 255f, 1f);
            }
        }
        else if ((int)rewardType >= 10000)
        {
            descStr = string.Format(Localization.Localize("GAMESREWARD0"), Localization.Localize("REWARDNAME" + (int)rewardType), count);

            if (1 < count)
            {
                countStr = Localization.LocalizeStaticCDN("KB_COMMON114") + count.ToString();
                rewardLabel.color = new Color(254 / 255f, 237 / 255f, 208 / 255f, 1f);
            }
        }

        // The count string reaches the label only when isNumVisible is true. Otherwise the label
        // is hidden and its earlier text stays.
        if (isNumVisible)
        {
            rewardLabel.text = countStr;
        }
			
			
        rewardLabel.gameObject.SetActive(isNumVisible);

        // The icon is set for every type, including a type that matches no branch and returns an
        // empty description.
        CommonUtil.SetSprite(rewardItemSprite, spriteName, 1f, true);
        return descStr;
    }
}
