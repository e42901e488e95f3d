/*
 * Switches a tutorial pointer between display modes by toggling child objects. Each mode method
 * turns off the objects that belong to the other modes.
 */
using UnityEngine;

public class ArrowUI : MonoBehaviour {
	public UISprite arrowSprite;
	public GameObject  dragObj;
	public GameObject  clickObj;
	public GameObject  clickObjReverse;
	public GameObject  downClickObj;
	/// <summary>
	/// isClick picks the click object over the drag object, and onlyCircle hides the arrow sprite,
	/// so Show(true, true) leaves only the click circle visible.
	/// </summary>
	public void Show(bool isClick = true, bool onlyCircle = false)
	{
		dragObj.SetActive(!isClick);
		clickObj.SetActive(isClick);
		arrowSprite.gameObject.SetActive(!onlyCircle);
		downClickObj.SetActive(false);
		clickObjReverse.SetActive(false);
	}
	/// <summary>
	/// The arrow sprite is left in whatever state it was in.
	/// </summary>
	public void ShowDownClick()
	{
		downClickObj.SetActive(true);
		dragObj.SetActive(false);
		clickObj.SetActive(false);
		clickObjReverse.SetActive(false);
	}
    public void ShowReverse(bool isClick = true, bool onlyCircle = false)
    {
        dragObj.SetActive(!isClick);
        clickObjReverse.SetActive(isClick);
        arrowSprite.gameObject.SetActive(!onlyCircle);
        downClickObj.SetActive(false);
        clickObj.SetActive(false);
    }
}
