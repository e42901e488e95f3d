/*
 * Disables the UIButton on the same object, if present, during Awake.
 */
using UnityEngine;

public class UIDisableButton : MonoBehaviour {
	
	void Awake()
	{
		UIButton btn = GetComponent<UIButton>();
		
		if( null != btn )
		{
			btn.isEnabled = false;
		}
	}
}
