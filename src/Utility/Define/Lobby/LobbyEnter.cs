/// <summary>
/// 로비에 진입하는 방법을 정의 함
/// </summary>
public enum LobbyEnterBehavior
{
    /// <summary>
    /// Values follow declaration order from None at 0; appending keeps existing numbers.
    /// </summary>
    None = 0,
    Dungeon,
    Survivor,
    PvP,
    Dungeon_Replay,
    Dungeon_Next,
    Dungeon_Prev,
    Survivor_Replay,
    Manage,
    Shop,
    Boss,
    UserInfo,
}
