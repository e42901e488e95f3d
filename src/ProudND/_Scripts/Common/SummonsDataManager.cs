/*
 * Holds two lookup tables of summonable rewards, one for characters and one for equipment, keyed
 * by id and giving the needed summon count and up to three acquire spots. The static instance
 * fills both tables in its constructor by streaming JSON text assets through a LitJson reader. The
 * static Parse methods read owned counts from another reader and pass an entry to FriendManager
 * only when its id is in the matching table.
 */
using System.Collections.Generic;
using UnityEngine;

public class sSummonsData
{
	public int			rewardIndex;									// キャラ / アイテム
	public int			needCount;										// 必要召喚回数
	public int[]		acquire_spot = new int[3];						// 排出場所
}

public class SummonsDataManager
{
	private SummonsDataManager()
	{
		// Both files go through the same routine, and an entry lands in the character table when
		// it has a nonzero char_id and in the equipment table otherwise, so the file alone does
		// not decide the table.
		LoadSummonData("text/data/summonCharacterData.txt");
		LoadSummonData("text/data/summonEquipmentData.txt");
	}
	
	// create ins.
	public static SummonsDataManager instance = new SummonsDataManager();
	
	Dictionary<int, sSummonsData> setCharacterTable_ = new Dictionary<int, sSummonsData>();
	Dictionary<int, sSummonsData> setEquipmentTable_ = new Dictionary<int, sSummonsData>();
	
	public Dictionary<int, sSummonsData> characterTable_	{	get { return setCharacterTable_; }	}
	public Dictionary<int, sSummonsData> EquipmentTable_	{	get { return setEquipmentTable_; }	}
	
	//////////////////////////////////////////////////////////////////////////
	// load summon data.
	private void LoadSummonData(string path)
	{
		TextAsset asset	= AssetBundleLoader.Load(path, typeof(TextAsset)) as TextAsset;
		
		sSummonsData	tempData	= null;
		
		int	count		= 0;
		int	charaId		= 0;
		int	accessoryId	= 0;
		int[]			spotArray	= new int[3];

		LitJson.JsonReader reader = new LitJson.JsonReader( asset.text );
		while ( 	reader.Read() )
		{
			
			if ( JsonUtil.IsArrayEndToken( reader ) )
			{
				break;
			}
			
			// 先頭タグの場合
			if ( JsonUtil.IsArrayStartToken( reader ) )
			{
				// Field values are cleared only at the array start, not per object, so an object
				// that omits a field keeps the previous object's value.
				count		= 0;
				charaId		= 0;
				accessoryId	= 0;
			}
			// 終端タグの場合
			else if ( JsonUtil.IsObjectEndToken( reader ) )
			{
				// Each object gets a fresh entry, and spot values are copied out of the shared
				// spotArray so later objects cannot change earlier entries.
				tempData = new sSummonsData();		
				
				// charaId wins when both ids are set; Dictionary.Add throws on a repeated key, so
				// each id may appear only once per table.
				if ( charaId != 0 )
				{
					tempData.needCount			= count;
					tempData.rewardIndex 		= charaId;
					tempData.acquire_spot[0]	= spotArray[0];
					tempData.acquire_spot[1]	= spotArray[1];
					tempData.acquire_spot[2]	= spotArray[2];
					
					setCharacterTable_.Add(charaId, tempData);
				}
				else if ( accessoryId != 0 )
				{
					tempData.needCount			= count;
					tempData.rewardIndex 		= accessoryId;
					tempData.acquire_spot[0]	= spotArray[0];
					tempData.acquire_spot[1]	= spotArray[1];
					tempData.acquire_spot[2]	= spotArray[2];
					
					setEquipmentTable_.Add ( accessoryId, tempData );
				}
			}
			// パラメータ読み込み
			else if ( JsonUtil.IsPropertyToken( reader ) )
			{
				if ( JsonUtil.IsPropertyName ( reader, "need_cnt" ) ) 			{ count = JsonUtil.GetValueInt(reader);	}
				else if ( JsonUtil.IsPropertyName ( reader, "char_id" ) ) 		{ charaId = JsonUtil.GetValueInt(reader);	}
				else if ( JsonUtil.IsPropertyName ( reader, "equip_id" ) ) 		{ accessoryId = JsonUtil.GetValueInt(reader);	}
				else if ( JsonUtil.IsPropertyName ( reader, "acquire_spot" ) ) 	
				{
					// This nested loop consumes the spot array up to and including its end token,
					// so the outer loop's array-end break fires only at the end of the whole list.
					int tempCount = 0;
					// 初期化
					for ( int i=0;i<3;i++ )
					{
						spotArray[i] = 0;
					}
					while( reader.Read() )
					{		
						// 終端なら終了
						if ( JsonUtil.IsArrayEndToken( reader ) )
						{
							break;
						}
						
						// パラメータ読み込み
						if( JsonUtil.IsPropertyToken( reader ) )
						{
							if ( JsonUtil.IsPropertyName ( reader, "spot_type" ) ) 			
							{ 
								// Spots fill slots 0, 1 and 2 in order, and unused slots keep the
								// 0 set above; a fourth spot_type would index past the three-slot
								// array and throw.
								spotArray[tempCount] = JsonUtil.GetValueInt(reader);	
								tempCount++;
							}
						}
					}					
				}
			}
		}
	}
		
	public static void ParseHaveCharacterData (LitJson.JsonReader reader)
	{
	    int cnt 	= 0;
		int charid 	= 0;
		
		while( reader.Read() )
		{		
			// 終端なら終了
			if( JsonUtil.IsArrayEndToken( reader ) )
			{
				break;
			}
			
			// 終端タグの場合
			if( JsonUtil.IsObjectEndToken( reader ) )
			{
				// 召喚対象キャラリストに存在するかチェック
				if ( instance.characterTable_.ContainsKey(charid) )
				{
					// cnt and charid carry over between objects, and ids absent from the summon
					// table are skipped without notice.
					FriendManager.AddCharacterSummons( charid, cnt, false );
				}
			}
			// パラメータ読み込み
			else if( JsonUtil.IsPropertyToken( reader ) )
			{
				if( JsonUtil.IsPropertyName( reader, "charid" ) ) 		{ charid = JsonUtil.GetValueInt( reader ); }
				else if( JsonUtil.IsPropertyName( reader, "cnt" ) ) 	{ cnt = JsonUtil.GetValueInt( reader ); }
			}
		}
	}
	
	public static void ParseHaveEquipmentData (LitJson.JsonReader reader)
	{
	    int cnt 	= 0;
		int itemid 	= 0;
		
		while( reader.Read() )
		{		
			// 終端なら終了
			if( JsonUtil.IsArrayEndToken( reader ) )
			{
				break;
			}
			// 終端タグの場合
			if( JsonUtil.IsObjectEndToken( reader ) )
			{
				// 召喚対象装備リストに存在するかチェック
				if ( instance.EquipmentTable_.ContainsKey(itemid) )
				{
					FriendManager.AddEquipmentSummons( itemid, cnt, false );
				}
			}
			// パラメータ読み込み
			else if( JsonUtil.IsPropertyToken( reader ) )
			{
				if( JsonUtil.IsPropertyName( reader, "itemid" ) ) 		{ itemid = JsonUtil.GetValueInt( reader ); }
				else if( JsonUtil.IsPropertyName( reader, "cnt" ) ) 	{ cnt = JsonUtil.GetValueInt( reader ); }
			}
		}
	}
}
