/*
 * Shows the punishment text and hides it after 3 seconds, or as soon as the primary mouse button
 * is held. On hiding it sends the optional callback message.
 */
using UnityEngine;
using System.Collections;

public class PunishedAlarmLabel : MonoBehaviour {
	public UILabel textLabel;
	public Punish punish;
	
	GameObject eventhandler_;
	string eventmethod_ = string.Empty;
	
	void Update() {
		if (Input.GetMouseButton(0)) {
			// Stops the pending timer before hiding early.
			StopCoroutine("HideRoutine");
			Hide();
		}
	}
	
	public void Show(GameObject eventhandler = null, string eventmethod = "") {
		gameObject.SetActive(true);
		
		eventhandler_ = eventhandler;
		eventmethod_ = eventmethod;
		
		textLabel.text = FriendManager.GetPunishText(punish);
		StartCoroutine("HideRoutine");
	}
	
	IEnumerator HideRoutine() {
		yield return new WaitForSeconds(3f);
		Hide();
	}
	
	void Hide() {
		// No message is sent when the handler is null or the method name is empty.
		if (null != eventhandler_ && false == string.IsNullOrEmpty(eventmethod_)) {
			eventhandler_.SendMessage(eventmethod_, SendMessageOptions.DontRequireReceiver);
		}
		
		gameObject.SetActive(false);
	}
}
