/*
 * Only holds inspector references to the labels of a PvP newbie stats panel, with no logic.
 */
using UnityEngine;

public class PVPNewbieLabel : MonoBehaviour {
	public UILabel	winLabel;
	public UILabel	playCountLabel;
	public UILabel	rankLabel;
	public UILabel	winStreakLabel;
	public UILabel	scoreLabel;
	public UILabel	lifeLabel;
	public UILabel	rankStaticLabel;
	public UILabel	chargeLifeLabel;
}
