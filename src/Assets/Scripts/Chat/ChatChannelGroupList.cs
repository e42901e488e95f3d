/*
 * Moves one shared highlight object onto whichever group button a UI_UPDATE_CHAT_GROUP_SELECT
 * event carries, and hides it and resets it to the origin when that transform is null. The
 * listener is added in Start, and OnEnable adds it again only if it is missing.
 */
using UnityEngine;

public class ChatChannelGroupList : MonoBehaviour {
	
	public GameObject select;

	void Start()
	{
		SingletonMono<EventManager>.Instance.addEventListener( CustomEventObj.UI_UPDATE_CHAT_GROUP_SELECT, gameObject, "SelectGroup" );
	}
	
	void OnEnable()
	{
		if ( !SingletonMono<EventManager>.Instance.checkEventListener( CustomEventObj.UI_UPDATE_CHAT_GROUP_SELECT, gameObject ) )
			SingletonMono<EventManager>.Instance.addEventListener( CustomEventObj.UI_UPDATE_CHAT_GROUP_SELECT, gameObject, "SelectGroup" );
	}
	
	void SelectGroup( CustomEventObj evt )
	{
		Transform pos = (Transform)evt.arguments["transform"];
		if ( pos == null )
		{
			select.transform.position = Vector3.zero;
			select.gameObject.SetActive( false );
		}
		else
		{
			Vector3 before = select.transform.position;
			Vector3 after = pos.position;
			// Only x and y follow the button; the highlight keeps its own z, so its depth stays
			// unchanged.
			select.transform.position = new Vector3( after.x, after.y, before.z );
			select.gameObject.SetActive( true );
		}
	}
}
