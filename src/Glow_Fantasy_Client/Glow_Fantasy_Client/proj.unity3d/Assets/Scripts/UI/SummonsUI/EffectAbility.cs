// 장비/세트 능력치 종류(EquipAbilityType)의 다른 이름
public static class EffectAbility
{
	public static class Type
	{
		public const EquipAbilityType NONE = EquipAbilityType.NONE;
	}
}
