// 스킬 쿨타임 (남은 시간)
public class SkillTimeData
{
	public int skillIndex;
	public float remainTime;
}
