/*
 * Shows one character in a slot, using either a default or a special layout, and can cycle random
 * candidate pictures from the next grade. OnEnable or OnEnableSpecial activates one layout child
 * and caches its name label, level label and texture, so a SetData overload or SetQuestionGrade
 * must run after one of them. Each SetData first stops the random cycling, then fills the cached
 * widgets. SetQuestionGrade loads candidates into list_ and starts a coroutine that swaps the
 * picture and name once a second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TargetCharacterSlot : MonoBehaviour
{

	public GameObject objData_Default;
	public GameObject objData_Special;

	public UILabel uiLabelEnchant;
	public GameObject uiEnchant;
	public UIImageGauge uiGrade;
	/// <summary>
	/// Once OnEnableSpecial sets this, it is never cleared here, so later OnEnable calls keep
	/// re-entering the special layout.
	/// </summary>
	bool mSpecialMode = false;

	UITexture uiTextureCharacter;
	UILabel uiLabelName;
	UILabel uiLabelLevel;
	List<int> list_ = new List<int>();

	void OnEnable()
	{
		if (mSpecialMode) {
			OnEnableSpecial ();
			return;
		}
				
		if (objData_Default) {
			objData_Default.SetActive (true);
		}

		if (objData_Special) {
			objData_Special.SetActive (false);
		}

		// The default layout must have children named "Label_name", "Label_lv" and "Texture"; the
		// special layout is looked up the same way.
		uiLabelName = objData_Default.transform.FindChild ("Label_name").GetComponent<UILabel> ();
		uiLabelLevel = objData_Default.transform.FindChild ("Label_lv").GetComponent<UILabel> ();
		uiTextureCharacter = objData_Default.transform.FindChild ("Texture").GetComponent<UITexture> ();
	}

	public void OnEnableSpecial()
	{
		mSpecialMode = true;

		if (objData_Default) {
			objData_Default.SetActive (false);
		}
		
		if (objData_Special) {
			objData_Special.SetActive (true);
		}
		
		uiLabelName = objData_Special.transform.FindChild ("Label_name").GetComponent<UILabel> ();
		uiLabelLevel = objData_Special.transform.FindChild ("Label_lv").GetComponent<UILabel> ();
		uiTextureCharacter = objData_Special.transform.FindChild ("Texture").GetComponent<UITexture> ();
	}

	public void SetData(int id, string name)
	{
		// Stops any running random preview first so it cannot overwrite the picture set below a
		// second later.
		TrunoffRandomCharacterAnimetion ();

		if (null != uiLabelLevel) {
			uiLabelLevel.text = string.Empty;
		}

		if (null != uiEnchant) {
			uiEnchant.SetActive (false);
		}
		uiLabelName.text = name;
		uiGrade.SetCharacter (id);
		CommonUtil.SetCharacterTexture (uiTextureCharacter, id);

	}

	public void SetData(int id)
	{
		TrunoffRandomCharacterAnimetion ();

		if (null != uiLabelName) {
			uiLabelName.text = string.Empty;
		}

		if (null != uiLabelLevel) {
			uiLabelLevel.text = string.Empty;
		}

		if (null != uiEnchant) {
			uiEnchant.SetActive (false);
		}
		
		if (null != uiGrade) {
			uiGrade.gameObject.SetActive(false);
		}
		CommonUtil.SetCharacterTexture (uiTextureCharacter, id);
	}

	/// <summary>
	/// Shows everything: the name, the localized level prefix followed by the level, the grade
	/// gauge, and the enchant badge only when enchant is above zero. For example, enchant 3 shows
	/// the badge as the enchant prefix followed by 3, while the default 0 hides it.
	/// </summary>
	public void SetData(int id, string name, int level, int enchant = 0)
	{
		TrunoffRandomCharacterAnimetion ();

		uiLabelName.gameObject.SetActive (true);
		uiLabelName.text = name;
		
		uiLabelLevel.gameObject.SetActive (true);
		uiLabelLevel.text = Localization.Localize("PRIVETOR_COMMON_LEVEL") + level;

		if( enchant <= 0 ) {
			uiEnchant.SetActive( false );
		} else {
			uiEnchant.SetActive( true );
			uiLabelEnchant.text = Localization.Localize("PRIVETOR_COMMON_ENCHANT_LEVEL") + enchant;
		}
		
		uiGrade.gameObject.SetActive (true);
		uiGrade.SetCharacter (id);
		CommonUtil.SetCharacterTexture (uiTextureCharacter, id);
	}

	public void SetQuestionGrade(int nTargetChracterIdx)
	{
		// A grade of 0 or less, or of MAX_GRADE or more, returns before anything changes, so the
		// slot keeps whatever it showed before.
		int nCurrenceGrade = CharacterDataManager.GetCharacterGrade(nTargetChracterIdx);
		// max grade character or empty
		if( nCurrenceGrade <= 0 || CharacterDataManager.MAX_GRADE <=nCurrenceGrade ) return;

		// random character get on grade list
		list_ = CharacterDataManager.GetComposeCharacterListByGrade( nCurrenceGrade + 1);
		// Candidates come from the grade one above the target's. For a grade 2 target, the list
		// holds grade 3 characters.
		if (null != uiGrade) {
			uiGrade.gameObject.SetActive(true);
			uiGrade.SetQuestionCharacter(nTargetChracterIdx);
		}
		
		// The coroutine is started by name so that TrunoffRandomCharacterAnimetion can stop it
		// with the same string.
		StartCoroutine("startRandomCharacter");
	}

	void TrunoffRandomCharacterAnimetion()
	{
		list_ = null;
		StopCoroutine ("startRandomCharacter");
	}

	IEnumerator startRandomCharacter()
	{
		while( true )
		{
			// With an empty candidate list, the current picture and name stay and the loop only
			// waits.
			if( 0 != list_.Count ) {
				int rand_idx = Random.Range(0, list_.Count);
				int character_idx = list_[rand_idx];
				CommonUtil.SetCharacterTexture(uiTextureCharacter, character_idx);

				uiLabelName.text = CharacterDataManager.GetCharacterName(character_idx);
			}
			yield return new WaitForSeconds(1.0f);
		}
		
	}
}
