/*
 * On click, points the camera at enemy AI number index, but only if it exists and is alive.
 */
using UnityEngine;

public class ClickEnemyCamera : MonoBehaviour {
	public int index = 0;
	void OnClick()
	{
		AI ai = LevelManager.instance.GetEnemyAI(index);
		if( null != ai && false == ai.IsDead())
		{
			LevelManager.instance.SetCameraAI(ai);
		}
	}
}
