/*
 * Fills a grid with drop entries for the reward popup, from either an object list or a
 * StageDropInfo list. Once Start has run, it also scrolls the enclosing draggable panel back to
 * its start. In the listed game modes the grid is emptied when the list is disabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class DropList : MonoBehaviour
{
	[SerializeField]
	public GameObject prefab;

	[SerializeField]
	public UICustomGrid grid;

	private bool isStarted_;

	private void Awake()
	{
	}

	private void Start()
	{
		isStarted_ = true;
	}

	public void UpdateList(List<object> list)
	{
		// A null list, as GetDropData returns for an unknown stage, leaves the grid as it was.
		if (list == null)
		{
			return;
		}
		grid.SetDataList(prefab, list);
		grid.repositionNow = true;
		UIDraggablePanel uIDraggablePanel = NGUITools.FindInParents<UIDraggablePanel>(base.gameObject);
		// Before Start the panel position is left alone.
		if (isStarted_)
		{
			uIDraggablePanel.ResetPosition();
		}
	}

	public void UpdateList(List<StageDropInfo> list)
	{
		if (list == null)
		{
			return;
		}
		List<object> list2 = new List<object>(list.Count);
		for (int i = 0; i < list.Count; i++)
		{
			list2.Add(list[i]);
		}
		grid.SetDataList(prefab, list2);
		list2.Clear();
		list2 = null;
		grid.repositionNow = true;
		UIDraggablePanel uIDraggablePanel = NGUITools.FindInParents<UIDraggablePanel>(base.gameObject);
		if (isStarted_)
		{
			uIDraggablePanel.ResetPosition();
		}
	}

	private void OnDisable()
	{
		switch (SharedData.GetGameMode())
		{
		case GameMode.Stage:
		case GameMode.Hell:
		case GameMode.Boss:
		case GameMode.Survivor:
			grid.Clear();
			break;
		}
	}
}
