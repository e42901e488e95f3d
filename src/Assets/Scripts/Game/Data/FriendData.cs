using System;

// 친구 계정 정보 (SNS 친구 정보 + 게임 친구 정보)
[Serializable]
public class FriendData
{
	public string openid = string.Empty;		// 게임 계정 id
	public string pid = string.Empty;
	public string playerId = string.Empty;		// SNS 플레이어 id
	public string fbid = string.Empty;			// SNS 채널 id (있으면 SNS 친구)
	public string nickName = string.Empty;		// SNS 이름
	public string pictureUrl = string.Empty;	// SNS 프로필 이미지
	public bool isRequested;					// 게임 친구 요청 대상으로 이미 처리됨
	public bool isRandomEventDungeonPlay;
	public int survival_league = 1;
	public int pvp_league = 1;
	public int boss_league = 1;

	// SNS 연결 해제: SNS 친구 정보만 지운다.
	public void Clear()
	{
		playerId = string.Empty;
		fbid = string.Empty;
		nickName = string.Empty;
		pictureUrl = string.Empty;
		isRequested = false;
	}
}
