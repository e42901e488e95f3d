/*
 * Activates the assigned camera's game object when clicked.
 */
using UnityEngine;

public class ClickOpen : MonoBehaviour {

	public Camera targetCamera;

	void Awake()
	{	
	}

	void OnClick()
	{
		NGUITools.SetActive(targetCamera.gameObject, true );
	}
}
