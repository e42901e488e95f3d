/*
 * Fills a PvP character card with a profile texture chosen by character id, plus an icon sprite
 * and a localized description chosen by strategy type.
 */
using UnityEngine;

public class PVPCharInfo : MonoBehaviour {
	public UITexture profile;
	public UISprite icon;
	public UILabel strategyDesc;

	public void SetCharacterInfo(int characterId, StrategyType strategyType)
	{
		CommonUtil.SetCharacterTexture(profile, characterId);

		// Only Attack, Defense and Support are matched. Any other strategy value leaves the icon
		// and description as they were, while the profile is still updated.
		if(strategyType == StrategyType.Attack)
		{
			icon.spriteName = "ico_attack";
			strategyDesc.text = Localization.Localize("LOBBY13");
		}
		else if(strategyType == StrategyType.Defense)
		{
			icon.spriteName = "ico_defense";
			strategyDesc.text = Localization.Localize("LOBBY14");
		}
		else if(strategyType == StrategyType.Support)
		{
			icon.spriteName = "ico_support";
			strategyDesc.text = Localization.Localize("LOBBY15");
		}
	}
}
