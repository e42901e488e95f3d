/*
 * Pause button, hidden in tutorials; a click pauses unless fading, already paused, or controls are
 * disabled.
 */
using UnityEngine;

public class ClickPause : MonoBehaviour {

	// Use this for initialization
	void Start () {
		if (SharedData.IsTutorial() == true)
		{
			gameObject.SetActive(false);
		}
	}
	
	void OnClick()
	{
		if( LevelUIManager.IsFading() )
			return;

		if( 0 >= Time.timeScale)
			return;

		if( false == LevelManager.instance.isControlEnabled() )
			return;

		LevelUIManager.instance.PauseGame(true);
	}
}
