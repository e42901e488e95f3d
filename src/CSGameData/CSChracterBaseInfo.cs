/// <summary>
/// Enchant character IDs; MIN and EGG1 share 3000, and MAX is 3100.
/// </summary>
public enum EnchantCharacterID
{
    MIN         = 3000,
    EGG1        = 3000,
    EGG2        = 3001,
    EGG3        = 3002,
    EGG4        = 3003,
    EGG5        = 3004,
    GOLD_EGG    = 3005,
    MAX         = 3100,
}
