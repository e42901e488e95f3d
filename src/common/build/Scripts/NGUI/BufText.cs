/*
 * Shows styled buff text above this object using two HUDText instances: a back layer and a front
 * layer, each following this transform. Styles come from a JSON text asset. The asset is parsed
 * once into a static dictionary shared by all instances, keyed by the hash of each name in an
 * entry's "id" list. Init must run before Add, because Add writes to the HUDText references that
 * Init creates. Strings with no style entry fall back to plain white front text, and OnDestroy
 * removes both HUD objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class BufText : MonoBehaviour
{
	/// <summary>
	/// Maps string.GetHashCode of a style name to its style, so every name in one "id" list points
	/// to the same BufTextData object.
	/// </summary>
	static Dictionary<int, BufTextData> BufTextDataDic = new Dictionary<int, BufTextData>();
	static bool loadData = false;
	void LoadData()
	{
		if( loadData )
			return;
		// Set before parsing starts, so the asset is read at most once per run, even if parsing
		// later throws.
		loadData = true;
		
		TextAsset asset = AssetBundleLoader.Load("text/data/bufText.txt", typeof(TextAsset)) as TextAsset;

		LitJson.JsonReader reader = new LitJson.JsonReader(asset.text);
		BufTextData newtData = null;
		bool hasBottom = false;

		List<string> nameList = new List<string>();
		// Walks the token stream flatly: each ObjectStart begins a new style and each ObjectEnd
		// registers the current one.
		while(reader.Read())
		{
			if("ObjectStart" == reader.Token.ToString())
			{
				nameList.Clear();
				hasBottom = false;
				newtData = new BufTextData();
				// Only the front style gets depth 1; the back style keeps its default.
				newtData.front.depth = 1;
			}
			else if("ObjectEnd" == reader.Token.ToString())
			{
				// A gradient is applied only when the entry had a "bottom" color.
				newtData.front.applyGradient = hasBottom;
				foreach(string name in nameList)
				{
					int hash = name.GetHashCode();
					// If a name, or a name with the same hash, is already stored, the earlier
					// entry is kept.
					if( false == BufTextDataDic.ContainsKey(hash) )
					{
						BufTextDataDic.Add(hash, newtData);
					}
				}
			}
			else if("PropertyName" == reader.Token.ToString())
			{
				if (JsonUtil.IsPropertyName(reader, "id"))
				{
					string str = JsonUtil.GetValue(reader);
					// "id" holds comma-separated names, so "a, b" registers the style under both
					// "a" and "b" after trimming.
					string[] splits = str.Split(',');
					foreach(string word in splits)
					{
						nameList.Add(word.Trim());
					}
				}
				else if (JsonUtil.IsPropertyName(reader, "top"))
				{
					string str = JsonUtil.GetValue(reader);
					string[] splits = str.Split(',');
					// Components are given on a 0–255 scale and divided to 0–1, so "255,128,0"
					// gives r=1, g≈0.502, b=0; alpha is left as it was. Fewer than three parts
					// throws.
					newtData.front.topColor.r = float.Parse(splits[0]) / 255f;
					newtData.front.topColor.g = float.Parse(splits[1]) / 255f;
					newtData.front.topColor.b = float.Parse(splits[2]) / 255f;
				}
				else if (JsonUtil.IsPropertyName(reader, "bottom"))
				{
					string str = JsonUtil.GetValue(reader);
					string[] splits = str.Split(',');
					newtData.front.bottomColor.r = float.Parse(splits[0]) / 255f;
					newtData.front.bottomColor.g = float.Parse(splits[1]) / 255f;
					newtData.front.bottomColor.b = float.Parse(splits[2]) / 255f;
					hasBottom = true;
				}
				else if (JsonUtil.IsPropertyName(reader, "shadow"))
				{
					string str = JsonUtil.GetValue(reader);
					string[] splits = str.Split(',');
					// "shadow" sets the back layer's top color, while "top" sets the front
					// layer's.
					newtData.back.topColor.r = float.Parse(splits[0]) / 255f;
					newtData.back.topColor.g = float.Parse(splits[1]) / 255f;
					newtData.back.topColor.b = float.Parse(splits[2]) / 255f;
				}
				else if (JsonUtil.IsPropertyName(reader, "effect"))
				{
					string str = JsonUtil.GetValue(reader);
					string[] splits = str.Split(',');
					
					newtData.front.effectColor.r = float.Parse(splits[0]) / 255f;
					newtData.front.effectColor.g = float.Parse(splits[1]) / 255f;
					newtData.front.effectColor.b = float.Parse(splits[2]) / 255f;
				}
				else if(JsonUtil.IsPropertyName(reader, "effectDistance"))
				{
					string str = JsonUtil.GetValue(reader);
					string[] splits = str.Split(',');
					newtData.front.effectDistance.Set(float.Parse(splits[0]), float.Parse(splits[1]));
				}
				else if(JsonUtil.IsPropertyName(reader, "shadowEffectDistance"))
				{
					string str = JsonUtil.GetValue(reader);
					string[] splits = str.Split(',');
					newtData.back.effectDistance.Set(float.Parse(splits[0]), float.Parse(splits[1]));
				}
				else if(JsonUtil.IsPropertyName(reader, "offset"))
				{
					string str = JsonUtil.GetValue(reader);
					string[] splits = str.Split(',');
					// The Y value is negated, so "10,5" yields an offset of (10, -5).
					newtData.localOffset.Set(float.Parse(splits[0]), -float.Parse(splits[1]));
				}
				else if (JsonUtil.IsPropertyName(reader, "shadoweffect"))
				{
					string str = JsonUtil.GetValue(reader);
					string[] splits = str.Split(',');
					newtData.back.effectColor.r = float.Parse(splits[0]) / 255f;
					newtData.back.effectColor.g = float.Parse(splits[1]) / 255f;
					newtData.back.effectColor.b = float.Parse(splits[2]) / 255f;
				}
				
				else if (JsonUtil.IsPropertyName(reader, "style"))
				{
					// The integer is cast straight to UILabel.Effect.
					newtData.front.effectStyle = (UILabel.Effect)JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "shadowStyle"))
				{
					newtData.back.effectStyle = (UILabel.Effect)JsonUtil.GetValueInt(reader);
				}
			}
		}
	}
	
	/// <summary>
	/// Loads the styles on first lookup and returns null when the string has no entry.
	/// </summary>
	BufTextData GetTextData( string buf )
	{
		if( false == loadData )
		{
			LoadData();
		}

		int hash = buf.GetHashCode();
		return false == BufTextDataDic.ContainsKey(hash) ? null : BufTextDataDic[hash];
	}

	/// <summary>
	/// Unstyled strings go unlocalized to the front layer in white at default size. Styled ones are
	/// localized once and shown on both layers: the back layer is shifted by localOffset and the
	/// front layer is not.
	/// </summary>
	public void Add( string buf, float time = 1f, float fontSize=40f )
	{
		BufTextData textData = GetTextData(buf);
		if( null == textData )
		{
			mText.Add( buf, Color.white, time );
			return;
		}

		string localizedBuf = Localization.Localize( buf );
		mTextBack.Add( textData.back, localizedBuf, time, textData.localOffset, fontSize );
		mText.Add( textData.front, localizedBuf, time, Vector2.zero, fontSize );
	}

	/// <summary>
	/// Both stay null until Init succeeds.
	/// </summary>
	HUDText mText = null;
	HUDText mTextBack = null;
	
	public void Init(GameObject prefab)
	{
		// Without a HUD root the component removes itself and creates no HUD objects.
		if( null == HUDRoot.go )
		{
			Destroy( this );
			return;
		}

		GameObject go = NGUITools.AddChild(HUDRoot.go, prefab );
		mText = go.GetComponentInChildren<HUDText>();

		go.AddComponent<UIFollowTarget>().target = transform;

		go = NGUITools.AddChild(HUDRoot.go, prefab );
		mTextBack = go.GetComponentInChildren<HUDText>();
		Vector3 pos = mTextBack.transform.localPosition;
		pos = mText.transform.localPosition;
		pos.Set( pos.x, mText.transform.localPosition.y, mText.transform.localPosition.z + 1f );
		go.AddComponent<UIFollowTarget>().target = transform;
	}

	/// <summary>
	/// The HUD objects are parented under the HUD root rather than this object, so they must be
	/// destroyed explicitly.
	/// </summary>
	void OnDestroy()
	{
		if(null != mText)
			Destroy( mText.gameObject );
		if(null != mTextBack)
			Destroy( mTextBack.gameObject );
	}
};
