public enum MultiTargetType
{
    /// <summary>
    /// None is 0, so a default value selects neither target kind.
    /// </summary>
    None = 0,
    Player = 1,
    Target = 2 // 실제 몬스터가 타겟으로 잡고 있는 Unit
}
