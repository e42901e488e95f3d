/*
 * Fills one reward-list row from a GamesRewardData: rank text, up to two reward items with a
 * combined description, and a layout that depends on mode and category. SetData stores the row,
 * and UpdateUI rebuilds every label, sprite and position from it.
 */
using UnityEngine;

public class GamesRewardSlot : MonoBehaviour {
    public UILabel rankLabel;
	public UILabel rankDescLabel;
	public UILabel rewardDescLabel;
	public UISprite rankBgSprite;
	public UISprite rewardBgSprite;
    public SlotItem[] slotItem;

	private GamesRewardData data_;

    void SetData(GamesRewardData Data)
    {
        data_ = Data;
        UpdateUI();
    }
	
	private void UpdateUI()
	{
        rankDescLabel.text = string.Format(Localization.Localize("GAMEMODE0_" + (int)data_.mode), data_.desc);
		rankLabel.text = data_.desc;

		string curRewardItemName = string.Empty;
		string curRewardItemCountStr = string.Empty;
		string rewardDesc = string.Empty;

        // Only the first two reward types are drawn, and qty must have an entry for each type that
        // is read. The reward background widens from 66 to 127 when a second item appears.
        for (int i = 0; i < data_.type.Length; i++)
        {
            if(i == 0)
            {
                slotItem[1].gameObject.SetActive(false);
                // SlotItem.SetData is passed false, so its count label stays hidden and only the
                // returned description is used.
                rewardDesc = curRewardItemName = slotItem[0].SetData((REWARD_TYPE)data_.type[i], data_.qty[i], false);
                
                float slotValue = 66f;
                CommonUtil.SetLocalScaleX(rewardBgSprite.gameObject, slotValue);
            }
            else if(i == 1)
            {
                slotItem[i].gameObject.SetActive(true);
                curRewardItemCountStr = slotItem[i].SetData((REWARD_TYPE)data_.type[i], data_.qty[i], false);
                // With two items, the text becomes a GAMESREWARD2 format that combines both
                // descriptions.
                rewardDesc = string.Format(Localization.Localize("GAMESREWARD2"), curRewardItemName, curRewardItemCountStr);

                float slotValue = 127f;
                CommonUtil.SetLocalScaleX(rewardBgSprite.gameObject, slotValue); 
            }
        }

        rewardDescLabel.text = rewardDesc;

        // Participation rows outside guild battle get their own layout. Valentine modes hide the
        // rank background and rank label and stack the two descriptions, while other modes widen
        // the rank background and enlarge the rank label. All remaining rows only move the reward
        // text to y -64 and hide the rank description.
        if (data_.mode != GAME_MODE.GUILDBATTLE && data_.category == 2)
        {
            if (data_.mode == GAME_MODE.VALENTINE_SEND || data_.mode == GAME_MODE.VALENTINE_RCV)
            {
                rankBgSprite.gameObject.SetActive(false);

                rewardDescLabel.lineWidth = 500;
                rewardDescLabel.gameObject.transform.localPosition = new Vector3(24f, -44f, -5f);
                rewardDescLabel.text = data_.desc;

                rankDescLabel.lineWidth = 500;
                rankDescLabel.gameObject.transform.localPosition = new Vector3(20f, -88f, -5f);
                rankDescLabel.text = rewardDesc + Localization.Localize("GAMESREWARD1");

                rankLabel.gameObject.SetActive(false);
            }
            else
            {
                CommonUtil.SetLocalScaleX(rankBgSprite.gameObject, 320f);
                rewardDescLabel.gameObject.transform.localPosition = new Vector3(360f, -64f, -5f);

                rankLabel.lineWidth = 300;
                CommonUtil.SetLocalScale(rankLabel.gameObject, 34f, 34f);
                CommonUtil.SetLocalPositionX(rankLabel.gameObject, 160f);

                rankDescLabel.gameObject.SetActive(false);
            }
        }
        else
        {
            CommonUtil.SetLocalPositionY(rewardDescLabel.gameObject, -64f);
            rankDescLabel.gameObject.SetActive(false);
        }
    }
}
