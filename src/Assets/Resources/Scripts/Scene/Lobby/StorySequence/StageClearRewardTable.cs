/*
 * Maps a stage index to the character given for clearing it. The table is loaded once from
 * stageClearReward.txt the first time Instance is read. GetRewardCharacterIdx then answers
 * lookups, returning 0 for any stage that is not listed.
 */
using System.Collections.Generic;
using UnityEngine;
using Monster;

[System.Serializable]
public class StageClearRewardData
{
	[PropertyInt("stage")]
	public int stage;
	[PropertyInt("character")]
	public int character;		// 스테이지 첫 클리어 보상 캐릭터
}

// 스테이지(테마 마지막 던전) 클리어 보상 캐릭터 테이블
public class StageClearRewardTable
{
	static StageClearRewardTable instance_ = null;

	public static StageClearRewardTable Instance
	{
		get
		{
			if (instance_ == null)
			{
				instance_ = new StageClearRewardTable();
				instance_.Load();
			}
			return instance_;
		}
	}

	Dictionary<int, int> rewardDic_ = new Dictionary<int, int>();

	void Load()
	{
		rewardDic_.Clear();
		TextAsset asset = AssetBundleLoader.Load("text/data/stageClearReward.txt", typeof(TextAsset)) as TextAsset;
		// If the asset fails to load, the table stays empty and is never reloaded, so every stage
		// reports no reward.
		if (asset == null)
			return;

		List<StageClearRewardData> list = JsonConverter.ToObjectByString(asset.text, typeof(List<StageClearRewardData>)) as List<StageClearRewardData>;
		// A stage listed twice keeps the character from its last entry.
		foreach (StageClearRewardData data in list)
			rewardDic_[data.stage] = data.character;
	}

	// 보상 캐릭터가 없으면 0
	public int GetRewardCharacterIdx(int stageIndex)
	{
		int character;
		if (rewardDic_.TryGetValue(stageIndex, out character))
			return character;
		return 0;
	}
}
