/*
 * Fills one reward slot. A nonzero character selects the character sprite, name and grade.
 * Otherwise the item id is looked up as equipment, falling back to the plain equipment name and a
 * grade of 0 when no EquipData is found.
 */
using UnityEngine;

// 보상 상자에서 나온 보상 하나의 아이콘과 이름
public class StageResultRewardItem : MonoBehaviour
{
	public UISprite characterSprite;
	public UITexture itemTexture;
	public UILabel nameLabel;
	public UIImageGauge gradeGauge;

	public void Init(StageResultRewardData data)
	{
		gameObject.SetActive(true);

		// A reward whose fields are both zero is shown as equipment item 0.
		bool isCharacter = (data.character != 0);
		characterSprite.gameObject.SetActive(isCharacter);
		itemTexture.gameObject.SetActive(!isCharacter);

		if (isCharacter)
		{
			CommonUtil.SetCharacterIcon(characterSprite, data.character);
			nameLabel.text = CharacterDataManager.GetCharacterName(data.character);
			gradeGauge.SetCharacter(data.character);
		}
		else
		{
			EquipData equip = EquipDataManager.GetEquipData(data.item);
			if (null != equip)
			{
				CommonUtil.SetExtendEquipTexture(itemTexture, equip.iconpath);
				nameLabel.text = equip.name;
				gradeGauge.SetCount(equip.grade);
			}
			else
			{
				nameLabel.text = EquipDataManager.GetEquipName(data.item);
				gradeGauge.SetCount(0);
			}
		}
	}
}
