/// <summary>
/// Holds one reward entry: its reward type, amount and icon name.
/// </summary>
public class ThemeClearReward
{
	public REWARD_TYPE eType;

	public int count;

	public string icon;
}
