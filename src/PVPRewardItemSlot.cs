/*
 * Shows one PvP reward: it activates the slot, sets the icon for the reward type and fills the
 * text with the count.
 */
using UnityEngine;
using LitJson;

public class PVPRewardItemSlot : MonoBehaviour {
	public UISprite	iconSprite;
	public UILabel	textLabel;

	// Use this for initialization
	void Start () {
	}
	
	public void SetData (REWARD_TYPE rewardType, int count) {
		gameObject.SetActive(true);
		string rewardSpriteName = CommonUtil.GetRewardSpriteName(rewardType, 0, false);
		CommonUtil.SetSprite(iconSprite, rewardSpriteName);

		// The localization key is REWARD plus the enum's integer value, and its text is formatted
		// with count as {0}.
		textLabel.text = string.Format(Localization.Localize("REWARD" + (int)rewardType), count);
	}
}
