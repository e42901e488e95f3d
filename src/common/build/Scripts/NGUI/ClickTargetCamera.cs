/*
 * Points the camera at living PvP AI number index when clicked.
 */
using UnityEngine;

public class ClickTargetCamera : MonoBehaviour {
	public int index = 0;
	void OnClick()
	{
		AI ai = LevelManager.instance.GetPvPAI(index);
		if(false == ai.IsDead())
		{
			LevelManager.instance.SetCameraAI(ai);
		}
	}
}
