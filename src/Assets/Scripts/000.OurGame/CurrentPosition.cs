/*
 * On click, broadcasts the UI_GROWUP_WORLD_SELECT_CUR_POSITION event through the EventManager
 * singleton.
 */
using UnityEngine;

public class CurrentPosition : MonoBehaviour
{
	private void OnClick()
	{
		CustomEventObj e = new CustomEventObj(CustomEventObj.UI_GROWUP_WORLD_SELECT_CUR_POSITION);
		SingletonMono<EventManager>.Instance.dispatchEvent(e);
	}
}
