/*
 * Popup for the next-day login reward character: it loads the character's model, name and grade,
 * and enables the claim button from FriendManager.myData.available_login_reward. Claiming sends
 * "getloginreward"; on success both login-reward flags are cleared, a UI update event is
 * dispatched, and an OK popup closes this one through OnClose.
 */
using UnityEngine;

public class NextdayRewardPopupUI : AbstractPopupUI<NextdayRewardPopupUI> {
	// -----------------------------------------
	// member
	public LobbyCharacterView characterView;
	public UIImageGauge gradeGauge;
	public UILabel nameLabel;
	public UILabel titleLabel;
	public UIButton rewardButton;
	public UIButton closeButton;

	// -----------------------------------------
	// public mehthod
	public static void Show () {
		instance.OnShow();
	}

	// -----------------------------------------
	// private method
	private void OnShow () {
		base.OnShow( null, string.Empty );

		var id = CharacterId.NextdayLoginReward;
		var grade = CharacterDataManager.GetCharacterGrade( id );
		titleLabel.text = string.Format( Localization.Localize( "LOBBY_CN3" ), grade, CharacterDataManager.GetCharacterName( id ) );
		characterView.LoadCharacter(1, id, true);
		nameLabel.text = CharacterDataManager.GetCharacterName( id );
		gradeGauge.SetCharacter( id );

		// The claim button follows the current-day flag, not available_nextday_login_reward.
		rewardButton.isEnabled = FriendManager.myData.available_login_reward;
	}

	protected override void OnClose () {
		// reset texture
		characterView.LoadCharacter(1, 0, true);

		base.OnClose();
	}
	
	private void OnClickReward () {
		string url = "getloginreward";

		// Success calls onSuccessReward, and failure is routed to "LoadTitle" on this object.
		WWWUtil.instance.Get(
			url,
			gameObject,
			"onSuccessReward",
			"LoadTitle",
			true,
			true
			);
	}

	private void onSuccessReward ( string text ) {
		FriendManager.myData.available_login_reward = false;
		FriendManager.myData.available_nextday_login_reward = false;
		
		SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_UPDATE));
		CommonUtil.UpdateNewIcon();
		AudioManager.PlaySFX( "item_lottery", 0.0f );

		// Dismissing the OK popup calls OnClose, which also resets the character view.
		PopupUI.instance.ShowOk( Localization.Localize("REWARDDESC10"), this.gameObject, "OnClose" );
	}
}
