/*
 * Drives a chapter selector whose previous and next arrows wrap around. The stored chapter index
 * is one-based, and slot 0 of both name arrays is an empty placeholder. SetThemeIndex converts a
 * zero-based index, redraws the current label and the neighbouring icons, and sends "ClickTab" to
 * eventListener. The arrow handlers step the index with wraparound and pick a tooltip from the
 * player's stage progress; for chapter 6 the pick also depends on UnlockManager.isOpenHell. They
 * then send the same message and redraw.
 */
using UnityEngine;

public class UIDungeonTab : MonoBehaviour {
	public GameObject eventListener;

	//현재와 이전,다음 배경화면.
	public GameObject currentAreaInfo; 
	public UIButton uiButtonPrevArea;
	public UIButton uiButtonNextArea;

	public UILabel uiLabelCurrentArea;
	public UISprite uiSpriteCurrentAreaIcon;
	public UISprite uiSpriteNextAreaIcon;
	public UISprite uiSpritePrevAreaIcon;

	/// <summary>
	/// One-based chapter index that indexes both name arrays directly, so it must stay between 1
	/// and 6 to fit their length of 7.
	/// </summary>
	int mThemeIndex;

	// 수풀 / 늪지 / 암흑 / 화염 / 별 / 지옥
	string[] mAreaIconSpriteNameArr = new string[7]{string.Empty, "ico_nature", "ico_swamp", "ico_darkness", "ico_flame", "ico_star", "ico_hero2"};
	// 1챕터 / 2챕터 / 3챕터 / 4챕터 / 5챕터 / 6챕터
	string[] mAreaLabelTableNameArr = new string[7]{string.Empty, "CHAPTER1", "CHAPTER2", "CHAPTER3", "CHAPTER4", "CHAPTER5", "CHAPTER6"};

	public void SetThemeIndex(int themeIndex) {
		// Turns the caller's zero-based index into a chapter number, so 0 becomes chapter 1. Here
		// the listener hears after the redraw, while the click handlers notify it before.
		mThemeIndex = themeIndex + 1;
		UpdateUI();
		eventListener.SendMessage("ClickTab", mThemeIndex, SendMessageOptions.DontRequireReceiver);	
	}
	
	void UpdateUI() {
		uiButtonPrevArea.gameObject.SetActive(true);
		UpdatePrevAreaInfo();		
		uiButtonNextArea.gameObject.SetActive(true);				
		UpdateNextAreaInfo();		
		UpdateCurrrentAreaInfo();		
	}
	void UpdateCurrrentAreaInfo() {
		currentAreaInfo.gameObject.SetActive(true);
		uiLabelCurrentArea.text = Localization.Localize(mAreaLabelTableNameArr[mThemeIndex]);		
		// Places the icon to the left of the label: label centre minus half the measured width
		// minus a 40-unit gap. For example, a 200-wide label at x=0 puts the icon at x=-140.
		float uiLabelWidth = NGUIUtill.GetLabelWidth(uiLabelCurrentArea, 48);
		Vector3 spritePos = uiLabelCurrentArea.transform.localPosition;
		spritePos.x = uiLabelCurrentArea.transform.localPosition.x - uiLabelWidth/2 - 40;	
		uiSpriteCurrentAreaIcon.transform.localPosition = spritePos;
		CommonUtil.SetSprite( uiSpriteCurrentAreaIcon, mAreaIconSpriteNameArr[mThemeIndex]);
	}	
	/// <summary>
	/// Below 1 wraps to the last chapter; with 6 chapters, stepping back from 1 gives 6.
	/// </summary>
	int GetPrevIndex() {
		if(mThemeIndex-1 < 1)
			return CommonUtil.NumOfTheme;
		else return mThemeIndex-1;		
	}
	/// <summary>
	/// Past NumOfTheme wraps to 1; with 6 chapters, stepping forward from 6 gives 1.
	/// </summary>
	int GetNextIndex() {
		if(CommonUtil.NumOfTheme < mThemeIndex+1)
			return 1;
		else return mThemeIndex+1;		
	}
	void UpdatePrevAreaInfo() {
		CommonUtil.SetSprite( uiSpritePrevAreaIcon, mAreaIconSpriteNameArr[GetPrevIndex()]);
	}
	void UpdateNextAreaInfo() {
		CommonUtil.SetSprite( uiSpriteNextAreaIcon, mAreaIconSpriteNameArr[GetNextIndex()]);
	}	
	void OnClickNextArea(GameObject go) {
		Vector3 pos = this.transform.localPosition;
		TextAnchor position = TextAnchor.UpperCenter;		
		pos.y = 0;
		// Moves the position, with y zeroed, from the parent's local space to world space for the
		// tooltip.
		pos = transform.parent.TransformPoint(pos);

		// The index moves even onto a locked chapter, so locked chapters can still be browsed;
		// only the tooltip differs.
		mThemeIndex = GetNextIndex();
		if( IsThemeOpened(mThemeIndex) == false ) {
			if( mThemeIndex == 6) {
				if( UnlockManager.isOpenHell() ) TooltipUI.Show(Localization.Localize("LOBBY33"), string.Empty, pos.x, pos.y, 0, position, 3.0f, 0.0f);
				else TooltipUI.Show(Localization.Localize("KB_LOBBY1"), string.Empty, pos.x, pos.y, 0, position, 3.0f, 0.0f);
			} else {
				TooltipUI.Show(Localization.Localize("LOBBY33"), string.Empty, pos.x, pos.y, 0, position, 3.0f, 0.0f); //둘러보세요.
			}
		} else if( mThemeIndex == 6 ) {
			if( UnlockManager.isOpenHell() ) TooltipUI.Show(Localization.Localize("LOBBY37"), string.Empty, pos.x, pos.y, 0, position, 3.0f, 0.0f);
			else TooltipUI.Show(Localization.Localize("KB_LOBBY1"), string.Empty, pos.x, pos.y, 0, position, 3.0f, 0.0f);
		} else {
			// An ordinary unlocked chapter clears any tooltip left from an earlier step.
			TooltipUI.Hide();
		}

		eventListener.SendMessage("ClickTab", mThemeIndex, SendMessageOptions.DontRequireReceiver);	
		UpdateUI();
	}	
	void OnClickPrevArea(GameObject go) {
		Vector3 pos = this.transform.localPosition;
		TextAnchor position = TextAnchor.UpperCenter;		
		pos.y = 0;
		pos = transform.parent.TransformPoint(pos);

		mThemeIndex = GetPrevIndex();
		if( IsThemeOpened(mThemeIndex) == false ) {
			if( mThemeIndex == 6 ) {
				if( UnlockManager.isOpenHell() == false ) TooltipUI.Show(Localization.Localize("KB_LOBBY1"), string.Empty, pos.x, pos.y, 0, position, 3.0f, 0.0f);
				else TooltipUI.Show(Localization.Localize("LOBBY33"), string.Empty, pos.x, pos.y, 0, position, 3.0f, 0.0f);
			} else {
				TooltipUI.Show(Localization.Localize("LOBBY33"), string.Empty, pos.x, pos.y, 0, position, 3.0f, 0.0f); //둘러보세요.
			}
		} else if( mThemeIndex == 6 ) {
			if( UnlockManager.isOpenHell() ) TooltipUI.Show(Localization.Localize("LOBBY37"), string.Empty, pos.x, pos.y, 0, position, 3.0f, 0.0f);
			else TooltipUI.Show(Localization.Localize("KB_LOBBY1"), string.Empty, pos.x, pos.y, 0, position, 3.0f, 0.0f);
		} else {
			TooltipUI.Hide();
		}
		eventListener.SendMessage("ClickTab", mThemeIndex, SendMessageOptions.DontRequireReceiver);	
		UpdateUI();
	}

	bool IsThemeOpened(int themeIndex) {
		if(themeIndex == 1) return true; //1챕터는 막혀있지 않음.
		// stage/10000 gives the leading chapter part and stage % 100 gives the last two digits;
		// for example, 30015 gives 3 and 15.
		int stage0 = FriendManager.myData.stage/10000;
		int stage1 = FriendManager.myData.stage % 100;
		// Having the last stage of a chapter as the stage value opens the next one; for example,
		// chapter 3 with stage1 equal to NumOfStagePerTheme counts as 4.
		if(stage1 == CommonUtil.NumOfStagePerTheme)
			stage0++;
		stage0 = Mathf.Min(stage0, CommonUtil.NumOfTheme); //장별 클리어 가능 수 합보다 높아질수도 있잖아.
		return 	(stage0 >= themeIndex); //1~100까지는 현재 챕터에 속함. 장별로 클리어해야 장을 넘어갈 수 있음.
	}
}
