// 미션 분류(MissionData.daily_type, MissionDailyType)의 다른 이름
public enum EnumMissionDailyType
{
	Daily = MissionDailyType.DAILY,
	Continue = MissionDailyType.CONTINUE,
	Weekly = MissionDailyType.WEEKLY,
	Event = MissionDailyType.EVENT,
	Train = MissionDailyType.TRANING,
}
