/*
 * Fills a result panel from a JSON response, either for survivor mode or for boss mode. Each
 * public setter first switches between the round digits and the boss image. It then reads the JSON
 * token stream and picks out known property names, writes some of them to the shared player data,
 * and fills the labels. When the response flags a new best, two coroutines run side by side: one
 * shows the new-record object after a delay, and the other counts the total-score label up to the
 * new total. OnEnable caches the round-digit layout values, so it must run before
 * SetSurvivorResult.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public class GameModeResultPanel : MonoBehaviour {
    public BossIMG bossImg;
    /// <summary>
    /// Local x position of the round-digit group, cached in OnEnable and used as the base when the
    /// digits are shifted.
    /// </summary>
    private float roundSpriteOrgPos;
    /// <summary>
    /// One third of the tens digit's x scale; the group moves left by this amount when only one
    /// digit is shown.
    /// </summary>
    private float roundSpriteWidth;

    public GameObject newRecord;
    public GameObject roundSpriteObject;
    public UISprite roundSprite1;
    public UISprite roundSprite10;
    public UILabel labelRounds;

    public UILabel topLabel1;
    public UILabel topLabel2;
    public UILabel bottomLabel1;
    public UILabel bottomLabel2;
    public UILabel bottomLabel3;

    public UILabel topLabelStatic1;
    public UILabel topLabelStatic2;
    public UILabel bottomLabelStatic1;
    public UILabel bottomLabelStatic2;
    public UILabel bottomLabelStatic3;
    
    void OnEnable(){
        roundSpriteOrgPos = roundSpriteObject.gameObject.transform.localPosition.x;
        roundSpriteWidth = roundSprite10.gameObject.transform.localScale.x/3;
    }

    public void SetSurvivorResult(string text) {
        bossImg.gameObject.SetActive(false);
        roundSpriteObject.gameObject.SetActive(true);
        labelRounds.gameObject.SetActive(true);
        JsonReader jreader = new JsonReader(text);

        //declare score data
        int crystal = 0;
        int addCrystal = 0;
        int playCount = 0;
        int bestScore = 0;
        int totalScore = 0;
        bool isBest = false;
        MyData myData = FriendManager.myData;

        // Parsing the data
        while(jreader.Read()) {
            // Reads tokens up to the first ArrayEnd, so the scoreboard's contents are passed over
            // rather than matched against the property names below.
            if(JsonUtil.IsPropertyName(jreader, "scoreboard")) {
                while(jreader.Read()) {
                    if(jreader.Token == JsonToken.ArrayEnd) {
                        break;
                    }
                }
            }
            else if(JsonUtil.IsPropertyName(jreader, "points")) {
                //get your score 
                crystal = JsonUtil.GetValueInt(jreader);
            }
            else if(JsonUtil.IsPropertyName(jreader, "coin")) {
                //set my coin
                Plugins.thirdparty.trackCoin(JsonUtil.GetValueInt(jreader));
                myData.coin = JsonUtil.GetValueInt(jreader);
            }
            else if(JsonUtil.IsPropertyName(jreader, "addcoin")) {
                //get added coin 
                addCrystal = JsonUtil.GetValueInt(jreader);
                // The crystal gain is reported as an event as soon as it is read, before any UI is
                // set.
                Plugins.GameCenter.ReportEvent(IAP.eEvent.GET_CRYSTAL,addCrystal);
            }
            else if(JsonUtil.IsPropertyName(jreader, "play_cnt")) {
                //get played count
                playCount = JsonUtil.GetValueInt(jreader);
            }
            else if(JsonUtil.IsPropertyName(jreader, "unread_msg_cnt")) {
                //my unread msg
                myData.unread_msg = JsonUtil.GetValueInt(jreader);
            }
            else if(JsonUtil.IsPropertyName(jreader, "mission_list")) {
                //update my mission list
                MissionManager.UpdateMissionList(jreader, true, true, false);
            }
            else if(JsonUtil.IsPropertyName(jreader, "survival_score")) {
                //set my total score
                myData.survival_score = JsonUtil.GetValueInt(jreader);
            }
            else if(JsonUtil.IsPropertyName(jreader, "best_score")) {
                //get best score
                bestScore = JsonUtil.GetValueInt(jreader);
            }
            else if(JsonUtil.IsPropertyName(jreader, "total_score")) {
                //get total score
                totalScore = JsonUtil.GetValueInt(jreader);
            }
            else if(JsonUtil.IsPropertyName(jreader, "best_score_yn")) {
                //check the record is best
                isBest = JsonUtil.GetValueBoolean(jreader);
            }
        }

        // Setting the UI
        topLabelStatic1.text = Localization.LocalizeStaticCDN ("COMMON3");
        topLabelStatic2.text = Localization.LocalizeStaticCDN ("SCENEBASE72");
        bottomLabelStatic1.text = Localization.LocalizeStaticCDN ("SCENEBASE73");
        bottomLabelStatic2.text = Localization.LocalizeStaticCDN ("SCENEBASE36");
        bottomLabelStatic3.text = Localization.LocalizeStaticCDN ("SCENEBASE11");

        var topL1 = topLabel1;
        var topL2 = topLabel2;
        var bottomL1 = bottomLabel1;
        var bottomL2 = bottomLabel2;
        // The best score is shown in every case, whether or not this run set a new record.
        topL2.text = CommonUtil.GetNumFromLanguage(bestScore);
        // Parsing is finished by this point, so when isBest is set this assignment replaces any
        // survival_score read from the response.
        if(isBest) {
            // Update the records
            myData.survival_score = totalScore;

            StartCoroutine(PlayNewRecord());
            // Counts the label from the total before this run up to the new total. For example,
            // totalScore 1500 and crystal 300 count from 1200 to 1500.
            StartCoroutine(UpdateTotalScoreRoutine(totalScore-crystal, totalScore, bottomL1));
        }
        else {
            bottomL1.text = totalScore.ToString();
        }

        var bottomL3 = bottomLabel3;


        // set rounds
        int rounds = LevelRoundData.instance.GetCurrentRound();
        // The tens digit is shown only for round 10 and above.
        roundSprite10.gameObject.SetActive(rounds >= 10 ? true: false);
        if(roundSprite10.gameObject.activeSelf){
            // The sprite name is built from the tens digit; for example, round 27 gives "c_2" here
            // and "c_7" for the ones digit.
            CommonUtil.SetSprite(roundSprite10, "c_"+(rounds/10), 1f, true);
        }
        CommonUtil.SetSprite(roundSprite1, "c_"+(rounds%10), 1f, true);
        Vector3 orgpos = roundSpriteObject.gameObject.transform.localPosition;
        // With one digit the group moves left by roundSpriteWidth. For example, an original x of
        // 40 and a tens scale of 60 give a width of 20, so x becomes 20.
        orgpos.x = roundSpriteOrgPos - (rounds >= 10 ? 0 : roundSpriteWidth);
        roundSpriteObject.gameObject.transform.localPosition =orgpos;

  
        topL1.text = CommonUtil.GetNumFromLanguage(crystal);
        bottomL2.text = playCount.ToString();
        bottomL3.text = CommonUtil.GetNumFromLanguage(addCrystal);
        Vector2 size = CommonUtil.CalculatePrintedSize(bottomL3);

        // Records survivor as the behaviour to use when the lobby is next entered.
        SharedData.lobbyEnterBehavior = LobbyEnterBehavior.Survivor;
        NMLog.GameEnd(addCrystal);
    }

    /// <summary>
    /// Sets the label to "0" at once and leaves it there when next is 0. Otherwise it waits half a
    /// second, then lerps from prev to next. Because the timer grows at half the frame time, the
    /// count takes about two seconds. The value is written before the timer check, and Mathf.Lerp
    /// clamps t to 1, so the last frame shows exactly next.
    /// </summary>
    IEnumerator UpdateTotalScoreRoutine(int prev, int next, UILabel label){
        float timer = 0.0f;
        label.text = "0";
        if(next == 0)
            yield break;
        yield return new WaitForSeconds(0.5f);
        AudioManager.PlaySFX("record_count");
        while(true){
            timer += Time.deltaTime * 0.5f;
            label.text = CommonUtil.GetNumFromLanguage((int)Mathf.Lerp(prev, next, timer));
            if(timer >= 1.0f)
            {
                break;
            }
            yield return 0;
        }
    }
    
    /// <summary>
    /// The sound starts at once, and the new-record object appears two seconds later.
    /// </summary>
    IEnumerator PlayNewRecord(){
        AudioManager.PlaySFX("record_best", 2.5f);
        yield return new WaitForSeconds(2.0f);
        newRecord.gameObject.SetActive(true);
    }
    
    /// <summary>
    /// Boss-mode counterpart of SetSurvivorResult. It shows the boss image for the player's stored
    /// boss_id, reads a smaller set of keys, and shows play time in place of the crystal gain.
    /// </summary>
    public void SetBossResult(string text) {
        bossImg.gameObject.SetActive(true);
        roundSpriteObject.gameObject.SetActive(false);
        labelRounds.gameObject.SetActive(false);
        bossImg.noInfoSetBoss((BOSS_ID)FriendManager.myData.boss_id);


        // declare score data
        JsonReader jreader = new JsonReader(text);
        int playCount = 0;
        int totalScore = 0;
        int crystal = 0;
        float playTime = 0.0f;
        int bestScore = 0;
        bool isBest = false;

        // Read the result
        while(jreader.Read()) {
            if(JsonUtil.IsPropertyName(jreader, "now")) {
            }
            else if(JsonUtil.IsPropertyName(jreader, "unread_msg_cnt")) {
                FriendManager.myData.unread_msg = JsonUtil.GetValueInt(jreader);
            }
            else if(JsonUtil.IsPropertyName(jreader, "play_cnt")) {
                //get play count
                playCount = JsonUtil.GetValueInt(jreader);
            }
            else if(JsonUtil.IsPropertyName(jreader, "total_score")) {
                //get total score
                totalScore = JsonUtil.GetValueInt(jreader);
            }
            else if(JsonUtil.IsPropertyName(jreader, "points")) {
                //get score
                crystal = JsonUtil.GetValueInt(jreader);
            }
            else if(JsonUtil.IsPropertyName(jreader, "best_score")) {
                //get best score
                bestScore = JsonUtil.GetValueInt(jreader);
            }
            else if(JsonUtil.IsPropertyName(jreader, "best_score_yn")) {
                //check the record is best
                isBest = JsonUtil.GetValueBoolean(jreader);
            }
        }

        // Assumes the current level manager is a LevelManager_Boss. Its elapsed time is split into
        // whole minutes and seconds; for example, 125.7 gives 2 and 5, shown as "02:05".
        playTime = (LevelManager.instance as LevelManager_Boss).ElapsedPlayTime;
        int mins = (int)(playTime / 60.0f);
        int secs = (int)(playTime % 60.0f);

        // Update UI
        topLabelStatic1.text = Localization.LocalizeStaticCDN ("COMMON3");
        topLabelStatic2.text = Localization.LocalizeStaticCDN ("SCENEBASE72");
        bottomLabelStatic1.text = Localization.LocalizeStaticCDN ("SCENEBASE73");
        bottomLabelStatic2.text = Localization.LocalizeStaticCDN ("SCENEBASE36");
        bottomLabelStatic3.text = Localization.LocalizeStaticCDN ("SCENEBASE24");

        var topL1 = topLabel1;
        var topL2 = topLabel2;
        var bottomL1 = bottomLabel1;
        var bottomL2 = bottomLabel2;
        var bottomL3 = bottomLabel3;
        if(isBest) {
            // Update the records
            FriendManager.myData.boss_score = totalScore;

            StartCoroutine(PlayNewRecord());
            StartCoroutine(UpdateTotalScoreRoutine(totalScore-crystal, totalScore, bottomL1));

        }
        else {
            bottomL1.text = totalScore.ToString();
        }

        topL1.text = CommonUtil.GetNumFromLanguage(crystal);
        bottomL3.text = string.Format("{0:00}:{1:00}", mins, secs);
        bottomL2.text = CommonUtil.GetNumFromLanguage(playCount);
        topL2.text = CommonUtil.GetNumFromLanguage(bestScore);

        // Boss mode logs the game end with 0 in place of a crystal gain.
        NMLog.GameEnd(0);
    }

}
