/// <summary>
/// Lobby background variants: None is 0 and Christmas is 1.
/// </summary>
public enum LobbyBg
{
    None = 0,
    Christmas,
}
