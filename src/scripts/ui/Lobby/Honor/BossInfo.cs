/*
 * Shows details of the player's current boss each time the object is enabled, and hides itself on
 * the back key. UpdateUI scans the bossInfo table until an entry's id matches, then fills the
 * portrait and labels from it.
 */
using UnityEngine;
using LitJson;

public class BossInfo : MonoBehaviour 
{
	public BossIMG img;
	
	public UILabel nameLabel;
	public UILabel explainLabel;
	public UILabel mainPointLabel;
	public UILabel pointLabel;
	
	/// <summary>
	/// Read again in OnEnable, so the value shown is the one current when the panel opens.
	/// </summary>
	private BOSS_ID bossId = (BOSS_ID)FriendManager.myData.boss_id;
	
	void OnEnable()
	{
		bossId = (BOSS_ID)FriendManager.myData.boss_id;
		UpdateUI();
	}
	
	private void UpdateUI()
	{
		StringDictionary textTable = new StringDictionary("bossInfo.txt");
		
		TextAsset data = AssetBundleLoader.Load("text/data/bossInfo.txt", typeof(TextAsset)) as TextAsset;
		JsonReader reader = new JsonReader(data.text);
		
		int area = 0; BOSS_ID id = BOSS_ID.NONE; string name = string.Empty; string explain = string.Empty; string point = string.Empty;
		
		// Values carry across entries until overwritten; the labels are set only when an object
		// ends with the matching id.
		while (reader.Read())
		{
			if ("ObjectEnd" == reader.Token.ToString())
			{
				if (bossId == id)
				{	
					img.SetData(name, area, id);
					nameLabel.text = name;
					explainLabel.text = explain;
					mainPointLabel.text = point;
					// Cleared on every showing; no field of the table feeds this label.
					pointLabel.text = string.Empty;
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
					name = textTable.Get(JsonUtil.GetValue(reader)) ;
				}
				
				else if (JsonUtil.IsPropertyName(reader, "area"))
				{
					area = JsonUtil.GetValueInt(reader);
				}
				
				else if (JsonUtil.IsPropertyName(reader, "explain"))
				{
					explain = textTable.Get(JsonUtil.GetValue(reader));
				}
				
				else if (JsonUtil.IsPropertyName(reader, "main_point"))
				{
					point = textTable.Get(JsonUtil.GetValue(reader));
				}
			}
		}
	}
	
	void Update()
	{
		if(CommonUtil.IsBackKeyPressed(gameObject))
		gameObject.SetActive(false);
	}
}
