/*
 * Lists the player's unequipped inventory items in a UICustomGrid and shows their count against
 * CommonUtil.MaxEquipmentCount. Each enable sets update_, so the next Update refreshes the count
 * and rebuilds the sorted list, and disabling clears the grid. An equip event removes just one
 * entry from the grid instead of rebuilding. A slot extension is sent to the server, and the count
 * is refreshed when it succeeds.
 */
using System.Collections.Generic;
using UnityEngine;

public class ManageEquipmentList : MonoBehaviour
{
	public GameObject prefab;

	public UILabel countLabel;

	private bool update_;

	private UICustomGrid grid_;

	/// <summary>
	/// When true, the highest grade comes first; when false, every sort key is reversed. Reset
	/// restores true but does not rebuild the list.
	/// </summary>
	private bool isSortByLevel_ = true;

	private void Awake()
	{
		grid_ = base.GetComponent<UICustomGrid>();
	}

	private void Start()
	{
		SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_EQUIP, base.gameObject, "UpdateEquipment");
	}

	private void OnEnable()
	{
		update_ = true;
	}

	private void OnDisable()
	{
		grid_.Clear();
	}

	private void OnBack()
	{
	}

	public void Reset()
	{
		isSortByLevel_ = true;
	}

	private void Update()
	{
		if (update_)
		{
			UpdateUI();
			UpdateList();
			update_ = false;
		}
	}

	private void UpdateUI()
	{
		UpdateCount();
	}

	// 장비 칸 확장: 팝업의 확장 버튼이 SendExtendSlot 을 부른다.
	private void ClickExtend()
	{
		InvenExtendPopupUI.Show(InvenExtendPopupUI.eTYPE.Equip, base.gameObject, "SendExtendSlot");
	}

	private void SendExtendSlot()
	{
		WWWUtil.instance.Get("extendslot?type=" + (int)InvenExtendPopupUI.eTYPE.Equip, base.gameObject, "onSuccessExtendSlot");
	}

	private void onSuccessExtendSlot(string text)
	{
		FriendManager.ParseExtendSlot(text);
		UpdateCount();
	}

	private void UpdateCount()
	{
		// Counts only unequipped items, the same filter UpdateList uses: 40 items with 3 equipped
		// shows 37.
		int num = 0;
		foreach (InventoryData item in FriendManager.myData.inventory_list)
		{
			if (!item.equipped)
			{
				num++;
			}
		}
		countLabel.text = string.Format(Localization.Localize("LOBBY16"), num, CommonUtil.MaxEquipmentCount);
	}

	private void UpdateList()
	{
		List<object> list = new List<object>();
		foreach (InventoryData item in FriendManager.myData.inventory_list)
		{
			if (!item.equipped)
			{
				list.Add(item);
			}
		}
		list.Sort(ml);
		grid_.SetDataList(prefab, list);
		grid_.repositionNow = true;
		// After a rebuild the scroll returns to the start; a UIDraggablePanel parent is assumed.
		UIDraggablePanel uIDraggablePanel = NGUITools.FindInParents<UIDraggablePanel>(base.gameObject);
		uIDraggablePanel.ResetPosition();
	}

	private void UpdateEquipment(CustomEventObj evt)
	{
		object dataToDelete = evt.arguments["dataToDelete"];
		grid_.DeleteObject(dataToDelete);
		UpdateUI();
	}

	public static int SortFunc(object o1, object o2)
	{
		// Orders by grade descending, then mainCategory ascending, then subCategory ascending, the
		// same order ml gives when isSortByLevel_ is true.
		InventoryData inventoryData = o1 as InventoryData;
		InventoryData inventoryData2 = o2 as InventoryData;
		if (inventoryData.data.grade > inventoryData2.data.grade)
		{
			return -1;
		}
		if (inventoryData.data.grade < inventoryData2.data.grade)
		{
			return 1;
		}
		if (inventoryData.data.mainCategory < inventoryData2.data.mainCategory)
		{
			return -1;
		}
		if (inventoryData.data.mainCategory > inventoryData2.data.mainCategory)
		{
			return 1;
		}
		if (inventoryData.data.subCategory < inventoryData2.data.subCategory)
		{
			return -1;
		}
		if (inventoryData.data.subCategory > inventoryData2.data.subCategory)
		{
			return 1;
		}
		return 0;
	}

	private void SortByLevel(bool isActive)
	{
		// Rebuilds only when the state actually changes.
		if (isSortByLevel_ != isActive)
		{
			isSortByLevel_ = isActive;
			UpdateList();
		}
	}

	private int ml(object l_value, object r_value)
	{
		// Every result flips with isSortByLevel_, so false gives grade ascending and both
		// categories descending. For grades 3 and 5, grade 5 comes first when true and grade 3
		// when false.
		InventoryData inventoryData = l_value as InventoryData;
		InventoryData inventoryData2 = r_value as InventoryData;
		if (inventoryData.data.grade < inventoryData2.data.grade)
		{
			return (!isSortByLevel_) ? (-1) : 1;
		}
		if (inventoryData.data.grade > inventoryData2.data.grade)
		{
			return (!isSortByLevel_) ? 1 : (-1);
		}
		if (inventoryData.data.mainCategory < inventoryData2.data.mainCategory)
		{
			return (!isSortByLevel_) ? 1 : (-1);
		}
		if (inventoryData.data.mainCategory > inventoryData2.data.mainCategory)
		{
			return (!isSortByLevel_) ? (-1) : 1;
		}
		if (inventoryData.data.subCategory < inventoryData2.data.subCategory)
		{
			return (!isSortByLevel_) ? 1 : (-1);
		}
		if (inventoryData.data.subCategory > inventoryData2.data.subCategory)
		{
			return (!isSortByLevel_) ? (-1) : 1;
		}
		return 0;
	}
}
