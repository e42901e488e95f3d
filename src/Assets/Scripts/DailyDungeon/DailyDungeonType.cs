/// <summary>
/// Daily dungeon kinds with explicit values 0 to 4; NONE is -1.
/// </summary>
public enum DailyDungeonType
{
    NONE            = -1,
    ENHANCE         = 0,
    ITEM            = 1,
    EXP             = 2,
    GEAR            = 3,
    GOLD            = 4,
}
