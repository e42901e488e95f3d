/*
 * A friend-list slot that shows one UserData entry in one of three layouts, chosen by slotType: a
 * game friend, a random pick or an add entry. SetData stores the entry and calls UpdateUI, which
 * switches the three root objects on or off and fills level, icon and attack type only for
 * friends. Clicks are forwarded to the parent transform through SendMessage, using method names
 * from the inspector fields or the fixed names SelectFriend and UnselectFriend. onSelectFriend and
 * TimerRoutine work as a pair: while the friend's pickup timer runs, the countdown coroutine shows
 * it, and at zero it hands back to onSelectFriend to show the selection mark.
 */
using UnityEngine;
using System.Collections;

public class FriendListSlot : MonoBehaviour {
	public GameObject FriendObject;
	public GameObject RandomObject;
	public GameObject AddObject;

	public UISprite sprite;
	public GameObject selectedSprite;
	public UILabel levelLabel;
	public UILabel enchantLabel;
	public UIAtkTypeIcons atkType;
	public UILabel timeLabel;

	/// <summary>
	/// Names of parent methods called by SendMessage when a random or add slot is clicked; an empty
	/// name sends nothing.
	/// </summary>
	public string RandomClickMethod;
	public string AddClickMethod;
	
	/// <summary>
	/// Set only through SetData; UpdateUI and OnClick read it without a null check, so SetData has
	/// to run before either of them.
	/// </summary>
	[HideInInspector] public UserData userData_;

	public UserData data { get {return userData_;} }
	
	// Use this for initialization
	void Start () {
		
	}
	
	void SetData(UserData userData) {
		userData_ = userData;
		
		UpdateUI();
	}
	void UpdateUI() {
		
		if(FriendObject) FriendObject.SetActive(userData_.slotType == eFRIEND_TYPE.eFRIENDTYPE_GAME);
		if(RandomObject) RandomObject.SetActive(userData_.slotType == eFRIEND_TYPE.eFRIENDTYPE_RANDOM);
		if(AddObject) AddObject.SetActive(userData_.slotType == eFRIEND_TYPE.eFRIENDTYPE_ADD);
		
		// Random and add slots need only the object toggles above; only game friends get the
		// detailed fields.
		switch(userData_.slotType) {
		case eFRIEND_TYPE.eFRIENDTYPE_RANDOM:
			break;
		case eFRIEND_TYPE.eFRIENDTYPE_ADD:
			break;
		default:
			levelLabel.text = Localization.Localize("PRIVETOR_COMMON_LEVEL") + data.level;
			CommonUtil.SetCharacterIcon(sprite, data.character);
			atkType.attackType = CharacterDataManager.GetAttackType(data.character);
			// The enchant display is hidden for every friend slot.
			enchantLabel.transform.parent.gameObject.SetActive(false);

			onSelectFriend();
			break;
		}
	}
	
	void OnClick(){
		switch(userData_.slotType) {
		case eFRIEND_TYPE.eFRIENDTYPE_RANDOM:
			if(!string.IsNullOrEmpty(RandomClickMethod)) transform.parent.SendMessage(RandomClickMethod, SendMessageOptions.DontRequireReceiver);
			break;
		case eFRIEND_TYPE.eFRIENDTYPE_ADD:
			if(!string.IsNullOrEmpty(AddClickMethod)) transform.parent.SendMessage(AddClickMethod, SendMessageOptions.DontRequireReceiver);
			break;
		default:
			// Character 9503 shows a tooltip above the slot instead of selecting; the tooltip
			// width is the icon's x scale times 1.5.
			if(userData_.character == 9503) {
				TooltipUI.Show(Localization.Localize("READY11"), string.Empty, transform.position.x, transform.position.y, sprite.transform.localScale.x*1.5f, TextAnchor.LowerCenter);
			}
			else if(userData_.userid!=SharedData.friendUserId) {
				// A friend other than the current pick is offered to the parent only once its
				// pickup timer has run out; clicking the current pick sends UnselectFriend
				// instead.
				if(data.pickup_timer.remainTime<=0f)
					transform.parent.SendMessage("SelectFriend", userData_, SendMessageOptions.DontRequireReceiver);
			} else {
				transform.parent.SendMessage("UnselectFriend", SendMessageOptions.DontRequireReceiver);
			}
			break;
		}
	}
	
	/// <summary>
	/// With the timer expired, the selection mark follows whether this user is
	/// SharedData.friendUserId and the countdown is hidden; otherwise the mark is hidden and the
	/// countdown starts. Starting by string name is what lets StopCoroutine("TimerRoutine") stop
	/// it.
	/// </summary>
	void onSelectFriend() {
		if(data.pickup_timer.remainTime<=0f) {
			selectedSprite.SetActive(userData_.userid==SharedData.friendUserId);
			timeLabel.transform.parent.gameObject.SetActive(false);
			StopCoroutine("TimerRoutine");
		} else {
			selectedSprite.SetActive(false);
			timeLabel.transform.parent.gameObject.SetActive(true);
			StartCoroutine("TimerRoutine");
		}
	}
	
	IEnumerator TimerRoutine() {
		while(true) {
			// Elapse runs before remainTime is read, so the label shows the value after this tick.
			data.pickup_timer.Elapse();
			// remainTime is cut to whole seconds, e.g. 12.7 shows as 12.
			timeLabel.text = string.Format(Localization.Localize("FRIEND100"),TimerManager.GetTimeString((int)data.pickup_timer.remainTime));
			if( data.pickup_timer.remainTime <= 0f	) {
				onSelectFriend();
				yield break;
			}
			yield return new WaitForSeconds(1f);
		}
	}
}
