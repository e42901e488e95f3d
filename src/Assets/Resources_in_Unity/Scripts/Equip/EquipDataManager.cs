/*
 * Loads the equipment table and the set table on the first lookup, then answers queries by item id
 * or set id from in-memory dictionaries. Every getter that reads the tables calls Load first, so
 * callers need no setup step. Reset only clears the loaded flag, and the next getter rereads both
 * files. Enhancement limits, points and prices come from CharacterDataManager's grade tables
 * rather than from these files.
 */
using System.Collections.Generic;
using UnityEngine;

// 장비 테이블(text/data/equipList.txt)과 세트 테이블(text/data/equipSetList.txt)
public static class EquipDataManager
{
	static bool loaded_ = false;
	static Dictionary<int, EquipData> equipDic_ = new Dictionary<int, EquipData>();
	static List<EquipData> equipList_ = new List<EquipData>();
	static Dictionary<int, SetAbilData> setDic_ = new Dictionary<int, SetAbilData>();
	/// <summary>
	/// Reverse index from weapon and armor ids to their set id, built while the set table is read.
	/// </summary>
	static Dictionary<int, int> equipToSet_ = new Dictionary<int, int>();

	static void Load()
	{
		if (loaded_)
			return;
		loaded_ = true;

		equipDic_.Clear();
		equipList_ = DataTableReader.Load<EquipData>("text/data/equipList.txt");
		// One name table resolves both equipment names and set names; each name column holds a key
		// into it.
		StringDictionary textDic = new StringDictionary("equipList.txt");
		foreach (EquipData data in equipList_)
		{
			// A zero main or sub category falls back to the cate1 or cate2 column of the same row.
			if ((int)data.mainCategory == 0)
				data.mainCategory = (EquipmentCategory)data.cate1;
			if (data.subCategory == 0)
				data.subCategory = data.cate2;
			// Empty names stay empty and are not looked up.
			if (!string.IsNullOrEmpty(data.name))
				data.name = textDic.Get(data.name);
			// If an id repeats, equipDic_ keeps the last row, while equipList_ still holds both
			// rows.
			equipDic_[data.id] = data;
		}

		setDic_.Clear();
		equipToSet_.Clear();
		foreach (SetAbilData set in DataTableReader.Load<SetAbilData>("text/data/equipSetList.txt"))
		{
			if (!string.IsNullOrEmpty(set.name))
				set.name = textDic.Get(set.name);
			setDic_[set.id] = set;
			// An item listed in several sets maps to whichever set is read last.
			foreach (int id in set.weapons)
				equipToSet_[id] = set.id;
			foreach (int id in set.armors)
				equipToSet_[id] = set.id;
		}
	}

	// 패치 후 다시 읽기
	public static void Reset()
	{
		loaded_ = false;
	}

	public static EquipData GetEquipData(int itemId)
	{
		Load();
		EquipData data;
		equipDic_.TryGetValue(itemId, out data);
		return data;
	}

	public static string GetEquipName(int itemId)
	{
		EquipData data = GetEquipData(itemId);
		return data == null ? string.Empty : data.name;
	}

	// 세트에 속하지 않으면 0
	public static int GetSetId(int itemId)
	{
		Load();
		int setId;
		// GetSetDataByEquip passes this 0 on to GetSetData, which returns null unless a set with
		// id 0 exists.
		return equipToSet_.TryGetValue(itemId, out setId) ? setId : 0;
	}

	public static SetAbilData GetSetData(int setId)
	{
		Load();
		SetAbilData data;
		setDic_.TryGetValue(setId, out data);
		return data;
	}

	public static SetAbilData GetSetDataByEquip(int itemId)
	{
		return GetSetData(GetSetId(itemId));
	}

	// 장비 강화는 캐릭터 강화와 같은 등급 테이블을 쓴다.
	public static int GetMaxEnhanceLevel(int itemId)
	{
		EquipData data = GetEquipData(itemId);
		// An unknown item gives 0. Otherwise the limit comes from the item's grade through the
		// character grade table.
		return data == null ? 0 : CharacterDataManager.GetMaxEnhanceByGrade(data.grade);
	}

	// [대상 등급][재료 등급] 강화 포인트
	public static Dictionary<int, int[]> enhancePointDic
	{
		get { return CharacterDataManager.EnhanceDatas.enhancePointDic; }
	}

	public static int GetEnhancePoint(int targetGrade, int sourceGrade)
	{
		// Grades are not range-checked. A target grade missing from the dictionary throws
		// KeyNotFoundException, and a source grade past the array length throws
		// IndexOutOfRangeException.
		return enhancePointDic[targetGrade][sourceGrade];
	}

	public static int GetEnhancePrice(int targetGrade, int enhanceLevel, int totalSourceCount)
	{
		return CharacterDataManager.EnhanceDatas.GetEnhancePrice(targetGrade, enhanceLevel, totalSourceCount);
	}

	// 뽑기 연출용: 같은 부위, 같은 등급 장비의 아이콘
	public static Texture[] GetRandomIconTextures(int itemId)
	{
		Load();
		List<Texture> textures = new List<Texture>();
		EquipData target = GetEquipData(itemId);
		foreach (EquipData data in equipList_)
		{
			// For an unknown itemId, target is null and this filter is skipped, so every icon in
			// the table is returned.
			if (target != null && (data.mainCategory != target.mainCategory || data.grade != target.grade))
				continue;
			Texture texture = data.iconTexture;
			if (texture != null)
				textures.Add(texture);
		}
		if (textures.Count == 0 && target != null && target.iconTexture != null)
			textures.Add(target.iconTexture);
		return textures.ToArray();
	}
}
