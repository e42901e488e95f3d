/*
 * Holds per-mode ranking figures. Each int property reads through Get and writes through Set on
 * its own NmssSvInt, which is built with 0. league_down is a plain flag.
 */
using UnityEngine;

public class GamesInfo {
	public bool league_down = false;
	NMSSSV.NmssSvInt _rank			= new NMSSSV.NmssSvInt(0);
	/// <summary>
	/// Each prev_ field sits beside its current counterpart, so the current and previous rank, play
	/// count and user count are held at the same time.
	/// </summary>
	NMSSSV.NmssSvInt _prev_rank			= new NMSSSV.NmssSvInt(0);
	NMSSSV.NmssSvInt _play_cnt		= new NMSSSV.NmssSvInt(0);
	NMSSSV.NmssSvInt _prev_play_cnt	= new NMSSSV.NmssSvInt(0);
	NMSSSV.NmssSvInt _user_cnt		= new NMSSSV.NmssSvInt(0);
	NMSSSV.NmssSvInt _prev_user_cnt	= new NMSSSV.NmssSvInt(0);
	NMSSSV.NmssSvInt _score			= new NMSSSV.NmssSvInt(0);
	NMSSSV.NmssSvInt _best_score	= new NMSSSV.NmssSvInt(0);
	NMSSSV.NmssSvInt _next_league	= new NMSSSV.NmssSvInt(0);

	public int rank {
		get { return _rank.Get(); }
		set { _rank.Set(value); }
	}
	public int prev_rank {
		get { return _prev_rank.Get(); }
		set { _prev_rank.Set(value); }
	}
	public int play_cnt {
		get { return _play_cnt.Get(); }
		set { _play_cnt.Set(value); }
	}
	public int prev_play_cnt {
		get { return _prev_play_cnt.Get(); }
		set { _prev_play_cnt.Set(value); }
	}
	public int user_cnt {
		get { return _user_cnt.Get(); }
		set { _user_cnt.Set(value); }
	}
	public int prev_user_cnt {
		get { return _prev_user_cnt.Get(); }
		set { _prev_user_cnt.Set(value); }
	}
	public int score {
		get { return _score.Get(); }
		set { _score.Set(value); }
	}
	public int best_score {
		get { return _best_score.Get(); }
		set { _best_score.Set(value); }
	}
	public int next_league {
		get { return _next_league.Get(); }
		set { _next_league.Set(value); }
	}
}
