/*
 * One tier of the friend invite rewards, chosen by rewardStep. It shows the required friend count,
 * the reward type sprite and the amount, and marks the tier as reached.
 */
using UnityEngine;

public class FriendRewardDesc : MonoBehaviour {
	public int rewardStep;

	public UILabel descLabel;
	public UISprite rewardTypeSprite;
	public UISprite rewardCountSprite;
	public GameObject rewardedObject;

	void UpdateUI( int rewardFriendCount ) {
		FriendRewardData data = FriendManager.GetFriendRewardDataByIndex( rewardStep );
		if( data==null ) return;
		descLabel.text = string.Format( Localization.Localize( "FRIEND45" ),data.friendCount );
		CommonUtil.SetSprite( rewardTypeSprite,CommonUtil.GetRewardSpriteName( data.rewardType ),1f,true );
		switch( data.rewardType ) {
		case REWARD_TYPE.COIN:
		case REWARD_TYPE.CASH:
		case REWARD_TYPE.STAMINA:
			// Coin, cash and stamina show their amount as text. Other types use a sprite named
			// rewardX_ plus the enum's integer value.
			CommonUtil.SetSprite( rewardCountSprite,Localization.LocalizeStaticCDN("KB_COMMON114") + data.rewardCount.ToString() );
			break;
		default:
			CommonUtil.SetSprite( rewardCountSprite,"rewardX_" + (int)data.rewardType );
			break;
		}
		// Shown once the count reaches the threshold. A tier needing 5 friends shows it at a count
		// of 5.
		rewardedObject.SetActive( rewardFriendCount>=data.friendCount );
	}
}
