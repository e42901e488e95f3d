/*
 * Each time this object is enabled, it shows only the object groups that match the current
 * EnchantMain.mode and hides the groups for the other three modes. It does nothing when
 * EnchantMain has no instance.
 */
using UnityEngine;

public class ToggleByEnchantMode : MonoBehaviour {
	public GameObject[] enchantObjects;
	public GameObject[] mixObjects;
	public GameObject[] evolveEnchantObjects;
	public GameObject[] equipmentEnchantObjects;
	
	
	void OnEnable() {
		if (null == EnchantMain.instance) { return; }
		
		foreach (GameObject obj in enchantObjects) {
			obj.SetActive (EnchantMain.mode == EnchantMain.ENCHANT_MODE.ENCHANT);
		}
		foreach (GameObject obj in mixObjects) {
			obj.SetActive (EnchantMain.mode == EnchantMain.ENCHANT_MODE.MIX);
		}
		
		foreach (GameObject obj in evolveEnchantObjects) {
			obj.SetActive (EnchantMain.mode == EnchantMain.ENCHANT_MODE.EVOLVE);
		}
		
		foreach (GameObject obj in equipmentEnchantObjects ) {
			obj.SetActive (EnchantMain.mode == EnchantMain.ENCHANT_MODE.EQUIPMENT);
		}
	}
}
