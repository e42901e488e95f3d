/// <summary>
/// Random item sets start at 101; difficulty levels run 0 to 2.
/// </summary>
public enum RandomItemSet
{
    NONE = 0,
    DEF_10 = 101,
    ATK_10 = 102,
    HEAL_15 = 103,
}

internal enum eDifficulty_Type
{
    eDIFFICULTY_EASY = 0,
    eDIFFICULTY_NORMAL,
    eDIFFICULTY_HARD,
    eDIFFICULTY_END
};
