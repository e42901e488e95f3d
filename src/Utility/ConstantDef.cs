/// <summary>
/// 선 언 부
/// </summary>
public enum StageTheme
{
    None = 0,
    Unknown = None,
    Nature = 1,
    Swamp = 2,
    Darkness = 3,
    Fire = 4,
    Star = 5,
    Hero = 6,
    /// <summary>
    /// Number 7 is unused between Hero and Daily.
    /// </summary>
    Daily = 8,
    Event = 9,
}
