/*
 * Holds label references for a boss mode display and has no logic of its own.
 */
using UnityEngine;

public class BossModeLabel : MonoBehaviour 
{
	public UILabel lifeLabel;
	public UILabel scoreLabel;
	public UILabel totalScoreLabel;
	public UILabel playCountLabel;
	public UILabel chargeLifeLabel;
	
	public UILabel rankLabel;
	public UILabel rankStaticLabel;
}
