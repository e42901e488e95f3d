/// <summary>
/// Punishment flags, each a single bit, so they combine with | and test with &amp;. For example,
/// Login | PVPPlay is 0x0A, and None (0) means no flag is set.
/// </summary>
public enum Punish
{
    None                = 0,
    ZeroProfit          = 0x00000001,
    Login               = 0x00000002,
    SurvivalPlay        = 0x00000004,
    PVPPlay             = 0x00000008,
    PVPNewbiePlay       = 0x00000010,
    BossPlay            = 0x00000020,
    SurvivalRanking     = 0x00000040,
    PVPRanking          = 0x00000080,
    PVPNewbieRanking    = 0x00000100,
    BossRanking         = 0x00000200,
}
