/*
 * Shows the item set that an equipment id belongs to. UpdateUI, also called on enable, only
 * records the id and raises a flag. The next Update then rebuilds the content once. The grid is
 * cleared when the object is disabled.
 */
using UnityEngine;

public class SetItemList : MonoBehaviour {

	public GameObject prefab;
	public EquipmentList equipmentList;
	public UILabel setDesc;
	
	private UIGrid grid_;

	private bool isUpdate;

	public int setItemId = -1;
	
	void Awake() {
		grid_ = GetComponent<UIGrid>();
	}
	void OnEnable() {
		UpdateUI (setItemId);
	}
	
	void OnDisable() {
		grid_.Clear();
	}
	void Update() {
		_UpdateUI ();
	}
	void UpdateUI( int itemID ) {
		isUpdate = true;
		setItemId = itemID;
	}
	
	/// <summary>
	/// Finds the item's index in the set's weapons or armors and adds two slots: the weapon and the
	/// armor at that same index. With armors 201 and 202 and item 202, the index is 1, so
	/// weapons[1] and armors[1] are shown. If the id is in both lists, the armor index is used.
	/// </summary>
	void _UpdateUI() {
		if (false == isUpdate) {
			return;
		}
		isUpdate = false;
		SetAbilData setData = EquipDataManager.GetSetDataByEquip (setItemId);
		if (null == setData) {
			return;
		}

		int position = -1;

		for (int i = 0; i < setData.weapons.Count; ++i) {
			if (setData.weapons[i] == setItemId) {
				position = i;
			}
		}
		
		for (int i = 0; i < setData.armors.Count; ++i) {
			if (setData.armors[i] == setItemId) {
				position = i;
			}
		}

		// Ids found in neither list add nothing and leave the description unchanged.
		if (position == -1) {
			return;
		}
		
		GameObject obj = Instantiate( prefab ) as GameObject;
		obj.transform.parent = transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		obj.SendMessage( "SetData",setData.weapons[position] );
		
		obj = Instantiate( prefab ) as GameObject;
		obj.transform.parent = transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		obj.SendMessage( "SetData",setData.armors[position] );
		
		grid_.repositionNow = true;
		UIDraggablePanel draggablePanel = NGUITools.FindInParents<UIDraggablePanel>( gameObject );
		// Scrolls the enclosing panel back to the start after the grid is repositioned.
		draggablePanel.ResetPosition();

		setDesc.text = setData.desc;
	}
}
