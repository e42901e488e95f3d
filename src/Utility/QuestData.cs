public enum GameMode
{
    Stage = 0,
    Survivor,
    PvP,
    Hell,
    Boss,
    /// <summary>
    /// These aliases all equal Stage, 0, so they compare equal to it.
    /// </summary>
    None = Stage, Normal = Stage, Dungeon = Stage, Story = Stage,	// 스테이지(던전) 모드의 다른 이름
}
