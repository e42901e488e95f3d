using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base with no-op defaults. IsAuthenticated returns true, so callers proceed.
/// </summary>
public class PluginsGameCenter
{
    public static string GAMECENTER_CONNECT = "gamecenter_connect";
    public static string GAMECENTER_CONNECT_FAILED = "gamecenter_connect_failed";
    public static string GAMECENTER_DISCONNECT = "gamecenter_disconnect";

    /// <summary>
    /// Values are positional: None is 0, CompletionTimeMeadow 1 and TotalNumberOfSendingFriendPoint
    /// 13. Inserting a member renumbers every later one.
    /// </summary>
    public enum eLeaderBoardID
    {
		None = 0,
        // 맵 완료 시 걸린 시간 (초)
		CompletionTimeMeadow,         //초원 완수 시간
		CompletionTimeDocks,          //부두 완수 시간
		CompletionTimeSchool,         //학교 완수 시간
		CompletionTimeCrater,         //운석 분화구 완수 시간
		CompletionTimeAirlift,        //공중 완수 시간
		CompletionTimeOtherworld,     //저편의 세계 완수 시간
        
        // 모험
        TotalMonsterCollected,              //모은 총 몬스터 수 (진화 제외).
        TotalNumberofCretureUpgrades,       //생물 강화 총 횟수. (레벨업에서 전용 강화석 사용 횟수)
        TotalNumberofItemUpgrades,          //아이템 강화 총 횟수. (레벨업에서 중간 강화석 사용)
        TotalNumberofEvolves,               //진화 총 횟수
        TotalNumberofDungeonPlay,           //특수 던전 플레이 총 횟수
        CumulativeGold,                     //누적 골드
        TotalNumberOfSendingFriendPoint,    //지금까지 보낸 우정 포인트 총 횟수.
    }

	protected Dictionary<int, string> mLeaderBoardID;
	protected Dictionary<int, string> mAchivementID;

	/// <summary>
	/// The base returns None for every theme.
	/// </summary>
	public virtual eLeaderBoardID GetDungeonLeaderBoardID(int theme)
	{
        return eLeaderBoardID.None;
	}

    public virtual void UpdateLeaderboard()
	{
	}

	public virtual void LoadTable(string fileName, string propertyName, ref Dictionary<int, string> table)
	{
	}

    public virtual void ShowAchievements()
	{
	}
	
    public virtual void ShowLeaderboards()
	{
	}
	public virtual void ShowQuests()
	{
	}
	
	public virtual void ReportScore(eLeaderBoardID leaderBoardID, long score)
	{
	}
	
	public virtual void ReportAchievement(int achivementID, int percent)
	{
	}
	
	public virtual void ReportEvent(int eventId, int count)
	{
	}
	
	public virtual bool IsAuthenticated()
	{
		return true;
	}
}
