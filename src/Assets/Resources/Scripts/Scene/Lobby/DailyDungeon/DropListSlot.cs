/*
 * Shows one drop entry. SetData picks the icon by the entry's type code and can resize the icon
 * and collider, and a click shows a tooltip for that entry. Codes 1 and 26 use the character
 * sprite, and 3, 25 and 27 use the equipment texture; summon cases add a small overlay sprite. The
 * static spriteSize applies to every slot set after it is assigned.
 */
using UnityEngine;

public class DropListSlot : MonoBehaviour
{
	[SerializeField]
	public UITexture textureEquipment;

	[SerializeField]
	public UISprite spriteCharacter;

	[SerializeField]
	public UISprite spriteSummon;

	public BoxCollider btnCollider;

	public TextAnchor alignment = TextAnchor.UpperRight;

	private StageDropInfo _data;

	private static bool useSpriteSize = false;

	private static Vector2 _spriteSize = Vector2.zero;

	/// <summary>
	/// Assigning a non-zero size turns on resizing in SetData for all slots; assigning Vector2.zero
	/// turns it off.
	/// </summary>
	public static Vector2 spriteSize
	{
		set
		{
			_spriteSize = value;
			useSpriteSize = _spriteSize != Vector2.zero;
		}
	}

	public void SetData(StageDropInfo data)
	{
		spriteSummon.calculatebound = false;
		_data = data;
		// Both views are toggled from raw codes before the switch, so a type outside these codes
		// hides both icons.
		textureEquipment.gameObject.SetActive((data.type == 3 || data.type == 25 || data.type == 27));
		spriteCharacter.gameObject.SetActive((data.type == 1 || data.type == 26));
		spriteSummon.gameObject.SetActive(false);
		switch ((REWARD_TYPE)data.type)
		{
		case REWARD_TYPE.CHARACTER:
			CommonUtil.SetCharacterIcon(spriteCharacter, data.id);
			break;
		case REWARD_TYPE.EQUIPMENT:
		{
			EquipData equipData = EquipDataManager.GetEquipData(data.id);
			CommonUtil.SetExtendEquipTexture(textureEquipment, equipData.iconpath);
			break;
		}
		case REWARD_TYPE.ONESHOTITEM:
			CommonUtil.SetExtendOneshotItemIconTexture(textureEquipment, "ui/oneshotItemIcon/" + data.id + ".png");
			break;
		case REWARD_TYPE.SUMMON_CHARACTER:
			CommonUtil.SetCharacterIcon(spriteCharacter, data.id);
			spriteSummon.gameObject.SetActive(true);
			spriteSummon.spriteName = "ico_tap02";
			break;
		case REWARD_TYPE.SUMMON_EQUIPMENT:
		{
			EquipData equipData2 = EquipDataManager.GetEquipData(data.id);
			CommonUtil.SetExtendEquipTexture(textureEquipment, equipData2.iconpath);
			spriteSummon.gameObject.SetActive(true);
			spriteSummon.spriteName = "ico_tap04";
			break;
		}
		}
		if (useSpriteSize)
		{
			Vector3 vector = new Vector3(_spriteSize.x, _spriteSize.y, spriteCharacter.transform.localScale.z);
			spriteCharacter.transform.localScale = vector;
			textureEquipment.transform.localScale = vector;
			btnCollider.size = vector;
			Vector3 center = btnCollider.center;
			center.x = _spriteSize.x / 2f;
			center.y = (0f - _spriteSize.y) / 2f;
			btnCollider.center = center;
			// The slot's own BoxCollider, if it has one, gets the same box as btnCollider.
			BoxCollider boxCollider = base.collider as BoxCollider;
			if (boxCollider != null)
			{
				boxCollider.center = center;
				boxCollider.size = vector;
			}
		}
	}

	private void OnClick()
	{
		// An id of 0 opens no tooltip.
		if (_data.id == 0)
		{
			return;
		}
		// Character codes show grade and name formatted through TOOLTIP0, plus the entry's tooltip
		// text.
		if (_data.type == 1 || _data.type == 26)
		{
			string text = string.Format(Localization.Localize("TOOLTIP0"), CharacterDataManager.GetCharacterGrade(_data.id), CharacterDataManager.GetCharacterName(_data.id));
			TooltipUI.Show(text, _data.tooltipMsg, base.transform.position.x, base.transform.position.y, 53f, alignment);
			return;
		}
		if (_data.type == 3 || _data.type == 27)
		{
			EquipData equipData = EquipDataManager.GetEquipData(_data.id);
			string text2 = "[8F897E]";
			string empty = string.Empty;
			empty = string.Format(Localization.Localize("TOOLTIP0"), equipData.grade, equipData.name);
			int setId = EquipDataManager.GetSetId(_data.id);
			// Equipment in a set adds set ability lines wrapped in a color tag closed by [-], and
			// the tag's color changes when set data is found. Only this branch plays the click
			// sound.
			if (setId != 0)
			{
				SetAbilData setData = EquipDataManager.GetSetData(setId);
				if (setData != null)
				{
					text2 = "[C9FF10]";
				}
				TooltipUI.Show(empty, _data.tooltipMsg, text2 + Localization.Localize("SETABIL") + "[-]", text2 + setData.desc + "[-]", base.transform.position.x, base.transform.position.y, 53f, alignment);
			}
			else
			{
				TooltipUI.Show(empty, _data.tooltipMsg, base.transform.position.x, base.transform.position.y, 53f, alignment);
			}
			AudioManager.PlaySFX("click_01");
			return;
		}
		// One-shot items take their name and description from keys built from the item id.
		if (_data.type == 25)
		{
			TooltipUI.Show(Localization.Localize("ONESHOTITEMNAME" + _data.id), Localization.Localize("ITEMDESC" + _data.id), base.transform.position.x, base.transform.position.y, 53f, alignment);
		}
	}
}
