/*
 * Holds one ranking entry and maps a rank to a localized grade label. Rank, score, character and
 * grade are each kept in an NmssSvInt behind a plain int property.
 */
using UnityEngine;

public class UserRankData {
	public string	nick;
	public string	rankSlotNick;
	public string	userid;
	public string	rank_grade_name;
	public string	img_url;
	public bool		block_info;
	public int		leagueGrade = 0;
	NMSSSV.NmssSvInt rank_			= new NMSSSV.NmssSvInt(0);
	NMSSSV.NmssSvInt score_			= new NMSSSV.NmssSvInt(0);
	NMSSSV.NmssSvInt character_		= new NMSSSV.NmssSvInt(0);
	NMSSSV.NmssSvInt grade_			= new NMSSSV.NmssSvInt(0);

	public int		rank {
		get { return rank_.Get(); }
		set { rank_.Set(value); }
	}

	public int		score {
		get { return score_.Get(); }
		set { score_.Set(value); }
	}

	public int		character {
		get { return character_.Get(); }
		set { character_.Set(value); }
	}

	public int		grade {
		get { return grade_.Get(); }
		set { grade_.Set(value); }
	}
}

public class PVPRankGrade {
	/// <summary>
	/// Ranks 1, 2–10 and 11–50 give indexes 1, 2 and 3. Any other rank takes the first list index
	/// whose value is at least rankRate, plus 4, or list.Length + 4 if none qualifies. Example:
	/// list {0.1, 0.3} with rate 0.2 gives label+5.
	/// </summary>
	static string GetGradeName(int rank, float rankRate, float[] list, string label) {
		int index = 0;
		if (rank == 1) {
			index = 1;
		}
		else if (2 <= rank && 10 >= rank) {
			index = 2;
		}
		else if (11 <= rank && 50 >= rank) {
			index = 3;
		}
		else {
            for (; index < list.Length; index++) {
                if (rankRate <= list[index])
                {
                    break;
                }
            }
            index += 4;
        }
		return Localization.Localize(label + index);
	}
}
