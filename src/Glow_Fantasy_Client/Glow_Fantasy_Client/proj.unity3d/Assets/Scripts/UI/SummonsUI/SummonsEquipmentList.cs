/*
 * Fills a pooled grid with equipment summon slots in one of two modes. In owned mode it shows only
 * entries with a positive haveCount, in SortByOwned order. In all mode it shows one slot for every
 * EquipmentTable_ entry, with unowned entries as placeholders. The grid is rebuilt by UpdateList
 * whenever the object starts or is re-enabled, a UI_SUMMONS_EQUIPMENT_UPDATE event arrives, or a
 * sort toggle is switched on.
 */
using UnityEngine;
using System.Collections.Generic;

public class SummonsEquipmentList : MonoBehaviour {

    public GameObject _prefabSummonsEquipmentSlot;

    private bool isStarted_;

    bool isSortByOwned = false;

    private UIGrid grid_;
    private UIDraggablePanel drag_;

    /// <summary>
    /// The grid takes slots from a pool of 20 prefabs, which OnDestroy releases.
    /// </summary>
    void Awake () {
        grid_ = gameObject.GetComponent<UIGrid>();
        drag_ = NGUITools.FindInParents<UIDraggablePanel>(gameObject);

        grid_.usePrefabPool = true;
        PrefabPool.Create(_prefabSummonsEquipmentSlot, 20 );
    }

	void Start () {
        // The listener names UpdateList as a string, so that method must keep its name.
        SingletonMono<EventManager>.Instance.addEventListener( CustomEventObj.UI_SUMMONS_EQUIPMENT_UPDATE, gameObject, "UpdateList");

        isStarted_ = true;

        UpdateList();
	}

    /// <summary>
    /// Before Start runs, Start itself builds the list, so skipping here avoids building it twice
    /// on the first enable.
    /// </summary>
    void OnEnable() {
        if( isStarted_ == false ) {
            return;
        }

        UpdateList();
    }

    /// <summary>
    /// While the Manage scene is current, the slots are kept on disable; otherwise the grid is
    /// cleared.
    /// </summary>
    void OnDisable() {
        if( LobbySceneBase.IsCurrentScene(LobbyScene.Manage) == true ) {
            return;
        }

        grid_.Clear();
    }

    void OnDestroy() {
        // PrefabPool 제거
        PrefabPool.Clear(_prefabSummonsEquipmentSlot);
    }

    /// <summary>
    /// The pool is reset before slots are taken again, so the slots are reused rather than
    /// allocated anew on each rebuild.
    /// </summary>
    void UpdateList() {
        grid_.ClearImmediate();
        PrefabPool.Reset(_prefabSummonsEquipmentSlot);

        List<SummonsData> list = new List<SummonsData>();
        list.AddRange( FriendManager.myData.summons_Equipment_list );

        if( isSortByOwned ) {
            list.Sort( SortByOwned );

            grid_.Clear();
            PrefabPool.Reset(_prefabSummonsEquipmentSlot);
            for(int i = 0; i < list.Count; ++i) {
                if(list[i].haveCount > 0) {
                    GameObject obj = PrefabPool.Get(_prefabSummonsEquipmentSlot);
                    CommonUtil.ChangeLayer(obj, gameObject.layer);

                    obj.transform.parent = transform;
                    obj.transform.localPosition = Vector3.zero;
                    obj.transform.localScale = Vector3.one;

                    SummonsEquipmentSlot slot = obj.GetComponent<SummonsEquipmentSlot>();
                    slot.SetData( list[ i ], false );
                }
            }
        }
        else {
            list.Sort( SortByIndex );
            int listCnt = 0;
            int equipmentIndex = 0;

            Dictionary<int, sSummonsData> table = SummonsDataManager.instance.EquipmentTable_;

            SummonsData sdata = null;
            // Slots follow the dictionary's enumeration order. An owned entry shows its live data;
            // any other entry becomes a placeholder showing 0 against the table's needCount.
            foreach( KeyValuePair<int, sSummonsData> pair in table) {
                GameObject obj = PrefabPool.Get(_prefabSummonsEquipmentSlot);
                CommonUtil.ChangeLayer(obj, gameObject.layer);

                obj.transform.parent = transform;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;

                equipmentIndex = pair.Key;
                sdata = FriendManager.GetEquipmentSummonsData(equipmentIndex);
                SummonsEquipmentSlot slot = obj.GetComponent<SummonsEquipmentSlot>();
                if(sdata != null && sdata.haveCount > 0 ) {
                    slot.SetData( sdata, false );
                    listCnt++;
                }
                else {
                    slot.SetData( equipmentIndex, pair.Value.needCount );
                }
            }
        }

        grid_.Reposition();
        grid_.repositionNow = true;

        // The draggable panel may not have been found in Awake, so it is looked up again here
        // before the scroll position is reset.
        if( drag_ == null ) {
            drag_ = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
        }
        
        if( drag_ != null ) {
            drag_.ResetPosition();
        }
    }

    /// <summary>
    /// Toggle handler: it ignores the toggle being switched off, so only the toggle being switched
    /// on rebuilds the list.
    /// </summary>
    void SortByOwned( bool isActive ) {
        if( isActive == false ) {
            return;
        }

        isSortByOwned = true;
        UpdateList();
    }

    void SortByAll( bool isActive ) {
        if( isActive == false ) {
            return;
        }

        isSortByOwned = false;
        UpdateList();
    }

    /// <summary>
    /// Entries whose haveCount is strictly above needCount come first, then haveCount descending,
    /// then rewardIndex ascending. For example, have 6/need 5 sorts before have 5/need 5, which
    /// counts as not above.
    /// </summary>
    public static int SortByOwned(SummonsData d1, SummonsData d2) {
        if(d1.needCount >= d1.haveCount && d2.needCount < d2.haveCount) {
            return 1;
        }
        else if(d1.needCount < d1.haveCount && d2.needCount >= d2.haveCount) {
            return -1;
        }

        if(d1.haveCount > d2.haveCount) return -1;
        else if(d1.haveCount < d2.haveCount) return 1;

        return SortByIndex( d1, d2 );
    }

    public static int SortByIndex(SummonsData d1, SummonsData d2) {
        if(d1.rewardIndex < d2.rewardIndex) return -1;
        else if(d1.rewardIndex > d2.rewardIndex) return 1;
        return 0;
    }
}
