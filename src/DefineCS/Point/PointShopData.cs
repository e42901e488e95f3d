public enum PointShopType
{
    None        = 0,
    /// <summary>
    /// NULL is only an alias of None; both are 0 and compare equal.
    /// </summary>
    NULL        = None,
    Conquer     = 1,    // 강력함의 증표
    Winner      = 2,    // 승리자의 증표
    Honor       = 3,    // 명예
}

public enum PointShopTabType
{
    None                = 0,
    Cash                = 1,  // 유료 재화
    Grow                = 2,  // 성장 조각
    GearSummonTicket    = 3,  // 장비 소환권
    GearSelectTicket    = 4,  // 장비 교환권
    CharSummonTicket    = 5,  // 캐릭 소환권
    CharSelectTicket    = 6,  // 캐릭 교환권
}
