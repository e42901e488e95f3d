/*
 * Hides the camera that renders this object's layer when clicked.
 */
using UnityEngine;

public class ClickClose : MonoBehaviour {
	void OnClick()
	{
		Camera camera = NGUITools.FindCameraForLayer(gameObject.layer);
		if( null != camera )
			NGUITools.SetActive(camera.gameObject, false );
	}
}
