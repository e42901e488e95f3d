/// <summary>
/// Hit reactions 0 to 3; None is declared last but equals -1.
/// </summary>
public enum HitType
{
    Weak = 0,
    Normal,
    KnockBack,
    ForcedWeak,
    None = -1,
}
