/*
 * Loads the character table and prepares it for lookup. PostProcess runs on each sCharacterData
 * row and folds its flat per-type stat fields into lists indexed by character type. OnEnable
 * indexes the rows by id and replaces each row's name with localized text from a StringDictionary
 * for characterList.txt. Both methods walk this.data in list order and do nothing when it is null.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Monster;

[System.Serializable]
public class		sCharacterData
{
	[PropertyInt("id")]
	public int					id;
	[PropertyString("name")]
	public string				name;
	[PropertyString("prefab")]
	public string				prefab;
	[PropertyInt("grade")]
	public int					grade;
	[PropertyEnum("AttackType")]
	public AttackType			attackType;

	/// <summary>
	/// These per-type lists are indexed like CharacterType, and PostProcess assigns new lists,
	/// replacing any serialized contents.
	/// </summary>
	public List<float>			atkDelay;
	public List<float>			criRate;
	
	public List<float>			atkScale;
	public List<float>			hpScale;
	public List<float>			defScale;
	
	/// <summary>
	/// These non-serialized values are only consumed by PostProcess. It copies the u-prefixed ones
	/// and atk, hp and def into index 0 of the lists, and the m-prefixed ones into index 1.
	/// </summary>
	[NonSerialized]
	[PropertyFloat("uCri")]
	public float					uCri;
	[NonSerialized]
	[PropertyFloat("uAtkDly")]
	public float					uAtkDly;

	[PropertyBool("hidden")]
	public bool					isHidden;
	[PropertyBool("controller")]
	public bool					isController;
	[PropertyBool("new")]
	public bool					isSkinNew;
	[PropertyBool("limited")]
	public bool					isSkinLimited;
	[PropertyInt("sex")]
	public int					isSex;

	[NonSerialized]
	[PropertyFloat("atk")]
	public float					atk = 1;
	[NonSerialized]
	[PropertyFloat("def")]
	public float					def = 1;
	[NonSerialized]
	[PropertyFloat("hp")]
	public float					hp = 1;
	[NonSerialized]
	[PropertyFloat("mAtk")]
	public float					mAtk = 1;
	[NonSerialized]
	[PropertyFloat("mDef")]
	public float					mDef = 1;
	[NonSerialized]
	[PropertyFloat("mHp")]
	public float					mHp = 1;

	[NonSerialized]
	[PropertyFloat("mAtkDly")]
	public float					mAtkDly;
	[NonSerialized]
	[PropertyFloat("mCri")]
	public float					mCri;

	[PropertyInt("maxgrade")]
	public int					maxGrade;
	[PropertyInt("degeneration_id")]
	public int					degenerationID;
	[PropertyInt("evolve_id")]
	public int					evolveID;
	[PropertyBool("evolve_impossible")]
	public bool					evolve_impossible;
	
	[NonSerialized]
	public bool					isOpened;
	[NonSerialized]
	public bool					isNew;
	[NonSerialized]
	public bool					isMaxLv;

	/// <summary>
	/// Keeps the lookup key after OnEnable has replaced name with its localized text.
	/// </summary>
	[NonSerialized]
	public string				nameCode;

	public void PostProcess(ref Dictionary<int, sCharacterData> dic)
	{
		// There is one slot per CharacterType name, and indexes 0 and 1 are written below, so the
		// enum needs at least two names or the indexing throws. For example, three names give
		// three entries, and index 2 keeps the defaults: 0 delay, 0 crit and scale 1.
		int length = System.Enum.GetNames(typeof(CharacterType)).Length;
		
		atkDelay = new List<float>();
		criRate = new List<float>();
		atkScale = new List<float>();
		hpScale = new List<float>();
		defScale = new List<float>();
		
		for (int i = 0; i < length; ++i)
		{
			atkDelay.Add(0);
			criRate.Add(0);
			
			atkScale.Add(1);
			hpScale.Add(1);
			defScale.Add(1);
		}
		
		criRate[0] = uCri;
		atkDelay[0] = uAtkDly;
		
		atkDelay[1] = mAtkDly;
		criRate[1] = mCri;
		
		atkScale[0] = atk;
		hpScale[0] = hp;
		defScale[0] = def;
		
		atkScale[1] = mAtk;
		hpScale[1] = mHp;
		defScale[1] = mDef;

		// Dictionary.Add throws if another row already used this id.
		dic.Add(this.id, this);
	}
}

[JsonExportAttr("Assets/Bundle/GameResource/text/data/characterList.txt", "Assets/Bundle/GameResource/table/data/characterList.asset")]
public class		characterList : DataObject<List<sCharacterData>>
{
	public Dictionary<int, sCharacterData>		dic = new Dictionary<int, sCharacterData>();

	public override void	PostProcess()
	{
		if (this.data == null)
			return;
		
		Dictionary<int, sCharacterData> dic = new Dictionary<int, sCharacterData>();
		
		List<sCharacterData> list = this.data;
		
		for (int i = 0; i < list.Count; ++i)
			list[i].PostProcess(ref dic);
	}
	
	public void OnEnable()
	{
		if (this.data == null)
			return;
		List<sCharacterData> list = this.data;
		StringDictionary textDic = new StringDictionary("characterList.txt");
		
		for (int i = 0; i < list.Count; ++i)
		{
			dic.Add(list[i].id, list[i]);
			
			// Only the first pass copies name into nameCode, so later passes still look up the
			// original key rather than the already-translated text.
			if( string.IsNullOrEmpty(list[i].nameCode))
			{
				list[i].nameCode = list[i].name;
			}
			list[i].name = textDic.Get(list[i].nameCode);
		}
		
		textDic = null;
	}
}
