// 로비 배경(LobbyBg)의 다른 이름들: 상점 코드가 FriendManager.lobbyBg 를 이 이름으로 비교한다.
public static class ELOBBY_BG
{
	public const LobbyBg LOBBY_0 = LobbyBg.None;	// 기본 로비
}

public static class LOBBY_BG_TYPE
{
	public const LobbyBg Lobby_0 = LobbyBg.None;	// 기본 로비
}
