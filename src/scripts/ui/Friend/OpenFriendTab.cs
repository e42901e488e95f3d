/*
 * Tab button for the friend screens: clicking it, or activating it, broadcasts UI_OPEN_FRIEND_TAB
 * with its tab under "param". eventMethodName picks which of the two triggers works. The friend
 * and requested tabs also keep a new icon in step with FriendManager through the UI_FRIEND_TAP_NEW
 * event.
 */
using UnityEngine;

public class OpenFriendTab : MonoBehaviour
{
	public FRIEND_TAB friendTab;
	public GameObject new_icon;
	
	/// <summary>
	/// Picks the trigger: "OnClick" or an empty string opens on click, and "OnActivate" opens on
	/// activation. Any other value makes both triggers do nothing.
	/// </summary>
	public string eventMethodName = "OnClick";
	
	void Start()
	{
		if(friendTab == FRIEND_TAB.FRIEND || friendTab == FRIEND_TAB.REQUESTED)
		{
			SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_FRIEND_TAP_NEW, gameObject, "NewIconReset");
			// Called once here as well as on the event, so the icon is right before any event
			// arrives.
			NewIconReset();
		}
	}
	
	void OnActivate(bool isActive)
	{
		if(isActive && "OnActivate" == eventMethodName)
		{
			OpenTab();
		}
	}
	
	void OnClick()
	{
		if(eventMethodName.Length == 0 || "OnClick" == eventMethodName)
		{
			OpenTab();
		}
	}
	
	private void NewIconReset()
	{
		switch(friendTab)
		{
		case FRIEND_TAB.FRIEND:
			new_icon.SetActive(FriendManager.GetFriendTapNewIcon());
			break;
		case FRIEND_TAB.REQUESTED:
			new_icon.SetActive(FriendManager.IsRequested());
			break;
		}
	}
	
	
	private void OpenTab()
	{
		CustomEventObj eventObj = new CustomEventObj(CustomEventObj.UI_OPEN_FRIEND_TAB);
		
		eventObj.arguments.Add("param", friendTab);
		SingletonMono<EventManager>.Instance.dispatchEvent(eventObj);
	}
}
