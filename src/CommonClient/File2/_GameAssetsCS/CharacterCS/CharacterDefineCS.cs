/// <summary>
/// Strategy roles 0 to 2; Default is an alias of Attack, value 0.
/// </summary>
public enum StrategyType
{
    Attack = 0,
    Defense,
    Support,
    Default = Attack,
}
