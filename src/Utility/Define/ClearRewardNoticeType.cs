/// <summary>
/// Clear reward notice kinds: None 0, Notify 1, Reward 2.
/// </summary>
public enum ClearRewardNoticeType
{
    None = 0,
    Notify,
    Reward,
}
