/*
 * Loads six JSON text tables from the asset bundle and answers enhance price, enhance point and
 * compose cost lookups from them. Each loader streams tokens through a LitJson `JsonReader`. An
 * object-start token begins a fresh row, property tokens fill the matching slots, and an
 * object-end token commits the row. `Init` must run before any `Get` method. If a text asset is
 * missing, its loader returns silently and leaves that table empty or zero, so a later dictionary
 * lookup throws `KeyNotFoundException`.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One row of the egg table, stored in `_enhanceEggInfoDic` under its `Egg` value.
/// </summary>
class EnhanceEggInfo
{
	private int _egg;
	private int _egg_price;
	private int _egg_exp;

	public EnhanceEggInfo ()
	{
	}

	public int Egg {
		get {
			return _egg;
		}
		set {
			_egg = value;
		}
	}
	public int EggPrice {
		get {
			return _egg_price;
		}
		set {
			_egg_price = value;
		}
	}
	public int EggExp {
		get {
			return _egg_exp;
		}
		set {
			_egg_exp = value;
		}
	}
}

//
// 강화 계산에 필요한 정보
//
public class EnhanceDataManager
{
	/// <summary>
	/// Keyed by grade. Array slots 0 to 5 hold `m_grade_1_price` to `m_grade_6_price`.
	/// </summary>
	public Dictionary<int, int[]>	enhancePriceDic = new Dictionary<int, int[]>();
	/// <summary>
	/// Keyed by grade. Slot 0 is always 0 and slots 1 to 7 hold `source_grade1` to `source_grade7`,
	/// so the index equals the source grade.
	/// </summary>
	public Dictionary<int, int[]>	enhancePointDic = new Dictionary<int, int[]>();
	/// <summary>
	/// Slot 0 stays 0; slot n holds the cost for grade n to n+1, for n from 1 to 5.
	/// </summary>
	public int[]					evolveCostArr = new int[6];
	public Dictionary<int, long> 	ComposeCostDic 	= new Dictionary<int, long>();
	/// <summary>
	/// Indexed by total source count 1 to 5; slot 0 stays 0, so a count of 0 makes any price 0.
	/// </summary>
	public int[]					enhanceMuliArr	= new int[6];
	private Dictionary<int, EnhanceEggInfo>		_enhanceEggInfoDic = new Dictionary<int, EnhanceEggInfo>();

	/// <summary>
	/// Dictionary-backed tables use `Add`, so a second `Init` on the same instance throws
	/// `ArgumentException` on the first repeated key. The two arrays would just be overwritten.
	/// </summary>
	public void Init()
	{
		LoadEnhancePrice();
		LoadEnhancePoint();
		LoadEvolveCost();
		LoadComposeCost();
		LoadEnhanceEggInfo();
		LoadeEnhanceMuti();
	}
	
	
	// 강화비용 데이터 로드
	void LoadEnhancePrice()
	{
		TextAsset t = AssetBundleLoader.Load("text/data/TB_M_ENHANCE_PRICE.txt", typeof(TextAsset)) as TextAsset;
		if (t == null)
			return;
		
		// `grade` is not reset between rows, so a row lacking "grade" reuses the previous row's
		// grade, and `Add` then throws on the duplicate key.
		int grade = 0;
		int[] arr = null;
		LitJson.JsonReader jsonReader = new LitJson.JsonReader(t.text);
		while (jsonReader.Read ())
		{
			if (JsonUtil.IsObjectEndToken (jsonReader))
			{
				enhancePriceDic.Add(grade, arr);
			}
			else if (jsonReader.Token == LitJson.JsonToken.ObjectStart)
			{
				// A fresh array per object keeps stored rows from sharing storage. A property
				// arriving before any object start would hit a null `arr`.
				arr = new int[6];
			}
			// 이 속성은 내가 원하는 속성인가?
			else if (JsonUtil.IsPropertyToken (jsonReader))
			{
				if (JsonUtil.IsPropertyName (jsonReader, "grade")) {
					grade = JsonUtil.GetValueInt (jsonReader);
				} else if (JsonUtil.IsPropertyName (jsonReader, "m_grade_1_price")) {
					arr[0] = JsonUtil.GetValueInt (jsonReader);
				} else if (JsonUtil.IsPropertyName (jsonReader, "m_grade_2_price")) {
					arr[1] = JsonUtil.GetValueInt (jsonReader);
				} else if (JsonUtil.IsPropertyName (jsonReader, "m_grade_3_price")) {
					arr[2] = JsonUtil.GetValueInt (jsonReader);
				} else if (JsonUtil.IsPropertyName (jsonReader, "m_grade_4_price")) {
					arr[3] = JsonUtil.GetValueInt (jsonReader);
				} else if (JsonUtil.IsPropertyName (jsonReader, "m_grade_5_price")) {
					arr[4] = JsonUtil.GetValueInt (jsonReader);
				} else if (JsonUtil.IsPropertyName (jsonReader, "m_grade_6_price")) {
					arr[5] = JsonUtil.GetValueInt (jsonReader);
				}
			}
		}
	}
	
	
	// 강화 경험치 로드
	void LoadEnhancePoint()
	{
		TextAsset t = AssetBundleLoader.Load("text/data/TB_M_ENHANCE_POINT.txt", typeof(TextAsset)) as TextAsset;
		if (t == null)
			return;
		
		int grade = 0;
		int[] arr = null;
		LitJson.JsonReader jsonReader = new LitJson.JsonReader(t.text);
		while (jsonReader.Read ())
		{
			if (JsonUtil.IsObjectEndToken (jsonReader)) {
				enhancePointDic.Add (grade, arr);
			} else if (jsonReader.Token == LitJson.JsonToken.ObjectStart) {
				// Eight slots so that source grades 1 to 7 index directly, leaving slot 0 as 0.
				arr = new int[8];
				arr [0] = 0;
			}
			// 이 속성은 내가 원하는 속성인가?
			else if (JsonUtil.IsPropertyToken (jsonReader))
			{
				if (JsonUtil.IsPropertyName (jsonReader, "grade")) {
					grade = JsonUtil.GetValueInt (jsonReader);
				} else if (JsonUtil.IsPropertyName (jsonReader, "source_grade1")) {
					arr [1] = JsonUtil.GetValueInt (jsonReader);
				} else if (JsonUtil.IsPropertyName (jsonReader, "source_grade2")) {
					arr [2] = JsonUtil.GetValueInt (jsonReader);
				} else if (JsonUtil.IsPropertyName (jsonReader, "source_grade3")) {
					arr [3] = JsonUtil.GetValueInt (jsonReader);
				} else if (JsonUtil.IsPropertyName (jsonReader, "source_grade4")) {
					arr [4] = JsonUtil.GetValueInt (jsonReader);
				} else if (JsonUtil.IsPropertyName (jsonReader, "source_grade5")) {
					arr [5] = JsonUtil.GetValueInt (jsonReader);
				} else if (JsonUtil.IsPropertyName (jsonReader, "source_grade6")) {
					arr [6] = JsonUtil.GetValueInt (jsonReader);
				} else if (JsonUtil.IsPropertyName (jsonReader, "source_grade7")) {
					arr [7] = JsonUtil.GetValueInt (jsonReader);
				}
			}
		}
	}
	
	//진화 경험치 로드
	void LoadEvolveCost()
	{
		TextAsset t = AssetBundleLoader.Load("text/data/TB_M_EVOLVE_COST.txt", typeof(TextAsset)) as TextAsset;
		if (t == null)
			return;
		
		LitJson.JsonReader jsonReader = new LitJson.JsonReader(t.text);
		// No per-row storage: any matching property anywhere in the file overwrites its slot, so
		// the last occurrence wins.
		evolveCostArr[0] = 0;
		while (jsonReader.Read ())
		{
			if (JsonUtil.IsObjectEndToken (jsonReader))
			{
			}
			// 이 속성은 내가 원하는 속성인가?
			else if (JsonUtil.IsPropertyToken (jsonReader))
			{
				if (JsonUtil.IsPropertyName (jsonReader, "grade_1_2_cost")) {
					evolveCostArr [1] = JsonUtil.GetValueInt (jsonReader);
				} else if (JsonUtil.IsPropertyName (jsonReader, "grade_2_3_cost")) {
					evolveCostArr [2] = JsonUtil.GetValueInt (jsonReader);
				} else if (JsonUtil.IsPropertyName (jsonReader, "grade_3_4_cost")) {
					evolveCostArr [3] = JsonUtil.GetValueInt (jsonReader);
				} else if (JsonUtil.IsPropertyName (jsonReader, "grade_4_5_cost")) {
					evolveCostArr [4] = JsonUtil.GetValueInt (jsonReader);
				} else if (JsonUtil.IsPropertyName (jsonReader, "grade_5_6_cost")) {
					evolveCostArr [5] = JsonUtil.GetValueInt (jsonReader);
				}
			}
		}
	}
	

	void LoadComposeCost ()
	{
		TextAsset t = AssetBundleLoader.Load("text/data/TB_M_COMPOSE_COST.txt", typeof(TextAsset)) as TextAsset;
		if (t == null)
			return;
		
		LitJson.JsonReader jsonReader = new LitJson.JsonReader(t.text);
		int	grade 	= 0;
		// Neither value is reset per row, so a row missing "cost" stores the previous row's cost.
		// Duplicate grades make `Add` throw.
		long cost 	= 0;
		while (jsonReader.Read ())
		{
			if (JsonUtil.IsObjectEndToken (jsonReader)) {
				ComposeCostDic.Add (grade, cost);
			}
			// 이 속성은 내가 원하는 속성인가?
			else if (JsonUtil.IsPropertyToken (jsonReader)) {
				if (JsonUtil.IsPropertyName (jsonReader, "grade")) {
					grade = JsonUtil.GetValueInt (jsonReader);
				} else if (JsonUtil.IsPropertyName (jsonReader, "cost")) {
					cost = JsonUtil.GetValueLong (jsonReader);
				}
			}
		}
	}
	
	//강화 배율 로드
	void LoadeEnhanceMuti()
	{
		TextAsset t = AssetBundleLoader.Load("text/data/TB_M_ENHANCE_MULTI.txt", typeof(TextAsset)) as TextAsset;
		if (t == null)
			return;
		
		LitJson.JsonReader jsonReader = new LitJson.JsonReader(t.text);
		// Like `evolveCostArr`, the last matching property in the file wins for each slot.
		enhanceMuliArr[0] = 0;
		while (jsonReader.Read ())
		{
			if (JsonUtil.IsObjectEndToken (jsonReader))
			{
			}
			// 이 속성은 내가 원하는 속성인가?
			else if (JsonUtil.IsPropertyToken (jsonReader))
			{
				if (JsonUtil.IsPropertyName (jsonReader, "charactercount1")) {
					enhanceMuliArr [1] = JsonUtil.GetValueInt (jsonReader);
				} else if (JsonUtil.IsPropertyName (jsonReader, "charactercount2")) {
					enhanceMuliArr [2] = JsonUtil.GetValueInt (jsonReader);
				} else if (JsonUtil.IsPropertyName (jsonReader, "charactercount3")) {
					enhanceMuliArr [3] = JsonUtil.GetValueInt (jsonReader);
				} else if (JsonUtil.IsPropertyName (jsonReader, "charactercount4")) {
					enhanceMuliArr [4] = JsonUtil.GetValueInt (jsonReader);
				} else if (JsonUtil.IsPropertyName (jsonReader, "charactercount5")) {
					enhanceMuliArr [5] = JsonUtil.GetValueInt (jsonReader);
				}
			}
		}
	}


	void LoadEnhanceEggInfo()
	{
		TextAsset t = AssetBundleLoader.Load("text/data/TB_M_ENHANCE_EGG_INFO.txt", typeof(TextAsset)) as TextAsset;
		if (t == null)
			return;
		
		LitJson.JsonReader jsonReader = new LitJson.JsonReader(t.text);
		EnhanceEggInfo enhanceEggInfo = null;
		while (jsonReader.Read ())
		{
			if (JsonUtil.IsObjectEndToken (jsonReader))
			{
				// The row is keyed by its `Egg` value; two rows with the same egg make `Add` throw
				// `ArgumentException`.
				_enhanceEggInfoDic.Add (enhanceEggInfo.Egg, enhanceEggInfo);
			}
			else if (jsonReader.Token == LitJson.JsonToken.ObjectStart)
			{
				enhanceEggInfo = new EnhanceEggInfo ();
			}
			// 이 속성은 내가 원하는 속성인가?
			else if (JsonUtil.IsPropertyToken (jsonReader))
			{
				if (JsonUtil.IsPropertyName (jsonReader, "m_enchant_egg")) {
					enhanceEggInfo.Egg = JsonUtil.GetValueInt (jsonReader);
				} else if (JsonUtil.IsPropertyName (jsonReader, "m_enchant_egg_price")) {
					enhanceEggInfo.EggPrice = JsonUtil.GetValueInt (jsonReader);
				} else if (JsonUtil.IsPropertyName (jsonReader, "m_enchant_egg_exp")) {
					enhanceEggInfo.EggExp = JsonUtil.GetValueInt (jsonReader);
				}
			}
		}
	
	}

	// 필요금액 계산
	
	public int GetEnhancePrice(int targetGrade, int enhaceGrade, int totalSourceCount)
	{
		// Multiplies the base price by the count multiplier, then divides by 100 rounding up.
		// Example: 250 × 130 = 32500 has remainder 0 and gives 325, while 250 × 125 = 31250 has
		// remainder 50 and gives 312 + 1 = 313. `enhaceGrade` must be 0 to 5 and
		// `totalSourceCount` 0 to 5, or an `IndexOutOfRangeException` follows.
		int price = (enhancePriceDic[targetGrade][enhaceGrade] * enhanceMuliArr[totalSourceCount]);

		if((price % 100) > 0)
		{
			price = (price / 100) + 1;
		}
		else
		{
			price = (price / 100);
		}
		return price;
	}
	
	// 강화 획득 경험치
	public int GetEnhancePoint(int targetGrade, int sourceGrade)
	{
		// Reads the table held by `CharacterDataManager.EnhanceDatas`, not this instance's field,
		// so the result comes from that object's loaded data. `sourceGrade` must be 0 to 7, and 0
		// returns 0.
		return CharacterDataManager.EnhanceDatas.enhancePointDic[targetGrade][sourceGrade];
	}
	
	/// <summary>
	/// Unlike the other lookups, an unknown grade returns 0 instead of throwing.
	/// </summary>
	public long GetComposeCostFromGrade (int grade)
	{
		if (ComposeCostDic.ContainsKey (grade))
		{
			return ComposeCostDic [grade];
		}
		
		return 0;
	}
}
