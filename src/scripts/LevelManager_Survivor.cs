/*
 * Runs the survival mode. Rounds advance when all monsters are dead and spawning has ended, with
 * an optional skip out of the first round. The final round sends the battle log to the server, and
 * the reply either ends the level or starts the next theme. Once a round's spawning is over,
 * powerUpTimer grows; after 55 seconds GetPowerUpRate turns positive, monsters flash and the
 * power-up panel is shown once per round. The player's death ends the level at once, and round
 * scores are committed through OnEndRound unless FriendManager reports a ZeroProfit punishment.
 */
using NMSSSV;
using System.Collections;
using UnityEngine;

public class LevelManager_Survivor : LevelManager
{
    /// <summary>
    /// bWaitNextRound blocks round handling during the four-second wait before the final routine.
    /// initialFlag records that the first round transition has already passed without a score
    /// commit.
    /// </summary>
    bool bWaitNextRound = false;
    float powerUpTimer = 0.0f;
    bool isPowerUp = false;
    bool initialFlag = false;

    protected override void Update()
    {
        if (!updateEnabled_)
            return;

        if (LevelUIManager.IsFading())
            return;

        _monsterAIList = LevelRoundData.instance.GetMobAIList();

        if (true == LevelRoundData.instance.IsMobRegenEnded())
        {
            if (GetPowerUpRate() > 0)
            {
                foreach (AI ai in _monsterAIList)
                {
                    // The colour alternates every 0.2 seconds. At 55.3 s the tick is 276, which is
                    // even, so red is 0.5; at 55.5 s the tick is 277 and red becomes 1.0.
                    int tickCount = Mathf.FloorToInt(powerUpTimer / 0.2f);

                    SkinnedMeshRenderer[] mentions = ai.GetRootGameObject().GetComponentsInChildren<SkinnedMeshRenderer>();


                    foreach (SkinnedMeshRenderer sr in mentions)
                    {
                        if (sr != null)
                        {
                            sr.material.color = new Color((tickCount % 2) != 0 ? 1.0f : 0.5f, 0.5f, 0.5f, 1);
                        }
                    }
                }

                // The panel is shown once per round, because isPowerUp is cleared on the next
                // round transition.
                if (isPowerUp == false)
                {
                    LevelUIManager.instance.ShowPowerUpPanel();
                    isPowerUp = true;
                }
            }

            powerUpTimer += Time.deltaTime;
        }

        /**
        @desc 플레이어 사망
        */
        if (GetMyPlayerAI().IsDead())
        {
            updateEnabled_ = false;
            isGameOver_ = true;

            LevelUIManager.instance.SendMessage("OnLevelClear");

            if( !FriendManager.CheckPunished(Punish.ZeroProfit) )
                LevelScoreData.instance.OnEndRound();

            return;
        }

        /**
        @desc 몬스터가 전멸하고 리젠이 끝나면 다음라운드 시작
        */
        if (IsAllMonsterDead() && LevelRoundData.instance.IsMobRegenEnded() && bWaitNextRound == false)
        {
            bool bSkipRound = false;

            if (!LevelRoundData.instance.IsFinalRound())
            {
                isPowerUp = false; //라운드가 넘어가면 다시 파워업 표시를 출력
                powerUpTimer = 0.0f;

                // 설계상 보스는 5라운드부터 등장 + ONESHOT이 SKIP아이템이면
                if (LevelRoundData.instance.IsFirstRound() == true && SharedData.CheckItemInfo(ONESHOT_ITEM_TYPE.SKIP) == true)
                {
                    // SkipRound(5) and the bonus happen only when leaving the first round while a
                    // SKIP one-shot item is held. The score commit below is then skipped.
                    bSkipRound = true;

                    // 추가점수 획득
                    LevelRoundData.instance.SkipRound(5);

                    if( !FriendManager.CheckPunished(Punish.ZeroProfit) )
                    {
                        LevelScoreData.instance.AddBonusScore(SharedData.initial_score);
                        LevelScoreData.instance.AddCoin(SharedData.initial_coin);
                    }
                }

                LevelRoundData.instance.StartMobRegen();
                GimmickManager.instance.DestroyAllGimmick();

                //라운드 이전에 죽었을 경우 온가르드로 점수 갱신이 되지 않도록 처리. 

                if (initialFlag == true && bSkipRound == false)
                {
                    if (!FriendManager.CheckPunished(Punish.ZeroProfit))
                    {
                        LevelScoreData.instance.OnEndRound();
                    }
                }
                else
                    initialFlag = true;
            }
            else
            {
                bWaitNextRound = true;

                // Invoke runs the end routine after four seconds, and bWaitNextRound stops this
                // branch from scheduling it again in the meantime.
                Invoke("AllMonsterDeadRoutine", 4.0f); //수정 19_06_01
            }
        }
    }

    void AllMonsterDeadRoutine()
    {
        bWaitNextRound = false; // 수정 19_06_01

        updateEnabled_ = false;
        // Clearing initialFlag means the first transition of the next theme again commits nothing.
        initialFlag = false;

        GimmickManager.instance.DestroyAllGimmick();

        BattleLogManager.Status();
        // The log is read into the query before LogClear empties it; onSuvivorLevelEnd handles the
        // reply.
        string query = "survivallevelend?p=" + BattleLogManager.LogString();
        WWWUtil.instance.Get(query, gameObject, "onSuvivorLevelEnd", "LoadTitle", true);
        BattleLogManager.LogClear();
    }

    void onSuvivorLevelEnd(string text)
    {
        string stageName = null;

        LitJson.JsonReader jreader = new LitJson.JsonReader(text);

        while (jreader.Read())
        {
            if (JsonUtil.IsPropertyToken(jreader))
            {
                if (JsonUtil.IsPropertyName(jreader, "stage_data"))
                {
                    StageDataManager.UpdateStageData(SharedData.stageIndex.ToString(), jreader, text);
                }
                else if (JsonUtil.IsPropertyName(jreader, "stage_name"))
                {
                    stageName = JsonUtil.GetValue(jreader);
                }
            }
        }

        // If the reply has no stage_name, the level ends; otherwise the next theme starts.
        if (string.IsNullOrEmpty(stageName))
        {
            isGameOver_ = true;

            LevelUIManager.instance.SendMessage("OnLevelClear");
        }
        else
        {
            // 다음 사이클로 진행!!
            LevelRoundData.instance.NextTheme();
        }
    }

    // public methods are here~
    public override bool IsUpdateEnabled()
    {
        return updateEnabled_;
    }

    public override void HumanBomb()
    {
        GetMyPlayerAI()._aniCtrl.SendEffectSignal("humanBomb_txt");

        // Stopping the coroutine first restarts the count. A second bomb during the first one
        // therefore gives ten new blasts: one at once, then one per second.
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
        // Returns zero for the first 55 seconds, then rises linearly: at 75 seconds it is (75 -
        // 55) / 100 = 0.2.
        if (powerUpTimer - 55f < 0f)
            return 0f;

        return (powerUpTimer - 55f) / 100f; //수정 19_06_01
	}
}
