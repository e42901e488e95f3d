/// <summary>
/// Four management tabs numbered 0 to 3, for characters and equipment.
/// </summary>
enum ManageTab
{
    MNGT_CHAR = 0,
    MNGT_EQUIP,
    MNGT_CHAR_SUMMON,
    MNGT_EQUIP_SUMMON,
}
