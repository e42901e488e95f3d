/*
 * Shows the player's own cash, coin and friendship totals from FriendManager.myData each time the
 * scene is enabled; negative cash appears as "-", friendship as current over maximum.
 */
using UnityEngine;

// 몬스터 힐 프로필

[CustomAttributes.SceneMainAttribute(LobbyScene.UserMonsterInfo)]
public class UserMonsterInfo : SceneMain<UserMonsterInfo> {
	
	public UILabel cashLabel;
	public UILabel coinLabel;
	public UILabel friendPointLabel;

	protected override void OnEnable() {
		base.OnEnable();
		UpdateUI();
	}

	private void UpdateUI() {
		MyData myData = FriendManager.myData;

		if(myData.cash >= 0) {
			cashLabel.text = CommonUtil.GetNumFromLanguage(myData.cash);
		} else {
			cashLabel.text = "-";
		}		
		
		coinLabel.text = CommonUtil.GetNumFromLanguage(myData.coin);
		friendPointLabel.text = myData.friendship + "/" + myData.max_friendship_point;
	}
}
