/*
 * Runs a boss level whose monster list is pulled from LevelRoundData every frame. Rounds advance
 * whenever all monsters are dead and spawning has finished, and either clearing the final round or
 * the player's death ends the level. Play time accumulates only while spawning has ended and
 * control is enabled.
 */
using NMSSSV;
using System.Collections;
using UnityEngine;

public class LevelManager_Boss : LevelManager
{
    private NmssSvFloat _elpasedPlayTime = new NmssSvFloat(0.0f);
    private bool _allMonsterDeadRoutineStarted = false;
    public float ElapsedPlayTime
    {
        get { return _elpasedPlayTime.Get(); }
    }

    protected override void Start()
    {
        base.Start();

        LevelUIManager.instance.ShowBossBerserkerTimer();
        LevelUIManager.instance.ShowBossWeeklyTimeBar();
    }

    protected override void Update()
    {
        if (!updateEnabled_)
            return;

        if (LevelUIManager.IsFading())
            return;

        // Refreshing the list every frame makes IsAllMonsterDead check the current round's mobs.
        _monsterAIList = LevelRoundData.instance.GetMobAIList();

        if (LevelRoundData.instance.IsMobRegenEnded() && isControlEnabled())
            UpdatePlayTime();

        /**
        @desc 플레이어 사망
        */
        if (GetMyPlayerAI().IsDead())
        {
            // The player's death also reports OnLevelClear, just as the final-round clear does.
            updateEnabled_ = false;
            isGameOver_ = true;
            LevelUIManager.instance.SendMessage("OnLevelClear");
            return;
        }

        /**
        @desc 몬스터가 전멸하고 리젠이 끝나면 다음라운드 시작
        */
        if (IsAllMonsterDead() && LevelRoundData.instance.IsMobRegenEnded())
        {
            if (!LevelRoundData.instance.IsFinalRound())
            {
                LevelRoundData.instance.StartMobRegen();
                GimmickManager.instance.DestroyAllGimmick();
            }
            else if (!_allMonsterDeadRoutineStarted)
            {
                // The flag stops the two-second routine from being started again on each following
                // frame while the final round stays empty.
                _allMonsterDeadRoutineStarted = true;
                StartCoroutine("AllMonsterDeadRoutine");
            }
        }
    }

    private void UpdatePlayTime()
    {
        _elpasedPlayTime.Set(_elpasedPlayTime.Get() + Time.deltaTime);
    }

    private IEnumerator AllMonsterDeadRoutine()
    {
        yield return new WaitForSeconds(2.0f);

        updateEnabled_ = false;
        isGameOver_ = true;

        LevelUIManager.instance.SendMessage("OnLevelClear");

        GimmickManager.instance.DestroyAllGimmick();
        LevelScoreData.instance.OnEndRound();
    }

    // public methdos are here~
    public override bool IsUpdateEnabled()
    {
        return updateEnabled_;
    }

    public override void AddScore(AI ai, int score)
    {
        // Only boss kills in Boss mode score, at a tenth of the value: a score of 1234 becomes
        // 123.4 before it goes to CommonUtil.RoundToInt.
        if (ai.IsBoss() == true && SharedData.GetGameMode() == GameMode.Boss)
            LevelScoreData.instance.AddBaseScore(CommonUtil.RoundToInt(score / 10.0f));
    }
}
