/// <summary>
/// Selects which units an effect plays on; All is the zero value.
/// </summary>
public enum EffectPlayType
{
    All = 0,
    Player,
    Mob,
    PlayerAndMob,
}
