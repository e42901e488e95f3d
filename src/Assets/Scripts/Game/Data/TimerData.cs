/// <summary>
/// 서버 시각 두 개로 만든 타이머.
/// Setup(now, dest): timeStamp(로컬 시각, 초) 시점에 remainTime = dest - now 초가 남아 있다.
/// </summary>
public struct TimerData
{
	public long now_;			// Setup 때의 서버 시각 (0 이면 설정되지 않음)
	public long remainTime;		// timeStamp 시점의 남은 초
	public long timeStamp;		// Setup/Elapse 한 로컬 시각 (CommonUtil.GetCurrentTimestamp)

	public TimerData(long now, long dest)
	{
		now_ = 0;
		remainTime = 0;
		timeStamp = 0;
		Setup(now, dest);
	}

	public void Setup(long now, long dest)
	{
		now_ = now;
		remainTime = dest - now;
		if (remainTime < 0)
		{
			remainTime = 0;
		}
		timeStamp = CommonUtil.GetCurrentTimestamp();
	}

	/// <summary>
	/// 지난 시간만큼 remainTime 을 줄인다.
	/// </summary>
	public void Elapse()
	{
		long current = CommonUtil.GetCurrentTimestamp();
		remainTime -= current - timeStamp;
		if (remainTime < 0)
		{
			remainTime = 0;
		}
		timeStamp = current;
	}

	/// <summary>
	/// 시간이 다 되었으면 true.
	/// </summary>
	public bool CheckRemainTime()
	{
		Elapse();
		return remainTime <= 0;
	}
}
