/*
 * Plain record of one random event dungeon: an id string, its stage group and a timer.
 */
using NMSSSV;

public class RandomEventDungeonData
{
	public string openid;
	public int stage_group;
	public TimerData time_data;
}
