/*
 * Fills a UIGrid with pooled SummonsCharacterSlot objects in one of two modes. In all mode there
 * is one slot per character in SummonsDataManager's table, using owned data or a placeholder with
 * the required count. In owned mode only entries with haveCount above zero appear, ordered by the
 * SortByOwned comparison. The list is rebuilt on Start, on each later enable, on the
 * UI_SUMMONS_CHARACTER_UPDATE event and on sort toggles, and the slot pool lives from Awake to
 * OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class SummonsCharacterList : MonoBehaviour {
	public GameObject _prefabSummonsCharSlot = null;
	/// <summary>
	/// Unity runs OnEnable before Start on first activation; this flag keeps that first build to
	/// Start, after the listener is registered.
	/// </summary>
	private bool isStarted_ = false;
	private bool isSortByOwned = false;
	
	private UIGrid grid_ = null;
	private UIDraggablePanel drag_ = null;
	
	void Awake()
	{
		grid_ = gameObject.GetComponent<UIGrid>();
		drag_ = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		grid_.usePrefabPool = true;
		// Pre-creates 50 slots for this prefab; UpdateList resets the pool before reusing them.
		PrefabPool.Create( _prefabSummonsCharSlot, 50 );
	}
	
	void Start()
	{
		// The event calls UpdateList by name.
		SingletonMono<EventManager>.Instance.addEventListener( CustomEventObj.UI_SUMMONS_CHARACTER_UPDATE,
			gameObject, "UpdateList" );
		isStarted_ = true;
		UpdateList();
	}
	
	void OnEnable()
	{
		if(isStarted_ == false)
			return;
		
		UpdateList();
	}
	
	void OnDisable()
	{
		grid_.Clear();
	}
	
	void OnDestroy()
	{
		PrefabPool.Clear(_prefabSummonsCharSlot);
	}
	
	/// <summary>
	/// Empties the grid and takes every pooled slot back before rebuilding from FriendManager's
	/// summons list.
	/// </summary>
	void UpdateList()
	{
		grid_.ClearImmediate();
		PrefabPool.Reset(_prefabSummonsCharSlot);
		
		List<SummonsData> dataList = new List<SummonsData>();
		
		dataList.AddRange(FriendManager.myData.summons_Character_list);
		
		if( isSortByOwned == true )
		{
			// Sorted first, so the grid fills in order: entries whose haveCount exceeds needCount,
			// then higher haveCount, then lower rewardIndex.
			dataList.Sort(SortByOwned);
			grid_.Clear();
			
			PrefabPool.Reset( _prefabSummonsCharSlot );
			
			for(int i = 0; i < dataList.Count; i++)
			{
				if( dataList[i].haveCount > 0 )
				{
					GameObject slot = PrefabPool.Get(_prefabSummonsCharSlot);
					CommonUtil.ChangeLayer(slot, gameObject.layer );
					
					slot.transform.parent = transform;
					slot.transform.localPosition = Vector3.zero;
					slot.transform.localScale = Vector3.one;
					slot.GetComponent<SummonsCharacterSlot>().SetData(dataList[i]);
				}
			}
		}
		else
		{
			dataList.Sort(SortByIndex);
			int characterIndex = 0;
			Dictionary<int,sSummonsData> characterTable = SummonsDataManager.instance.characterTable_;
			SummonsData myData = null;
			
			// Slot order follows the enumeration of characterTable.
			foreach( KeyValuePair<int,sSummonsData> pair in characterTable )
			{
				GameObject slot = PrefabPool.Get(_prefabSummonsCharSlot);
				CommonUtil.ChangeLayer(slot, gameObject.layer );
				
				slot.transform.parent = transform;
				slot.transform.localPosition = Vector3.zero;
				slot.transform.localScale = Vector3.one;
				
				characterIndex = pair.Key;
				
				myData = FriendManager.GetCharacterSummonsData(characterIndex);
				// Owned characters get their full data. Others get a placeholder made from the
				// index and the table's needCount.
				if( myData != null && myData.haveCount > 0)
				{
					slot.GetComponent<SummonsCharacterSlot>().SetData(myData);
				}
				else
				{
					slot.GetComponent<SummonsCharacterSlot>().SetData(characterIndex, pair.Value.needCount);
				}
			}
		}
		
		// repositionNow asks the grid to lay out again on its next update. The draggable panel is
		// looked up again if Awake did not find it.
		grid_.Reposition();
		grid_.repositionNow = true;
		if(drag_ == null)
		{
			drag_ = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		}
		if(drag_ != null)
		{
			drag_.ResetPosition();
		}
	}
	
	/// <summary>
	/// Removes the first slot whose rewardIndex equals the event's "index" argument, which must be
	/// a boxed long, and returns it to the pool. With 8 or fewer items left, the scroll position is
	/// reset.
	/// </summary>
	void Reposition( CustomEventObj evt )
	{
		long rewardIndex = (long)evt.arguments["index"];
		SummonsCharacterSlot[] slots = grid_.GetComponentsInChildren<SummonsCharacterSlot>(true);
		
		SummonsData data = null;
		for( int i = 0; i < slots.Length; ++i )
		{
			data = slots[i].data;
			if(data != null && data.rewardIndex == rewardIndex)
			{
				grid_.DeleteItem(slots[i].gameObject, false);
				PrefabPool.Collect(_prefabSummonsCharSlot, slots[i].gameObject);
				break;
			}
		}
		
		if (grid_.GetItemCount() <= 8)
		{
			if (null == drag_)
				drag_ = NGUITools.FindInParents<UIDraggablePanel> (gameObject);
			
			if (null != drag_)
				drag_.ResetPosition();
		}
	
	}
	#region SortFunctions
	/// <summary>
	/// Toggle callback: deactivation (false) is ignored, and activation switches to owned mode and
	/// rebuilds.
	/// </summary>
	void SortByOwned(bool isActive)
	{
		if(isActive == false)
			return;
		
		isSortByOwned = true;
		UpdateList();
	}
	
	void SortByAll(bool isActive)
	{
		if(isActive == false)
			return;
		
		isSortByOwned = false;
		UpdateList();
	}
	
	/// <summary>
	/// Entries with haveCount greater than needCount sort before those without, then higher
	/// haveCount first, then by rewardIndex. Example: (need 5, have 5) against (need 3, have 4)
	/// returns 1, so the second comes first. (need 5, have 6) against (need 5, have 10) puts the
	/// second first.
	/// </summary>
	public static int SortByOwned(SummonsData d1, SummonsData d2)
	{
		if( d1.needCount >= d1.haveCount && d2.needCount < d2.haveCount )
		{
			return 1;
		}
		
		if(d1.needCount < d1.haveCount && d2.needCount >= d2.haveCount)
		{
			return -1;
		}
		

		if(d1.haveCount > d2.haveCount)
		{
			return -1;
		}
		else if(d1.haveCount < d2.haveCount)
		{
			return 1;
		}
		else
		{
			return SortByIndex(d1,d2);
		}
	}
	
	/// <summary>
	/// Ascending by rewardIndex; equal indices compare as 0.
	/// </summary>
	public static int SortByIndex(SummonsData d1, SummonsData d2)
	{
		if(d1.rewardIndex < d2.rewardIndex)
		{
			return -1;
		}
		else if(d1.rewardIndex > d2.rewardIndex)
		{
			return 1;
		}
		else
		{
			return 0;
		}
	}
	#endregion
}
