/// <summary>
/// Equipment ability kinds valued 1 to 15, where NONE and None both equal 0. ATK_RATE, DEF_RATE and
/// HP_RATE are distinct values from ATK, DEF and HP.
/// </summary>
public enum EquipAbilityType
{
    NONE            = 0,
    None            = NONE,
    ATK             = 1,
    DEF             = 2,
    ATKSPEED        = 3,
    CRI             = 4,
    HP              = 5,
    CRIDAMAGE       = 6,
    PASSIVE         = 7,
    DODGE           = 8,
    TENACITY        = 9,
    PENETRATION     = 10,
    ATK_RATE        = 11,
    DEF_RATE        = 12,
    MOVESPEED       = 13,
    ALL             = 14,
    HP_RATE         = 15,

}
