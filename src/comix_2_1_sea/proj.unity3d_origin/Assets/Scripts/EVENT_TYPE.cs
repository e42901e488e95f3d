// 게임 센터(PluginsGameCenter.ReportEvent)로 보내는 이벤트 번호.
// 1 번은 코인 획득 (ReportEvent(1, coin)) 이다.
public static class EVENT_TYPE
{
	public const int PERFECT_CLEAR = 2;		// 스테이지 보상 상자 세 개를 모두 받음
}
