/*
 * Shows a long list of data objects in an NGUI grid while only instantiating slot objects for the
 * cells inside the parent panel's clip range. SetDataList, AddObject and InsertObject fill
 * objectList_. Each Update, UpdateVisibility turns the clip range into an index window. It sends
 * slots outside that window back to the pool in objectBuffer_, and it takes pooled slots for newly
 * visible indices and passes each one its entry through a "SetData" message. activeSlotTable_ maps
 * data index to shown slot, and firstIndex_/lastIndex_ hold the last window; zeroing both makes
 * the next pass recompute everything.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class UICustomGrid : UIGrid
{
	/// <summary>
	/// Prefab kept so PopSlot can create a fresh slot when the pool is empty.
	/// </summary>
	private GameObject			prafab_			= null;
	private GameObject			topMark_		= null;
	private GameObject			bottomMark_		= null;
	/// <summary>
	/// Set by DeleteObject so the next window change resends data to slots that stay active;
	/// cleared at the end of every UpdateVisibility call.
	/// </summary>
	private bool				updateData_		= false;
	
	/// <summary>
	/// Pool of inactive slot instances, taken from the front and returned to the back.
	/// </summary>
	List<GameObject>			objectBuffer_	= new List<GameObject>();
	/// <summary>
	/// One entry per cell; null entries are skipped by both visibility loops.
	/// </summary>
	List<object>				objectList_		= new List<object>();

	BetterDictionary<int, GameObject>	activeSlotTable_ = new BetterDictionary<int, GameObject>();
	
	
	public int				firstIndex
	{
		get {
			return firstIndex_;
		}
	}
	
	public int				lastIndex
	{
		get {
			return lastIndex_;
		}
	}
	
	void Start ()
	{
	}

	/// <summary>
	/// Destroys markers, pooled slots and active slots, but leaves firstIndex_/lastIndex_
	/// untouched.
	/// </summary>
	void ClearDataList()
	{
		if (null != topMark_)
		{
			Destroy(topMark_);
		}

		if (null != bottomMark_)
		{
			Destroy(bottomMark_);
		}

		objectList_.Clear();

		for (int i = 0; i < objectBuffer_.Count; ++i)
		{
			Destroy(objectBuffer_[i]);
		}

		objectBuffer_.Clear();

		for (int i = 0, count = activeSlotTable_.Count; i < count; ++i)
		{
			Destroy(activeSlotTable_.Values[i]);
		}

		activeSlotTable_.Clear();
	}
	
	public override void Clear()
	{
		firstIndex_ = lastIndex_ = 0;
		ClearDataList();
	}
	
	/// <summary>
	/// An empty list returns right after clearing, so prafab_ keeps its previous value.
	/// </summary>
	public void SetDataList(GameObject prefab, List<object> objectList)
	{
		ClearDataList();

		if (objectList.Count == 0)
		{
			return;
		}

		prafab_ = prefab;
		objectList_.AddRange(objectList);

		// Pre-fills the pool with at most ten slots; with 25 items, ten are made here and PopSlot
		// creates the rest on demand.
		for (int i = 0; i < Mathf.Min(objectList.Count, 10); ++i)
		{
			objectBuffer_.Add(GetListSlot(prefab));
		}

		#region make marker
		// Both markers get the first element's data and are then hidden; topMark_ sits at cell 0
		// and bottomMark_ at the last cell.
		topMark_ = GetListSlot(prefab);
		topMark_.name = "topMark";
		topMark_.SetActive(true);
		topMark_.SendMessage("SetData", objectList_[0], SendMessageOptions.DontRequireReceiver);
		topMark_.SetActive(false);

		CommonUtil.SetLocalPositionX(topMark_, 0f);
		CommonUtil.SetLocalPositionY(topMark_, 0f);

		bottomMark_ = GetListSlot(prefab);
		bottomMark_.name = "bottomMark";
		bottomMark_.SetActive(true);
		bottomMark_.SendMessage("SetData", objectList_[0], SendMessageOptions.DontRequireReceiver);
		bottomMark_.SetActive(false);

		SetSlotPosition(bottomMark_, objectList.Count - 1);
		#endregion

		// 재위치 시킴
		ResetScrollPosition();
	}

	/// <summary>
	/// The entry is null, so the visibility loops never pool or reassign this slot; it stays
	/// registered under the new last index.
	/// </summary>
	public void AddObject(GameObject prefab)
	{
		objectList_.Add(null);

		GameObject slot = GetListSlot(prefab);
		slot.SetActive(true);
		activeSlotTable_.Add(objectList_.Count - 1, slot);

		SetSlotPosition(slot, objectList_.Count - 1);

		if (null != bottomMark_)
		{
			SetSlotPosition(bottomMark_, objectList_.Count - 1);
		}

		// 재위치 시킴
		ResetScrollPosition();
	}

	public void InsertObject(int idx, GameObject prefab)
	{
		objectList_.Insert(idx, null);

		GameObject slot = GetListSlot(prefab);
		slot.SetActive(true);
		objectBuffer_.Insert(idx, slot);
		
		SetSlotPosition(slot, idx);
		
		// Reposition zeroes the window so the next pass re-evaluates every index after the shift.
		Reposition();
		ResetScrollPosition();
	}

	GameObject			PopSlot()
	{
		GameObject	slot;
		if (objectBuffer_.Count == 0)
		{
			slot = GetListSlot(prafab_);
		}
		else
		{
			slot = objectBuffer_[0];
			objectBuffer_.RemoveAt(0);
		}

		slot.SetActive(true);
		return slot;
	}

	/// <summary>
	/// Parks the slot at cell 0, hidden, before returning it to the pool.
	/// </summary>
	void				PushSlot(GameObject obj)
	{
		SetSlotPosition(obj, 0);
		obj.SetActive(false);
		objectBuffer_.Add(obj);
	}

	protected override void Update ()
	{
		if ( repositionNow )
		{
			repositionNow	= false;
			Reposition();
		}
	
		UpdateVisibility ();
	}
	
	protected override void UpdateVisibility()
	{
		if (objectList_.Count == 0)
		{
			return;
		}
		UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
		
		if ( panel != null )
		{
			int minIndex, maxIndex;
			
			if (arrangement == Arrangement.Vertical)	// dragscrollview 일때
			{
				// Example: cellHeight 100, clipRange.y -250, w 400 gives minIndex 2 and maxIndex
				// min(2+4+2, count) = 8; the +2 covers partly visible rows.
				minIndex = Mathf.Max(0, Mathf.FloorToInt(-panel.clipRange.y / cellHeight));
				maxIndex = Mathf.Min(minIndex + Mathf.FloorToInt(panel.clipRange.w / cellHeight) + 2, objectList_.Count);
			}
			else
			{
				minIndex = Mathf.Max(0, Mathf.FloorToInt(panel.clipRange.x / cellWidth));
				maxIndex = Mathf.Min(minIndex + Mathf.FloorToInt(panel.clipRange.z / cellWidth) + 2, objectList_.Count);
			}
			
			if (maxPerLine > 0) // xml 설정인 경우(복합형)
			{
				// Row bounds become item bounds, e.g. rows 2..8 with three per line become items
				// 6..24, clamped to the count.
				minIndex = Mathf.Min(minIndex * maxPerLine, objectList_.Count);
				maxIndex = Mathf.Min(maxIndex * maxPerLine, objectList_.Count);
			}
			
			if (reverseY)
			{
				// Mirrors the window: with 30 items, 6..24 becomes 6..24 and 2..8 becomes 22..28.
				int temp = minIndex;
				minIndex = objectList_.Count - maxIndex;
				maxIndex = objectList_.Count - temp;
			}
			
			// 놔주기
			if (firstIndex_ != minIndex || lastIndex_ != maxIndex)
			{
				// Releases slots outside the new window; skipped entirely when the window is
				// unchanged.
				for (int i = 0; i < objectList_.Count; ++i)
				{
					if (null == objectList_[i])
					{
						continue;
					}
					
					if (i < minIndex || i >= maxIndex)
					{
						if (activeSlotTable_.ContainsKey(i))
						{
							GameObject unused = activeSlotTable_[i];
							activeSlotTable_.Remove(i);
							PushSlot(unused);
						}
					}
				}
				
				firstIndex_ = minIndex;
				lastIndex_ = maxIndex;
				
				// Gives each visible, non-null index without a slot a pooled one, positioned and
				// fed its data.
				for (int i = firstIndex_; i < lastIndex_; ++i)
				{
					if (null == objectList_[i])
					{
						continue;
					}
					
					if (activeSlotTable_.ContainsKey(i) == false)
					{
						GameObject slot = PopSlot();
						activeSlotTable_.Add(i, slot);
						
						SetSlotPosition(slot, i);
						slot.SendMessage("SetData", objectList_[i], SendMessageOptions.DontRequireReceiver);
					}
					else
					{
						if (updateData_)
						{
							GameObject now = activeSlotTable_[i];
							
							SetSlotPosition(now, i);
							now.SendMessage("SetData", objectList_[i], SendMessageOptions.DontRequireReceiver);
						}
					}
				}
			}
		}
		
		updateData_ = false;
	}
	
	/// <summary>
	/// Zeroes the window before UpdateScroll so visibility is rebuilt, then refreshes the
	/// scrollbars.
	/// </summary>
	public override void Reposition()
	{
		firstIndex_ = lastIndex_ = 0;
		UpdateScroll();
		
		// Re-enable the drag scroll view
		UIDraggablePanel drag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		if (drag != null) drag.UpdateScrollbars(true);
	}
	
	void SetSlotPosition(GameObject obj, int i)
	{
		Transform t = obj.transform;
		float z = t.localPosition.z;
		t.localPosition = GetSlotLocalPosition(i, z);
	}
	
	/// <summary>
	/// Example: maxPerLine 3, i 7 gives column 1 and row 2, so vertically (cellWidth,
	/// -2*cellHeight); horizontal swaps the axes.
	/// </summary>
	public Vector3 GetSlotLocalPosition(int i, float z = 0f)
	{
		int column = 0;
		
		if (maxPerLine != 0)
		{
			column = i % maxPerLine;
			i = i/maxPerLine;
		}
		
		return (arrangement != Arrangement.Horizontal) ? new Vector3(cellWidth * column, -cellHeight * i, z) : new Vector3(cellWidth * i, -cellHeight * column, z);
	}
	
	/// <summary>
	/// New slots are parented to the grid with zero position and unit scale, and start inactive.
	/// </summary>
	GameObject			GetListSlot(GameObject prefab)
	{
		GameObject item	= MonoBehaviour.Instantiate(prefab) as GameObject;
		item.transform.parent		= transform;
		item.transform.localPosition = Vector3.zero;
		item.transform.localScale	= Vector3.one;
		item.SetActive(false);
		
		return item;
	}

	public override int GetItemCount()
	{
		return objectList_.Count;
	}

	/// <summary>
	/// Removes only the first entry equal to obj; later indices shift down by one, so every active
	/// slot with a greater key is pooled for reassignment.
	/// </summary>
	public void DeleteObject(object obj)
	{
		for (int i = 0; i < objectList_.Count; ++i)
		{
			if (object.Equals(objectList_[i], obj))
			{
				objectList_.RemoveAt(i);

				if (activeSlotTable_.ContainsKey(i))
				{
					GameObject unused = activeSlotTable_[i];
					activeSlotTable_.Remove(i);
					PushSlot(unused);
				}

				// Keys are collected first because removing inside the loop would change Keys
				// while iterating it.
				List<int> remList = new List<int>();
				for (int k = 0, count = activeSlotTable_.Count; k < count; ++k)
				{
					if (activeSlotTable_.Keys[k] > i)
					{
						remList.Add(activeSlotTable_.Keys[k]);
					}
				}
				
				for (int k = 0; k < remList.Count; ++k)
				{
					GameObject unused = activeSlotTable_[remList[k]];
					activeSlotTable_.Remove(remList[k]);
					PushSlot(unused);
				}
				
				break;
			}
		}

		ResetScroll();

		// An emptied list clears everything; otherwise bottomMark_ moves to the new last cell.
		if (objectList_.Count == 0)
		{
			ClearDataList();
		}
		else
		{
			if (null != bottomMark_)
			{
				SetSlotPosition(bottomMark_.gameObject, objectList_.Count - 1);
			}

			updateData_ = true;
		}
	}

	/// <summary>
	/// Pools all active slots and zeroes the window so the next pass rebinds the sorted data from
	/// the top.
	/// </summary>
	public void Sort(System.Comparison<object> comparison)
	{
		objectList_.Sort(comparison);

		firstIndex_ = lastIndex_ = 0;
        for (int i = 0, count = activeSlotTable_.Count; i < count; ++i)
        {
            PushSlot(activeSlotTable_.Values[i]);
        }
        activeSlotTable_.Clear();
        ScrollTo(0f);
	}

	/// <summary>
	/// Returns a slot only while its index is shown; hidden indices give null.
	/// </summary>
	public override GameObject GetItem(int idx)
	{
		if (idx < 0)
		{
			return null;
		}

		if (activeSlotTable_.ContainsKey(idx) == false)
		{
			return null;
		}

		GameObject ret = activeSlotTable_[idx];
		return ret;
	}

	public object GetItemObject(int idx)
	{
		if (idx < 0)
		{
			return null;
		}

		if (objectList_.Count <= idx)
		{
			return null;
		}

		return objectList_[idx];
	}

	/// <summary>
	/// Out-of-range indices are ignored, and the shown slot is not refreshed here.
	/// </summary>
	public void SetItemObject(int idx, object obj)
	{
		if (idx < 0)
		{
			return;
		}

		if (objectList_.Count <= idx)
		{
			return;
		}

		objectList_[idx] = obj;
	}

	public void UpdateUIAllList()
	{
		for (int i = firstIndex_; i < lastIndex_; ++i)
		{
			if (null == objectList_[i])
			{
				continue;
			}
			
			// Indexes the table directly, so every non-null entry in the window must already have
			// a slot.
			GameObject now = activeSlotTable_[i];
			
			SetSlotPosition(now, i);
			now.SendMessage("UpdateUI", SendMessageOptions.DontRequireReceiver);
		}

	}
}
