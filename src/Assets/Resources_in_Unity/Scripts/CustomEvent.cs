/*
 * Bundles an event type string with a replaceable Hashtable of arguments; EventManager finds
 * listeners by the type and passes the whole object to each of them through SendMessage.
 */
using System.Collections;

/// <summary>
/// EventManager 로 보내는 이벤트: 종류(type)와 인자(arguments).
/// </summary>
public class CustomEvent
{
	private string type_;
	private Hashtable arguments_ = new Hashtable();

	public CustomEvent(string eventType = "")
	{
		type_ = eventType;
	}

	public string type
	{
		get { return type_; }
		set { type_ = value; }
	}

	public Hashtable arguments
	{
		get { return arguments_; }
		set { arguments_ = value; }
	}
}
