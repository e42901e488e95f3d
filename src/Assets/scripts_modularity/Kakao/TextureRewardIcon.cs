/*
 * Picks a texture or sprite by reward type and shows exactly one of the two widgets: texture for
 * characters, equipment and one-shot items, sprite for the rest.
 */
using UnityEngine;

// 보상 아이콘 (텍스처판): 캐릭터, 장비, 원샷 아이템은 텍스처로, 재화는 재화 스프라이트로 보여 준다.
public class TextureRewardIcon : MonoBehaviour
{
	public UITexture iconTexture;
	public UISprite iconSprite;

	public void ShowIcon(REWARD_TYPE type, int id)
	{
		bool useTexture = true;

		switch (type)
		{
		case REWARD_TYPE.CHARACTER:
		case REWARD_TYPE.SUMMON_CHARACTER:
			CommonUtil.SetCharacterTexture(iconTexture, id);
			break;
		case REWARD_TYPE.EQUIPMENT:
		case REWARD_TYPE.SUMMON_EQUIPMENT:
		{
			EquipData data = EquipDataManager.GetEquipData(id);
			if (null != data)
			{
				CommonUtil.SetExtendEquipTexture(iconTexture, data.iconpath);
			}
			break;
		}
		case REWARD_TYPE.ONESHOTITEM:
			CommonUtil.SetExtendOneshotItemIconTexture(iconTexture, "ui/oneshotItemIcon/" + id + ".png");
			break;
		default:
			useTexture = false;
			iconSprite.spriteName = CommonUtil.GetRewardSpriteName(type, 0, true);
			// Sizes the sprite widget to the new sprite's pixel size.
			iconSprite.MakePixelPerfect();
			break;
		}

		iconTexture.gameObject.SetActive(useTexture);
		iconSprite.gameObject.SetActive(!useTexture);
	}
}
