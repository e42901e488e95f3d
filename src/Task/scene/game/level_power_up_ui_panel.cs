/*
 * Plays the same off-screen slide as the boss-phase panel, without a message, and hides the panel
 * when a tween finishes.
 */
using UnityEngine;

public class LevelPowerUpUIPanel : MonoBehaviour
{

	void Start ()
	{
	}

	public void Show()
	{
		var ps = GetComponentsInChildren<TweenPosition>();
		foreach(TweenPosition p in ps){
			p.onFinished += onFineshed;
			// Negative x ends become minus screen width minus 200, and all others screen width
			// plus 200.
			if(p.from.x<0)p.from.x = -ConfigUI.GetScreenWidth()-200;
			else p.from.x = ConfigUI.GetScreenWidth()+200;
			if(p.to.x<0)p.to.x = -ConfigUI.GetScreenWidth()-200;
			else p.to.x = ConfigUI.GetScreenWidth()+200;
			p.Reset();
			p.Play(true);
		}
	}

	private void onFineshed(UITweener tween){
		gameObject.SetActive(false);
	}
}
