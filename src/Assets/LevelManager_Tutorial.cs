using UnityEngine;
using System.Collections;

// 배틀 튜토리얼 (첫 접속 시 stageIndex 0).
// 설명 단계에서는 조작을 막고, 조작 단계(이동/공격/스킬/태그)가 끝나면 몬스터를 모두 잡은 뒤 다음 단계를 보여준다.
public class LevelManager_Tutorial : LevelManager
{
	// tutorialData.txt 의 배틀 튜토리얼 단계 (30 부터는 타이틀의 닉네임 입력)
	private const int FIRST_STEP = 1;
	private const int LAST_STEP = 29;

	private bool tutorialStarted_;
	private int waitingStep_ = -1;

	// 배틀 튜토리얼이 진행 중인 튜토리얼 (끝나면 타이틀로 돌아가 닉네임을 입력한다)
	protected override void Awake()
	{
		FriendManager.SetTutorialPlay(TUTORIAL_STEP.STAGE);
		base.Awake();
	}

	protected override void OnLoadLevelComplete()
	{
		base.OnLoadLevelComplete();

		if (!tutorialStarted_)
		{
			tutorialStarted_ = true;
			StartCoroutine("StartTutorialRoutine");
		}
	}

	private IEnumerator StartTutorialRoutine()
	{
		while (!updateEnabled_ || LevelUIManager.IsFading())
		{
			yield return null;
		}

		ShowStep(FIRST_STEP);
	}

	protected override void Update()
	{
		// 마지막 몬스터가 죽으면 base.Update 가 updateEnabled_ 를 끄므로 그 전에 본다
		if (waitingStep_ > 0 && updateEnabled_ && null != LevelRoundData.instance && LevelRoundData.instance.IsAllMonsterDead())
		{
			int step = waitingStep_;
			waitingStep_ = -1;
			ShowStep(step);
		}

		base.Update();
	}

	private void ShowStep(int step)
	{
		if (step < FIRST_STEP || step > LAST_STEP || isGameOver_)
		{
			TutorialUI.Hide();
			LockUserInput(false);
			return;
		}

		TutorialUI.Show(step, gameObject);
	}

	private void OnStepStart(TutorialData data)
	{
		LockUserInput(!IsPlayAction(data.action));

		if (data.action == TUTORIAL_TYPE.SKILL)
		{
			ShowSkillButtons();
		}
	}

	private void OnStepEnd(TutorialData data)
	{
		// MOVE 는 TutorialUI 가 바로 다음 단계를 보여준다
		if (data.action == TUTORIAL_TYPE.MOVE)
			return;

		if (IsPlayAction(data.action))
		{
			LockUserInput(false);
			waitingStep_ = data.next;
		}
		else
		{
			ShowStep(data.next);
		}
	}

	private static bool IsPlayAction(TUTORIAL_TYPE action)
	{
		switch (action)
		{
		case TUTORIAL_TYPE.FREE_MOVE:
		case TUTORIAL_TYPE.MOVE_DRAG:
		case TUTORIAL_TYPE.ATTACK:
		case TUTORIAL_TYPE.ATTACK_BOX:
		case TUTORIAL_TYPE.SKILL:
		case TUTORIAL_TYPE.TAG:
		case TUTORIAL_TYPE.FRIEND_TAG:
			return true;
		}
		return false;
	}

	// 플레이어 상태 스크립트(FreeMove)의 입력 잠금
	private void LockUserInput(bool bLock)
	{
		GameObject myPlayer = GetMyPlayer();
		if (null != myPlayer)
			myPlayer.BroadcastMessage("LockUserInput", bLock, SendMessageOptions.DontRequireReceiver);
	}

	// 튜토리얼 중에는 숨겨 두었던 스킬 버튼을 보여준다
	private void ShowSkillButtons()
	{
		if (null == LevelUIManager.instance)
			return;

		foreach (GameObject skillButton in LevelUIManager.instance.skillButtonList)
		{
			if (null != skillButton)
				skillButton.SetActive(true);
		}
	}
}
