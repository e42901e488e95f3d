/// <summary>
/// Character theme values run 0 to 10, with THEME_END as 11; CharacterType separates players from
/// monsters.
/// </summary>
public enum CharacterTheme
{
    None = -1,
    Crystal = 0,
    Nature,
    Water,
    Darkness,
    Fire,
    Star,
    Hero,
    Daily,
    Event,
    Premium,
    GameModeReward,
    THEME_END
}

public enum CharacterType
{
    Player = 0,
    Monster,
}
