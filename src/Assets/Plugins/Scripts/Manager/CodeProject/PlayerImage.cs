/*
 * Drives one character's HUD card: portrait, level, strategy icon, enchant label, skill icons and
 * HP bar. PvP mode shows HP as a percentage, greys out the portrait at zero, and turns on the
 * grade, icon and enchant widgets. Other modes hide those widgets and show raw "hp/max" numbers.
 */
using UnityEngine;

public class PlayerImage : MonoBehaviour {

	public UILabel hpLabel;
	public UISlider hpSlider;
	public UITexture playerImage;

	public UILabel playerLevel;
	public UILabel enchantLabel;
    
	public PVPSkillIcons skillIcons;
	public UIImageGauge grade;
	public UISprite icon;

	private int characterId_;
	private int level_;
	
	/// <summary>
	/// Re-renders only when the id or level changes. Since both caches start at 0, a first call
	/// with (0, 0) draws nothing.
	/// </summary>
	public void SetLevel(int characterId, int level) {
		if(this.characterId_ != characterId || this.level_ != level) {
			CommonUtil.SetLevelText(playerLevel, characterId, level);
			this.characterId_ = characterId;
			this.level_ = level;
		}
	}
	
	public void SetStrategy(StrategyType strategyType) {
		// Strategies other than the three listed leave the current sprite unchanged.
		switch (strategyType) {
			case StrategyType.Attack :
				icon.spriteName = "ico_attack";
				break;
			case StrategyType.Defense :
				icon.spriteName = "ico_defense";
				break;
			case StrategyType.Support :
				icon.spriteName = "ico_support";
				break;
		}
	}
    
	public void SetEnchantLevel(int enchant_lv) {
        // A level of 0 hides the label's parent but still writes the text.
        this.enchantLabel.transform.parent.gameObject.SetActive(enchant_lv > 0);
        this.enchantLabel.text = Localization.Localize("PRIVETOR_COMMON_ENCHANT_LEVEL") + enchant_lv;
	}
	
	public void SetPlayerImage(int characterId) {
        CommonUtil.SetCharacterTexture(this.playerImage, characterId);
        
		if(SharedData.GetGameMode() == GameMode.PvP) {
			skillIcons.setPlayerSkill(characterId);
            if (icon != null) icon.gameObject.SetActive(true);
            if (enchantLabel != null) enchantLabel.gameObject.SetActive(true);
            
            if (grade != null)
            {
                grade.gameObject.SetActive(true);
                grade.SetCharacter(characterId);
            }
		} else {
            if (icon != null) icon.gameObject.SetActive(false);
            if (grade != null) grade.gameObject.SetActive(false);
            if (enchantLabel != null) enchantLabel.gameObject.SetActive(false);
		}
		
	}
	
	public void UpdateHP(int hp, int maxhp) {
		if(SharedData.GetGameMode() == GameMode.PvP) {	
			// For example, 37 of 120 HP gives 30.83, which rounds to "31%".
			float percent = Mathf.Round((float)hp/(float)maxhp*100);
			hpLabel.text = percent.ToString ()+"%";
			// Greys the portrait once the rounded percentage reaches 0, so HP below 0.5% of the
			// maximum already counts as dead.
			if(percent <= 0) {
				playerImage.color = new Color(0.3f,0.3f,0.3f,1);
			} else {
				playerImage.color = Color.white;
			}
		} else {
			hpLabel.text = hp + "/" + maxhp;
		}
		// One step per HP point, so the slider moves in whole-HP increments.
		hpSlider.numberOfSteps = maxhp;
		hpSlider.sliderValue = (float)hp/(float)maxhp;
	}

	public void UpdateSkillCooltime(int skillindex, float delta) {
        skillIcons.UpdateCooltime(skillindex, delta);
	}
}
