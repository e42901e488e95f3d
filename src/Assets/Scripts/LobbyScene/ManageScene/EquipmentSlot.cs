using UnityEngine;

// 캐릭터의 장비 칸 하나 (무기/방어구/목걸이/반지): 낀 장비의 아이콘, 등급, 강화 레벨과 세트 능력 표시.
public class EquipmentSlot : MonoBehaviour
{
	public UITexture iconTexture;
	public GameObject emptyObject;		// 빈 칸 표시
	public UILabel enchantLabel;
	public UIImageGauge gradeGauge;
	public GameObject setObject;		// 세트 표시
	public UISprite setSprite;

	public void SetItem(int itemId, int enchantLevel)
	{
		EquipData data = (itemId > 0) ? EquipDataManager.GetEquipData(itemId) : null;
		bool equipped = (null != data);

		iconTexture.gameObject.SetActive(equipped);
		if (null != emptyObject)
		{
			emptyObject.SetActive(!equipped);
		}

		if (!equipped)
		{
			enchantLabel.text = string.Empty;
			gradeGauge.SetCount(0);
			return;
		}

		CommonUtil.SetExtendEquipTexture(iconTexture, data.iconpath);
		enchantLabel.text = (enchantLevel > 0) ? "+" + enchantLevel : string.Empty;
		gradeGauge.SetCount(data.grade);
	}

	// 세트 장비면 세트 아이콘을 보이고, 짝(무기+방어구, 목걸이+반지)이 맞아 세트 능력이 붙으면 밝게 한다.
	public void SetSetAbil(int setId, bool complete)
	{
		SetAbilData data = (setId > 0) ? EquipDataManager.GetSetData(setId) : null;
		setObject.SetActive(null != data);
		if (null == data)
		{
			return;
		}

		setSprite.spriteName = data.icon;
		setSprite.color = complete ? Color.white : Color.gray;
	}
}
