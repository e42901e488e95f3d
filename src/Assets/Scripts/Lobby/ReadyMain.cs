using UnityEngine;

// 출전 준비 화면(lobby_ready): 던전이나 리그 모드를 고른 뒤에 오는 화면. 시작 버튼(ClickStartGame)이 게임을 시작한다.
// 화면 등록은 SceneMain 이 한다 (LobbySceneBase.readyMain).
[SceneMain(LobbyScene.Ready)]
public class ReadyMain : SceneMain<ReadyMain>
{
}
