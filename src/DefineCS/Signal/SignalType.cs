/// <summary>
/// Signal kinds 0 to 2: effect, skill and sound.
/// </summary>
public enum SignalType
{
    Effect = 0,
    Skill,
    Sound,
}
