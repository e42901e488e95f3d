/*
 * Shows a character reward popup with an icon, title and description. On close it opens the max
 * level popup in one of two modes, depending on whether a battle mode tutorial is pending.
 */
using UnityEngine;

public class TutorialCharRewardPopupUI : AbstractPopupUI<TutorialCharRewardPopupUI>
{
	public	UILabel		title;
	public  UILabel		desc;
	public	UISprite    bossSprite;

	public		static	void Show(int character, string strTitle, string strDesc) { instance.ShowPopup(character, strTitle, strDesc ); }

	void ShowPopup(int character, string strTitle, string strDesc)
	{
		gameObject.SetActive(true);

		AudioManager.PlaySFX("item_lottery", 0.0f); // 따로 소리 없는 lottery

		CommonUtil.SetCharacterIcon(bossSprite, character);

		title.text = strTitle;
		desc.text = strDesc;
	}

	void OnCloseRewardPopup()
	{
		gameObject.SetActive(false);
		// If any tutorial check passes, the max level popup opens with Show(false, true);
		// otherwise it opens with Show(true).
		if(CheckAfterClearTutorial())
		{
			MaxLevelPopupUI.instance.Show(false, true);
		}
		else
		{
			MaxLevelPopupUI.instance.Show(true);
		}
	}

	public bool CheckAfterClearTutorial()
	{
		// Checks the PvP, survival and boss tutorials in that order, each with its unlock stage,
		// and stops at the first match.
		if( CheckBattleModeTutorial(TUTORIAL_STEP.PVP_INFO, 20114, 3) || CheckBattleModeTutorial(TUTORIAL_STEP.SURVIVAL_INFO, 30114, 4) || CheckBattleModeTutorial(TUTORIAL_STEP.BOSS_INFO, 50114, 6))
		{
			return true;
		}

		return false;
	}

	private bool CheckBattleModeTutorial(TUTORIAL_STEP tutorialStep, int unlockStage, int hideAction)
	{
		// Returns true while the step is playing, or when it is not cleared and the player's stage
		// is past unlockStage. For PVP_INFO uncleared, stage 20115 passes and 20114 does not.
		if(FriendManager.IsTutorialPlaying(tutorialStep) || (!FriendManager.CheckTutorialCleared(tutorialStep) && FriendManager.myData.stage > unlockStage))
		{
			return true;
		}

		return false;
	}
}
