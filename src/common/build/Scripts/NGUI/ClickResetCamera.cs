/*
 * Clears the camera's AI target by passing null when clicked.
 */
using UnityEngine;

public class ClickResetCamera : MonoBehaviour {
	void OnClick()
	{
		LevelManager.instance.SetCameraAI(null);
	}
}
