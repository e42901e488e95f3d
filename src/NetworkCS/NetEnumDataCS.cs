/// <summary>
/// 메시지 프로토콜에서 구분하기 위해 넣어주는 값입니다
/// </summary>
public enum TUTORIAL_TYPE
{
	/// <summary>
	/// Values count from 0 through KEEP at 11; inserting a name shifts every later one.
	/// </summary>
	NONE = 0,
	MOVE,
    FREE_MOVE,
	MOVE_DRAG,
	ATTACK,
    ATTACK_BOX,
	SKILL,
	SKIP,

    TAG,
    FRIEND_TAG,

	EXP,
	KEEP,
}
