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
}
