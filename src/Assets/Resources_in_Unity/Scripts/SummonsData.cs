/*
 * Holds a count-based entry: a reward index, needed and held counts, and a new flag.
 */
using UnityEngine;

public class SummonsData
{
	public int rewardIndex;
	public int needCount;
	public int haveCount;
	public bool isNew;
	
	/// <summary>
	/// All fields are value types, so changes to the copy never reach the original.
	/// </summary>
	public SummonsData copy()
	{	
		SummonsData data = new SummonsData();
		data.rewardIndex = rewardIndex;
		data.needCount = needCount;
		data.haveCount = haveCount;
		data.isNew = isNew;
		
		return data;
	}
}
