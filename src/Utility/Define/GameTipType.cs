/// <summary>
/// Game tip kinds 1 to 6, bounded by NONE 0 and MAX 7.
/// </summary>
public enum GameTipType
{
    NONE = 0,
    EVOLVE,
    ENCHNAT,
    EQUIPMENT,
    ONESHOT,
    LEVELUP,
    NEWCHAR,
    MAX,
}
