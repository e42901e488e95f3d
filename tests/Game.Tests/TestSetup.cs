using Xunit;

// The engine stand-in is one static world (objects, time, PlayerPrefs, the game's own statics): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Logged in and in the lobby, with the entry popups that the lobby raises on each login closed, as a user closes them.
public static class Lobby
{
	public static void Enter(Player.Host host)
	{
		host.Execute("wait 8");
		host.Execute("click LobbyNoticePopupUI/Camera/closeButton");
		host.Execute("click AttendancePopupUI(Clone)/rootCamera/okButton");
		host.Execute("click LobbyMain/Camera/rewardPanel/closeButton");
		host.Execute("click NextdayRewardPopupUI/Camera/closeButton");
		host.Execute("click ReviewPopupUI/Camera/laterButton");
	}
}
