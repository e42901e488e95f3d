/// <summary>
/// Event reward kinds with explicit values: Survivor 1 and Review 2.
/// </summary>
public enum EventReward
{
    Survivor    = 1,
    Review      = 2,
}
