/// <summary>
/// Quick link destinations numbered 0 to 8, with NONE as zero.
/// </summary>
public enum QuickLinkType
{
    NONE = 0,
    WORDMAP,
    WORDMAP_DAILY,
    SHOP_GACHA,
    SHOP_SPECIALBOX,
    TEAM_CHARACTER,
    TEAM_EQUIP,
    PLAY_GAMEMODE,
    FRIEND,
}
