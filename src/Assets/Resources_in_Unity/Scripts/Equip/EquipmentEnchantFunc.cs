using UnityEngine;

// 장비 강화 레벨에 따른 능력치 값
public static class EquipmentEnchantFunc
{
	// 강화 1 레벨마다 기본 값에 더하는 비율: 1 등급 10%, 등급이 오를 때마다 2%씩 더
	const float BASE_RATE_PER_LEVEL = 0.1f;
	const float GRADE_RATE_PER_LEVEL = 0.02f;

	public static float GetValue(EquipAbilityType type, int value, int enchantLevel, int grade)
	{
		if (type == EquipAbilityType.NONE || type == EquipAbilityType.PASSIVE || enchantLevel <= 0)
			return value;		// 패시브는 스킬 번호라서 강화해도 그대로

		float rate = BASE_RATE_PER_LEVEL + GRADE_RATE_PER_LEVEL * Mathf.Max(0, grade - 1);
		float result = value * (1f + rate * enchantLevel);

		if (IsRateType(type))
			return Mathf.Round(result * 10f) / 10f;		// % 능력치는 소수 한 자리
		return Mathf.Round(result);
	}

	static bool IsRateType(EquipAbilityType type)
	{
		switch (type)
		{
		case EquipAbilityType.ATKSPEED:
		case EquipAbilityType.CRI:
		case EquipAbilityType.CRIDAMAGE:
		case EquipAbilityType.DODGE:
		case EquipAbilityType.TENACITY:
		case EquipAbilityType.PENETRATION:
		case EquipAbilityType.ATK_RATE:
		case EquipAbilityType.DEF_RATE:
		case EquipAbilityType.MOVESPEED:
		case EquipAbilityType.HP_RATE:
		case EquipAbilityType.ALL:
			return true;
		}
		return false;
	}
}
