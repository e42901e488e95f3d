/*
 * Heal button: a click uses the heal skill and fills the slider, which then drains as a cooldown.
 */
using UnityEngine;

public class ClickHeal : MonoBehaviour {

	UISlider slider_;

	// Use this for initialization
	void Awake () {
		slider_ = GetComponentInChildren<UISlider>();
	}

	void OnClick()
	{
		// Ignored while paused or while the cooldown slider is above zero.
		if( 0f >= Time.timeScale)
			return;

		if( 0f < slider_.sliderValue )
			return;
		
		AI ai = LevelManager.instance.GetMyPlayerAI();
		if (ai._skillManager.UseHeal())
		{
			slider_.sliderValue = 1f;
		}
		
	
	}
	
	void Update()
	{
		if (0f >= slider_.sliderValue)
			return;
		
		// A full slider empties after 45 seconds.
		slider_.sliderValue -= Time.deltaTime / 45f;

	}
}
