/*
 * Builds up to eight source rows for the character in HistoryMain.characterinInfo. Each row is a
 * pooled prefab taken from the character's source flag list, and the grid lays them out.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using ProudNetClient;

using Rappelz;

public class HistorySourceList : MonoBehaviour
{
    public GameObject prefab;
    public bool slotDragable = true;
    /// <summary>
    /// Keeps OnEnable from building the list before Start has done the first build.
    /// </summary>
    bool isStarted_ = false;
    UIGrid grid_;

    void Awake()
    {
        grid_ = GetComponent<UIGrid>();
        grid_.usePrefabPool = true;
        // The pool is created with eight objects, matching the eight rows UpdateList can add at
        // most.
        PrefabPool.Create(prefab, 8);
    }

    void Start()
    {
        isStarted_ = true;
        UpdateList();
    }
    void OnEnable()
    {
        if (!isStarted_)
        {
            return;
        }
        UpdateList();
    }
    void OnDisable()
    {
        grid_.Clear();
    }
    void OnDestroy()
    {
        PrefabPool.Clear(prefab);
    }

    void OnBack()
    {
    }

    public void UpdateList()
    {
        // The grid and pool are reset before each rebuild. A null source list leaves the grid
        // empty.
        grid_.ClearImmediate();
        PrefabPool.Reset(prefab);
        List<bool> sourceData = CharacterDataManager.GetSourceDataFromCharacter(HistoryMain.characterinInfo);

        if(sourceData == null)
        {
            return;
        }

        // Entries past the eighth are ignored, and a shorter list yields fewer rows.
        for (int i = 0; i < 8; ++i){
            if(sourceData.Count > i){
                    GameObject obj = PrefabPool.Get(prefab);
                    obj.transform.parent = transform;
                    obj.transform.localPosition = Vector3.zero;
                    obj.transform.localScale = Vector3.one;
                    HistorySourceSlot infoSourceSlot = obj.GetComponent<HistorySourceSlot>();
                    // The list index is the source type: entry i becomes eSourceType i, and its
                    // flag turns the row on or off.
                    infoSourceSlot.SetData((eSourceType)i,sourceData[i]);
            }
        }
        grid_.repositionNow = true;

        UIDraggablePanel panel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
        panel.ResetPosition();
    }
}
