/*
 * Loads a key-to-text table from a text asset in an asset bundle and looks strings up in it,
 * returning the key itself when it has no entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class StringDictionary
{
	#region Utils: Localization
	
	public StringDictionary() {}
	
	public StringDictionary(string file)
	{
		LoadFromLocalize(file);
	}
	
	public void LoadFromLocalize(string file)
	{
		Load("text_lo/" + file);
	}
	
	private Dictionary<string , string> dic_= new Dictionary<string, string>();
	public void Load(string file)
	{
		TextAsset text_asset = AssetBundleLoader.Load(file, typeof(TextAsset)) as TextAsset;
		
		// A missing asset leaves the current table as it was, while a found one replaces the table
		// whole rather than merging into it.
		if (text_asset == null)  return;
		
		ByteReader reader = new ByteReader(text_asset);
		dic_ = reader.ReadDictionary();
	}

	#endregion
	
	#region RS.StringDictionary
	
	public string Get(string key)
	{
		string val;
		return dic_.TryGetValue(key, out val) ? val : key;
	}
	
	#endregion
}
