// 채팅창 상태 (열림 / 닫힘 / 움직이는 중)
public enum CHAT_ACTION
{
	CHAT_CLOSE = 0,
	CHAT_OPEN,
	CHAT_MOVE,
}

// 채팅 국가: 이름이 서버 정보(chat_nation_list)의 nation 값이고, 순서가 언어 선택 체크박스 순서다.
public enum CHAT_NATION
{
	en = 0,
	tr,
	arab,
}
