/*
 * Shows the assigned popup object when this object is clicked.
 */
using UnityEngine;

public class ClickOpenPopup : MonoBehaviour
{
	public GameObject popup;

	private void OnClick()
	{
		popup.SetActive(true);
	}
}
