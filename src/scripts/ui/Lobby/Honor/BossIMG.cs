/*
 * Shows a boss's name, area theme sprite and portrait. SetData fills these directly, while
 * noInfoSetBoss first looks the boss up in the bossInfo table.
 */
using UnityEngine;
using LitJson;

public class BossIMG : MonoBehaviour 
{
	public UISprite bossImg;
	public UISprite areaSprite;
	public UILabel nameLabel;

	public void SetData(string name, int area, BOSS_ID bossid)
	{
		nameLabel.text = name;
		areaSprite.spriteName = CommonUtil.GetThemeSpriteName(area);
		
		// The portrait sprite is "img_boss_" plus the numeric boss id, so id 3 gives "img_boss_3".
		bossImg.spriteName = "img_boss_" + (int)bossid;
	}
	
	/// <summary>
	/// Scans the table's JSON tokens, holding the last id, name and area read. At each object end
	/// it calls SetData and stops if that id matches. If no entry matches, the display is left
	/// unchanged.
	/// </summary>
	public void noInfoSetBoss(BOSS_ID bossId)
	{
		StringDictionary textTable = new StringDictionary("bossInfo.txt");
		
		TextAsset data = AssetBundleLoader.Load("text/data/bossInfo.txt", typeof(TextAsset)) as TextAsset;
		JsonReader reader = new JsonReader(data.text);
		
		int area = 0; BOSS_ID id = BOSS_ID.NONE; string name = string.Empty;
		
		while (reader.Read())
		{
			if ("ObjectEnd" == reader.Token.ToString())
			{
				if (bossId == id)
				{	
					SetData(name, area, id);
					break;
				}
			}
			
			else if ("PropertyName" == reader.Token.ToString())
			{
				if (JsonUtil.IsPropertyName(reader, "id"))
				{
					id = (BOSS_ID)JsonUtil.GetValueInt(reader);
				}
				
				else if (JsonUtil.IsPropertyName(reader, "name"))
				{
					// The table holds text keys; StringDictionary turns them into display text.
					name = textTable.Get(JsonUtil.GetValue(reader)) ;
				}
				
				else if (JsonUtil.IsPropertyName(reader, "area"))
				{
					area = JsonUtil.GetValueInt(reader);
				}
			}
		}
	
	}
}
