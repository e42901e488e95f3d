/*
 * Fills a UICustomGrid with the player's real friends that have a user id, as gift targets. It
 * rebuilds on Start and on each later enable, and clears the UIGrid on disable. ClickGift relays
 * the chosen UserData to shopItemList.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class GiftFriendList : MonoBehaviour 
{	
	public GameObject prefab;
	public ShopItemList shopItemList;
	
	/// <summary>
	/// On first activation OnEnable runs before Start, so this flag keeps the list from being built
	/// twice.
	/// </summary>
	bool		isStarted_ = false;
	
	private void	Start()
	{
		isStarted_ = true;
		UpdateList();		
	}
	
	private void	OnEnable()
	{
		if (isStarted_ == false)
			return;
		
		UpdateList();
	}
	
	private void	OnDisable()
	{
		UIGrid	uiGrid = GetComponent<UIGrid>();
		uiGrid.Clear();
	}
	
	
	void		UpdateList()
	{
		List<object>		inputItemList = new List<object>();
		
		IList<UserData>		friendDataList = FriendManager.GetFriendList();
		for (int i = 0, iMax = friendDataList.Count; i < iMax; ++i) 
		{
			if (string.IsNullOrEmpty(friendDataList[i].userid))
				continue;

			if (!friendDataList[i].isRealFriend)
				continue;
			
			inputItemList.Add(friendDataList[i]);
		}		
		
		UICustomGrid	customGrid = GetComponent<UICustomGrid>();
		customGrid.SetDataList(prefab, inputItemList);				
	}
	
	private void	ClickGift(UserData userData)
	{
		shopItemList.SendMessage("ClickGift", userData);
	}
}
