/*
 * The game mode lobby screen shows the player's scores, ranks, league emblems and point balances
 * for survival, PvP and boss modes. On each enable, the next Update calls onServerInfo, which
 * reads the unlock state and requests the rank summary. onSuccess parses the reply into the rank
 * fields and FriendManager.myData, records the clock offset and calls UpdateUI to refresh labels,
 * locks and tutorials. The click handlers switch to the Games scene and dispatch the chosen mode.
 * Tutorial step endings chain the lock-release animations. The shop buttons check the league ban
 * windows against the estimated server time.
 */
using UnityEngine;
using System;
using System.Collections;
using LitJson;

[SceneMain(LobbyScene.GameMode)]
public class GameModeMain : SceneMain<GameModeMain> {
	public UILabel				coinLabel, cashLabel, survivorScoreLabel, pvpScoreLabel, bossScoreLabel;
    /// <summary>
    /// onSuccess fills these in the order survival, PvP, boss, which differs from the rewardMark
    /// order.
    /// </summary>
    public UISprite[] emblemSpr = new UISprite[3];
	public UILabel				survivorRankLabel, survivorRankLabelBG;
	public UILabel				pvpRankLabel, pvpRankLabelBG;
	public UILabel				bossRankLabel, bossRankLabelBG;
	public BossIMG				bossImg;
	public GameObject			survivorLock, pvpLock, bossLock;
	public GameObject			PVPUnlockEffect, SurvivalUnlockEffect, BossUnlockEffect;
	public GameObject			PVPUnlockTween, SurvivalUnlockTween, BossUnlockTween;

	public GameObject			ButtonSurvival, ButtonPVP, ButtonBoss;
	
	public GameObject			pvpDisabled;
	public bool					pvpOpened = false;
	public GameObject			bossDisabled;
	public bool					bossOpen = false;
	public GameObject			bossMode;
	public bool					bossUnlocked = false;

	public UILabel				pvpTitleLabel;
	public UISprite				pvpBG;
	
	/// <summary>
	/// OnEnable sets this and the next Update clears it, so the rank summary is requested once per
	/// activation rather than every frame.
	/// </summary>
	bool						update_ = false;
	/// <summary>
	/// These come from the rank summary. A rank or user count of 0 makes UpdateUI show the
	/// localized placeholder instead of a number.
	/// </summary>
	private int					pvp_rank, pvp_user_cnt;
	private int					survival_rank, survival_user_cnt;
	private int					boss_rank, boss_user_cnt;
	
	/// <summary>
	/// Indexed 0 PvP, 1 survival, 2 boss, the same order as isRewardConfirm and the click handlers
	/// that hide the marks.
	/// </summary>
	public UISprite[] rewardMark = new UISprite[3];
	public UILabel conquerPoint;
	public UILabel winnerPoint;
	public UILabel honorPoint;

	public GameObject battleRewardPopup;
	public GameObject leagueNotAvailable;

	/// <summary>
	/// Holds the local clock's seconds since the epoch minus the server's "now". It is set only
	/// while myData.isFirstRankData is false, and isCloseTime subtracts it to estimate the current
	/// server time.
	/// </summary>
	NMSSSV.NmssSvInt diff_ = new NMSSSV.NmssSvInt(0);

	// LEAGUE_STATE
	private int ban_survival_start_dt, ban_survival_end_dt;
	/// <summary>
	/// These, together with the survival pair above, are Unix-second windows read from the rank
	/// summary. isCloseTime treats both ends as inclusive when it blocks the matching point shop.
	/// </summary>
	private int ban_pvp_start_dt, ban_pvp_end_dt;
	private int ban_boss_start_dt, ban_boss_end_dt;

	// 보상이 있는지에 따라 보상아이콘 표시 결정.
	public static bool[] isRewardConfirm = new bool[3];

    void Start()
    {
        // The listener is registered by method name, so renaming UpdateUI would silently break
        // UI_UPDATE refreshes.
        SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_UPDATE, gameObject, "UpdateUI");
        bossMode.SetActive(UnlockManager.isOpenBoss());
    }

	/// <summary>
	/// Shows the mark only when at least one reward flag is false and a previous rank or play count
	/// is positive.
	/// </summary>
	void SetRewardMark(UISprite mark, string text) {
		JsonReader reader = new JsonReader(text);

		bool isReward = false;
		var prev_rank = 0;
		var prev_play = 0;
		int continueCnt = 0;

		// Stops after three recognised properties. For example, prev_rank 5, prev_play_cnt 2 and
		// reward_rank_yn false reach the limit, so any reward_yn that follows is never read.
		while(reader.Read() && continueCnt < 3) {
			if (reader.Token == JsonToken.PropertyName) {
				if (JsonUtil.IsPropertyName(reader, "prev_rank")) {
					prev_rank = JsonUtil.GetValueInt(reader);
					continueCnt++;
				}
				else if (JsonUtil.IsPropertyName(reader, "prev_play_cnt")) {
					prev_play = JsonUtil.GetValueInt(reader);
					continueCnt++;
				}
				else if (JsonUtil.IsPropertyName(reader, "reward_playcnt_yn")) {
					if (!JsonUtil.GetValueBoolean(reader)) {
						isReward = true;
					}
					continueCnt++;
				}
				else if (JsonUtil.IsPropertyName(reader, "reward_rank_yn")) {
					if (!JsonUtil.GetValueBoolean(reader)) {
						isReward = true;
					}
					continueCnt++;
				}
				else if (JsonUtil.IsPropertyName(reader, "reward_yn")) {
					if (!JsonUtil.GetValueBoolean(reader)) {
						isReward = true;
					}
					continueCnt++;
				}
			}
		}

		// Continuing the example, isReward is true and prev_rank 5 is above 0, so the mark is
		// shown. With prev_rank and prev_play both 0, it stays hidden whatever the flags say.
		bool activate = isReward && (prev_rank > 0 || prev_play > 0);
		mark.gameObject.SetActive(activate);
	}

	void onServerInfo(string text) {
		// Reads the unlock state before the request so that UpdateUI, which runs after the reply,
		// uses current values.
		pvpOpened = UnlockManager.isOpenPVP();
		bossUnlocked = UnlockManager.isOpenBoss();
        string url = "getranksummary";
        WWWUtil.instance.CachedGet(url, gameObject, "onSuccess", "LoadTitle", 900);
	}

	/// <summary>
	/// Reads every property in one pass. A property that is absent leaves the existing field or
	/// myData value unchanged, except "now", which stays 0.
	/// </summary>
	void onSuccess(string text) {
		JsonReader reader = new JsonReader(text);
		int now = 0;
		
		while(reader.Read()) {
			if (JsonUtil.IsPropertyName(reader, "pvp_rank")) {
				pvp_rank = JsonUtil.GetValueInt(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "survival_rank")) {
				survival_rank = JsonUtil.GetValueInt(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "survival_user_cnt")) {
				survival_user_cnt = JsonUtil.GetValueInt(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "pvp_user_cnt")) {
				pvp_user_cnt = JsonUtil.GetValueInt(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "pvp_rating")) {
				// Scores are written only while isRankDataUpdated is false. This method sets the
				// flag to true, so later responses do not overwrite the current rating or scores
				// until something clears it.
				if (!SharedData.isRankDataUpdated) {
					FriendManager.myData.rating = JsonUtil.GetValueInt(reader);
				}
			}
			else if (JsonUtil.IsPropertyName(reader, "survival_score")) {
				if (!SharedData.isRankDataUpdated) {
					FriendManager.myData.survival_score = JsonUtil.GetValueInt(reader);
				}
			}
			else if (JsonUtil.IsPropertyName(reader, "boss_rank")) {
				boss_rank = JsonUtil.GetValueInt(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "boss_user_cnt")) {
				boss_user_cnt = JsonUtil.GetValueInt(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "boss_score")) {
				if (!SharedData.isRankDataUpdated) {
					FriendManager.myData.boss_score = JsonUtil.GetValueInt(reader);
				}
			}
			else if (JsonUtil.IsPropertyName(reader, "boss_league")) {
				FriendManager.myData.boss_league_grade = JsonUtil.GetValueInt(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "survival_league")) {
				FriendManager.myData.survival_league_grade = JsonUtil.GetValueInt(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "pvp_league")) {
				FriendManager.myData.pvp_league_grade = JsonUtil.GetValueInt(reader);
			}
			// 리그 보상이 없는 상태일 때 보상 표시를 위한 설정
			else if (!isRewardConfirm[1] && JsonUtil.IsPropertyName(reader, "get_survival_reward_yn")) {
				// The server flag means the reward was already collected, so it is inverted. The
				// check is skipped once isRewardConfirm is set for that mode.
				FriendManager.myData.has_survival_reward = !JsonUtil.GetValueBoolean(reader);
				rewardMark[1].gameObject.SetActive(FriendManager.myData.has_survival_reward);
			}
			else if (!isRewardConfirm[0] && JsonUtil.IsPropertyName(reader, "get_pvp_reward_yn")) {
				FriendManager.myData.has_pvp_reward = !JsonUtil.GetValueBoolean(reader);
				rewardMark[0].gameObject.SetActive(FriendManager.myData.has_pvp_reward);
			}
			else if (!isRewardConfirm[2] && JsonUtil.IsPropertyName(reader, "get_boss_reward_yn")) {
				FriendManager.myData.has_boss_reward = !JsonUtil.GetValueBoolean(reader);
				rewardMark[2].gameObject.SetActive(FriendManager.myData.has_boss_reward);
			}
			else if (JsonUtil.IsPropertyName(reader, "survival_prev_league")) {
				FriendManager.myData.survival_prev_league_grade = JsonUtil.GetValueInt(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "pvp_prev_league")) {
				FriendManager.myData.pvp_prev_league_grade = JsonUtil.GetValueInt(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "boss_prev_league")) {
				FriendManager.myData.boss_prev_league_grade = JsonUtil.GetValueInt(reader);
			}
			else if (!FriendManager.myData.isFirstRankData && JsonUtil.IsPropertyName(reader, "survival_honor_pnt")) {
				// Honor points and the reset time are taken only before the first rank data is
				// recorded (isFirstRankData is false).
				FriendManager.myData.conquest_pnt = JsonUtil.GetValueInt(reader);
			}
			else if (!FriendManager.myData.isFirstRankData && JsonUtil.IsPropertyName(reader, "pvp_honor_pnt")) {
				FriendManager.myData.victory_pnt = JsonUtil.GetValueInt(reader);
			}
			else if (!FriendManager.myData.isFirstRankData && JsonUtil.IsPropertyName(reader, "boss_honor_pnt")) {
				FriendManager.myData.honor_pnt = JsonUtil.GetValueInt(reader);
			}
			else if (!FriendManager.myData.isFirstRankData && JsonUtil.IsPropertyName(reader, "next_reset_time")) {
				FriendManager.myData.leagueResetTime = JsonUtil.GetValueInt(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "now")) {
				// The server's current time in Unix seconds, used for the league timer and the
				// clock offset.
				now = JsonUtil.GetValueInt(reader);
			}
			// 금지 시간 가져오기
			else if (JsonUtil.IsPropertyName(reader, "ban_survival_start_dt")) {
				ban_survival_start_dt = JsonUtil.GetValueInt(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "ban_pvp_start_dt")) {
				ban_pvp_start_dt = JsonUtil.GetValueInt(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "ban_boss_start_dt")) {
				ban_boss_start_dt = JsonUtil.GetValueInt(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "ban_survival_end_dt")) {
				ban_survival_end_dt = JsonUtil.GetValueInt(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "ban_pvp_end_dt")) {
				ban_pvp_end_dt = JsonUtil.GetValueInt(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "ban_boss_end_dt")) {
				ban_boss_end_dt = JsonUtil.GetValueInt(reader);
			}
		}

		// Runs even when "now" was missing, in which case it passes 0.
		TimerManager.instance.SetupleagueRemainTimer(now, FriendManager.myData.leagueResetTime);

		if (!FriendManager.myData.isFirstRankData) {
			DateTime dt;
			TimeSpan ts;
			DateTime UNIX = new DateTime(1970,1,1,0,0,0, DateTimeKind.Utc);
			dt	 = UNIX.AddSeconds(now);
			// Example: if the server's now is 1000 and the local clock reads 1300 seconds past the
			// epoch, diff_ becomes 300. Because DateTime.Now is local time, the offset also
			// absorbs the local time zone.
			ts = DateTime.Now - dt;

			diff_.Set((int)ts.TotalSeconds);
		}

        var emblem = FriendManager.myData;
		// Sprite names are built from the league grade, so grade 3 selects "emb_3".
		emblemSpr[0].spriteName = string.Format("emb_{0}", emblem.survival_league_grade);
        emblemSpr[1].spriteName = string.Format("emb_{0}", emblem.pvp_league_grade);
		emblemSpr[2].spriteName = string.Format("emb_{0}", emblem.boss_league_grade);

		SharedData.ResetItemInfo();
		// Set before UpdateUI and after the parse loop, so this response's scores are applied once
		// and later responses skip them.
		SharedData.isRankDataUpdated = true;
		UpdateUI();

		// Set last, so the honor-point, reset-time and offset branches above ran for this first
		// response.
		FriendManager.myData.isFirstRankData = true;
	}

	protected override void OnEnable() {
		base.OnEnable();
		// Also hides the league notice, so it does not stay open when the screen is shown again.
		update_ = true;
		leagueNotAvailable.gameObject.SetActive(false);
	}
    void OnDisable()
    {
    }
	void OnBack() {
	}
	void Update() {
		if (update_) {
			onServerInfo(string.Empty);
			// Resets the shared current mode to survival each time the summary is requested.
			GamesMain.currentGameMode = GAME_MODE.SURVIVOR;
			update_ = false;
		}
	}

	void StartReleasePVPLock() {
		// These coroutines are started by name, so each string must match the method names below.
		StartCoroutine("ReleasePVPLock");
	}

	void StartReleaseSurvivorLock() {
		StartCoroutine("ReleaseSurvivorLock");
	}

	void StartReleaseBossLock() {
		StartCoroutine("ReleaseBossLock");
	}

	IEnumerator ReleaseSurvivorLock() {
		return ReleaseLock(survivorLock, SurvivalUnlockEffect, SurvivalUnlockTween, ButtonSurvival);
	}

	IEnumerator ReleaseBossLock() {
		return ReleaseLock(bossLock, BossUnlockEffect, BossUnlockTween, ButtonBoss);
	}

	IEnumerator ReleasePVPLock() {
		return ReleaseLock(pvpLock, PVPUnlockEffect, PVPUnlockTween, ButtonPVP);
	}

	/// <summary>
	/// Shows the lock, waits 0.5s, plays the effect and sound, and fades and scales the lock over
	/// 0.3s. The 0.4s wait lets that tween finish before the lock and effect are hidden, the hint
	/// tween is shown and the tutorial arrow is moved to the button.
	/// </summary>
	IEnumerator ReleaseLock(GameObject lockSprite, GameObject lockEffect, GameObject tweener, GameObject helpButton) {
		lockSprite.gameObject.SetActive(true);
		yield return new WaitForSeconds(0.5f);
		lockEffect.gameObject.SetActive(true);
		AudioManager.PlaySFX("atk_fire_02");
		TweenAlpha.Begin(lockSprite, 0.3f, 0f);
		TweenScale.Begin(lockSprite, 0.3f, new Vector3(1.2f, 1.2f, 1));
		yield return new WaitForSeconds(0.4f);
		lockSprite.gameObject.SetActive(false);
		lockEffect.gameObject.SetActive(false);
		tweener.gameObject.SetActive(true);
		SetArrowToButton(helpButton);
		yield return 0;
	}

	void SetRankText(UILabel front, UILabel back, string text) {
		front.text = text;
		back.text = text;
	}

	/// <summary>
	/// Called after each rank summary and on UI_UPDATE events.
	/// </summary>
	void UpdateUI() {
		// Must run first, because bossOpen, which it sets, is read on the bossDisabled line below.
		SetBoss();

		pvpDisabled.SetActive( !pvpOpened );
		// Overrides the value SetBoss set, and also covers the case where SetBoss returned early
		// because the boss mode is locked.
		bossDisabled.SetActive( !bossUnlocked || !bossOpen );
		if (pvpOpened) {
			// pvpLock is left as it was while PvP is not opened.
			pvpLock.SetActive(!CommonUtil.checkClearedTheme(StageTheme.Swamp) || FriendManager.IsTutorialPlaying(TUTORIAL_STEP.PVP_INFO));
		}
		survivorLock.SetActive(!CommonUtil.checkClearedTheme(StageTheme.Darkness) || 
								FriendManager.IsTutorialPlaying(TUTORIAL_STEP.PVP_INFO) ||
								FriendManager.IsTutorialPlaying(TUTORIAL_STEP.SURVIVAL_INFO)
		);
		
		MyData my = FriendManager.myData;
		// A negative cash value is shown as "-".
		if (my.cash >= 0) {
			cashLabel.text = CommonUtil.GetNumFromLanguage(my.cash);
		}
		else {
			cashLabel.text = "-";
		}
		coinLabel.text = CommonUtil.GetNumFromLanguage(my.coin);
        survivorScoreLabel.text = CommonUtil.GetNumFromLanguage(my.survival_score);
        // Example: rank 12 among 0 users still shows the placeholder, because both values must be
        // non-zero.
        if (survival_rank == 0 || survival_user_cnt == 0) {
			SetRankText(survivorRankLabel, survivorRankLabelBG, Localization.Localize("KB_GAMEMODE1"));
        }
        else {
			SetRankText(survivorRankLabel, survivorRankLabelBG, CommonUtil.GetNumFromLanguage(survival_rank));
        }

		bossScoreLabel.text = CommonUtil.GetNumFromLanguage(my.boss_score);
		if (boss_rank == 0 || boss_user_cnt == 0) {
			SetRankText(bossRankLabel, bossRankLabelBG, Localization.Localize("KB_GAMEMODE1"));
		}
		else {
			SetRankText(bossRankLabel, bossRankLabelBG, CommonUtil.GetNumFromLanguage(boss_rank));
		}

        pvpScoreLabel.text = CommonUtil.GetNumFromLanguage(FriendManager.myData.rating);
        if (pvp_rank == 0 || pvp_user_cnt == 0) {
			SetRankText(pvpRankLabel, pvpRankLabelBG, Localization.Localize("KB_GAMEMODE1"));
        }
        else {
			SetRankText(pvpRankLabel, pvpRankLabelBG, CommonUtil.GetNumFromLanguage(pvp_rank));
        }

		// The format groups thousands and always prints at least one digit: 12345 becomes "12,345"
		// and 0 becomes "0".
		honorPoint.text = string.Format("{0:#,###0}", my.honor_pnt);
		conquerPoint.text = string.Format("{0:#,###0}", my.conquest_pnt);
		winnerPoint.text = string.Format("{0:#,###0}", my.victory_pnt);

		// At most one tutorial runs per refresh, in the order PvP, survival, boss. The survival
		// and boss branches also start their unlock animation.
		if (FriendManager.IsTutorialPlaying(TUTORIAL_STEP.PVP_INFO)) {
			TutorialUI.Show(801, gameObject);
		}
		else if (FriendManager.IsTutorialPlaying(TUTORIAL_STEP.SURVIVAL_INFO)) {
			StartReleaseSurvivorLock();
			TutorialUI.Show(852, gameObject);
		}
		else if (FriendManager.IsTutorialPlaying(TUTORIAL_STEP.BOSS_INFO)) {
			StartReleaseBossLock();
			TutorialUI.Show(862, gameObject);
		}
	}
	/// <summary>
	/// Does nothing until the boss mode is unlocked. A boss_id of 0 means no boss, which hides the
	/// image and marks the mode closed.
	/// </summary>
	void SetBoss() {
		if (!bossUnlocked) {
			return;
		}
		if (FriendManager.myData.boss_id == 0) {
			bossOpen = false;
			bossImg.gameObject.SetActive(false);
		}
		else {
			bossOpen = true;
			bossImg.gameObject.SetActive(true);
			bossImg.noInfoSetBoss((BOSS_ID)FriendManager.myData.boss_id);
		}

		bossDisabled.SetActive(!bossOpen);
		if (bossOpen) {
			// The lock stays on until the Star theme is cleared and while any of the three mode
			// tutorials is playing.
			bossLock.SetActive(!CommonUtil.checkClearedTheme(StageTheme.Star) ||
								FriendManager.IsTutorialPlaying(TUTORIAL_STEP.BOSS_INFO) ||
								FriendManager.IsTutorialPlaying(TUTORIAL_STEP.PVP_INFO) ||
								FriendManager.IsTutorialPlaying(TUTORIAL_STEP.SURVIVAL_INFO)
			);
		}
	}

	/// <summary>
	/// If PvP is opened but Swamp is not cleared, the click is ignored with no popup. The popup
	/// appears only when PvP is not opened.
	/// </summary>
	void ClickPVP() {
		if (pvpOpened)
		{
			if (!CommonUtil.checkClearedTheme(StageTheme.Swamp)) {
				return;
			}
			// The event is dispatched in the callback after the Games scene switch, and the PvP
			// reward mark is hidden at the same point.
			LobbySceneBase.SwitchSceneAsync(LobbyScene.Games, false,  () => {
                var ev = new CustomEventObj(CustomEventObj.UI_GAME_MODE);
                ev.arguments.Add("param", GAME_MODE.PVP);
				SingletonMono<EventManager>.Instance.dispatchEvent(ev);
				rewardMark[0].gameObject.SetActive(false);
			});
		}
		else {
			PopupUI.instance.ShowOk(Localization.Localize("LOBBY41"), null, string.Empty);
		}
	}

	void ClickSurvivor() {
		if (!CommonUtil.checkClearedTheme(StageTheme.Darkness)) {
			return;
		}
		LobbySceneBase.SwitchSceneAsync(LobbyScene.Games, false, () => {
            var ev = new CustomEventObj(CustomEventObj.UI_GAME_MODE);
            ev.arguments.Add("param", GAME_MODE.SURVIVOR);
            SingletonMono<EventManager>.Instance.dispatchEvent(ev);
			rewardMark[1].gameObject.SetActive(false);
		});
	}

	void ClickBoss() {
		if (bossUnlocked)
		{
			if (!CommonUtil.checkClearedTheme(StageTheme.Star)) {
				return;
			}
			LobbySceneBase.SwitchSceneAsync(LobbyScene.Games, false, () => {
                var ev = new CustomEventObj(CustomEventObj.UI_GAME_MODE);
                ev.arguments.Add("param", GAME_MODE.BOSS);
            	SingletonMono<EventManager>.Instance.dispatchEvent(ev);
				rewardMark[2].gameObject.SetActive(false);
			});
		}
		else {
			PopupUI.instance.ShowOk(Localization.Localize("LOBBY38"), null, string.Empty);
		}
	}
	/// <summary>
	/// Chains the unlock tutorials: PvP ends into the PvP lock release, the second PvP step may
	/// start survival, and survival may start boss. Each is gated on the previous step not being
	/// cleared and on the stage threshold shown.
	/// </summary>
	void OnStepEnd(TutorialData data) {
		switch ((TUTORIAL_STEP)data.step) {
		case TUTORIAL_STEP.SURVIVAL_INFO:
				FriendManager.SendTutorialEnd(TUTORIAL_STEP.SURVIVAL_INFO, gameObject);
				SurvivalUnlockTween.gameObject.SetActive(false);
				if (!FriendManager.CheckTutorialCleared(TUTORIAL_STEP.BOSS_INFO) && FriendManager.myData.stage > 50114) {
					StartReleaseBossLock();
					TutorialUI.Show(862, gameObject);
				}
				break;
		case TUTORIAL_STEP.BOSS_INFO:
				FriendManager.SendTutorialEnd(TUTORIAL_STEP.BOSS_INFO, gameObject);
				BossUnlockTween.gameObject.SetActive(false);
				break;
		case TUTORIAL_STEP.PVP_INFO:
				// The PvP lock release is passed as a callback name instead of being started here,
				// so it runs only when SendTutorialEnd invokes it.
				FriendManager.SendTutorialEnd(TUTORIAL_STEP.PVP_INFO, gameObject, "StartReleasePVPLock");
				break;
		case TUTORIAL_STEP.PVP_INFO_2:
				PVPUnlockTween.gameObject.SetActive(false);
				if (!FriendManager.CheckTutorialCleared(TUTORIAL_STEP.SURVIVAL_INFO) && FriendManager.myData.stage > 30114) {
					StartReleaseSurvivorLock();
					TutorialUI.Show(852, gameObject);
				}
				break;
		}
	}
	/// <summary>
	/// Copies the button's world position to the arrow, then moves the arrow 2 units back along
	/// local z.
	/// </summary>
	void SetArrowToButton(GameObject button) {
		TutorialUI.instance.arrow.transform.position = button.transform.position;
		Vector3 v = TutorialUI.instance.arrow.transform.localPosition;
		v.z -= 2;
		TutorialUI.instance.arrow.transform.localPosition = v;
		TutorialUI.instance.arrow.gameObject.SetActive(true);
	}

	void OpenPointShop(PointShopType type) {
		// The point shop type is passed as an int inside the event, after the PointShop scene
		// switch.
		LobbySceneBase.SwitchSceneAsync(LobbyScene.PointShop, false, () => {
         	var ev = new CustomEventObj(CustomEventObj.UI_OPEN_POINTSHOP);
           	ev.arguments.Add("param", (int)type);
           	SingletonMono<EventManager>.Instance.dispatchEvent(ev);
		});
	}

	void ClickSurvivorShop() {
		// Unlike the PvP and boss shops, the survival shop has no unlock or lock check.
		if (isCloseTime(ban_survival_start_dt, ban_survival_end_dt)) {
			leagueNotAvailable.gameObject.SetActive(true);
		}
		else {
			OpenPointShop(PointShopType.Conquer);
		}
	}

	void ClickPVPShop() {
		if (isCloseTime(ban_pvp_start_dt, ban_pvp_end_dt)) {
			leagueNotAvailable.gameObject.SetActive(true);
		}
		else {
			// Outside the ban window, the click does nothing while PvP is not opened or its lock
			// is still showing.
			if (pvpOpened && !pvpLock.activeSelf) {
				OpenPointShop(PointShopType.Winner);
			}
		}
	}

	void ClickBossShop() {
		if (isCloseTime(ban_boss_start_dt, ban_boss_end_dt)) {
			leagueNotAvailable.gameObject.SetActive(true);
		}
		else {
			if (bossUnlocked && !bossLock.activeSelf) {
				OpenPointShop(PointShopType.Honor);
			}
		}
	}

	/// <summary>
	/// Estimates the server time as local epoch seconds minus diff_. Continuing the earlier
	/// example, a local reading of 1360 gives a server now of 1060.
	/// </summary>
	bool isCloseTime(int startTime, int endTime) {
		bool bCheck = false;

		DateTime dt;
		TimeSpan ts;
		DateTime UNIX = new DateTime(1970,1,1,0,0,0, DateTimeKind.Utc);
		dt	 = UNIX.AddSeconds(diff_.Get());
		ts = DateTime.Now - dt;
		int now = (int)ts.TotalSeconds;

		// Both bounds are inclusive, so a click at exactly endTime is still blocked.
		if (startTime <= now && now <= endTime) {
			bCheck = true;
		}

		return bCheck;
	}

	void OnNoticeOk() {
		// Closes the notice that the shop clicks open during a ban window.
		leagueNotAvailable.gameObject.SetActive(false);
	}
}
