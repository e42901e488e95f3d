// 보스 공격 방식 (BossAttackData.attackType)
public enum BossAttackType
{
	Nomal = 0,	// 기본 공격
	Ground,		// 그라운드 연속 공격
	Object,		// 프랍을 던져 맞추는 공격
	Recall,		// 몬스터 소환
	Wide,		// 광역 공격
}
