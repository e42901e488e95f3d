/*
 * Forwards a checkbox's activation to a listener, calling the named method with the fixed int only
 * when it becomes active. It also relays press, drag and scroll to a drag panel.
 */
using UnityEngine;

public class UIActivateCheckBox : MonoBehaviour {
	
	public GameObject			eventListener;
	public UIDragPanelContents	draggableListener;
	
	public string	method;
	public int		param;
	
	void	OnActivate(bool isActivate)
	{
		if (isActivate)
		{
			// With DontRequireReceiver, a listener without the method is silently ignored.
			eventListener.SendMessage(method, param, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void	OnPress(bool pressed)
	{
		if (null != draggableListener)
		{
			draggableListener.SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void	OnDrag(Vector2 delta)
	{
		if (null != draggableListener)
		{
			draggableListener.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
		}	
	}
	
	void	OnScroll(float delta)
	{
		if (null != draggableListener)
		{
			draggableListener.SendMessage("OnScroll", delta, SendMessageOptions.DontRequireReceiver);
		}
	}
}
