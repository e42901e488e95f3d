/*
 * Waits on login callbacks and loads the title scene once: on completion, on error, or 10 seconds
 * after the app resumes or regains focus. isEnded lets only the first of these act, and the
 * callbacks cancel any pending timeout.
 */
using UnityEngine;

public class None : MonoBehaviour {

	bool isEnded = false;
	void Start () {
	}
	
	void onLoginComplete(string text)
	{
		if(isEnded == true)
			return;
		if(IsInvoking("CancelLoginRoutine") == true)
			CancelInvoke("CancelLoginRoutine");
		isEnded = true;
		Application.LoadLevel( "title" );
	}
	
	void onLoginError(string error)
	{
		if(isEnded == true)
			return;
		if(IsInvoking("CancelLoginRoutine") == true)
			CancelInvoke("CancelLoginRoutine");
		isEnded = true;
		Application.LoadLevel( "title" );
	}
	
	void OnApplicationPause(bool pause)
	{
		if(pause == false)
		{
			// The IsInvoking check keeps repeated pause and focus events from stacking timers.
			if(IsInvoking("CancelLoginRoutine") == false)
				Invoke("CancelLoginRoutine", 10.0f);
		}
	}
	
	void OnApplicationFocus(bool focus)
	{
		if(focus == true)
		{
			if(IsInvoking("CancelLoginRoutine") == false)
				Invoke("CancelLoginRoutine", 10.0f);
		}
	}
	
	void CancelLoginRoutine ()
	{
		if(isEnded == true)
			return;
		isEnded = true;
		Application.LoadLevel("title");
	}
}
