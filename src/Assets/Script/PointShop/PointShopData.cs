/*
 * Loads the point shop catalogue from a JSON text asset into a static table keyed by shop type,
 * where each shop holds an ordered list of (tab id, item list) pairs. The static constructor loads
 * it once, and ChangeOfLanguageUpdate reloads it, but a load returns early when the string table's
 * current language already equals the active language code. Parsing walks one LitJson reader
 * through three nested loops: a shop_type property starts a tab list, a tab property starts an
 * item list, and object start and end tokens bracket each item. Names and descriptions are looked
 * up through a StringDictionary, while the other fields are stored as read.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

#region 포인트 상점 데이터
public class PointShopData
{
	public int id;
	public string name;
	public string desc;
	public int point;
	public string icon;
	public LeagueGrade grade;
}

public static class PointShopDataManager
{
	/// <summary>
	/// A list of pairs rather than a dictionary, so tabs keep the order they have in the file.
	/// </summary>
	private static Dictionary<PointShopType, List<KeyValuePair<int, List<PointShopData>>>> dataList_;
	
	static PointShopDataManager()
	{
		dataList_ = new Dictionary<PointShopType, List<KeyValuePair<int, List<PointShopData>>>>();
		
		LoadPointShopData();
	}
	
	/// <summary>
	/// 요청하는 타입의 구매 아이템 탭 데이터를 가져옴.
	/// 총 2단계 (탭-아이템)
	/// </summary>
	public static List<KeyValuePair<int, List<PointShopData>>> GetTabData(PointShopType type)
	{
		// The dictionary indexer throws KeyNotFoundException for a shop type that the file did not
		// contain.
		return dataList_[type];
	}
	
	/// <summary>
	/// 요청하는 탭 ID의 아이템 리스트를 가져옴.
	/// </summary>
	public static List<PointShopData> GetItemList(PointShopType type, int tabId)
	{
		List<KeyValuePair<int, List<PointShopData>>> tab = GetTabData(type);
		if (tab != null)
		{
			// Find returns a default pair when no tab matches, and its Value is null, so an
			// unknown tabId yields null.
			KeyValuePair<int, List<PointShopData>> item = tab.Find(arg => arg.Key == tabId);
			return item.Value;
		}
		
		return null;
	}
	
	public static void ChangeOfLanguageUpdate()
	{
		LoadPointShopData();
	}
	
	private static void LoadPointShopData()
	{
		// An empty current language never matches, so the first load always reads the file.
		if (!string.IsNullOrEmpty(LocalizationModule.currentStringTableLanguage) &&
			LocalizationModule.currentStringTableLanguage.Equals(LocalizationModule.GetLanguageCode()))
		{
			return;
		}
	
		TextAsset textAsset = AssetBundleLoader.Load("text/data/pointshopItemList.txt", typeof(TextAsset)) as TextAsset;
		JsonReader reader = new JsonReader(textAsset.text);
		
		// Cleared before re-adding, because Add would throw on a shop type that is left over from
		// an earlier load.
		dataList_.Clear();
		while (reader.Read())
		{
			// Each nesting level stops at the first array end it reads, so the array nesting in
			// the file decides where LoadItem, LoadTabData and this loop return.
			if (JsonUtil.IsArrayEndToken(reader))
			{
				break;
			}
			
			if ("PropertyName" == reader.Token.ToString() && JsonUtil.IsPropertyName(reader, "shop_type"))
			{
				PointShopType type = (PointShopType)JsonUtil.GetValueInt(reader);
				// For a NULL type no tab list is made, and this loop only looks for shop_type, so
				// that shop's tab and item tokens are read past and dropped.
				if (type != PointShopType.NULL)
				{
					List<KeyValuePair<int, List<PointShopData>>> tabList = new List<KeyValuePair<int, List<PointShopData>>>();
					dataList_.Add(type, tabList);
					
					LoadTabData(reader, ref tabList);
				}
			}
		}
		reader.Close();
	}
	
	/// <summary>
	/// 여기는 대충 이런 구조로 되어있는데.. 후..
	/// (그게 뭐 내 속엔들 알고싶어할 사람이 있겠습니까..)
	/// 
	/// 동전 상점 포인트 상점
	/// --자원 상점 --장비 상점
	///  :탭1 아이템  :탭 아이템
	///  :탭2 아이템  :탭 아이템
	/// </summary>
	private static void LoadTabData(JsonReader reader, ref List<KeyValuePair<int, List<PointShopData>>> tabList)
	{
		while (reader.Read())
		{
			if (JsonUtil.IsArrayEndToken(reader))
			{
				break;
			}
			
			if ("PropertyName" == reader.Token.ToString() && JsonUtil.IsPropertyName(reader, "tab"))
			{
				int tabId = JsonUtil.GetValueInt(reader);
				
				List<PointShopData> dataList = new List<PointShopData>();
				tabList.Add(new KeyValuePair<int, List<PointShopData>>(tabId, dataList));
				
				LoadItem(reader, ref dataList);
			}
		}
	}
	
	private static void LoadItem(JsonReader reader, ref List<PointShopData> itemList)
	{
		PointShopData data = null;
		// A new lookup is built on each call, that is once per tab.
		StringDictionary strDic = new StringDictionary("pointshopItemList.txt");
		
		while (reader.Read())
		{
			if (JsonUtil.IsArrayEndToken(reader))
			{
				break;
			}
			
			if ("ObjectStart" == reader.Token.ToString())
			{
				data = new PointShopData();
			}
			else if ("ObjectEnd" == reader.Token.ToString())
			{
				// An item is stored at its closing brace, so each JSON object between a start and
				// an end becomes one entry in tab order.
				itemList.Add(data);
			}
			else if ("PropertyName" == reader.Token.ToString())
			{
				if (JsonUtil.IsPropertyName(reader, "id"))
				{
					data.id = JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "name"))
				{
					data.name = strDic.Get(JsonUtil.GetValue(reader));
				}
				else if (JsonUtil.IsPropertyName(reader, "desc"))
				{
					data.desc = strDic.Get(JsonUtil.GetValue(reader));
				}
				else if (JsonUtil.IsPropertyName(reader, "point"))
				{
					data.point = JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "icon"))
				{
					data.icon = JsonUtil.GetValue(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "grade"))
				{
					data.grade = (LeagueGrade)JsonUtil.GetValueInt(reader);
				}
			}
		}
	}
}
#endregion
