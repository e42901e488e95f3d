/*
 * Holds one player's scores and ratings for each game mode. Each public int property reads and
 * writes its value only through the Get and Set of a private NmssSvInt field, so callers never
 * handle the wrapper directly.
 */
using System;
using NMSSSV;

// 게임 모드별 점수 (MyData, UserData 공통)
[Serializable]
public class CustomScoreData
{
	/// <summary>
	/// Every wrapper starts at 0, so an instance whose properties are never assigned reports zero
	/// for every mode.
	/// </summary>
	private NMSSSV.NmssSvInt survival_score_ = new NMSSSV.NmssSvInt(0);
	private NMSSSV.NmssSvInt rating_ = new NMSSSV.NmssSvInt(0);
	private NMSSSV.NmssSvInt newbie_rating_ = new NMSSSV.NmssSvInt(0);
	private NMSSSV.NmssSvInt boss_score_ = new NMSSSV.NmssSvInt(0);
	private NMSSSV.NmssSvInt hunt_score_ = new NMSSSV.NmssSvInt(0);

	// 생존전 점수
	public int survival_score
	{
		get { return survival_score_.Get(); }
		set { survival_score_.Set(value); }
	}

	// 팀대전(PVP) 레이팅
	public int rating
	{
		get { return rating_.Get(); }
		set { rating_.Set(value); }
	}

	// 초보 PVP 레이팅
	public int newbie_rating
	{
		get { return newbie_rating_.Get(); }
		set { newbie_rating_.Set(value); }
	}

	// 보스전 점수
	public int boss_score
	{
		get { return boss_score_.Get(); }
		set { boss_score_.Set(value); }
	}

	// 사냥 점수
	public int hunt_score
	{
		get { return hunt_score_.Get(); }
		set { hunt_score_.Set(value); }
	}
}
