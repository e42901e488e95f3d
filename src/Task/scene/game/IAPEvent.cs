namespace IAP
{
	// 게임 센터(PluginsGameCenter.ReportEvent)로 보내는 재화 이벤트 번호 (EVENT_TYPE 과 같은 번호 체계).
	public static class eEvent
	{
		public const int GET_CRYSTAL = 1;	// 게임에서 얻은 코인 (ReportEvent(1, coin) 과 같은 이벤트)
	}
}
