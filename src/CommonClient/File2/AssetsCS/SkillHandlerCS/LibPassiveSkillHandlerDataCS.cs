/// <summary>
/// 타겟팅 타입
/// </summary>
public enum TargetingType
{
    /// <summary>
    /// 없음
    /// </summary>
    None = 0,
    /// <summary>
    /// Default aliases None at 0. The values after it count on from Closest at 1 to LowDef at 11,
    /// so inserting a name shifts every later value.
    /// </summary>
    Default = None,

    /// <summary>
    /// 가장 가까운 적
    /// </summary>
    Closest,

    /// <summary>
    /// HP를 많이 소모한 적
    /// </summary>
    HighHPRate,

    /// <summary>
    /// HP를 적게 소모한 적
    /// </summary>
    LowHPRate,

    /// <summary>
    /// 현재체력이 높은 적
    /// </summary>
    HighHP,

    /// <summary>
    /// 현재체력이 낮은 적
    /// </summary>
    LowHP,

    /// <summary>
    /// 최대체력이 높은 적
    /// </summary>
    HighMaxHP,

    /// <summary>
    /// 최대체력이 낮은 적
    /// </summary>
    LowMaxHP, 
    
    /// <summary>
    /// 공격력이 높은 적
    /// </summary>
    HighAtk,

    /// <summary>
    /// 공격력이 낮은 적
    /// </summary>
    LowAtk,

    /// <summary>
    /// 방어력이 높은 적
    /// </summary>
    HighDef,

    /// <summary>
    /// 방어력이 낮은 적
    /// </summary>
    LowDef
}
