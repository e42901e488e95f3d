/*
 * Skill button for the player's skill at skillIndex_. A click uses the skill unless controls are
 * disabled, the game is paused, or the cooldown slider is showing.
 */
using UnityEngine;

public class ClickSkill : MonoBehaviour {

	int skillIndex_ = 0;

	public UITexture onTexture;
	public UITexture offTexture;

	public UISlider slider;
	public UILabel label;


	void Awake()
	{
	}

	void OnClick()
	{
		if (!LevelManager.instance.isControlEnabled())
			return;
		
		if( 0f >= Time.timeScale)
			return;

		if (slider.gameObject.activeSelf)
			return;
		
		AI ai = LevelManager.instance.GetMyPlayerAI();
		ai.UseSkill(skillIndex_);
	}



	/// <summary>
	/// Derives the other textures from the icon's name: every "on" becomes "off", and "_alpha.png"
	/// is appended for alpha, so "fire_on" loads "fire_off.png" and "fire_off_alpha.png". The
	/// cooldown display is cleared either way.
	/// </summary>
	void ChangeSkillIcon( Texture texture )
	{
		if( null != texture)
		{
            onTexture.mainTexture = texture;
            onTexture.alphaTexture = AssetBundleLoader.Load("ui/skillIcons/" + texture.name + "_alpha.png", typeof(Texture)) as Texture;

            onTexture.transform.localScale = new Vector3(176f, 176f, 1f);


            offTexture.mainTexture = AssetBundleLoader.Load("ui/skillIcons/" + texture.name.Replace("on", "off") + ".png", typeof(Texture)) as Texture;
		    offTexture.alphaTexture = AssetBundleLoader.Load("ui/skillIcons/" + offTexture.mainTexture.name + "_alpha.png", typeof(Texture)) as Texture;
            offTexture.transform.localScale = new Vector3(176f, 176f, 1f);
		}

		slider.sliderValue = 0f;
		label.text = string.Empty;
		slider.gameObject.SetActive( false );

	}

	void SetSkillIndex(int skillIndex)
	{
		skillIndex_ = skillIndex;
	}

	/// <summary>
	/// delta is the remaining cooldown fraction; the label shows seconds rounded up, so a coolTime
	/// of 10 and a delta of 0.35 shows 4.
	/// </summary>
	void UpdateSkillCooltime(float delta)
	{
		slider.sliderValue = delta;

		slider.gameObject.SetActive( 0f < delta  ); 
		onTexture.gameObject.SetActive( delta <= 0f ); 

		AI ai = LevelManager.instance.GetMyPlayerAI();
		float cooltime = ai._skillManager.skillList[skillIndex_].coolTime;

		if (delta > 0f){

			label.text = Mathf.CeilToInt(cooltime * delta).ToString();
		}
		else
		{
			label.text = string.Empty;
		}
	}

	/// <summary>
	/// Disabling shows a full cooldown and stops Update; enabling clears the cooldown.
	/// </summary>
	void Enable(bool enable)
	{
		if( enable )
			UpdateSkillCooltime(0f);
		else
			UpdateSkillCooltime(1f);

		enabled = enable;
	}
}
