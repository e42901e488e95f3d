/*
 * Tag button for the party slot given by index. A click tags that character in unless controls are
 * off, the slot is cooling down, or LevelUIManager's shared tag delay is above zero. StartCool
 * begins a cooldown that Update shows on a mask slider, while HealRoutine refills the slot's HP
 * bar. StopCool or LevelManager clearing the slot's cooldown flag ends the heal early. The warning
 * object changes only while no cooldown is running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Grimoire.Game;
using NMSSSV;

public class ClickTag : MonoBehaviour {
	
	/// <summary>
	/// The cooldown is 30 seconds by default; both values are used only through the properties
	/// below.
	/// </summary>
	NmssSvFloat cooltime_	= new NmssSvFloat( 30f);
	NmssSvFloat remainTime_	= new NmssSvFloat( 0f );
	
	float cooltime
	{
		get{ return cooltime_.Get(); }
		set{ cooltime_.Set(value); }
	}
	float remainTime
	{
		get{ return remainTime_.Get(); }
		set{ remainTime_.Set(value); }
	}

	public UITexture btnTexture;
	public UISlider HPBar;
	public UISlider cooltimeMask;
	public GameObject warningObject;
	public int index = 0;
	public UISprite healSprite;
	
	bool warning_ = false;

	void Start () {
		cooltimeMask.sliderValue = 0f;
		warningObject.SetActive( false );
		healSprite.gameObject.SetActive( false );
	}
	void Update () {
		if( 0f >= remainTime )
			return;
		
		remainTime -= Time.deltaTime;
		// 12 seconds left of 30 gives a mask value of 0.4.
		cooltimeMask.sliderValue = remainTime / cooltime;

		ShowWarningObject();
	}
	
	void OnClick()
	{

		if (!LevelManager.instance.isControlEnabled())
			return;
		
		if( 0f < cooltimeMask.sliderValue )
			return;

		if( 0f < LevelUIManager.instance.tagDelay_ )
			return;
	
		LevelManager.instance.TagPlayer( index );
		// Sets the delay shared by all tag clicks, which blocks them while it is above zero.
		LevelUIManager.instance.tagDelay_ = 0.2f;
	}

	public void Click()
	{
		OnClick();
	}

	public void ChangeTagButton(int characterId)
	{
		CommonUtil.SetCharacterTexture( btnTexture, characterId );

		ShowWarning(false);

		healSprite.gameObject.SetActive( false );
	}

	public void StartCool(float hpRate)
	{
		cooltimeMask.sliderValue = 1f;
		remainTime = cooltime;
		HPBar.sliderValue = hpRate;

		LevelManager.instance.SetTagCooltime(index, true);
		StartCoroutine ("HealRoutine");
	}

	public void StopCool()
	{
		remainTime = 0f;
		cooltimeMask.sliderValue = 0f;
		LevelManager.instance.SetTagCooltime( index, false );
	}

	/// <summary>
	/// Adds 1% HP per second for the cooldown length. HEAL_10 adds 0.1 points, and random item id 3
	/// adds 0.1 while 103 adds 0.15. With HEAL_10 and 103 the rate is 1.25% per second, up to 37.5%
	/// over 30 seconds.
	/// </summary>
	private IEnumerator HealRoutine()
	{
		if (HPBar.sliderValue < 1)
			healSprite.gameObject.SetActive( true );
		
		float _cooltime = cooltime;
		float _interval = 1f;
		float _addHP = 1f;
		if (SharedData.CheckItemInfo(ONESHOT_ITEM_TYPE.HEAL_10)) {
			_addHP += 0.1f;
		}
		if (FriendManager.myData.randomitemid == 3) {
			_addHP += 0.1f;
		} else if (FriendManager.myData.randomitemid == 103) {
			_addHP += 0.15f;
		}

		float _remainTime = 0f;
		while (_remainTime < _cooltime)
		{
			// Stops early once LevelManager no longer reports the slot as cooling down, for
			// example after StopCool.
			if( false == LevelManager.instance.isTagCooltime( index ) )
			{
				healSprite.gameObject.SetActive( false );
				yield break;
			}
			yield return new WaitForSeconds (_interval);
			_remainTime += _interval;

			if (HPBar.sliderValue >= 1)
				healSprite.gameObject.SetActive( false );
			else
				HPBar.sliderValue += _addHP / 100f;
		}

		// After the full run, the routine itself clears the slot's cooldown flag.
		healSprite.gameObject.SetActive( false );
		LevelManager.instance.SetTagCooltime( index, false );
	}

	public void SetHPRate(float hprate)
	{
		HPBar.sliderValue = hprate;
	}

	public void AddHPRate(float addrate)
	{
		HPBar.sliderValue = HPBar.sliderValue + addrate;
	}

	public void SetTagIndex(int tagIndex)
	{
		index = tagIndex;
	}

	public void Enable(bool enable)
	{
		if (enable) {
			cooltimeMask.sliderValue = 0f; 
		} else {
			cooltimeMask.sliderValue = 1f; 
		}
		enabled = enable;
	}

	public bool IsEnabled()
	{
		// The button is ready when the mask slider is empty.
		return 0f >= cooltimeMask.sliderValue;
	}

	public void ShowWarning(bool show)
	{
		warning_ = show;
		ShowWarningObject();
	}

	private void ShowWarningObject()
	{
		// While cooling down, the warning is left as it is; otherwise it shows only if set and the
		// player AI is missing or has hp above zero.
		if (0f >= remainTime)
		{
			if (LevelManager.instance.GetMyPlayerAI() == null)
				warningObject.SetActive(warning_);
			else
				warningObject.SetActive (LevelManager.instance.GetMyPlayerAI().status.hp > 0 && warning_);
		}
	}
}
