public enum MobLinkType
{
    None = 0,
    All = 1,             // 하위 Mob에 일괄 적용합니다.
}
