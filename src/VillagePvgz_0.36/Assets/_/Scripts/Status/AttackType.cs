// 캐릭터 공격 타입 (캐릭터 테이블의 AttackType 값, "ATKTYPE" + 값 으로 로컬라이즈)
public enum AttackType
{
	None = 0,
	Attack,
	Defense,
	Complex,
	Support,
}
