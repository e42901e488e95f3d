/*
 * Switches between ranking and play reward content: true shows ranking rewards and hides play
 * rewards, and false does the reverse.
 */
using UnityEngine;

public class PVPRewardPanel : MonoBehaviour {
	public GameObject rankingReward;
	public GameObject playReward;

	void OnActivate(bool bActivate)
	{
		rankingReward.SetActive(bActivate);
		playReward.SetActive(!bActivate);
	}
}
