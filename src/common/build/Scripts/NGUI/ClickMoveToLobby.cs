/*
 * Starts the level UI fade-out when clicked.
 */
using UnityEngine;

public class ClickMoveToLobby : MonoBehaviour {
	void OnClick()
	{
		LevelUIManager.instance.FadeOut();
	}
}
