/*
 * Replays every child position tween after pushing its endpoints to twice the screen width,
 * keeping each endpoint on its left or right side.
 */
using UnityEngine;

public class LevelStartUIPanel : MonoBehaviour {
	
	public void Show() {
		var tweenArray = GetComponentsInChildren<TweenPosition>();
		foreach(var tween in tweenArray) {
		//좌우 빗겨나가게 나간다. 
		if(tween.from.x < 0) {
			tween.from.x = -ConfigUI.GetScreenWidth()*2;
		} else {
			tween.from.x = ConfigUI.GetScreenWidth()*2;
		}
		if(tween.to.x < 0) {
			tween.to.x = -ConfigUI.GetScreenWidth()*2;
		} else {
			tween.to.x = ConfigUI.GetScreenWidth()*2;
		}
			tween.Reset();
			tween.Play(true);
		}
	}
}
