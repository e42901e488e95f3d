// 스테이지 클리어 보상 하나: 캐릭터면 character 가, 장비면 item 이 0 이 아니다.
public class StageResultRewardData
{
	public int character;
	public int item;
}
