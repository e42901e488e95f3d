/*
 * Runs the Games lobby screen for the three ranked modes (survivor, PVP, boss). It picks the
 * active mode from a UI_GAME_MODE event, swaps the per-mode panels and label references, and asks
 * the server once per mode for the player's own rank. It then fills the league panel, the reward
 * preview and the ranking list. Enabling the component sets updateUI_, so the next Update calls
 * SendGetMyRankInfo, whose reply goes through onSuccessMyData into a per-mode GamesInfo and on to
 * OnGetRankFinished for rendering. The list is either a paged server ranking
 * (onSuccessRequestPage, then LoadRankList) or a friends ranking built locally. Shared state is
 * the static currentGameMode, the label fields bound by SetModeData, packetName, cur_page_ and
 * requestState_.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

[SceneMainAttribute(LobbyScene.Games)]
public class GamesMain : SceneMain<GamesMain>
{
    /// <summary>
    /// Integer states held in requestState_. None lets a new page request go out. Prev and Next
    /// mark a request in flight, and Prev also makes LoadRankList send ScrollTo once the page
    /// arrives.
    /// </summary>
    struct RequestRankPage
    {
        public const int None = 0;              // 요청 없음 
        public const int Prev = 1;              // 이전 페이지 요청 
        public const int Next = 2;              // 다음 페이지 요청 
    }

	/// <summary>
	/// Static, so the chosen mode outlives this instance. Its int value is used directly as an
	/// index into titleSprite and modeData.
	/// </summary>
	public static GAME_MODE currentGameMode;
	
    public UILabel						coinLabel;
    public UILabel						cashLabel;
    /// <summary>
    /// titleSprite and modeData are parallel arrays indexed by (int)GAME_MODE. SetModeData loops
    /// over modeData.Length and indexes titleSprite with the same i, so titleSprite must have at
    /// least as many entries.
    /// </summary>
    public GameObject[]		            titleSprite;
    public GameObject[]		            modeData;
    public UILabel resetTimeLable;
    //랭킹
    public GameObject rankList;
    // 발표보상
    public GameObject rewardList;
    public GameObject leagueNotAvailable;
    public LeagueReward leagueReward;
    public UICustomCheckbox totalRankCheckbox;
	// 모드상세
	private UILabel						chargeLifeLabel;
	private UILabel						lifeLabel;
	private UILabel						playCountLabel;
	private UILabel						rankLabel;
	private UILabel						rankStaticLabel;
	private UILabel						scoreLabel;
	private UILabel						totalScoreLabel;
	private UILabel						winLabel;
	private UILabel						winStreakLabel;

    //UI추가
    public UserLeagueInfoWindow leagueInfo;
    public GamesReward rewardDataList_;
    public GameObject buttonResetTimeDesc;
    public ResetProgress progress;
    public GameObject buttonPVPShop;
    public GameObject buttonSurvivorShop;
    public GameObject buttonBossShop;
    /// <summary>
    /// One cache per mode, chosen by GetCurrentInfo. Because the caches survive mode switches, data
    /// fetched once for a mode is reused when packetCheckHash_ says it has already loaded.
    /// </summary>
    private GamesInfo pvpInfo = new GamesInfo();
    private GamesInfo survivorInfo = new GamesInfo();
    private GamesInfo bossInfo = new GamesInfo();
    
    /// <summary>
    /// Set by OnEnable and ToggleRanking and consumed once by Update, so a refresh runs on the next
    /// frame and at most once per frame however many times it was requested.
    /// </summary>
    bool updateUI_ = false;
    /// <summary>
    /// Listener registered in OnEnable for UI_GAME_MODE. The mode arrives boxed under the "param"
    /// key, which ClickPVP fills with a GAME_MODE value.
    /// </summary>
    void OnSelectMode(CustomEventObj evt)
    {
        // Hides panels left over from the previous mode before the new one is bound.
        leagueNotAvailable.gameObject.SetActive(false);
        leagueReward.gameObject.SetActive(false);

        Int32 mode = (int)evt.arguments["param"];
        currentGameMode = (GAME_MODE)mode;

        // SetModeData activates the mode panel and binds its labels; ClickLeagueInfo then hides
        // every mode panel again. The net result is that the mode title shows alongside the league
        // info panel.
        SetModeData(true);

        ClickLeagueInfo();
       
        // Started by name so that OnDisable can stop it with the same string.
        StartCoroutine("UpdateTime");
    }

    /// <summary>
    /// 모드별 데이터를 업데이트 한다. 
    /// </summary>
    /// <param name="first"></param>
    void SetModeData(bool first = false)
    {
        // Shows the title and panel whose index equals the mode and hides the rest. The panel is
        // activated before GetComponentInChildren runs below, because that call skips inactive
        // objects by default.
        for (int i = 0; i < modeData.Length; i++)
        {
            if (i == (int)currentGameMode)
            {
                titleSprite[i].SetActive(true);
                modeData[i].SetActive(true);
            }
            else
            {
                titleSprite[i].SetActive(false);
                modeData[i].SetActive(false);
            }
        }
        
        switch (currentGameMode)
        {
            case GAME_MODE.SURVIVOR:
                // stageIndex is set per mode. For boss it is offset from the boss id: boss_id 8003
                // gives 8003 - 8000 + 70101 = 70104.
                SharedData.stageIndex = 1;
                // packetName carries the player's league grade for this mode. UpdateList and the
                // page requests append "&page=N" to it.
                packetName = "getsurvivalranklist?league=" + FriendManager.myData.survival_league_grade;
                SurvivorLabel script_0 = modeData[(int)currentGameMode].GetComponentInChildren<SurvivorLabel>();
                
                lifeLabel = script_0.lifeLabel;
                playCountLabel = script_0.playCountLabel;
                rankStaticLabel = script_0.rankStaticLabel;
                rankLabel = script_0.rankLabel;
                scoreLabel = script_0.scoreLabel;
                totalScoreLabel = script_0.totalScoreLabel;
                // isRewardConfirm slots are set per mode: PVP 0, survivor 1, boss 2.
                GameModeMain.isRewardConfirm[1] = true;
                break;


            case GAME_MODE.PVP:
                SharedData.stageIndex = 101;
                packetName = "getpvpranklist?league=" + FriendManager.myData.pvp_league_grade;
                PVPLabel script_1 = modeData[(int)currentGameMode].GetComponentInChildren<PVPLabel>();
                chargeLifeLabel = script_1.chargeLifeLabel;
                lifeLabel = script_1.lifeLabel;
                playCountLabel = script_1.playCountLabel;
                rankStaticLabel = script_1.rankStaticLabel;
                rankLabel = script_1.rankLabel;
                totalScoreLabel = script_1.scoreLabel;
                winLabel = script_1.winLabel;
                winStreakLabel = script_1.winStreakLabel;
                // The charge timer returns remaining seconds. A positive value is formatted, and
                // zero or less shows "-".
                int chargeTime = TimerManager.instance.UpdatePVPChargeTimer();

                if (chargeTime > 0)
                {
                    chargeLifeLabel.text = TimerManager.GetTimeString(chargeTime);
                }
                else
                {
                    chargeLifeLabel.text = "-";
                }

                GameModeMain.isRewardConfirm[0] = true;
            break;


            case GAME_MODE.BOSS:
                SharedData.stageIndex = FriendManager.myData.boss_id - 8000 + 70101;
                packetName = "getbossranklist?league=" + FriendManager.myData.boss_league_grade;
                BossModeLabel script_2 = modeData[(int)currentGameMode].GetComponentInChildren<BossModeLabel>();
                chargeLifeLabel = script_2.chargeLifeLabel;
                lifeLabel = script_2.lifeLabel;
                playCountLabel = script_2.playCountLabel;
                rankStaticLabel = script_2.rankStaticLabel;
                rankLabel = script_2.rankLabel;
                scoreLabel = script_2.scoreLabel;
                totalScoreLabel = script_2.totalScoreLabel;
                GameModeMain.isRewardConfirm[2] = true;
            break;
        }

        // 모드가 바뀌면 화면을 지운다. 
        rankList.SendMessage("ClearList");
    }
    /// <summary>
    /// Holds each mode whose my-rank reply came back with is_available true. Later visits to that
    /// mode skip the network and render from the cached GamesInfo.
    /// </summary>
    HashSet<GAME_MODE> packetCheckHash_ = new HashSet<GAME_MODE>();
    /// <summary>
    /// Base query for the paged server ranking, set per mode in SetModeData.
    /// </summary>
    string packetName;
    
    // 현재모드 정보를 요청한다. 
    public void SendGetMyRankInfo()
    {
        // 이미 요청한적이 있다면 패스 
        if (packetCheckHash_.Contains(currentGameMode) == true)
        {
            OnGetRankFinished();
            return;
        }

        string packet = string.Empty;
        switch (currentGameMode)
        {
            case GAME_MODE.SURVIVOR: packet = "getsurvivalrank"; break;
            case GAME_MODE.PVP: packet = "getpvprank"; break;
            case GAME_MODE.BOSS: packet = "getbossrank"; break;
            default: return;
        }

        WWWUtil.instance.Get(packet, gameObject, "onSuccessMyData", "LoadTitle", true, true);
    }
    /// <summary>
    /// requestState_ is reset so that a page request still pending when the object was disabled
    /// does not block paging forever. Setting updateUI_ defers the rank request and UI refresh to
    /// the next Update.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        requestState_ = RequestRankPage.None;

        SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_GAME_MODE, gameObject, "OnSelectMode");
        MissionSuccessPopupUI.instance.Show();

        updateUI_ = true;
    }
    /// <summary>
    /// The reward table is loaded up front because SetReward and ShowLeagueReward read it as soon
    /// as rank data arrives.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        rewardDataList_.LoadData();
    }
	/// <summary>
	/// Stops the one-second label refresh loop started by OnSelectMode and hides the league reward
	/// popup.
	/// </summary>
	void OnDisable()
	{
		StopCoroutine("UpdateTime");
        leagueReward.gameObject.SetActive(false);
	}

    void OnBack()
    {

    }
    /// <summary>
    /// Consumes the one-shot flag: it clears the flag first, then requests rank info (possibly
    /// served from cache) and refreshes currency and progress.
    /// </summary>
    void Update()
    {
        if (updateUI_ == true)
        {
            updateUI_ = false;
            SendGetMyRankInfo(); 
            UpdateUI();
        }
    }
    /// <summary>
    /// Writes cash, coin and shop visibility from the shared player data. Negative cash shows "-".
    /// Exactly one of the three shop buttons is visible when the mode is one of the three, and none
    /// otherwise.
    /// </summary>
    void UpdateMyData()
    {
        MyData userData = FriendManager.myData;

        if (userData.cash >= 0) { cashLabel.text = CommonUtil.GetNumFromLanguage(userData.cash); }
        else { cashLabel.text = "-"; }
        coinLabel.text = CommonUtil.GetNumFromLanguage(userData.coin);

        buttonPVPShop.SetActive(currentGameMode == GAME_MODE.PVP);
        buttonSurvivorShop.SetActive(currentGameMode == GAME_MODE.SURVIVOR);
        buttonBossShop.SetActive(currentGameMode == GAME_MODE.BOSS);
    }
    void UpdateUI()
    {
        UpdateMyData();
        // Feeds the league cooldown and remaining data from TimerManager into the reset progress
        // bar.
        progress.SetProgress(TimerManager.instance.league_cooltime, TimerManager.instance.leagueRemainData);
    }
	/// <summary>
	/// Refreshes life counters every second until OnDisable stops it. Survivor shows current and
	/// max life, and PVP also shows the recharge countdown. Boss does nothing here, since its
	/// labels are written in OnGetRankFinished.
	/// </summary>
	IEnumerator UpdateTime()
	{
		int			remainTime;

		while(true)
		{
			switch(currentGameMode)
			{
				case GAME_MODE.SURVIVOR:
					lifeLabel.text = string.Format("{0}/{1}", FriendManager.myData.survivor_life, FriendManager.myData.max_survivor_life);
				break;
				
				case GAME_MODE.PVP:
					remainTime = TimerManager.instance.UpdatePVPChargeTimer();

					if (remainTime > 0)
					{
						chargeLifeLabel.text = TimerManager.GetTimeString(remainTime);
					}
					else
					{
						chargeLifeLabel.text = "-";
					}

					lifeLabel.text = string.Format("{0}/{1}", FriendManager.myData.pvp_life, FriendManager.myData.max_pvp_life);
				break;

				case GAME_MODE.BOSS:
				break;
			}
			
			yield return new WaitForSeconds(1.0f);
		}
	}
    /// <summary>
    /// 내데이터를 요청받는다. 
    /// </summary>
    /// <param name="text"></param>
    public void onSuccessMyData(string text)
    {
        JsonReader reader = new JsonReader(text);

        while (reader.Read())
        {
            if (reader.Token == JsonToken.PropertyName)
            {
                if (JsonUtil.IsPropertyName(reader, "myrank") == true) { LoadMyRank(reader); }
                else if (JsonUtil.IsPropertyName(reader, "pvp_info") == true) { LoadPVPInfo(reader); }
                else if (JsonUtil.IsPropertyName(reader, "is_available") == true) { gameAvailable = JsonUtil.GetValueBoolean(reader); }
                else if (JsonUtil.IsPropertyName(reader, "down_notice_yn") == true)
                {
                    GamesInfo info = GetCurrentInfo();
                    info.league_down = JsonUtil.GetValueBoolean(reader);
                }
            }
        }

        // When the league is unavailable, the mode is not cached and OnGetRankFinished is skipped,
        // so the next SendGetMyRankInfo for this mode asks the server again.
        if (gameAvailable == false)
        {
            leagueNotAvailable.gameObject.SetActive(true);
        }
        else
        {
            packetCheckHash_.Add(currentGameMode);
            OnGetRankFinished();
        }

    }
    /// <summary>
    /// A field rather than a local: a reply without is_available keeps the value from the previous
    /// reply.
    /// </summary>
    private bool gameAvailable = true;

    // 리그보상 UI에 등급 변경을 노출시킨다. 
    void CheckLeagueReward()
    {
        GamesInfo info = GetCurrentInfo();

        if (
            (currentGameMode == GAME_MODE.SURVIVOR && FriendManager.myData.has_survival_reward == true) ||
            (currentGameMode == GAME_MODE.PVP && FriendManager.myData.has_pvp_reward == true) ||
            (currentGameMode == GAME_MODE.BOSS && FriendManager.myData.has_boss_reward == true) ||
            info.league_down
            )
        {
            info.league_down = false;
            ShowLeagueReward();
        }
    }

    /// <summary>
    /// Points the reward table at last season's rank so GetCurrentReward looks up rewards for the
    /// previous league. It then credits those rewards to the local player data, fills and shows the
    /// popup, and finally restores the current season's rank data.
    /// </summary>
    void ShowLeagueReward()
    {
        GamesInfo info = GetCurrentInfo();

        // Rank percentile as a float, for example prev_rank 25 of prev_user_cnt 200 gives 2500 /
        // 200 = 12.5. With prev_user_cnt 0 the float division gives Infinity, or NaN if prev_rank
        // is also 0; it does not throw.
        rewardDataList_.SetRankData(info.prev_rank, Convert.ToSingle(info.prev_rank * 100) / Convert.ToSingle(info.prev_user_cnt), info.prev_play_cnt);

        GamesRewardData participationReward = null;
        GamesRewardData rankReward = null;
        rewardDataList_.GetCurrentReward(ref participationReward, ref rankReward, currentGameMode, GetPrevLeague());

        //보상 지급
        if (rankReward != null && rankReward.type.Length > 0 && rankReward.qty.Length > 0)
        {
            REWARD_TYPE itemType = (REWARD_TYPE)rankReward.type[0];

            if (itemType == REWARD_TYPE.HONOR_POINT)
                FriendManager.myData.honor_pnt += rankReward.qty[0];
            else if (itemType == REWARD_TYPE.SURVIVAL_POINT)
                FriendManager.myData.conquest_pnt += rankReward.qty[0];
            else if (itemType == REWARD_TYPE.PVP_POINT)
                FriendManager.myData.victory_pnt += rankReward.qty[0];
        }
        
        // Participation rewards add CASH, COIN or STAMINA (into life). UpdateMyData refreshes the
        // currency labels only in this branch.
        if (participationReward != null && participationReward.type.Length > 0 && participationReward.qty.Length > 0)
        {
            REWARD_TYPE itemType = (REWARD_TYPE)participationReward.type[0];

            if (itemType == REWARD_TYPE.CASH)
                FriendManager.myData.cash += participationReward.qty[0];
            else if (itemType == REWARD_TYPE.COIN)
                FriendManager.myData.coin += participationReward.qty[0];
            else if (itemType == REWARD_TYPE.STAMINA)
                FriendManager.myData.life += participationReward.qty[0];

            UpdateMyData();
        }

        // The current season's rank is used for the log and for restoring the reward table below,
        // while the popup shows prev_rank.
        float rate = Convert.ToSingle(info.rank * 100) / Convert.ToSingle(info.user_cnt);
        NMLog.GameModeReward(currentGameMode, participationReward, rankReward, info.rank, rate);

        string rank_sprite = string.Empty;
        string rank_label = string.Empty;
        string participation_sprite = string.Empty;
        string participation_label = string.Empty;
        // Both helpers fill the sprite and label through ref and fall back to a mode-default
        // sprite with the REWARD0 text when the reward is null.
        SetRewardInfo(rankReward, ref rank_sprite, ref rank_label);
        SetParticipationInfo(participationReward, ref participation_sprite, ref participation_label);

        leagueReward.SetRewardInfo(info.prev_rank, rank_sprite,
                                    rank_label, participation_sprite, participation_label);
        leagueReward.UpdateLeagueInfo();
        leagueReward.gameObject.SetActive(true);
        
        // Puts the reward table back on the current rank after the previous-season lookup at the
        // top of this method.
        if (rewardDataList_ != null)
            rewardDataList_.SetRankData(info.rank, rate, info.play_cnt);
    }
	/// <summary>
	/// 페이지 데이터를 요청받는다. 
	/// </summary>
	void onSuccessRequestPage(string text) 
	{
		// Only the "ranklist" property is acted on. LoadRankList consumes the array, and this loop
		// then continues through whatever tokens follow.
		JsonReader	reader = new JsonReader(text);
		while(reader.Read())
		{
			if(reader.Token == JsonToken.PropertyName && JsonUtil.IsPropertyName(reader, "ranklist") == true)
			{
				LoadRankList(reader);
			}
		}
		
		// Reset after parsing, not before, so LoadRankList still sees Prev and can scroll. Leaving
		// it set would block every later page request.
		requestState_ = RequestRankPage.None;
	}
    /// <summary>
    /// 랭킹 데이터를 로드한다. 
    /// </summary>
    void LoadRankList(JsonReader reader)
    {

        // Builds one UserRankData per array element. ObjectStart creates the record, property
        // names fill it, and ObjectEnd finishes it: real friends get block_info false, the picture
        // URL is resolved through FriendManager, and the display name is built. Reading stops at
        // the first ArrayEnd.
        List<object> rankUsers = new List<object>();
        UserRankData userData = null;

        while (reader.Read())
        {
            if (reader.Token == JsonToken.ArrayEnd) { break; }

            if (reader.Token == JsonToken.ObjectStart)
            {
                userData = new UserRankData();
            }
            else if (reader.Token == JsonToken.ObjectEnd)
            {
                if (FriendManager.IsMyRealFriend(userData.userid) == true)
                {
                    userData.block_info = false;
                }

                userData.img_url = FriendManager.FindUserPictureURL(userData.userid, userData.img_url);
                userData.rankSlotNick = GetRankSlotName(userData.userid, userData.nick);
                rankUsers.Add(userData);
            }
            else if (reader.Token == JsonToken.PropertyName)
            {
                if (JsonUtil.IsPropertyName(reader, "rank") == true)
                {
                    userData.rank = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "nick") == true)
                {
                    userData.nick = JsonUtil.GetValue(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "score") == true)
                {
                    userData.score = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "rating") == true)
                {
                    // "rating" and "score" both land in score, so PVP ratings and other modes'
                    // scores share one field for sorting and display.
                    userData.score = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "openid") == true)
                {
                    userData.userid = JsonUtil.GetValue(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "ctype") == true)
                {
                    userData.character = CharacterDataManager.CheckDummyCharacter(JsonUtil.GetValueInt(reader));
                }
                else if (JsonUtil.IsPropertyName(reader, "img_url") == true)
                {
                    // Picture URLs arrive encrypted and are decrypted before any friend-based
                    // override at ObjectEnd.
                    userData.img_url = CryptUtil.AESDecryptURL(JsonUtil.GetValue(reader));
                }
                else if (JsonUtil.IsPropertyName(reader, "block_info") == true)
                {
                    userData.block_info = JsonUtil.GetValueBoolean(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "page") == true)
                {
                    // The server's page number overwrites the local counter, which keeps Prev and
                    // Next in step with what was actually returned.
                    cur_page_ = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "grade") == true)
                {
                    userData.grade = JsonUtil.GetValueInt(reader);
                }
            }//if is PropertyName
        }
        //점수순으로 정렬해준다.
        rankUsers.Sort(SortFunctionByRank);
        rankList.SendMessage("UpdateList", rankUsers);

        if (requestState_ == RequestRankPage.Prev)
        {
            // ScrollTo is sent only after a previous-page request, with 0.995.
            rankList.SendMessage("ScrollTo", 0.995f);
        }
    }
    /// <summary>
    /// Starts at 1. UpdateList resets it to 1, Prev never goes below 1, and replies can overwrite
    /// it.
    /// </summary>
    int cur_page_ = 1;
    int requestState_ = RequestRankPage.None;
    /// <summary>
    /// 현재 모드에 해당한 게임정보
    /// </summary>
    /// <returns></returns>
    GamesInfo GetCurrentInfo()
    {
        switch (currentGameMode)
        {
            case GAME_MODE.PVP: return pvpInfo;
            case GAME_MODE.SURVIVOR: return survivorInfo;
        }

        return bossInfo;
    }
	//자신의 랭킹정보를 얻어왔을 때
	void OnGetRankFinished()
	{
        // Life counters per mode. For boss, chargeLifeLabel shows the remaining boss life as a
        // number, or "-" when it is zero or below.
        switch (currentGameMode)
        {
            case GAME_MODE.SURVIVOR:
                lifeLabel.text = string.Format("{0}/{1}", FriendManager.myData.survivor_life, FriendManager.myData.max_survivor_life);
                break;
            case GAME_MODE.PVP:
                lifeLabel.text = string.Format("{0}/{1}", FriendManager.myData.pvp_life, FriendManager.myData.max_pvp_life);
                break;
            case GAME_MODE.BOSS:
                if (FriendManager.myData.boss_life > 0)
                    chargeLifeLabel.text = FriendManager.myData.boss_life.ToString();
                else
                    chargeLifeLabel.text = "-";

                lifeLabel.text = string.Format("{0}/{1}", FriendManager.myData.boss_life, FriendManager.myData.max_boss_life);
                break;
        }
        

        GamesInfo info = GetCurrentInfo();
        if (info == null) { return; }
		int			rank = info.rank;
		int			user_cnt = info.user_cnt;
		int			best_score = info.best_score;
		int			score = info.score;
        float rate;
		// With no rank or no player count, dashes are shown and the static label has no
		// percentage.
		if(rank == 0 || user_cnt == 0)
		{
			leagueInfo.rankLabel.text = "-";
			rankStaticLabel.text = Localization.Localize("LOBBY36");
			rankLabel.text = "-";
		}
		else
		{
			leagueInfo.rankLabel.text = CommonUtil.GetNumFromLanguage(rank);
            // Percentile is cut to one decimal place rather than rounded. For example rank 379 of
            // 10000 gives 3.79, and subtracting 3.79 % 0.1 leaves 3.7, so "3.7%" is shown instead
            // of 3.8.
            rate = Convert.ToSingle(rank * 100) / Convert.ToSingle(user_cnt);
			rate -= rate % 0.1f;
            rankStaticLabel.text = Localization.Localize("LOBBY36") + " (" + string.Format("{0:#0.0}", rate) + "%)";
			rankLabel.text = CommonUtil.GetNumFromLanguage(rank);
		}

		playCountLabel.text = info.play_cnt.ToString();


		// Null checks let panels without a best-score or total-score label skip those fields.
		if(scoreLabel != null)
		{
			scoreLabel.text = CommonUtil.GetNumFromLanguage(best_score);
		}

		if(totalScoreLabel != null)
		{
			totalScoreLabel.text = CommonUtil.GetNumFromLanguage(score);
		}

        // Copies this mode's score into the shared player data and refreshes the league name,
        // emblem and arrow.
        UpdateLeagueInfo(score);

        // The order matters. The reward preview is built from the current rank and league first.
        // CheckLeagueReward may then open the popup, which temporarily swaps the reward table to
        // last season. UpdateList runs last and rebuilds the list from the freshly loaded info.
        rewardDataList_.SetRankData(rank, Convert.ToSingle(rank * 100) / Convert.ToSingle(user_cnt), info.play_cnt);
        SetReward();
        CheckLeagueReward();
        UpdateList();
	}

    /// <summary>
    /// Fills the current mode's GamesInfo until the closing brace of the myrank object; a nested
    /// object would end the loop early. Both "score" and "rating" go to score. league_forecast
    /// becomes next_league for SetLeagueArrow. survival_life and boss_life go straight into the
    /// shared player data.
    /// </summary>
    void LoadMyRank(JsonReader reader)
    {
        GamesInfo info = GetCurrentInfo();
        while (reader.Read())
        {
            if (reader.Token == JsonToken.ObjectEnd) { break; }
            if (reader.Token != JsonToken.PropertyName) { continue; }
            if (JsonUtil.IsPropertyName(reader, "rank") == true) { info.rank = JsonUtil.GetValueInt(reader); }
            else if (JsonUtil.IsPropertyName(reader, "best_score") == true) { info.best_score = JsonUtil.GetValueInt(reader); }
            else if (JsonUtil.IsPropertyName(reader, "score") == true || JsonUtil.IsPropertyName(reader, "rating") == true) { info.score = JsonUtil.GetValueInt(reader); }
            else if (JsonUtil.IsPropertyName(reader, "play_cnt") == true) { info.play_cnt = JsonUtil.GetValueInt(reader); }
            else if (JsonUtil.IsPropertyName(reader, "prev_rank") == true) { info.prev_rank = JsonUtil.GetValueInt(reader); }
            else if (JsonUtil.IsPropertyName(reader, "prev_play_cnt") == true) { info.prev_play_cnt = JsonUtil.GetValueInt(reader); }
            else if (JsonUtil.IsPropertyName(reader, "prev_user_cnt") == true) { info.prev_user_cnt = JsonUtil.GetValueInt(reader); }
            else if (JsonUtil.IsPropertyName(reader, "user_cnt") == true) { info.user_cnt = JsonUtil.GetValueInt(reader); }
            else if (JsonUtil.IsPropertyName(reader, "league_forecast") == true) { info.next_league = JsonUtil.GetValueInt(reader); }
            else if (JsonUtil.IsPropertyName(reader, "survival_life") == true) { FriendManager.myData.survivor_life = JsonUtil.GetValueInt(reader); }
            else if (JsonUtil.IsPropertyName(reader, "boss_life") == true) { FriendManager.myData.boss_life = JsonUtil.GetValueInt(reader); }
        }//while

        
    }

    /// <summary>
    /// Stores the score in the mode's field on the player data, which other screens read. It then
    /// styles the league label for grades 1 to 3; any other grade leaves the label as it was. The
    /// emblem sprite name comes from the grade, for example league 2 gives "emb_2s".
    /// </summary>
    private void UpdateLeagueInfo(int myScore)
    {
        switch (currentGameMode)
        {
            case GAME_MODE.SURVIVOR:
                FriendManager.myData.survival_score = myScore;
        break;
        case GAME_MODE.PVP:
                FriendManager.myData.rating = myScore;
            break;
            case GAME_MODE.BOSS:
                FriendManager.myData.boss_score = myScore;
            break;
        }

        int league = GetCurrentLeague();
        switch (league)
        {
            case 1:
                leagueInfo.gradeLabel.color = new Color(1f, 0.9f, 0.094f);
                leagueInfo.gradeLabel.text = Localization.LocalizeStaticCDN("LEAGUE1");
                break;
            case 2:
                leagueInfo.gradeLabel.color = new Color(0f, 0.87f, 1f);
                leagueInfo.gradeLabel.text = Localization.LocalizeStaticCDN("LEAGUE2");
                break;
            case 3:
                leagueInfo.gradeLabel.color = new Color(1f, 0.65f, 0f);
                leagueInfo.gradeLabel.text = Localization.LocalizeStaticCDN("LEAGUE3");
                break;
        }

        leagueInfo.gradeSpr.spriteName = string.Format("emb_{0}s", league);

        SetLeagueArrow();
    }

    /// <summary>
    /// Copies win count and win streak as raw strings into the PVP labels, which SetModeData binds
    /// only in PVP mode.
    /// </summary>
    void LoadPVPInfo(JsonReader reader)
    {
        while (reader.Read())
        {
            if (reader.Token == JsonToken.ObjectEnd) { break; }
            if (reader.Token != JsonToken.PropertyName) { continue; }
            if (JsonUtil.IsPropertyName(reader, "pvp_win_cnt") == true) { winLabel.text = JsonUtil.GetValue(reader); }
            else if (JsonUtil.IsPropertyName(reader, "pvp_win_st") == true) { winStreakLabel.text = JsonUtil.GetValue(reader); }
        }
    }


    /// <summary>
    /// Activates the reward list and has the reward table build its entries.
    /// </summary>
    private void ShowRewardList()
    {
        rewardList.SetActive(true);
        rewardDataList_.SetPrefabList();
    }


    void OnStepEnd(TutorialData data)
    {
		// These three tutorial steps leave this screen for the Ready scene.
		switch(data.step)
		{
		case 1805:	case 1905:	case 2227:
			LobbySceneBase.SwitchSceneAsync(LobbyScene.Ready);
			break;
		}
	}

    /// <summary>
    /// The checkbox value is ignored. The flag makes the next Update re-request rank info, and
    /// UpdateList then reads the checkbox to pick the server ranking or the friends ranking.
    /// </summary>
    void ToggleRanking(bool isActive)
    {
        updateUI_ = true;
    }      
    #region UpdateList

    /// <summary>
    /// Always clears the list first. With the total ranking checked, page 1 of the mode's server
    /// ranking is requested through CachedGet, and the reply goes to onSuccessRequestPage.
    /// Otherwise the friends ranking is built without a request.
    /// </summary>
    void UpdateList()
    {
        rankList.SendMessage("ClearList");
        
        if (totalRankCheckbox.isChecked == true)
        {
            cur_page_ = 1;
            string packet = packetName + "&page=" + cur_page_;
            WWWUtil.instance.CachedGet(packet, gameObject, "onSuccessRequestPage", "LoadTitle", 300f);
        }
        else
        {
            LoadFriendsRankList();
        }
    }

    void LoadFriendsRankList()
    {
        // Collects friends that are real friends or have ISFRIEND state, skips dummy entries, and
        // takes each one's score and league grade for the current mode (grade 1 outside the three
        // modes). The player is then added unless ranking-punished, and ranks are assigned after
        // sorting.
        List<object> rankUsers = new List<object>();
        UserRankData userData = null;

        IList<UserData> currentList = FriendManager.GetFriendList();
        for (int i = 0, cnt = currentList.Count; i < cnt; i++)
        {
            //인덱스 1번은 현재 플레이어 자신이다.자신의 정보를 얻는다.
            if (currentList[i].isDummyFriend) continue;
            //리얼친구가 아니거나 친구신청이 오지 않았다면 스킵한다.
            if (!currentList[i].isRealFriend && currentList[i].buddystate != FRIEND_STATE.ISFRIEND) continue;
            userData = new UserRankData();
            userData.rank = 0;
            userData.nick = currentList[i].nick;
            switch (currentGameMode)
            {
                case GAME_MODE.SURVIVOR:
                    userData.score = currentList[i].survival_score;
				break;
                case GAME_MODE.PVP:
                    userData.score = currentList[i].rating;
                break;
                case GAME_MODE.BOSS:
                    userData.score = currentList[i].boss_score;
                break;
            }
            userData.userid = currentList[i].userid;
            userData.character = currentList[i].character;
            userData.img_url = currentList[i].data.pictureUrl;
            userData.rankSlotNick = GetRankSlotName(userData.userid, userData.nick, currentList[i]);
            userData.leagueGrade = currentGameMode == GAME_MODE.SURVIVOR ? currentList[i].data.survival_league
                                    : currentGameMode == GAME_MODE.PVP ? currentList[i].data.pvp_league
                                    : currentGameMode == GAME_MODE.BOSS ? currentList[i].data.boss_league : 1;
            rankUsers.Add(userData);
        }

        // A ranking-punished player is left out of the friend ranking entirely.
        if (IsRankPunished() == false)
        {
            GamesInfo info = GetCurrentInfo();
            userData = new UserRankData();
            userData.nick = FriendManager.myData.nick;
            // The player's score comes from the cached GamesInfo rather than from the shared
            // player data.
            userData.score = info.score;
            userData.userid = FriendManager.myData.userid;
            // Slot index 1 picks which of the player's characters is shown.
            userData.character = FriendManager.GetMyCharacterBySlotIndex(1);
            userData.img_url = FriendManager.myData.data.pictureUrl;
            userData.rankSlotNick = GetRankSlotName(userData.userid, userData.nick);
            userData.leagueGrade = currentGameMode == GAME_MODE.SURVIVOR ? FriendManager.myData.survival_league_grade
                                    : currentGameMode == GAME_MODE.PVP ? FriendManager.myData.pvp_league_grade
                                    : currentGameMode == GAME_MODE.BOSS ? FriendManager.myData.boss_league_grade : 1;
            rankUsers.Add(userData);
        }
        
        //점수순으로 정렬해준다.
        rankUsers.Sort(SortFunction);

        //정렬된 리스트를 돌면서 순위를 매겨준다.
        int baseRank = 0;
        // Starts at -1 so the first entry always opens a new rank, even one with score 0.
        int previousScore = -1;
        int initTopRank = 1;
        for (int i = 0; i < rankUsers.Count; i++)
        {
            userData = (UserRankData)rankUsers[i];
            if (userData.score != previousScore)
            {
                baseRank += initTopRank;
                previousScore = userData.score;
                initTopRank = 1;
            }
            else
            {
                initTopRank++;
            }
            
            userData.rank = baseRank;
        }

        rankList.SendMessage("UpdateList", rankUsers);
    }


    /// <summary>
    /// Returns the punish flag for the mode's ranking; any other mode counts as not punished.
    /// </summary>
    bool IsRankPunished()
    {
        switch (currentGameMode)
        {
            case GAME_MODE.SURVIVOR: return FriendManager.CheckPunished(Punish.SurvivalRanking);
            case GAME_MODE.BOSS: return FriendManager.CheckPunished(Punish.BossRanking);
            case GAME_MODE.PVP: return FriendManager.CheckPunished(Punish.PVPRanking);
        }

        return false;
    }

    /// <summary>
    /// Entries with score 0 go after all scored entries, ordered among themselves by ascending
    /// leagueGrade. Scored entries are ordered by ascending leagueGrade first and then by
    /// descending score. For example, (grade 1, 100) comes before (grade 2, 900), and (grade 2, 0)
    /// comes after both.
    /// </summary>
    static int SortFunction(object o1, object o2)
    {

        UserRankData data1 = (UserRankData)o1;
        UserRankData data2 = (UserRankData)o2;

        //둘다 점수가 없으면 리그로 넘긴다
        if (data1.score == 0)
        {
            if (data2.score == 0)
            {
                //그리그가 낮은게 우선순위에 가진다
                if (data1.leagueGrade < data2.leagueGrade) return -1;
                else if (data1.leagueGrade > data2.leagueGrade) return 1;
                else return 0;
            }
            else
            {
                return 1;
            }
        }

        if (data2.score == 0)
        {
            return -1;
        }

        //그리그 순위로 먼저 정렬하고
        if (data1.leagueGrade < data2.leagueGrade) return -1;
        else if (data1.leagueGrade > data2.leagueGrade) return 1;
        
        //그다음 점수로 정렬한다.
        if (data1.score > data2.score) return -1;
        else if (data1.score < data2.score) return 1;
        else return 0;
    }

    /// <summary>
    /// Ascending rank, with equal ranks ordered by a culture-sensitive comparison of display names.
    /// </summary>
    static int SortFunctionByRank(object o1, object o2)
    {

        UserRankData data1 = (UserRankData)o1;
        UserRankData data2 = (UserRankData)o2;

        if (data1.rank > data2.rank) return 1;
        if (data1.rank < data2.rank) return -1;
        
        return data1.rankSlotNick.CompareTo(data2.rankSlotNick);
    }
    #endregion    

    // 이전 페이지 요청 
    public void SendRequestPrevPage()
    {
        // 처음이면 더 이상 이전 페이지가 없다. 
        if (cur_page_ <= 1) { return; }

        // 요청 대기중이면 중복 처리 
        if (requestState_ != RequestRankPage.None) { return; }

        // 전체 보기 체크가 아닐때
        if (totalRankCheckbox.isChecked == false) { return; }

        // State is set before the request goes out, so repeat clicks are ignored until
        // onSuccessRequestPage sets it back to None. The page is decremented before building the
        // query.
        requestState_ = RequestRankPage.Prev;
        cur_page_--;
        string packet = packetName + "&page=" + cur_page_;
        WWWUtil.instance.CachedGet(packet, gameObject, "onSuccessRequestPage", "LoadTitle", 300f);    
    }
    // 다음 페이지 요청 
    public void SendRequestNextPage()
    {
        // 요청 대기중이면 중복 처리 
        if (requestState_ != RequestRankPage.None) { return; }

        // 전체 보기 체크가 아닐때
        if (totalRankCheckbox.isChecked == false) { return; }

        requestState_ = RequestRankPage.Next;
        cur_page_++;
		
		string packet = packetName + "&page=" + cur_page_;
		WWWUtil.instance.CachedGet(packet, gameObject, "onSuccessRequestPage", "LoadTitle", 300f);	
	}

	/// <summary>
	/// Returns to whichever scene LobbySceneBase recorded as previous.
	/// </summary>
	void MoveToPrev()
	{
        LobbySceneBase.instance.SwitchToPrevScene();
	}


    /// <summary>
    /// 오너의 증표 변경
    /// </summary>
    /// <param name="text"></param>
    void onSuccessChangeHonor(string text)
    {
        JsonReader reader = new JsonReader(text);
        while (reader.Read())
        {
            if (reader.Token != JsonToken.PropertyName) { continue; }
            if (JsonUtil.IsPropertyName(reader, "msg_type") == true)
            {
                int type = JsonUtil.GetValueInt(reader);
                RewardItemUI.ShowItemId((REWARD_TYPE)type, 0, Localization.Localize("REWARDNAME7"));
            }
            else if (JsonUtil.IsPropertyName(reader, "honor_pnt") == true)
            {
                FriendManager.myData.honor = JsonUtil.GetValueInt(reader);
            }
        }
    }


    /// <summary>
    /// Switches to this same scene and, once the switch completes, dispatches UI_GAME_MODE with PVP
    /// so that OnSelectMode selects PVP. The newbie PVP flag is cleared inside that callback.
    /// </summary>
    void ClickPVP()
    {
        LobbySceneBase.OnCompletedSwitchScene ly = delegate()
        {
            CustomEventObj evt = new CustomEventObj(CustomEventObj.UI_GAME_MODE);
            FriendManager.b_newbiePvp = false;
            evt.arguments.Add("param", GAME_MODE.PVP);

            SingletonMono<EventManager>.Instance.dispatchEvent(evt);
        };

        LobbySceneBase.SwitchSceneAsync(LobbyScene.Games, false, ly);
    }

    /// <summary>
    /// Rank as a percentage of players, for example rank 5 of 40 gives 12.5. A player count of 0
    /// returns 100 instead of dividing.
    /// </summary>
    float GetRankRate(int rank, int user_cnt)
    {
        if (user_cnt == 0)
            return 100f;

        return Convert.ToSingle(rank * 100) / Convert.ToSingle(user_cnt);
    }

    /// <summary>
    /// For the player's own id with a set nickName, and for real friends, returns "nickName (nick)"
    /// with each part compacted to 7. Otherwise returns nick unchanged. When no UserData is passed,
    /// it is looked up by id.
    /// </summary>
    string GetRankSlotName(string userid, string nick, UserData userData = null)
    {
        if (FriendManager.IsMyUserId(userid) == true)
        {
            if (string.IsNullOrEmpty(FriendManager.myData.data.nickName) == false)
            { return string.Format("{0} ({1})", CommonUtil.CompactNickname(FriendManager.myData.data.nickName, 7), CommonUtil.CompactNickname(nick, 7)); }
            else
            { return nick; }
        }
        else
        {
            if (userData == null) { userData = FriendManager.FindUserData(userid); }
            if (userData != null && userData.isRealFriend == true)
            { return string.Format("{0} ({1})", CommonUtil.CompactNickname(userData.data.nickName, 7), CommonUtil.CompactNickname(nick, 7)); }
            else
            { return nick; }
        }
    }

    /// <summary>
    /// Returns "-" when rank or count is 0, otherwise one decimal place, for example (5, 40, true)
    /// gives "12.5%".
    /// </summary>
    string GetRankString(int rank, int user_cnt, bool addPercent)
    {
        if (rank == 0 || user_cnt == 0) { return "-"; }
        string result = string.Format("{0:#0.0}", GetRankRate(rank, user_cnt));
        if (addPercent == true) { result += "%"; }
        return result;
    }

    /// <summary>
    /// Shows the current mode's panel in place of the league panel. VALENTINE_RCV also shows panel
    /// index 4.
    /// </summary>
    void ClickModeInfo()
    {
        leagueInfo.gameObject.SetActive(false);

        for (int i = 0; i < modeData.Length; i++)
        {
            if (i == (int)currentGameMode ||
                (currentGameMode == GAME_MODE.VALENTINE_RCV && i == 4))
                modeData[i].SetActive(true);
            else
                modeData[i].SetActive(false);
        }
    }

    /// <summary>
    /// Hides every mode panel and shows the league panel.
    /// </summary>
    void ClickLeagueInfo()
    {
        for (int i = 0; i < modeData.Length; i++)
        {
            modeData[i].SetActive(false);
        }

        leagueInfo.gameObject.SetActive(true);
    }

    /// <summary>
    /// Current league grade for the mode, defaulting to 3 for any other mode.
    /// </summary>
    int GetCurrentLeague()
    {
        int league = 3;

        switch (currentGameMode)
        {
            case GAME_MODE.SURVIVOR:
                league = FriendManager.myData.survival_league_grade;
                break;
            case GAME_MODE.PVP:
                league = FriendManager.myData.pvp_league_grade;
                break;
            case GAME_MODE.BOSS:
                league = FriendManager.myData.boss_league_grade;
                break;
        }

        return league;
    }

    /// <summary>
    /// Same as GetCurrentLeague but for last season's grade, which ShowLeagueReward uses to look up
    /// the reward.
    /// </summary>
    int GetPrevLeague()
    {
        int league = 3;

        switch (currentGameMode)
        {
            case GAME_MODE.SURVIVOR:
                league = FriendManager.myData.survival_prev_league_grade;
                break;
            case GAME_MODE.PVP:
                league = FriendManager.myData.pvp_prev_league_grade;
                break;
            case GAME_MODE.BOSS:
                league = FriendManager.myData.boss_prev_league_grade;
                break;
        }

        return league;
    }

    /// <summary>
    /// Compares the forecast league with the current one, where a lower number counts as promotion:
    /// league 2 with forecast 1 shows "icon_up", and forecast 3 shows "icon_down". A forecast of 0
    /// means none, so the arrow is hidden and "-" is shown.
    /// </summary>
    void SetLeagueArrow()
    {
        GamesInfo info = GetCurrentInfo();
        int next_league = info.next_league;
        int league = GetCurrentLeague();
        if (next_league == 0)
        {
            leagueInfo.promoteSpr.gameObject.SetActive(false);
            leagueInfo.leaguePromoteLabel.color = new Color(1f, 0.9f, 0.094f);
            leagueInfo.leaguePromoteLabel.text = "-";
        }
        else if (next_league < league)
        {
            leagueInfo.promoteSpr.spriteName = "icon_up";
            leagueInfo.promoteSpr.gameObject.SetActive(true);
            leagueInfo.leaguePromoteLabel.color = new Color(0f, 0.87f, 1f);
            leagueInfo.leaguePromoteLabel.text = Localization.LocalizeStaticCDN("LEAGUE6");
        }
        else if (next_league > league)
        {
            leagueInfo.promoteSpr.spriteName = "icon_down";
            leagueInfo.promoteSpr.gameObject.SetActive(true);
            leagueInfo.leaguePromoteLabel.color = new Color(1f, 0.03f, 0f);
            leagueInfo.leaguePromoteLabel.text = Localization.LocalizeStaticCDN("LEAGUE5");
        }
        else
        {
            leagueInfo.promoteSpr.spriteName = "icon_equal";
            leagueInfo.promoteSpr.gameObject.SetActive(true);
            leagueInfo.leaguePromoteLabel.color = new Color(1f, 0.9f, 0.094f);
            leagueInfo.leaguePromoteLabel.text = Localization.LocalizeStaticCDN("LEAGUE4");
        }
    }

    /// <summary>
    /// A non-null reward requires non-empty type and qty arrays. The label key is "MESSAGE"
    /// followed by the type number, formatted with the quantity. A null reward shows the mode's
    /// default point sprite with the REWARD0 text.
    /// </summary>
    void SetRewardInfo(GamesRewardData rankReward, ref string spriteName, ref string lableText)
    {
        if (rankReward != null)
        {
            spriteName = CommonUtil.GetRewardSpriteNewName((REWARD_TYPE)rankReward.type[0], 0, true);
            lableText = string.Format(Localization.Localize("MESSAGE" + rankReward.type[0]), rankReward.qty[0]);
        }
        else
        {
            REWARD_TYPE type = REWARD_TYPE.NONE;
            switch (currentGameMode)
            {
                case GAME_MODE.SURVIVOR:
                    type = REWARD_TYPE.SURVIVAL_POINT;
                    break;
                case GAME_MODE.PVP:
                    type = REWARD_TYPE.PVP_POINT;
                    break;
                case GAME_MODE.BOSS:
                    type = REWARD_TYPE.HONOR_POINT;
                    break;
            }
            spriteName = CommonUtil.GetRewardSpriteNewName(type, 0, true);
            lableText = Localization.Localize("REWARD0");
        }
    }

    /// <summary>
    /// Same rules as SetRewardInfo, but with the participation sprite variant (false) and defaults
    /// of stamina for survivor, cash for PVP and coin for boss.
    /// </summary>
    void SetParticipationInfo(GamesRewardData participationReward, ref string spriteName, ref string lableText)
    {
        if (participationReward != null)
        {
            spriteName = CommonUtil.GetRewardSpriteNewName((REWARD_TYPE)participationReward.type[0], 0, false);
            lableText = string.Format(Localization.Localize("MESSAGE" + participationReward.type[0]), participationReward.qty[0]);
        }
        else
        {
            REWARD_TYPE type = REWARD_TYPE.NONE;
            switch (currentGameMode)
            {
                case GAME_MODE.SURVIVOR:
                    type = REWARD_TYPE.STAMINA;
                    break;
                case GAME_MODE.PVP:
                    type = REWARD_TYPE.CASH;
                    break;
                case GAME_MODE.BOSS:
                    type = REWARD_TYPE.COIN;
                    break;
            }
            spriteName = CommonUtil.GetRewardSpriteNewName(type, 0, false);
            lableText = Localization.Localize("REWARD0");
        }
    }

    /// <summary>
    /// Selects the reward table for the mode and the current league, then reads the current
    /// rewards. The same two string variables are reused, and each helper overwrites both, so the
    /// rank values must be applied before the participation call.
    /// </summary>
    void SetReward()
    {
        GamesRewardData participationReward = null;
        GamesRewardData rankReward = null;
        rewardDataList_.SetGamesReward(currentGameMode, GetCurrentLeague());
        rewardDataList_.GetCurrentReward(ref participationReward, ref rankReward);

        //보상 스프라이트, 라벨 표시
        string spriteName = string.Empty;
        string lableText = string.Empty;
        //기여 보상
        SetRewardInfo(rankReward, ref spriteName, ref lableText);
        leagueInfo.rankReward.spriteName = spriteName;
        leagueInfo.rankRewardLabel.text = lableText;

        //참여 보상
        SetParticipationInfo(participationReward, ref spriteName, ref lableText);
        leagueInfo.playCountReward.spriteName = spriteName;
        leagueInfo.playCountReward.MakePixelPerfect();
        leagueInfo.participationRewardLabel.text = lableText;
    }

    /// <summary>
    /// Picks the mode's reset-time text and shows it as a tooltip anchored at the button's
    /// position.
    /// </summary>
    void OnClickResetTimeDesc()
    {
        string labelString = string.Empty;
        switch (currentGameMode)
        {
            case GAME_MODE.SURVIVOR:
                labelString = Localization.LocalizeStaticCDN("GAMES46");
                break;
            case GAME_MODE.PVP:
                labelString = Localization.LocalizeStaticCDN("GAMES19");
                break;
            case GAME_MODE.BOSS:
                labelString = Localization.LocalizeStaticCDN("GAMES57");
                break;
        }

        TooltipUI.Show(labelString, string.Empty, buttonResetTimeDesc.transform.position.x, buttonResetTimeDesc.transform.position.y, 63f, TextAnchor.UpperRight);
    }

    /// <summary>
    /// Switches to the point shop scene and, once it has loaded, dispatches UI_OPEN_POINTSHOP with
    /// the shop type as an int.
    /// </summary>
    void OpenPointShop(PointShopType type)
    {
        LobbySceneBase.OnCompletedSwitchScene ly = delegate ()
        {
            CustomEventObj evt = new CustomEventObj(CustomEventObj.UI_OPEN_POINTSHOP);

            evt.arguments.Add("param", (int)type);

            SingletonMono<EventManager>.Instance.dispatchEvent(evt);
        };

        LobbySceneBase.SwitchSceneAsync(LobbyScene.PointShop, false, ly);
    }

    void ClickSurvivorShop()
    {
        // The survivor shop is the Conquer point shop.
        OpenPointShop(PointShopType.Conquer);
    }

    void ClickPVPShop()
    {
        // The PVP shop is the Winner point shop.
        OpenPointShop(PointShopType.Winner);
    }

    void ClickBossShop()
    {
        // The boss shop is the Honor point shop.
        OpenPointShop(PointShopType.Honor);
    }

}
