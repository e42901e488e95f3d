/*
 * Slides a menu list in and out with a TweenPosition on click or back key, flipping the arrow
 * sprite and showing a background button while open. A 0.1 s lock blocks repeated toggles.
 */
using UnityEngine;

public class UISlideMenu : MonoBehaviour
{
	public TweenPosition menuListTweenPosition;

	public UISprite uiSpriteBG;

	public UISprite uiSpriteArrow;

	public bool isOpen;

	public GameObject backGroundBtn;

	private bool isStarted_;

	private bool locked_;

	private void Start()
	{
		Vector3 from = menuListTweenPosition.from;
		// Sets the closed start point to x = -2 × Screen.width, e.g. -2560 on a 1280-wide screen,
		// so the closed menu sits off-screen to the left.
		from.x = (float)(-Screen.width) * 2f;
		menuListTweenPosition.from = from;
		menuListTweenPosition.transform.localPosition = from;
		isStarted_ = true;
	}

	private void OnEnable()
	{
		// Skipped before Start has run; afterwards each enable clears the lock so clicks work at
		// once.
		if (isStarted_)
		{
			Unlock();
		}
	}

	private void OnClickSlide()
	{
		if (!locked_)
		{
			isOpen = !isOpen;
			menuListTweenPosition.Play(isOpen);
			backGroundBtn.SetActive(isOpen);
			// An x scale of -50 mirrors the arrow while open; 50 is used when closed.
			uiSpriteArrow.transform.localScale = new Vector3((!isOpen) ? 50 : (-50), 88f, 1f);
			locked_ = true;
			Invoke("Unlock", 0.1f);
		}
	}

	private void Unlock()
	{
		locked_ = false;
	}

	public bool ProcessBackKey()
	{
		// Returns true only when it closed an open menu, meaning the back key was used.
		if (!locked_ && isOpen)
		{
			OnClickSlide();
			return true;
		}
		return false;
	}
}
