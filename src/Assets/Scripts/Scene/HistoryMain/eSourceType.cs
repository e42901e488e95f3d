namespace Rappelz
{
	// 도감 캐릭터 획득처: 순서가 캐릭터 정보 테이블 source 열(CharacterDataManager.GetSourceDataFromCharacter)의 순서이고,
	// 이름 문자열 키가 "SOURCE" + 값이다.
	public enum eSourceType
	{
		eSOURCETYPE_SHOP = 0,				// 상점 뽑기
		eSOURCETYPE_DUNGEON,				// 던전 드랍
		eSOURCETYPE_SUMMON_DUNGEON,			// 던전 소환
		eSOURCETYPE_SUMMON_LEAGUE,			// 리그 소환 (명예 상점)
		eSOURCETYPE_EVOLVE,					// 진화
		eSOURCETYPE_COMPOSE,				// 합성
		eSOURCETYPE_EVENT,					// 이벤트
		eSOURCETYPE_REWORD_HISTORY,			// 도감 보상
	}
}
