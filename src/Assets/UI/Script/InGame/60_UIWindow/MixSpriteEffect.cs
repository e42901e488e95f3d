/*
 * Plays a two-part overlay: Show activates the black and line objects and restarts their alpha and
 * scale tweens from the start. Each finish callback deactivates its own object again.
 */
using UnityEngine;

public class MixSpriteEffect : MonoBehaviour 
{
    public GameObject black;
    public GameObject line;

	public void Show()
    {
        black.SetActive(true);
        line.SetActive(true);

        TweenAlpha tweenAlpha = black.GetComponent<TweenAlpha>();
        TweenScale tweenScale = line.GetComponent<TweenScale>();

        tweenAlpha.Reset();
        tweenAlpha.Play(true);

        tweenScale.Reset();
        tweenScale.Play(true);
    }

    public void OnBlackFinished(System.Object obj)
    {
        black.SetActive(false);
    }

    public void OnLineFinished(System.Object obj)
    {
        line.SetActive(false);
    }
}
