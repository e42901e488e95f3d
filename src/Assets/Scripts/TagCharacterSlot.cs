using UnityEngine;

// 파티 패널(MyPartyPanel)의 출전 캐릭터 칸: slotIndex(1~3) 번째 출전 캐릭터를 보여 주고, 누르면 그 칸을 고른다.
public class TagCharacterSlot : CharacterSlotBase
{
	public int slotIndex = 1;
	public GameObject selectObject;		// 고른 칸 표시
	public GameObject emptyObject;		// 빈 칸 표시

	private bool selected_;

	void Start()
	{
		UpdateUI();
	}

	public void Select(bool select)
	{
		selected_ = select;
		if (null != selectObject)
		{
			selectObject.SetActive(select);
		}
	}

	public bool IsSelected()
	{
		return selected_;
	}

	// 지금 파티의 slotIndex 번째 캐릭터로 다시 그린다 (MyPartyPanel 이 "UpdateUI" 를 보낸다).
	protected override void UpdateUI()
	{
		data_ = FriendManager.GetMyCharacterDataBySlotIndex(slotIndex);

		bool empty = (null == data_);
		if (null != emptyObject)
		{
			emptyObject.SetActive(empty);
		}
		texture.gameObject.SetActive(!empty);
		nameLabel.gameObject.SetActive(!empty);
		if (null != levelLabel)
		{
			levelLabel.gameObject.SetActive(!empty);
		}

		if (!empty)
		{
			base.UpdateUI();
		}
	}

	void OnClick()
	{
		MyPartyPanel panel = NGUITools.FindInParents<MyPartyPanel>(gameObject);
		if (null != panel)
		{
			panel.SelectCharacterSlot(slotIndex);
		}
	}
}
