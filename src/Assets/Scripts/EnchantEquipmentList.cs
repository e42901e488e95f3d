/*
 * Builds the scrollable list of unequipped inventory items that can be used to enhance the current
 * target item. Awake sets up a prefab pool. ResetList_EquipmentEnchant filters the player's
 * inventory, sorts it and fills the grid with pooled slots. It runs once in Start, again on each
 * later enable, and whenever an enchant result event arrives. A separate select event only
 * refreshes the existing slots. The code reads EnchantMain's static mode and target item, and on
 * re-enable it clears EnchantMain's selected sources unless the previous scene was the shop or
 * history.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnchantEquipmentList : MonoBehaviour {
    public GameObject prefab;
    public UIGrid grid;
    /// <summary>
    /// Stays false until Start has built the list once. OnEnable checks it because Unity calls
    /// OnEnable before Start on first activation, before the event listeners exist.
    /// </summary>
    bool isStarted_ = false;
    /// <summary>
    /// Sort direction read inside the comparator; true puts the highest grade first.
    /// </summary>
    bool isSortByLevel_ = true;
    public static string UPDATE_SELECT = "UPDATE_SELECT";
    /// <summary>
    /// Filtered, sorted items behind the grid; cleared and refilled on every rebuild.
    /// </summary>
    private List<InventoryData> dataList_Equip = new List<InventoryData>();

    void Awake() {
        // The pool for the slot prefab is created here with a size argument of 50 and released in
        // OnDestroy.
        grid.usePrefabPool = true;
        PrefabPool.Create(prefab, 50);
    }

    void Start() {
        isStarted_ = true;
        // Listeners are registered by method name, so UpdateList and UpdateListSelectSlot must
        // keep these names.
        SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_ENCHANT_RESULT, this.gameObject, "UpdateList");
        SingletonMono<EventManager>.Instance.addEventListener(UPDATE_SELECT, this.gameObject, "UpdateListSelectSlot");

        ResetList();
    }

    void OnEnable() {
        if (!isStarted_) {
            return;
        }
        // Returning from the shop or history keeps the current selection. Any other entry drops
        // the chosen source slots and evolve sacrifices before the list is rebuilt.
        if (!LobbySceneBase.IsPrevScene(LobbyScene.Shop) && !LobbySceneBase.IsPrevScene(LobbyScene.History)) {
            if (EnchantMain.instance.sourceCharacterSlots) {
                EnchantMain.instance.sourceCharacterSlots.RemoveAllCharacterSlot();
            }

            if (EnchantMain.instance.sourceEquipmentSlots) {
                EnchantMain.instance.sourceEquipmentSlots.RemoveAllCharacterSlot();
            }

            if (EnchantMain.instance.evolveInfo.SacrificeCharacterDataList.Count != 0) {
                EnchantMain.instance.evolveInfo.SacrificeCharacterDataList.Clear();
            }
        }
        ResetList();
    }

    void OnDisable() {
        if (grid) {
            grid.Clear();
        }
    }

    void OnDestroy() {
        PrefabPool.Clear(prefab);
    }

    public void ResetList() {
        ResetList_EquipmentEnchant();
    }

    /// <summary>
    /// Refreshes every slot, inactive ones included, in place and without refiltering. This is
    /// enough when only the selection changed.
    /// </summary>
    void UpdateListSelectSlot(CustomEventObj evt) {
        EquipmentListSlot[] children = grid.GetComponentsInChildren<EquipmentListSlot>(true);
        foreach (EquipmentListSlot child in children) {
            child.UpdateUI();
        }
    }

    void UpdateList(CustomEventObj evt) {
        ResetList_EquipmentEnchant();
    }

    /// <summary>
    /// Equipped items are never offered. An item is accepted only in EQUIPMENT mode, and only if
    /// its isn differs from the target's and it shares the target's mainCategory. Every other mode
    /// yields false. TargetEquipmentData must be set in EQUIPMENT mode.
    /// </summary>
    bool IsEnchantableEquipment(InventoryData data) {
        if (data.equipped) {
            return false;
        }

        if (EnchantMain.mode == EnchantMain.ENCHANT_MODE.EQUIPMENT) {
            if ((data.isn != EnchantMain.TargetEquipmentData.isn) &&
                (data.data.mainCategory == EnchantMain.TargetEquipmentData.data.mainCategory)) {
                return true;
            } else {
                return false;
            }

        }
        return false;
    }

    /// <summary>
    /// Rebuilds only when the direction actually changes, so repeated calls with the same value do
    /// nothing.
    /// </summary>
    private void SortByLevel(bool isActive) {
        if (isSortByLevel_ != isActive) {
            isSortByLevel_ = isActive;
            ResetList();
        }
    }

    /// <summary>
    /// The grid and the pool are reset before any slot is drawn again, so reused objects start from
    /// a clean state.
    /// </summary>
    public void ResetList_EquipmentEnchant() {
        grid.ClearImmediate();
        dataList_Equip.Clear();
        PrefabPool.Reset(prefab);


        foreach (InventoryData data in FriendManager.myData.inventory_list) {
            if (IsEnchantableEquipment(data)) {
                dataList_Equip.Add(data);
            }
        }
        // Compares grade first, then mainCategory, then subCategory. With isSortByLevel_ true,
        // grades 5 and 3 compare as -1, so grade 5 comes first, while categories go ascending;
        // false flips every comparison. The filter already requires the target's mainCategory, so
        // that tie-break returns 0 here and subCategory decides. List.Sort is not stable, so fully
        // tied items can come out in any order.
        dataList_Equip.Sort(delegate(InventoryData l_value, InventoryData r_value)
        {
            InventoryData l = l_value;
            InventoryData r = r_value;
            if (l.data.grade < r.data.grade) {
                if (isSortByLevel_) {
                    return 1;
                } else {
                    return -1;
                }
            } else if (l.data.grade > r.data.grade) {
                if (isSortByLevel_) {
                    return -1;
                } else {
                    return 1;
                }
            }

            if (l.data.mainCategory < r.data.mainCategory) {
                if (isSortByLevel_) {
                    return -1;
                } else {
                    return 1;
                }
            } else if (l.data.mainCategory > r.data.mainCategory) {
                if (isSortByLevel_) {
                    return 1;
                } else {
                    return -1;
                }
            }

            if (l.data.subCategory < r.data.subCategory) {
                if (isSortByLevel_) {
                    return -1;
                } else {
                    return 1;
                }
            } else if (l.data.subCategory > r.data.subCategory) {
                if (isSortByLevel_) {
                    return 1;
                } else {
                    return -1;
                }
            }

            return 0;
        });


        // Each pooled object is moved under this transform with this object's layer, zero position
        // and unit scale before its slot receives the data. The grid lays them out afterwards.
        for (int i = 0; i < dataList_Equip.Count; i++) {
            GameObject go = PrefabPool.Get(prefab);
            CommonUtil.ChangeLayer(go, gameObject.layer);
            go.transform.parent = transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;

            EquipmentListSlot slot = go.GetComponent<EquipmentListSlot>();
            slot.SetData(dataList_Equip[i]);
        }

        // Reposition lays out the new children, then the enclosing draggable panel's position is
        // reset.
        grid.Reposition();
        NGUITools.FindInParents<UIDraggablePanel>(this.gameObject).ResetPosition();
    }
}
