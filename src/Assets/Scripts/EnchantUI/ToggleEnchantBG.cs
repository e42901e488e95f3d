/*
 * Shows the assigned background while this object is enabled and hides it again on disable, both
 * only while an EnchantMain instance exists.
 */
using UnityEngine;

public class ToggleEnchantBG : MonoBehaviour {
	public GameObject _uiEnchantBG;		// toggle background

	void OnEnable() {
		if (null == EnchantMain.instance) { return; }

		_uiEnchantBG.gameObject.SetActive(true);
	}
	
	void OnDisable() {
		if (null == EnchantMain.instance) { return; }

		_uiEnchantBG.gameObject.SetActive(false);
	}

}
