/*
 * Fills a grid with dungeon history entries given either as objects or as integer indexes, which
 * are boxed into a new object list first. The grid is cleared on disable.
 */
using UnityEngine;
using System.Collections.Generic;

public class HistoryDungeonList : MonoBehaviour
{
    public GameObject prefab;
    public UICustomGrid grid;

    private bool isStarted_ = false;

    void Awake()
    {
    }

	void Start ()
	{
        isStarted_ = true;
	}
	
    void OnEnable()
    {
    }

    void OnDisable()
    {
        grid.Clear();
    }

    public void UpdateList(List<object> list)
    {
        if (list == null) return;

        grid.SetDataList(prefab, list);
        grid.repositionNow = true;

        UIDraggablePanel draggablePanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);

        // The scroll panel is reset only after Start has run, so a list set before the first frame
        // keeps its initial position.
        if (isStarted_)
            draggablePanel.ResetPosition();
    }

    public void UpdateList(List<int> list)
    {
        if (list == null)
            return;

        List<object> newList = new List<object>(list.Count);
        for (int i = 0; i < list.Count; ++i)
        {
            newList.Add(list[i]);
        }

        grid.SetDataList(prefab, newList);
        newList.Clear(); newList = null;
        grid.repositionNow = true;

        UIDraggablePanel draggablePanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);

        if (isStarted_)
            draggablePanel.ResetPosition();
    }
}
