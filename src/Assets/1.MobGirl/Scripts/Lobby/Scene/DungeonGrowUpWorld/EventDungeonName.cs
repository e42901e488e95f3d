using System.Collections.Generic;
using UnityEngine;
using Monster;

[System.Serializable]
public class EventDungeonNameData
{
	[PropertyInt("stage")]
	public int stage;
	[PropertyString("name")]
	public string name;			// 버튼 이름 (로컬라이즈 키)
	[PropertyString("img")]
	public string img;			// 버튼 이미지 (스프라이트 이름)
}

// 이벤트 던전(event_stageInit)별 로비 버튼 이름/이미지와 소개 팝업 표시 여부
public static class EventDungeonName
{
	const string INTRO_KEY = "EventDungeonIntro_";
	// 테이블에 없는 스테이지의 이름 키 / 이미지 이름 앞부분
	const string DEFAULT_NAME = "EVENTDUNGEON_NAME_";
	const string DEFAULT_IMG = "btn_event_";

	static Dictionary<int, EventDungeonNameData> table_ = null;

	static Dictionary<int, EventDungeonNameData> table
	{
		get
		{
			if (table_ == null)
				Load();
			return table_;
		}
	}

	static void Load()
	{
		table_ = new Dictionary<int, EventDungeonNameData>();
		TextAsset asset = AssetBundleLoader.Load("text/data/eventDungeonName.txt", typeof(TextAsset)) as TextAsset;
		if (asset == null)
			return;

		List<EventDungeonNameData> list = JsonConverter.ToObjectByString(asset.text, typeof(List<EventDungeonNameData>)) as List<EventDungeonNameData>;
		foreach (EventDungeonNameData data in list)
			table_[data.stage] = data;
	}

	public static string GetEventButtonName(int stage)
	{
		EventDungeonNameData data;
		if (table.TryGetValue(stage, out data) && !string.IsNullOrEmpty(data.name))
			return data.name;
		return DEFAULT_NAME + stage;
	}

	public static string GetEventButtonImg(int stage)
	{
		EventDungeonNameData data;
		if (table.TryGetValue(stage, out data) && !string.IsNullOrEmpty(data.img))
			return data.img;
		return DEFAULT_IMG + stage;
	}

	// 소개 팝업을 봤는지 기록하는 PlayerPrefs 키
	public static string GetEventDungeonPlayfabKey(int stage)
	{
		return INTRO_KEY + stage;
	}

	// 소개 팝업을 보여줘야 하는가 (아직 보지 않았음)
	public static bool CheckEventDungeonIntro(int stage)
	{
		if (stage <= 0)
			return false;
		return PlayerPrefs.GetInt(GetEventDungeonPlayfabKey(stage), 0) == 0;
	}

	// 계정이 바뀌면 소개 팝업을 다시 보여준다.
	public static void ResetIntroFlag()
	{
		foreach (int stage in table.Keys)
			PlayerPrefs.DeleteKey(GetEventDungeonPlayfabKey(stage));

		if (FriendManager.myData != null && FriendManager.myData.event_stageInit > 0)
			PlayerPrefs.DeleteKey(GetEventDungeonPlayfabKey(FriendManager.myData.event_stageInit));
	}
}
