/*
 * Loads per-stage drop lists, indexes them by stage and replaces each drop's tooltip with
 * localized text from stageDropInfo.txt. OnEnable walks this.data once, stores each stage's drop
 * list and rewrites its entries in place.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Monster;

[System.Serializable]
public class		StageDropInfo
{
	/// <summary>
	/// The values mirror REWARD_TYPE, so the integer type field can be cast to this enum.
	/// </summary>
	public enum DropType { Character = REWARD_TYPE.CHARACTER, Item = REWARD_TYPE.EQUIPMENT }	// type 값

	[PropertyInt("type")]
	public int					type;
	[PropertyInt("id")]
	public int					id;
	[PropertyString("tooltip")]
	public string				tooltipMsg;

	[NonSerialized]
	public string				nameCode;
}

[System.Serializable]
public class		DropInfo
{
	[PropertyInt("stage")]
	public int					stage;
	[PropertyObject("drop")]
	public List<StageDropInfo>	drop;
}

[JsonExportAttr("Assets/Bundle/GameResource/text/data/stageDropInfo.txt", "Assets/Bundle/GameResource/table/data/stageDropInfo.asset")]
public class		stageDropInfo : DataObject<List<DropInfo>>
{
	public Dictionary<int, List<StageDropInfo>>		dic = new Dictionary<int, List<StageDropInfo>>();
	
	public void OnEnable()
	{
		if (this.data == null)
			return;
		
		List<DropInfo> list = this.data;
		StringDictionary textDic = new StringDictionary("stageDropInfo.txt");
		
		foreach (var item in list)
		{
			if (item.stage == 400206)
				Debug.Log("");
			
			// The dictionary holds this same list, so the tooltip rewrites below show through it.
			// A repeated stage number makes Add throw.
			dic.Add(item.stage, item.drop);
			
			for(int i = 0; i < item.drop.Count; ++i)
			{
				if( string.IsNullOrEmpty(item.drop[i].nameCode))
				{
					item.drop[i].nameCode = item.drop[i].tooltipMsg;
				}
				item.drop[i].tooltipMsg = textDic.Get(item.drop[i].nameCode);
			}
		}
	}
}
