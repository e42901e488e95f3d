/// <summary>
/// League tiers are numbered 1 to 3, and grades are 10, 20 and 30.
/// </summary>
public enum LeagueType
{
    None = 0,
    BRONZE,
    SILVER,
    GOLD,
}

public enum LeagueGrade
{
    None = 0,
    Bronze = 10,
    Silver = 20,
    Gold = 30,
}
