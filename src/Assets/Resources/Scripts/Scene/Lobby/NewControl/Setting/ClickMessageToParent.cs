/*
 * Forwards NGUI input events from this object by SendMessage, to targetObject or, when that is
 * unset, to the parent. eventFunctionName limits forwarding to one event name, and methodName
 * renames the forwarded click or activate message.
 */
using UnityEngine;

public class ClickMessageToParent : MonoBehaviour
{
	public GameObject targetObject;

	public string eventFunctionName = string.Empty;

	public string methodName = string.Empty;

	private bool CheckEventFunctionName(string functionName)
	{
		// An empty filter lets every event through.
		if (eventFunctionName.Length == 0)
		{
			return true;
		}
		return eventFunctionName == functionName;
	}

	private void OnClick()
	{
		if (CheckEventFunctionName("OnClick"))
		{
			// methodName applies only to click and activate; press, drag and scroll keep their own
			// names.
			if (methodName.Length == 0)
			{
				SendMessageToTarget("OnClick");
			}
			else
			{
				SendMessageToTarget(methodName);
			}
		}
	}

	private void OnActivate(bool isActive)
	{
		if (CheckEventFunctionName("OnActivate"))
		{
			if (methodName.Length == 0)
			{
				SendMessageToTarget("OnActivate", isActive);
			}
			else
			{
				SendMessageToTarget(methodName, isActive);
			}
		}
	}

	private void OnPress(bool pressed)
	{
		if (CheckEventFunctionName("OnPress"))
		{
			SendMessageToTarget("OnPress", pressed);
		}
	}

	private void OnDrag(Vector2 delta)
	{
		if (CheckEventFunctionName("OnDrag"))
		{
			SendMessageToTarget("OnDrag", delta);
		}
	}

	private void OnScroll(float delta)
	{
		if (CheckEventFunctionName("OnScroll"))
		{
			SendMessageToTarget("OnScroll", delta);
		}
	}

	private void SendMessageToTarget(string methodName, object value = null)
	{
		GameObject gameObject = targetObject;
		if (null == gameObject)
		{
			gameObject = base.transform.parent.gameObject;
		}
		// No receiver is required, so a target without the method raises no error. A boxed false
		// or zero is not null and is still sent as an argument.
		if (value == null)
		{
			gameObject.SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
		}
	}
}
