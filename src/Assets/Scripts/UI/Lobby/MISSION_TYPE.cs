// 미션 종류(MissionData.mission_type) 중 업적으로만 쓰는 누적 미션: 미션 목록과 달성 알림에서 뺀다.
public enum MISSION_TYPE
{
	SURVIVAL_TOTAL_SCORE = 60,	// 서바이벌 누적 점수
	PVP_TOTAL_WIN = 61,			// PvP 누적 승리
}
