/*
 * Fills one reward row from a reward type and value. Characters show an icon sprite, equipment and
 * one-shot items a texture, and every other type a reward-type sprite. The description comes from
 * a localization key built from the type's number or the item id.
 */
using UnityEngine;
using System.Collections.Generic;

public class RewardItemSlot : MonoBehaviour {

	public UISprite rewardTypeSprite;
	public UISprite characterSprite;
	public UITexture equipTexture;
	public UILabel descLabel;

	/// <summary>
	/// pair.Value is a character, equipment or one-shot item id for those types; for the rest it is
	/// a number formatted into the template.
	/// </summary>
	public void SetData(KeyValuePair<REWARD_TYPE, int> pair)
	{
		REWARD_TYPE rewardType = pair.Key;

		bool isCharacter = rewardType == REWARD_TYPE.CHARACTER || rewardType == REWARD_TYPE.SUMMON_CHARACTER;
		bool isEquipTexture = rewardType == REWARD_TYPE.EQUIPMENT || rewardType == REWARD_TYPE.SUMMON_EQUIPMENT || rewardType == REWARD_TYPE.ONESHOTITEM;
		rewardTypeSprite.gameObject.SetActive(!isCharacter && !isEquipTexture);
		characterSprite.gameObject.SetActive(isCharacter);
		equipTexture.gameObject.SetActive(isEquipTexture);

		switch (pair.Key)
		{
		case REWARD_TYPE.CHARACTER:
		case REWARD_TYPE.SUMMON_CHARACTER:
			{
				int character = pair.Value;

				CommonUtil.SetCharacterIcon(characterSprite, character);

				descLabel.text = string.Format(Localization.Localize("REWARD" + (int)rewardType),
					CharacterDataManager.GetCharacterGrade(character), CharacterDataManager.GetCharacterName(character));
			}break;

		case REWARD_TYPE.EQUIPMENT:
		case REWARD_TYPE.SUMMON_EQUIPMENT:
			{
				EquipData equipData = EquipDataManager.GetEquipData(pair.Value);
				equipTexture.mainTexture = equipData.iconTexture;

				descLabel.text = string.Format(Localization.Localize("REWARD" + (int)rewardType),
					equipData.grade, equipData.name);
			}
			break;
		case REWARD_TYPE.ONESHOTITEM:
			{
				CommonUtil.SetExtendOneshotItemIconTexture(equipTexture, "ui/oneshotItemIcon/"+pair.Value+".png");
				descLabel.text = Localization.Localize("ONESHOTITEMNAME" + pair.Value);
			}
			break;
		default:
			{
				rewardTypeSprite.spriteName = CommonUtil.GetRewardSpriteName(rewardType, 0);

				descLabel.text = string.Format(Localization.Localize("REWARD" + (int)rewardType), pair.Value);
			}
			break;
		}

		// Coin rewards are also reported through Plugins.GameCenter with event 1 and the value.
		if (pair.Key == REWARD_TYPE.COIN)
		{
			Plugins.GameCenter.ReportEvent(1, pair.Value);
		}
	}
}
