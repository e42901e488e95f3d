/*
 * Runs the event survival mode. Rounds advance when all monsters are dead and spawning has ended.
 * The level clears through OnGameover when every key monster is dead in the last round or when the
 * final round is emptied. The player's death doesn't end the level here: it stops update and
 * control and asks the UI for the revival timer.
 */
using NMSSSV;
using System.Collections;
using UnityEngine;

public class LevelManager_Survivor_Event : LevelManager
{
    bool bWaitNextRound = false;
    float powerUpTimer = 0.0f;
    protected override void Update()
    {
        if (LevelUIManager.IsFading())
            return;

        if (!updateEnabled_)
            return;

        _monsterAIList = LevelRoundData.instance.GetMobAIList();

        int now = LevelRoundData.instance.GetCurrentRound();
        int end = LevelRoundData.instance.GetTotalRound();

        /**
        @desc 플레이어 사망
        */
        if (GetMyPlayerAI() != null && GetMyPlayerAI().IsDead() && controlEnabled_)
        {
            // Both flags are cleared here, so SetRevivalTime is sent only once for this death.
            updateEnabled_ = false;
            controlEnabled_ = false;

            LevelUIManager.instance.SendMessage("SetRevivalTime");
            return;
        }
        /**
        @desc key 몬스터가 전멸하고 마지막 라운드시 클리어 표시
        */

        if (LevelRoundData.instance.IsAllKeyMonsterDeadFromDataList() == true && end == now)
            OnGameover();
        /**
        @desc 몬스터가 전멸하고 리젠이 끝나면 다음라운드 시작
        */
        else if (IsAllMonsterDead() && LevelRoundData.instance.IsMobRegenEnded() && bWaitNextRound == false)
        {
            bool flag = false;

            if (!LevelRoundData.instance.IsFinalRound())
            {

                powerUpTimer = 0.0f;

                LevelRoundData.instance.StartMobRegen();
                GimmickManager.instance.DestroyAllGimmick();

                // With flag false, each non-final transition commits the round score.
                if (flag == false)
                {

                    LevelScoreData.instance.OnEndRound();
 
                }
            }
            else
            {
                OnGameover();
            }
        }
    }

    void OnGameover()
    {
        bWaitNextRound = false;

        if (Time.timeScale < 0.0f)
            return;

        // Returning here leaves updateEnabled_ set, so Update calls OnGameover again on the next
        // frame.
        if (null == PlayerTargetCamera.instance)
            return;

        updateEnabled_ = false;
        controlEnabled_ = false;

        LevelUIManager.instance.SetMoveTarget(null);
        LevelUIManager.instance.SetMonsterTarget(null);

        AudioManager.PlaySFX("Stage_Clear_start",0f);

        PlaySuccessAnimation(GetMyPlayer());

        isGameOver_ = true;
        // Slows the game to half speed for the clear.
        Time.timeScale = 0.5f;

        LevelUIManager.instance.SendMessage("OnLevelClear");

        GimmickManager.instance.DestroyAllGimmick();

        // 결과화면 변경
        LevelScoreData.instance.OnEndRound();
    }

    // public methods are here~
    public override bool IsUpdateEnabled()
    {
        return updateEnabled_;
    }

    public override void HumanBomb()
    {
        GetMyPlayerAI()._aniCtrl.SendEffectSignal("humanBomb_txt");

        StopCoroutine("HumanBombCoroutine");
        StartCoroutine("HumanBombCoroutine");
    }

    private IEnumerator HumanBombCoroutine()
    {
        for (int i = 0; i < 10; i++)
        {
            GetMyPlayerAI().ExplodeHumanBomb();
            yield return new WaitForSeconds(1.0f);
        }

        yield break;
    }

    public override float GetPowerUpRate()
    {
     
        if (powerUpTimer - 55f < 0f)
            return 0f;

        return (powerUpTimer - 55f) / 100f; //수정 19_06_01
    }

    protected override void PlaySuccessAnimation(GameObject characterObj)
    {
        Animation anim = characterObj.GetComponentInChildren<Animation>();

        if (anim == null)
            return;

        anim.Play("succ");
        // CompleteOthers starts the wait clip only after succ finishes, so the character idles
        // after the success pose.
        anim.PlayQueued("wait", QueueMode.CompleteOthers);
    }
}
