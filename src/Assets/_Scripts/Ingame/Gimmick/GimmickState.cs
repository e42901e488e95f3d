// Gimmick.state 값 (Flame, Meteor 등은 같은 값을 숫자로 사용: 0 대기, 1 동작, 3 파괴)
public enum GimmickState
{
	enabled = 0,
	operating = 1,
	destroy = 3,
}
