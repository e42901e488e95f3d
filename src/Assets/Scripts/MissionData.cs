/// <summary>
/// Mission categories take values 0 to 4, then TRANING at 11 and MAX at 12.
/// MissionType.TutorialMission reuses TRANING's value of 11.
/// </summary>
public enum MissionDailyType
{
    NONE = 0,
    DAILY,
    CONTINUE,
    WEEKLY,
    EVENT,

    TRANING = 11,
    MAX
};

public enum MissionType
{
    ALL_DAILY = 25,
    ALL_WEEKLY = 41,

    BUY_ACCUMULATE_EVENT_TYPE = 999,

    CampaignSurvival = 101, CampaignDefenser = 102, CampaignAmbush = 103,
    TutorialMission = MissionDailyType.TRANING,	// 훈련 미션 분류 (MissionManager.GetMissionDataList)
}
