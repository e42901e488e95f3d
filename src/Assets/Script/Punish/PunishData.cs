/*
 * Tracks which punishments apply to the player as bit flags, together with a timer for each
 * punishment that says when it ends. SetTimer sets the flag and starts or restarts its timer.
 * Check clears both the flag and the timer once the timer reports that time is up, so expiry is
 * only noticed when something checks for it. GetText builds the localized message with the
 * remaining time filled in.
 */
using System.Collections.Generic;
using LitJson;
using NMSSSV;

public class PunishData
{
	public string notice;
	/// <summary>
	/// Holds the Punish values OR-ed together as one bitmask.
	/// </summary>
	private NmssSvInt state_ = new NmssSvInt(0);
	private Dictionary<Punish, TimerData> tableTimer_ = new Dictionary<Punish, TimerData>();
	
	private void Set(Punish punish)
	{
		state_.Set(state_.Get() | (int)punish);
	}

	private void Reset(Punish punish)
	{
		state_.Set(state_.Get() & (~(int)punish));
	}
	
	public void Clear()
	{
		state_.Set(0);
		tableTimer_.Clear();
	}

	public bool Check(Punish punish)
	{
		// Example: if state is 6 (binary 110) and punish is 2 (binary 010), the AND gives 2, which
		// is nonzero, so the punishment is flagged.
		bool check = (0 != (state_.Get() & (int)punish));
		if (check == false)
		{
			return check;
		}
			
		if (CheckRemainTime(punish))
		{
			tableTimer_.Remove(punish);
			Reset(punish);
			return false;
		}
		return true;
	}

	public void SetTimer(Punish punish, long now, long dest)
	{
		// A zero timestamp, or an end before the start, is ignored and leaves the flags unchanged.
		if (now == 0 || dest == 0 || dest < now)
		{
			return;
		}
		
		Set(punish);
		if (!tableTimer_.ContainsKey(punish))
		{
			tableTimer_.Add(punish, new TimerData(now, dest));
		}
		else
		{
			tableTimer_[punish].Setup(now, dest);
		}
	}
	
	private bool CheckRemainTime(Punish punish)
	{
		if (!tableTimer_.ContainsKey(punish))
		{
			// A flag without a timer is never expired by Check.
			return false;
		}

		return tableTimer_[punish].CheckRemainTime();
	}
	
	public string GetRemainTimeString(Punish punish)
	{
		if (!tableTimer_.ContainsKey(punish))
		{
			return TimerManager.GetKoreanTimeString(0);
		}

		TimerData data = tableTimer_[punish];
		data.Elapse();
		float sec = data.remainTime;
		// The entry is written back after Elapse, so it holds the updated remaining time even when
		// the lookup returns a copy.
		tableTimer_[punish] = data;
		// Casting to int drops the fractional seconds, so 59.9 becomes 59.
		return TimerManager.GetKoreanTimeString((int)sec);
	}
	
	public string GetText(Punish punish)
	{
		string b = string.Empty;
		switch(punish)
		{
		case Punish.Login:			b = "PUNISH3"; break;
		case Punish.ZeroProfit:		b = "PUNISH2"; break;
			
		case Punish.SurvivalPlay:	b = "PUNISH4"; break;
		case Punish.PVPPlay:		b = "PUNISH5"; break;
		case Punish.PVPNewbiePlay:	b = "PUNISH6"; break;
		case Punish.BossPlay:		b = "PUNISH7"; break;

		case Punish.SurvivalRanking:	b = "PUNISH8";  break;
		case Punish.PVPRanking:			b = "PUNISH9";  break;
		case Punish.PVPNewbieRanking:	b = "PUNISH10"; break;
		case Punish.BossRanking:		b = "PUNISH11"; break;
		}
		
		return string.Format(Localization.Localize(b), GetRemainTimeString(punish));
	}
}
