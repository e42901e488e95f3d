/// <summary>
/// Holds one rolling notice as a title and its content text.
/// </summary>
public class RollNotice
{
	public string title;
	public string content;
	
}
