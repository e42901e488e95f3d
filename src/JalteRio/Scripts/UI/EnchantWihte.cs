using UnityEngine;

// 강화/진화 결과 연출의 흰 화면: Show 로 하얗게 덮고 Hide 로 걷어 낸다.
public class EnchantWihte : MonoBehaviour
{
	public UISprite whiteSprite;		// 화면을 덮는 흰 스프라이트
	public float hideDuration = 0.3f;	// 걷어 내는 시간

	// duration 동안 하얗게 덮는다. fadeIn 이 false 면 곧바로 하얗게 된다.
	public void Show(float duration, bool fadeIn = true)
	{
		gameObject.SetActive(true);

		if (fadeIn && duration > 0f)
		{
			whiteSprite.alpha = 0f;
			TweenAlpha tween = TweenAlpha.Begin(whiteSprite.gameObject, duration, 1f);
			tween.onFinished = null;
		}
		else
		{
			StopTween();
			whiteSprite.alpha = 1f;
		}
	}

	public void Hide()
	{
		if (!gameObject.activeSelf)
		{
			return;
		}

		TweenAlpha tween = TweenAlpha.Begin(whiteSprite.gameObject, hideDuration, 0f);
		tween.onFinished = OnHideFinished;
	}

	void StopTween()
	{
		TweenAlpha tween = whiteSprite.GetComponent<TweenAlpha>();
		if (null != tween)
		{
			tween.enabled = false;
		}
	}

	void OnHideFinished(UITweener tween)
	{
		tween.onFinished = null;
		gameObject.SetActive(false);
	}
}
