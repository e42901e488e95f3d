/*
 * On click, logs a chat-open event for the current channel unless time is paused (timeScale at or
 * below zero).
 */
using UnityEngine;

public class ClickOpenChatList : MonoBehaviour {

	void Awake () 
	{
	
	}
	
	void OnClick()
	{
		if( Time.timeScale <= 0.0f )
			return;
		
		NMLog.ChatOpen(ChatUI.instance.channel);
	}
}
