/*
 * Clicking shows a tooltip with the grade and name of the character given by id, anchored above
 * the object's position.
 */
using UnityEngine;

public class DungeonMonsterInfo : MonoBehaviour {
	public int id;
	public UISprite sprite;
	
	void OnClick() {
		string message = string.Format(Localization.Localize("TOOLTIP0"), CharacterDataManager.GetCharacterGrade(id), CharacterDataManager.GetCharacterName(id));
		TooltipUI.Show( message, string.Empty,transform.position.x, transform.position.y, 150, TextAnchor.LowerCenter);	
	}
}
