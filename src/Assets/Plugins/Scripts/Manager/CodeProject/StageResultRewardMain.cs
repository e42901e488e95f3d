using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

// 스테이지 클리어 보상 상자: 서버가 보낸 드랍 보상 수만큼 상자를 열 수 있다.
// 상자(StageResultRewardBox)를 누르면 다음 보상이 나오고, 다 열면 남은 상자를 열어 보인 뒤 결과 화면(LevelResultUIPanel.ShowStageResultPanel)으로 간다.
public class StageResultRewardMain : MonoBehaviour
{
	public StageResultRewardBox[] boxes;
	public StageResultRewardItem rewardItem;	// 방금 연 상자에서 나온 보상
	public UILabel countLabel;					// 남은 열기 횟수
	public float resultDelay = 1.5f;			// 다 연 뒤 결과 화면까지

	[HideInInspector]
	public List<StageResultRewardData> dataList = new List<StageResultRewardData>();

	private int openCount_;
	private List<StageResultRewardBox> openedBoxes_ = new List<StageResultRewardBox>();

	// 게임 결과(gameover) 응답의 dropitemlist: [{"type": REWARD_TYPE, "id": 캐릭터/장비 번호, "csn" 또는 "isn": 새로 생긴 것의 번호}, ...]
	public void SetRewardData(string text)
	{
		dataList.Clear();

		JsonReader reader = new JsonReader(text);
		while (reader.Read())
		{
			if (JsonUtil.IsPropertyName(reader, "dropitemlist"))
			{
				ParseDropItemList(reader);
			}
		}

		Begin();
	}

	void ParseDropItemList(JsonReader reader)
	{
		int type = 0;
		int id = 0;
		long serial = 0;

		while (reader.Read())
		{
			if (JsonUtil.IsValueNull(reader) || JsonUtil.IsArrayEndToken(reader))
			{
				break;
			}

			if (JsonUtil.IsObjectStartToken(reader))
			{
				type = 0;
				id = 0;
				serial = 0;
			}
			else if (JsonUtil.IsObjectEndToken(reader))
			{
				AddReward((REWARD_TYPE)type, id, serial);
			}
			else if (JsonUtil.IsPropertyToken(reader))
			{
				if (JsonUtil.IsPropertyName(reader, "type"))
				{
					type = JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "id"))
				{
					id = JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "csn") || JsonUtil.IsPropertyName(reader, "isn"))
				{
					serial = JsonUtil.GetValueLong(reader);
				}
			}
		}
	}

	// 받은 보상을 목록과 내 캐릭터/인벤토리에 넣는다.
	void AddReward(REWARD_TYPE type, int id, long serial)
	{
		if (id == 0)
		{
			return;
		}

		StageResultRewardData data = new StageResultRewardData();
		if (type == REWARD_TYPE.CHARACTER)
		{
			data.character = id;
			if (serial > 0)
			{
				CharacterData character = new CharacterData();
				character.csn = (int)serial;
				character.character = id;
				FriendManager.AddMyCharacter(character);
			}
		}
		else if (type == REWARD_TYPE.EQUIPMENT)
		{
			data.item = id;
			if (serial > 0)
			{
				FriendManager.AddInventory(serial, id);
			}
		}
		else
		{
			return;
		}

		dataList.Add(data);
	}

	// 튜토리얼 스테이지: 서버를 거치지 않고 튜토리얼 데이터의 보상 장비(TutorialUI.GetRewardItem) 하나를 준다.
	public void TutorialSetData()
	{
		dataList.Clear();

		int item = TutorialUI.instance.GetRewardItem();
		if (item > 0)
		{
			StageResultRewardData data = new StageResultRewardData();
			data.item = item;
			dataList.Add(data);
		}

		Begin();
	}

	void Begin()
	{
		openCount_ = 0;
		openedBoxes_.Clear();

		if (dataList.Count == 0)
		{
			ShowResult();
			return;
		}

		gameObject.SetActive(true);
		rewardItem.gameObject.SetActive(false);

		foreach (StageResultRewardBox box in boxes)
		{
			box.gameObject.SetActive(true);
			box.Close();
			box.EnableButton(true);
		}

		UpdateCount();
	}

	void UpdateCount()
	{
		if (null != countLabel)
		{
			countLabel.text = (dataList.Count - openCount_).ToString();
		}
	}

	// StageResultRewardBox 가 눌리면 보낸다.
	void SelectItem(StageResultRewardBox box)
	{
		if (openCount_ >= dataList.Count || openedBoxes_.Contains(box))
		{
			return;
		}

		openedBoxes_.Add(box);
		box.EnableButton(false);
		box.Open(true);

		rewardItem.Init(dataList[openCount_]);
		rewardItem.transform.position = box.transform.position;
		AudioManager.PlaySFX("reward", 0f);

		++openCount_;
		UpdateCount();

		if (openCount_ >= dataList.Count)
		{
			// 열지 않은 상자는 무엇이 들어 있었는지 흐리게 열어 보인다.
			foreach (StageResultRewardBox other in boxes)
			{
				other.EnableButton(false);
				if (!openedBoxes_.Contains(other))
				{
					other.OpenDisabled();
				}
			}
			StartCoroutine("ShowResultRoutine");
		}
	}

	IEnumerator ShowResultRoutine()
	{
		yield return new WaitForSeconds(resultDelay);
		ShowResult();
	}

	void ShowResult()
	{
		LevelResultUIPanel panel = NGUITools.FindInParents<LevelResultUIPanel>(gameObject);
		gameObject.SetActive(false);

		if (null != panel)
		{
			panel.ShowStageResultPanel(dataList);
		}
	}
}
