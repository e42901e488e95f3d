/*
 * Enables the agree button only while both checkboxes are checked, rechecked whenever OnActivate
 * fires, and destroys both web view objects when the panel is disabled.
 */
using UnityEngine;
using LitJson;

public class EulaPanel : MonoBehaviour {

	public UIButton agreeButton;
	public UICheckbox eulaCheckbox1;
	public UICheckbox eulaCheckbox2;
	public GameObject eulaWebView1;
	public GameObject eulaWebView2;
	
	void Start () {
	
	}
	
	void OnDisable() {
		Destroy(eulaWebView1);
		Destroy(eulaWebView2);
	}

	void OnActivate(bool activate) {
		UpdateButtonState();
	}
	
	void UpdateButtonState() {
		agreeButton.isEnabled = eulaCheckbox1.isChecked && eulaCheckbox2.isChecked;
	}
}
