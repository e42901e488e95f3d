/*
 * Builds a row or grid of skill icon buttons for one character. UpdateUI clears the existing icons
 * and reads the skill list from the first SkillManager in the character's prefab. It calls AddIcon
 * for each skill whose animation name contains "skill" and that has an icon. Icons report clicks
 * back here through OnClick, which opens a tooltip for the stored character and the clicked skill
 * index.
 */
using UnityEngine;

public class MyCharacterSkillIcons : MonoBehaviour{
	
	/// <summary>
	/// 0 or less keeps all icons on one row; a positive value wraps to a new row after that many.
	/// </summary>
	public int maxLineCount = 0;
	public int offset = 39;
	public int textureSize = 0;
	public TextAnchor alignment = TextAnchor.UpperRight;
	public GameObject prefab;

	private int character_;
	private int count_;
	
	// Use this for initialization
	void Start () {

	}
	
	private void Clear() {
		for(int i=0; i<transform.childCount; i++)
		{
			Destroy(transform.GetChild(i).gameObject);
		}
		
		count_ = 0;
	}
	
	public void UpdateUI(int character) {
        Clear();

		character_ = character;
		GameObject charPrefab = CharacterDataManager.GetCharacterPrefab(character);
        SkillManager[] SkillManagerComponent = charPrefab.GetComponentsInChildren<SkillManager>(true);
		
        foreach (SkillData skillData in SkillManagerComponent[0].skillList)
        {
            if (skillData.aniName.Contains("skill") == false)
            {
                continue;
            }

            if (null == skillData.skillIcon)
            {
                continue;
            }

			AddIcon(CommonUtil.GetNumberFromString(skillData.skillIcon.name));
        }
	}
	
	private void AddIcon(int iconNumber) {
		float x;
		float y;
		
		// Example: with maxLineCount 3 and offset 39, the fourth icon (count_ 3) sits at x 0, y
		// -39.
		if (maxLineCount <= 0) {
			x = count_ * offset;
			y = 0;
		}
		else {
			x = (count_ % maxLineCount) * offset;
			y = - ((count_ / maxLineCount)) * offset;
		}
		
		GameObject skillButton = Instantiate(prefab) as GameObject;
		CommonUtil.ChangeLayer( skillButton, this.gameObject.layer );
		skillButton.transform.parent = transform;
		skillButton.transform.localPosition = new Vector3(x, y, -1);
		skillButton.transform.localScale = Vector3.one;
		
		MyCharacterSkillIcon skillIcon = skillButton.GetComponent<MyCharacterSkillIcon>();		
		// Skill indices start at 1 and follow the order in which icons are added.
		skillIcon.SetIcon(iconNumber, textureSize, count_ + 1);

		count_++;
	}

	private void OnClick(System.Collections.Generic.KeyValuePair<Vector3, int> pair) {	
		Vector3 pos = pair.Key;		
		// Uses the same default of 74 as the icon itself when textureSize is 0.
		float textureSize_ = 74;
		if (0 < textureSize) {
			textureSize_ = textureSize;
		}
		TooltipUI.Show(character_, pair.Value, pos.x, pos.y, textureSize_, alignment, 0);
	}
}
