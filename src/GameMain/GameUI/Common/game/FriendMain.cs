/*
 * Friend scene controller. It shows friendship points as current/max on enable and on every
 * UI_UPDATE event. It starts the friend tutorial at step 900 when that tutorial isn't cleared,
 * switches tabs during tutorial steps 904 and 905, and forwards back presses to the friend list.
 */
using UnityEngine;

[SceneMainAttribute( LobbyScene.Friend )]
public class FriendMain : SceneMain<FriendMain>
{
	public UILabel friendPointLabel;

	public MyFriendList friendList;

	public UICustomCheckbox tab_Facebook_Friend;
	public UICustomCheckbox tab_Game_Friend;
	public UICustomCheckbox tab_Requested;

	new void Start() {
		SingletonMono<EventManager>.Instance.addEventListener( CustomEventObj.UI_UPDATE,gameObject,"UpdateUI" );

		if( !FriendManager.CheckTutorialCleared( TUTORIAL_STEP.FRIEND ) ) {
			TutorialUI.Show( 900,gameObject );
		}
	}

    public static readonly string TUTORIAL_DUMMY_USERID = "GM_DUMMY";	// 튜토리얼용 더미 ID

	protected override void OnEnable() {
		base.OnEnable();
		UpdateUI();
	}

	void OnBack() {
		friendList.SendMessage( "OnBack",SendMessageOptions.DontRequireReceiver );
	}

	void UpdateUI() {
		MyData data = FriendManager.myData;
		friendPointLabel.text = data.friendship + "/" + data.max_friendship_point;
	}

	void OnStepStart( TutorialData data ) {
		switch( data.step ) {
		// Step 904 selects the game friend tab, and step 905 selects the requests tab.
		case 904:
			tab_Facebook_Friend.isChecked = false;
			tab_Game_Friend.isChecked = true;
			tab_Requested.isChecked = false;
			break;
		case 905:
			tab_Facebook_Friend.isChecked = false;
			tab_Game_Friend.isChecked = false;
			tab_Requested.isChecked = true;
			break;
		}
	}

	void OnStepEnd( TutorialData data ) {
		switch( data.step ) {
		// Finishing step 905 reports the friend tutorial as completed.
		case 905:
			FriendManager.SendTutorialEnd( TUTORIAL_STEP.FRIEND );
			break;
		}
	}

}
