/// <summary>
/// Plain holder for an event popup's title, body text and web link.
/// </summary>
public class EventPopupData
{
	public string title;
	public string text;
	public string webUrl;
	public EventPopupData()
	{}
}
