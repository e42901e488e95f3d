public enum GameMode
{
    Stage = 0,
    Survivor,
    PvP,
    Hell,
    Boss,
}
