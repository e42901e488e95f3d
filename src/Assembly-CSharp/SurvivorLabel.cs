/// <summary>
/// Holds references to six survivor stat labels and has no behavior.
/// </summary>
public class SurvivorLabel : UnityEngine.MonoBehaviour
{
	public UILabel lifeLabel;
	public UILabel playCountLabel;
	public UILabel rankLabel;
	public UILabel rankStaticLabel;
	public UILabel scoreLabel;
	public UILabel totalScoreLabel;


}
