/*
 * Fills a grid with random event dungeons that still have time left, soonest-expiring first. After
 * each update it scrolls the enclosing draggable panel back to its start.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandomEventDungeonList : MonoBehaviour
{
    public GameObject prefab;
    public UICustomGrid grid;

    /// <summary>
    /// Set in Start; until then UpdateList does not reset the scroll position.
    /// </summary>
    bool isStarted_;

    void Start()
    {
        isStarted_ = true;
    }

    public void UpdateList(List<RandomEventDungeonData> list)
    {
        if (list == null)
        {
            return;
        }

        // Sorts the caller's list in place, using each entry's stored remainTime.
        list.Sort(SortByTime);
        List<object> eventList = new List<object>(list.Count);

        for (int i = 0; i < list.Count; i++)
        {
            // Keeps only entries whose refreshed remaining time is positive, so expired dungeons
            // get no slot.
            if (TimerManager.instance.UpdateCustomRemainTimer(list[i].time_data) > 0)
            {
                eventList.Add(list[i]);
            }
        }

        grid.SetDataList(prefab, eventList);
        eventList.Clear();
        eventList = null;
        
        grid.repositionNow = true;
        UIDraggablePanel draggablePanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);

        if (isStarted_)
        {
            draggablePanel.ResetPosition();
        }
    }

    void OnDisable()
    {
        grid.Clear();
    }

    /// <summary>
    /// Orders by remainTime ascending; for example, 30 sorts before 120, and equal times compare as
    /// 0.
    /// </summary>
    int SortByTime(RandomEventDungeonData a, RandomEventDungeonData b)
    {
        if (a.time_data.remainTime < b.time_data.remainTime)
        {
            return -1;
        } 
        else if (a.time_data.remainTime > b.time_data.remainTime)
        {
            return 1;
        }

        return 0;
    }
}
