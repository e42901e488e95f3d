/*
 * Holds one event dungeon slot's text keys, image path, difficulty and reward settings, read from
 * the stage's popup JSON.
 */
using UnityEngine;

public struct EventDungeonInfo
{
    // data
    public string title;
    public string sub;
    public string diff;
    public string texName;
	public int difficulty;
    // added slot data
    public int stageIndex;
    public bool survivor;
    public int goldRate;
	public bool exp;
	public int expValue;

    /// <summary>
    /// Resets the fields between entries. exp returns to true rather than false, and difficulty is
    /// left as it was.
    /// </summary>
    public void Clear()
    {
        stageIndex = goldRate = expValue = 0;
        survivor = false;
		exp = true;
        title = sub = diff = texName = string.Empty;
    }
}
