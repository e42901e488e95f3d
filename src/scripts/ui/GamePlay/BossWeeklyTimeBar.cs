/*
 * Fills a slider with the part of a week left on the weekly rank timer.
 */
using UnityEngine;

public class BossWeeklyTimeBar : MonoBehaviour
{

    public UISlider _slider;

    void Awake()
    {
        NGUITools.SetActive(this.gameObject, false);
    }
	void Update ()
    {
        int nRemainTime = TimerManager.instance.UpdateWeeklyRankTimer();
        // The timer's remaining seconds are divided by the 604800 seconds in a week; for example,
        // 302400 gives 0.5.
        _slider.sliderValue = (float)(nRemainTime / (float)(7 * 24 * 60 * 60));
    }
}
