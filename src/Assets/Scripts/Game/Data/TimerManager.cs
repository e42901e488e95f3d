using System.Text;

/// <summary>
/// 서버가 알려 준 시각들로 도는 타이머 모음 (열쇠/PVP 충전, 미션 초기화, 패키지 판매 기간 ...)과 시간 문자열.
/// Update*Timer 는 남은 초를 돌려준다 (끝났으면 0).
/// </summary>
public class TimerManager
{
	private static TimerManager instance_;
	public static TimerManager instance
	{
		get
		{
			if (null == instance_)
			{
				instance_ = new TimerManager();
			}
			return instance_;
		}
	}

	public int max_life;				// 열쇠 최대
	public long life_cooltime;			// 열쇠 하나 충전 시간 (초)
	public long pvp_cooltime;			// PVP 입장권 하나 충전 시간 (초)
	public long daily_cooltime = 24 * 60 * 60;			// 일일 미션 주기
	public long weekly_cooltime = 7 * 24 * 60 * 60;		// 주간 미션 주기
	public long league_cooltime = 7 * 24 * 60 * 60;		// 리그 주기

	public TimerData lifeChargeData;
	public TimerData pvpChargeData;
	public TimerData dayliyRemainData;
	public TimerData weeklyRemainData;
	public TimerData leagueRemainData;
	public TimerData weeklyRankResetData;
	public TimerData expBoosterData;
	public TimerData newbiePackData;
	public TimerData eventPackData;
	public TimerData[] dailyDungeonData = new TimerData[5];

	private bool lifeCharging_;
	private bool pvpCharging_;

	#region setup
	/// <summary>
	/// lifecharge: 다음 열쇠가 충전되는 서버 시각 (0 이면 충전 중이 아님).
	/// </summary>
	public void SetupLifeChargeTimer(long now, long lifecharge)
	{
		lifeChargeData.Setup(now, lifecharge);
		lifeCharging_ = lifecharge > 0;
	}

	public void SetupPVPChargeTimer(long now, long pvpcharge)
	{
		pvpChargeData.Setup(now, pvpcharge);
		pvpCharging_ = pvpcharge > 0;
	}

	public void SetupdayliyRemainTimer(long now, long dest)
	{
		dayliyRemainData.Setup(now, dest);
	}

	public void SetupweeklyRemainTimer(long now, long dest)
	{
		weeklyRemainData.Setup(now, dest);
	}

	public void SetupleagueRemainTimer(long now, long dest)
	{
		leagueRemainData.Setup(now, dest);
	}
	#endregion

	#region update
	/// <summary>
	/// 열쇠 충전: 시간이 되면 FriendManager.myData.life 를 하나씩 올린다. 다음 충전까지 남은 초 (가득이면 0).
	/// </summary>
	public int UpdateLifeChargeTimer()
	{
		MyData myData = FriendManager.myData;
		int life = myData.life;
		long remain = Charge(ref lifeChargeData, ref lifeCharging_, ref life, max_life, life_cooltime);
		if (life != myData.life)
		{
			myData.life = life;
		}
		return (int)remain;
	}

	public int UpdatePVPChargeTimer()
	{
		MyData myData = FriendManager.myData;
		int life = myData.pvp_life;
		long remain = Charge(ref pvpChargeData, ref pvpCharging_, ref life, myData.max_pvp_life, pvp_cooltime);
		if (life != myData.pvp_life)
		{
			myData.pvp_life = life;
		}
		return (int)remain;
	}

	private static long Charge(ref TimerData timer, ref bool charging, ref int count, int max, long cooltime)
	{
		if (!charging || count >= max)
		{
			charging = false;
			return 0;
		}

		long current = CommonUtil.GetCurrentTimestamp();
		long remain = timer.remainTime - (current - timer.timeStamp);
		while (remain <= 0)
		{
			++count;
			if (count >= max || cooltime <= 0)
			{
				charging = false;
				remain = 0;
				break;
			}
			remain += cooltime;
		}

		timer.remainTime = remain;
		timer.timeStamp = current;
		return remain;
	}

	public int UpdateWeeklyRankTimer()
	{
		weeklyRankResetData.Elapse();
		return (int)weeklyRankResetData.remainTime;
	}

	public int UpdateNewbiePackTimer()
	{
		newbiePackData.Elapse();
		return (int)newbiePackData.remainTime;
	}

	public int UpdateEventPackTimer()
	{
		eventPackData.Elapse();
		return (int)eventPackData.remainTime;
	}

	public int UpdateDailyDungeonTimer(int index)
	{
		if (index < 0 || index >= dailyDungeonData.Length)
		{
			return 0;
		}
		dailyDungeonData[index].Elapse();
		return (int)dailyDungeonData[index].remainTime;
	}

	/// <summary>
	/// 넘겨받은 타이머의 지금 남은 초 (타이머는 바꾸지 않는다).
	/// </summary>
	public int UpdateCustomRemainTimer(TimerData data)
	{
		data.Elapse();
		return (int)data.remainTime;
	}
	#endregion

	#region time string
	/// <summary>
	/// 01:02:03 (한 시간이 안 되면 02:03).
	/// </summary>
	public static string GetTimeString(int sec)
	{
		if (sec < 0)
		{
			sec = 0;
		}
		int hour = sec / 3600;
		int min = (sec % 3600) / 60;
		int second = sec % 60;
		if (hour > 0)
		{
			return string.Format("{0:D2}:{1:D2}:{2:D2}", hour, min, second);
		}
		return string.Format("{0:D2}:{1:D2}", min, second);
	}

	/// <summary>
	/// 1일 2시간 3분 4초 (0 인 앞 단위는 뺀다).
	/// </summary>
	public static string GetKoreanTimeString(int sec)
	{
		return MakeKoreanTimeString(sec, 4, "0초");
	}

	/// <summary>
	/// 큰 단위 두 개: 1일 2시간, 3분 4초. 시간이 없으면 string.Empty.
	/// </summary>
	public static string GetShortKoreanTimeString(int sec)
	{
		return MakeKoreanTimeString(sec, 2, string.Empty);
	}

	/// <summary>
	/// 가장 큰 단위 하나: 1일, 2시간, 3분, 4초.
	/// </summary>
	public static string GetVeryShortKoreanTimeString(int sec)
	{
		return MakeKoreanTimeString(sec, 1, "0초");
	}

	private static string MakeKoreanTimeString(int sec, int unitCount, string zeroText)
	{
		if (sec <= 0)
		{
			return zeroText;
		}

		int[] values = { sec / 86400, (sec % 86400) / 3600, (sec % 3600) / 60, sec % 60 };
		string[] units = { "일", "시간", "분", "초" };

		StringBuilder sb = new StringBuilder();
		int used = 0;
		for (int i = 0; i < values.Length && used < unitCount; ++i)
		{
			if (values[i] == 0)
			{
				if (used > 0)
				{
					++used;	// 큰 단위 다음의 0 단위도 자리를 차지한다 (1일 0시간 → 1일)
				}
				continue;
			}
			if (sb.Length > 0)
			{
				sb.Append(' ');
			}
			sb.Append(values[i]).Append(units[i]);
			++used;
		}
		return sb.ToString();
	}
	#endregion
}
