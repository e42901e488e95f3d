/*
 * Hides the given popup on click, or when the back key is pressed for it.
 */
using UnityEngine;

public class ClickClosePopup : MonoBehaviour
{
	[SerializeField]
	public GameObject popup;

	private void OnClick()
	{
		popup.SetActive(false);
	}

	private void Update()
	{
		if (CommonUtil.IsBackKeyPressed(popup))
		{
			OnClick();
		}
	}
}
