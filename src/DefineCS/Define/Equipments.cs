/// <summary>
/// Equipment categories. Each legendary category equals its base category plus 10, so Weapon 1
/// becomes LegendaryWeapon 11.
/// </summary>
public enum EquipmentCategory
{
    Weapon                  = 1,
    Armor                   = 2,
    Necklace                = 3,
    Ring                    = 4,
    EnchantItem             = 5, // 강화 아이템
    LegendaryWeapon         = 11,
    LegendaryArmor          = 12,
    LegendaryNecklace       = 13,
    LegendaryRing           = 14
}
