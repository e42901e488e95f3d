/*
 * Counts down the remaining skill and passive cooldowns every frame, keyed by character number,
 * including entries for characters that are not on the field. Lists are created on first request
 * and handed out by reference, so other code reads and edits the same SkillTimeData objects that
 * this component decrements. The countdown pauses while LevelManager reports that control is
 * disabled.
 */
using UnityEngine;
using System.Collections.Generic;

// 내 캐릭터들(csn 별)의 스킬 쿨타임 보관.
// 태그로 빠져 있는 캐릭터의 쿨타임도 계속 흐르도록 여기서 시간을 줄이고,
// SkillManager 는 0 이하가 된 항목을 UI 갱신 후 제거한다.
public class CooltimeManager : MonoBehaviour
{
	/// <summary>
	/// Set by the last component to run Awake, and cleared only if the component being destroyed is
	/// still the current instance.
	/// </summary>
	public static CooltimeManager instance;

	private Dictionary<int, List<SkillTimeData>> skillTable_ = new Dictionary<int, List<SkillTimeData>>();
	private Dictionary<int, List<SkillTimeData>> passiveTable_ = new Dictionary<int, List<SkillTimeData>>();

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	void Update()
	{
		// When no LevelManager exists, time always runs.
		if (null != LevelManager.instance && !LevelManager.instance.isControlEnabled())
			return;

		float delta = Time.deltaTime;
		Elapse(skillTable_, delta);
		Elapse(passiveTable_, delta);
	}

	private static void Elapse(Dictionary<int, List<SkillTimeData>> table, float delta)
	{
		foreach (List<SkillTimeData> list in table.Values)
		{
			for (int i = 0; i < list.Count; ++i)
			{
				// Entries are clamped at zero and never removed here. Example: 0.01 remaining with
				// a delta of 0.02 becomes 0, not -0.01.
				if (list[i].remainTime > 0.0f)
					list[i].remainTime = Mathf.Max(0.0f, list[i].remainTime - delta);
			}
		}
	}

	/// <summary>
	/// Creates and stores an empty list for an unseen csn, so a getter call also registers that
	/// character.
	/// </summary>
	private static List<SkillTimeData> Get(Dictionary<int, List<SkillTimeData>> table, int csn)
	{
		List<SkillTimeData> list;
		if (!table.TryGetValue(csn, out list))
		{
			list = new List<SkillTimeData>();
			table.Add(csn, list);
		}
		return list;
	}

	public List<SkillTimeData> GetMySkillCooltime(int csn)
	{
		return Get(skillTable_, csn);
	}

	public List<SkillTimeData> GetMyPassiveSkillCooltime(int csn)
	{
		return Get(passiveTable_, csn);
	}

	public void SetMySkillCooltime(int csn, List<SkillTimeData> timeTable)
	{
		// Stores the caller's own list, so later changes made through that reference show up here.
		// A null list is replaced by an empty one.
		skillTable_[csn] = (null != timeTable) ? timeTable : new List<SkillTimeData>();
	}

	public void SetMyPassiveSkillCooltime(int csn, List<SkillTimeData> timeTable)
	{
		passiveTable_[csn] = (null != timeTable) ? timeTable : new List<SkillTimeData>();
	}

	// 쿨타임 초기화 (다음 SkillManager 갱신에서 UI 도 0 으로 바뀌고 제거됨)
	public void ResetMySkillCooltime(int csn)
	{
		// Goes through Get, so resetting an unknown csn creates an empty entry for it. Passive
		// cooldowns are not touched.
		foreach (SkillTimeData data in Get(skillTable_, csn))
		{
			data.remainTime = 0.0f;
		}
	}
}
