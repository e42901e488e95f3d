/*
 * Shows how many friends count toward invite rewards and refreshes each reward tier row on Start.
 */
using UnityEngine;

public class FriendInvitePanel : MonoBehaviour 
{
	public UILabel inviteCountLabel;
	public UILabel inviteStaticLabel;
	public FriendRewardDesc[] rewardObjects;

	void Start () 
	{
	    UpdateUI();
	}

	void UpdateUI() 
        {
		inviteCountLabel.text = FriendManager.rewardFriendCount.ToString();
		// Moves the static label left by the count label's printed width so the two don't overlap
		// as the number grows.
		CommonUtil.SetLocalPositionX(inviteStaticLabel.gameObject, inviteStaticLabel.transform.localPosition.x-inviteCountLabel.printSize.x);
		foreach( FriendRewardDesc desc in rewardObjects ) {
			// Each tier receives FriendManager.prev_reward_cnt and compares it with its own
			// threshold.
			desc.SendMessage( "UpdateUI",FriendManager.prev_reward_cnt );
		}
	}

	void SendInvite() {
	}

}
