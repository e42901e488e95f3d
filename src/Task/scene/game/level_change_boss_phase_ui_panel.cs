/*
 * Shows a message and plays every child TweenPosition, sliding from off-screen to off-screen. When
 * a tween finishes, the label is cleared and the panel hidden.
 */
using UnityEngine;

public class LevelChangeBossPhaseUIPanel:MonoBehaviour 
{

	public UILabel _messageLabel;

	public void Show(string message){
		_messageLabel.text = message;
		var ps = GetComponentsInChildren<TweenPosition>();
		foreach(TweenPosition p in ps){
			p.onFinished += onFineshed;
			// Each end keeps its side by sign but is moved 200 past the screen width; for example,
			// width 1280 gives -1480 or 1480.
			if(p.from.x<0)p.from.x = -ConfigUI.GetScreenWidth()-200;
			else p.from.x = ConfigUI.GetScreenWidth()+200;
			if(p.to.x<0)p.to.x = -ConfigUI.GetScreenWidth()-200;
			else p.to.x = ConfigUI.GetScreenWidth()+200;
			p.Reset();
			p.Play(true);
		}
	}
	
	private void onFineshed(UITweener tween){
		_messageLabel.text = string.Empty;
		gameObject.SetActive(false);
	}

}
