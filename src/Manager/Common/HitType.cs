public enum HitType
{
    Weak = 0,
    Normal,
    KnockBack,
    ForcedWeak,
}
