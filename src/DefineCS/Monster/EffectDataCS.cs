public enum MobLinkType
{
    /// <summary>
    /// None is 0, so a default value applies no link.
    /// </summary>
    None = 0,
    All = 1,             // 하위 Mob에 일괄 적용합니다.
    Single = 2,          // 상위 Mob 에서 하위 Mob 으로만 적용합니다.
}
