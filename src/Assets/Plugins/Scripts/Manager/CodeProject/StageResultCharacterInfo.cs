/*
 * Shows the detail card for one stage reward, optionally at a given world x. The reward item is
 * initialised first. The card then shows either a character's attack type and its stats at maximum
 * level, or an item's equipment description.
 */
using System;
using UnityEngine;

public class StageResultCharacterInfo : MonoBehaviour {
    public StageResultRewardItem rewardItem;
    public GameObject characterDesc;
    public UILabel atkTypeLabel;
    public UILabel atkLabel;
	public UILabel defLabel;
	public UILabel hpLabel;
    
    public GameObject itemDesc;
    
    void Awake() {
		characterDesc.SetActive(false);
		itemDesc.SetActive(false);
	}
	
    public void Show(StageResultRewardData data) {
        gameObject.SetActive(true);

        rewardItem.Init(data);
        UpdateDesc(data);
    }
    
    public void Show(StageResultRewardData data, float x) {
        Vector3 pos = this.transform.position;
        pos.x = x;
        this.transform.position = pos;
        
		Show(data);
	}
	
	public void Hide(){
        gameObject.SetActive(false);
    }
	
	void UpdateDesc(StageResultRewardData data) {
		// A character id takes precedence over an item id. When both are 0, the description
		// objects keep their current state (hidden after Awake).
		if(data.character != 0) {
        	characterDesc.SetActive(true);
			itemDesc.SetActive(false);
			atkTypeLabel.text = Localization.Localize("ATKTYPE" + (int)CharacterDataManager.GetAttackType(data.character));
			
			// Stats are computed at the character's maximum level, not its current one.
			sStatusData status = CharacterDataManager.GetStatusData(-1, data.character, CharacterDataManager.GetMaxLevel(data.character), CharacterType.Player, false);
			atkLabel.text = status.atk.ToString();
			defLabel.text = status.def.ToString();
			hpLabel.text = status.hp.ToString();
		} else if(data.item != 0) {
			itemDesc.SetActive(true);
        	characterDesc.SetActive(false);
        	string desc = EquipData.Desc(EquipDataManager.GetEquipData(data.item));
        	// Turns separators into line breaks, so "ATK +5 / DEF +3" is shown on two lines.
        	itemDesc.GetComponentInChildren<UILabel>().text = desc.Replace (" / ", "\n");
		}
	}
}
