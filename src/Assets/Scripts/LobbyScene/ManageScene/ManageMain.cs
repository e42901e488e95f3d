using UnityEngine;

// 관리 화면(lobby_manage)의 바탕: 캐릭터 목록과 파티, 캐릭터 정보(강화/진화/장비/판매)를 고르는 화면.
[SceneMainAttribute(LobbyScene.Manage)]
public class ManageMain : SceneMain<ManageMain>
{
}
