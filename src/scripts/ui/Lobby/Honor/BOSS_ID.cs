// 보스 아이디 (서버의 boss_id, bossInfo.txt 의 id 값을 그대로 캐스팅해서 사용)
public enum BOSS_ID
{
	NONE = 0,
}
