/*
 * Runs the end-of-battle result screen. Start stops stage logging, music and HUD collision, then
 * WaitRoutine waits two seconds and either plays the tutorial reward sequence or reports the match
 * through SendGameOver. The server's reply reaches OnSuccess, which starts Gameover_Routine to
 * show the clear or fail banner. That routine hands the reply to the game-mode result panel for
 * Survivor and Boss, and to SetStageResult for every other mode, which parses it into player data
 * and may unlock the next stage. Button callbacks pick a lobbyEnterBehavior and call ExitGame,
 * which leads through LocalUser and the friend-list refresh to onSuccessFriendList and a fade-out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;
using Nettention.Proud;

public class LevelResultUIPanel : MonoBehaviour {
	public UIPanel 					stageClearPanel;
	public StageResultRewardMain	stageRewardPanel;
	public GameModeResultPanel		gameModeResultPanel;
	public PunishedAlarmLabel		punishedAlaram;
	
	public UICamera                 _HUDCamera;

	public StageResult              clearedResult;
	public StageResult              failedResult;
	
	public LevelResultTextObject	levelResultTextObject;
	
	/// <summary>
	/// Stage value held in myData before UnlockNextStage may raise it. IsReplayLocked and
	/// IsNextStageLocked compare it with the current value to tell whether this clear advanced
	/// progress.
	/// </summary>
	private int prevStage_;
	
	/// <summary>
	/// Set on the first SendGameOver call and never cleared in this class, so calls from both
	/// WaitRoutine and MoveToLobby send at most one request per panel instance.
	/// </summary>
	private bool isPacketSent_ = false;
	
	public Transform playerCamera;
	private GameObject _playerObject;
	
	/// <summary>
	/// Set while SetStageResultData reads random_dungeon, when an entry carries a nonzero
	/// dungeon_group_id. onSuccessFriendList reads it to decide whether to send the open-dungeon
	/// push.
	/// </summary>
	public bool isOpenRandomEventDungeon = false;
	
	/// <summary>
	/// Write-only property; Gameover_Routine assigns through it and then reads the backing field
	/// _playerObject.
	/// </summary>
	public GameObject playerObject {
		set {
			_playerObject = value;
		}
	}
	
	void Awake() {
		// The panel and its sub-panels start hidden. Start, and with it the whole result flow,
		// only runs once the object is first activated.
		gameObject.SetActive(false);
		
		stageClearPanel.gameObject.SetActive(false);
		gameModeResultPanel.gameObject.SetActive(false);
		
		stageClearPanel.gameObject.SetActive(false);
		stageRewardPanel.gameObject.SetActive(false);
	}
	
	void Start() {
		BattleLogManager.StageEnd();
		LevelScoreData.instance.enabled = false;
		TutorialUI.HideDesc();
		ChatUI.ShowPreview(false);

		_HUDCamera.EnableCollision(false);
		StartCoroutine("WaitRoutine");
	}

	IEnumerator WaitRoutine(){
		VibrationManager.Vibrate();

		AudioManager.StopBGM();
		
		// WaitForSeconds counts scaled time, so this delay depends on whatever Time.timeScale the
		// battle left behind; normal scale is restored only after it.
		yield return new WaitForSeconds(2f);

		Time.timeScale = 1f;

		// The stage tutorial never contacts the server. It shows the banner, waits the same 4.5
		// seconds as Gameover_Routine, then fills the reward panel with tutorial data.
		if(FriendManager.IsTutorialPlaying(TUTORIAL_STEP.STAGE)) {
			ShowClearPanel(stageClearPanel);
			
			yield return new WaitForSeconds(4.5f);
			
			AudioManager.PlaySFX("reward", 0f);
			
			stageRewardPanel.TutorialSetData();
		} else {
			SendGameOver();
		}
	}


	void SendGameOver() {
		if(isPacketSent_) {
			return;
		}
		isPacketSent_ = true;
		
		BattleLogManager.StageEnd();
		
		StringBuilder sb = new StringBuilder(100);
		
		// Boss and Survivor each use their own endpoint, and the other modes choose between
		// cleared and failed by isCleared. Every prefix ends in '?', so parameters follow
		// directly, e.g. "gameover?gamekey=K&chestopencnt=3&tagcnt=1".
		string gameOverType;
		
		if(SharedData.GetGameMode() == GameMode.Boss) {
			gameOverType = "bossend?";
		} else if(SharedData.GetGameMode() == GameMode.Survivor) {
			gameOverType = "survivalend?";
		}
		else {
			gameOverType = LevelScoreData.instance.isCleared ? "gameover?" : "gameoverfailed?";
		}

		sb.Append(gameOverType);
		sb.Append("gamekey=").Append(SharedData.gameKey);
		sb.Append("&chestopencnt=").Append(LevelScoreData.instance.chestOpenCount);		
		sb.Append("&tagcnt=").Append(LevelScoreData.instance.tagCount);	
		
		// Dungeon and Hell add the autoplay flag ("1" if auto play was used), the two event kill
		// counts only while the lobby background is Christmas, and continue_cash. Survivor adds
		// round data, and any other mode sends only the common fields and the log.
		if(SharedData.GetGameMode() == GameMode.Dungeon || SharedData.GetGameMode() == GameMode.Hell) {
			Debug.Log("[EXP] " + SharedData.stageExp);
			sb.Append("&autoplay=").Append(!LevelScoreData.instance.autoPlayUsed ? "0" : "1");

			if(FriendManager.lobbyBg == LobbyBg.Christmas) {
				sb.Append("&snowman=").Append(LevelScoreData.instance.eventMobKillCount);				
				sb.Append("&mas=").Append(LevelScoreData.instance.eventMobKillCount2);				
			}
			sb.Append("&continue_cash=").Append(SharedData.continue_cash);
		} else if(SharedData.GetGameMode() == GameMode.Survivor) {
			sb.Append("&round=").Append(LevelRoundData.instance.GetCurrentRound());				
			sb.Append("&firstboxround=").Append(LevelScoreData.instance.firstboxround); 
			sb.Append("&firsttaground=").Append(LevelScoreData.instance.firsttaground);
		}

		BattleLogManager.Status();
		// The battle log goes last, as parameter p, after BattleLogManager.Status has been called.
		sb.Append("&p=");
		sb.Append(BattleLogManager.LogString());
		
		// The success and failure handlers are passed by name with this object as receiver, so
		// they must keep matching the method names OnSuccess and OnFail.
		WWWUtil.instance.Get(
			sb.ToString(), 
			gameObject, 
			"OnSuccess", "OnFail", true, false);
	}
	
	void OnSuccess(string text) {
		StartCoroutine("Gameover_Routine", text);
	}
	
	/// <summary>
	/// Shows the banner, then waits 4.5 seconds before presenting results. For Survivor and Boss it
	/// first stages the player model: it moves it to the Character layer and plays "wait". It then
	/// lifts the model 10 units along its own up axis and places playerCamera 2 units in front of
	/// it, looking back at it, shifted 0.25 left and 0.75 up and turned by -10 degrees.
	/// </summary>
	IEnumerator Gameover_Routine(string text) {
		ShowClearPanel(stageClearPanel);
		
		yield return new WaitForSeconds(4.5f);

		if(SharedData.GetGameMode() == GameMode.Survivor || SharedData.GetGameMode() == GameMode.Boss) {
			playerObject = LevelManager.instance.GetMyPlayerAI().GetRootGameObject();
			
			CommonUtil.ChangeLayer(_playerObject, LayerMask.NameToLayer("Character"));
			if(_playerObject != null) {
				AnimationController _animationController = _playerObject.GetComponentInChildren<AnimationController>();
				if(_animationController != null) {
					_animationController.Play("wait", false);
				}

				Animation _animation = _playerObject.GetComponentInChildren<Animation>();
				if(_animation != null) {
					_animation.transform.Translate(0, 10, 0);
					
					playerCamera.position = _animation.transform.position + _animation.transform.forward * 2;
					playerCamera.LookAt(_animation.transform);
					playerCamera.Translate(new Vector3(-0.25f, 0.75f, 0.0f));
					playerCamera.Rotate(camera.transform.up, -10);
				}
			}
		}
		
		if(SharedData.GetGameMode() == GameMode.Survivor || SharedData.GetGameMode() == GameMode.Boss) {
			AudioManager.PlaySFX("reward", 0f);
			
			// Under the ZeroProfit punishment the alarm opens first and calls
			// ShowGameModeResultPanel by name afterwards. The result data below is set immediately
			// in both cases.
			if(!FriendManager.CheckPunished(Punish.ZeroProfit)) {
				ShowGameModeResultPanel();
			} else {
				punishedAlaram.Show(gameObject, "ShowGameModeResultPanel");
			}
			
			if(SharedData.GetGameMode() == GameMode.Survivor) {
				gameModeResultPanel.SetSurvivorResult(text);
			} else {
				gameModeResultPanel.SetBossResult(text);
			}
		} else {
			SetStageResult(text);
		}
	}
	
	void OnFail(string error) {
		// A cheat-detected reply leaves at once. Any other error becomes a numeric code whose
		// absolute value picks the message key, e.g. -12 gives "ERROR_COMMENT12" with -12
		// formatted into the text; pressing OK calls LoadTitle by name.
		if(error == "gameover-cheat-detected") {
			ExitGame();
		} else {
			int code = Error.StringToCode(error);
			PopupUI.instance.ShowOk(
				string.Format(Localization.Localize(string.Format("ERROR_COMMENT{0}", Mathf.Abs(code))), code), gameObject, "LoadTitle");
		}
	}
	
	/// <summary>
	/// Reached directly or by name through the punish alarm. A cleared stage shows clearedResult
	/// with the given reward list, and a failed stage shows failedResult with this object as
	/// receiver.
	/// </summary>
	public void ShowStageResultPanel(List<StageResultRewardData> receiveList = null) {
		if(LevelScoreData.instance.isCleared) {
			clearedResult.Show(receiveList, null);
		} else {
			failedResult.Show(null, gameObject);
		}
	}
	
	/// <summary>
	/// Walks the reply token by token with a JsonReader and handles each known property as it
	/// appears. Nested arrays are consumed inside their own branch so the outer loop resumes after
	/// them. now and lifecharge stay 0 if absent and are passed to the life timer once the whole
	/// text is read.
	/// </summary>
	void SetStageResultData(string text) {
		MyData _tempMyData = FriendManager.myData;
		
		long now = 0L;
		long lifecharge = 0;
		
		int stemp_csn = 0;
		
		isOpenRandomEventDungeon = false;
		
		// Lowered by one on every parsed stage result, whatever the stage type. ClickReplay later
		// refuses event replays once it reaches 0.
		FriendManager.myData.event_play_cnt -= 1;
		
		JsonReader jr = new JsonReader(text);
		while(jr.Read()) {
			// Each value is read twice, once for tracking and once to store it in the player data.
			if(JsonUtil.IsPropertyName(jr, "life")) {
				Plugins.thirdparty.trackKey(JsonUtil.GetValueInt(jr));
				_tempMyData.life = JsonUtil.GetValueInt(jr);
			} 
			if(JsonUtil.IsPropertyName(jr, "max_life")) {
				TimerManager.instance.max_life = JsonUtil.GetValueInt(jr);
			} 
			else if(JsonUtil.IsPropertyName(jr, "coin")) {
				Plugins.thirdparty.trackCoin(JsonUtil.GetValueInt(jr));
				_tempMyData.coin = JsonUtil.GetValueInt(jr);
			} 
			else if(JsonUtil.IsPropertyName(jr, "cash")) {
				Plugins.thirdparty.trackCash(JsonUtil.GetValueInt(jr));
				FriendManager.myData.cash = JsonUtil.GetValueInt(jr);
			} 
			else if(JsonUtil.IsPropertyName(jr, "addcoin")) {
				LevelScoreData.instance.coin = JsonUtil.GetValueInt(jr);
				Plugins.GameCenter.ReportEvent(1, LevelScoreData.instance.coin);
			}
			else if(JsonUtil.IsPropertyName(jr, "now")) {
				now = JsonUtil.GetValueLong(jr);
			} 
			else if(JsonUtil.IsPropertyName(jr, "lifecharge")) {
				lifecharge = JsonUtil.GetValueLong(jr);
			} 
			else if(JsonUtil.IsPropertyName(jr, "unread_msg_cnt")) {
				_tempMyData.unread_msg = JsonUtil.GetValueInt(jr);
			}
			// 캐릭터
			else if(JsonUtil.IsPropertyName(jr, "updatecharacter")) {
				int stemp_csn_char = 0;
				int stemp_exp_char = 0;
				
				while(jr.Read()) {
					if(jr.Token == JsonToken.ArrayEnd) {
						break;
					} else if(jr.Token == JsonToken.ObjectEnd) {
						FriendManager.SetCharacterExp(stemp_csn_char, stemp_exp_char);
					}
					else if(jr.Token == JsonToken.PropertyName) {
						if(JsonUtil.IsPropertyName(jr, "csn")) {
							stemp_csn_char = JsonUtil.GetValueInt(jr);
						}else if(JsonUtil.IsPropertyName(jr, "exp")) {
							stemp_exp_char = JsonUtil.GetValueInt(jr);
						}
					}
				}
			}
			// 미션 리스트 Successcheck
			else if(JsonUtil.IsPropertyName(jr, "mission_list")) {
				MissionManager.UpdateMissionList(jr, true, true, false);
			}
			//mission_list2
			else if(JsonUtil.IsPropertyName(jr, "mission_list2")) {
				MissionManager.UpdateMissionList(jr, true, false, true);
			}
			// 드랍 아이템 리스트
			else if(JsonUtil.IsPropertyName(jr, "dropitemlist")) {
				while(jr.Read()) {
					if(JsonUtil.IsArrayEndToken(jr)) {
						break;
					}
				}
			}
			else if(JsonUtil.IsPropertyName(jr, "maxlv_list")) {
				CharacterDataManager.UpdateMaxLvList(jr);
			} 
			else if(JsonUtil.IsPropertyName(jr, "hunt_pnt")) {
				int stempHuntScore = JsonUtil.GetValueInt(jr);
				_tempMyData.hunt_score = stempHuntScore;
			} 
			else if(JsonUtil.IsPropertyName(jr, "cleartime")) {
				LevelScoreData.instance.elapsedTime = JsonUtil.GetValueInt(jr);
			}
			else if(JsonUtil.IsPropertyName(jr, "vip_coin")) {
				LevelScoreData.instance.vipBonusCoin = JsonUtil.GetValueInt(jr);
			}
			else if(JsonUtil.IsPropertyName(jr, "play_cn")) {
				Plugins.GameCenter.ReportScore(PluginsGameCenter.eLeaderBoardID.TotalNumberofDungeonPlay, JsonUtil.GetValueInt(jr));
			}
			else if(JsonUtil.IsPropertyName(jr, "random_dungeon")) {
				while (jr.Read ()) {
					
					if(JsonUtil.IsValueNull(jr)) {
						break;
					}
					
					if(jr.Token == JsonToken.ArrayEnd) {
						break;
					} else if(jr.Token == JsonToken.ObjectStart) {
					} else if(jr.Token == JsonToken.ObjectEnd) {
						if(stemp_csn != 0) {
							isOpenRandomEventDungeon = true;
							SharedData.initFriendListTime();
						}
					}
					else if(jr.Token == JsonToken.PropertyName) {
						if(JsonUtil.IsPropertyName(jr, "dungeon_group_id")) {
							stemp_csn = JsonUtil.GetValueInt(jr);
						}
					}
				}
			}
		}
		
		TimerManager.instance.SetupLifeChargeTimer(now, lifecharge);
	}
	
	void SetStageResult(string text) {
		// Previous experience is saved in both result views before SetStageResultData applies the
		// server's character experience.
		clearedResult.SavePrevExp();
		failedResult.SavePrevExp();
		
		SetStageResultData(text);

		// On a clear, the reward panel gets the raw reply unless the player is punished, and
		// UnlockNextStage runs either way. On a fail, only the result panel or the alarm is shown.
		if(LevelScoreData.instance.isCleared) {
			if(!FriendManager.CheckPunished(Punish.ZeroProfit)) {
				stageRewardPanel.SetRewardData(text);
			} else {
				punishedAlaram.Show(gameObject, "ShowStageResultPanel");
			}
			
			UnlockNextStage();
		} else {
			if(!FriendManager.CheckPunished(Punish.ZeroProfit)) {
				ShowStageResultPanel();
			} else {
				punishedAlaram.Show(gameObject, "ShowStageResultPanel");
			}
		}
		
		SharedData.lobbyEnterBehavior = LobbyEnterBehavior.Dungeon;
		
		NMLog.GameEnd(LevelScoreData.instance.coin, 1, 0, 0, stageRewardPanel.dataList, 0);
	}
	
	void UnlockNextStage() {
		// Progress only advances when the played index is above the stored one and the stage is
		// not an event, daily or random event stage. For example, stored 20114 and cleared 20115
		// stores 20115 and queues PVP_INFO if it is not yet cleared. Replaying an older stage
		// leaves the value unchanged, but the clear time is updated in every case.
		prevStage_ = FriendManager.myData.stage;

		if(SharedData.stageIndex > FriendManager.myData.stage && !SharedData.IsEventStage() && !SharedData.IsDailyStage() && !SharedData.IsEventRandomStage()) {
			// Tested against the old stored stage, before it is replaced below.
			if(FriendManager.myData.stage == 10106) {
				PlayerPrefs.SetInt("Stage1_7_FirstClear", 1);
			}
			SharedData.inGameClearedStageIndex = SharedData.stageIndex;
			FriendManager.myData.stage = SharedData.stageIndex;
			
			if(CheckOpenNewTheme()) {
				SharedData.unlockedStageTheme = CommonUtil.GetNextStageTheme(SharedData.stageIndex);
			}
			
			if(CheckLastDungeion()) {
				SharedData.clearRewardNoticeType = ClearRewardNoticeType.Reward;
			}
			
			// 튜토리얼
			if(FriendManager.myData.stage == 20115 && !FriendManager.CheckTutorialCleared(TUTORIAL_STEP.PVP_INFO)) {
				FriendManager.SetTutorialPlay(TUTORIAL_STEP.PVP_INFO);
			} else if(FriendManager.myData.stage == 30115 && !FriendManager.CheckTutorialCleared(TUTORIAL_STEP.SURVIVAL_INFO)) {
				FriendManager.SetTutorialPlay(TUTORIAL_STEP.SURVIVAL_INFO);
			} else if(FriendManager.myData.stage == 50115 && !FriendManager.CheckTutorialCleared(TUTORIAL_STEP.BOSS_INFO)) {
				FriendManager.SetTutorialPlay(TUTORIAL_STEP.BOSS_INFO);
			}
		}
		
		LevelScoreData.instance.UpdateStageClearTime(SharedData.stageIndex);
	}
	
	/// <summary>
	/// True only for an index above 10000 that is the last stage of its theme, outside the final
	/// theme, when the next theme is neither None nor Nature.
	/// </summary>
	bool CheckOpenNewTheme() {
		if(SharedData.stageIndex > 10000 && 
			CommonUtil.IsFinalStageInTheme(SharedData.stageIndex, CommonUtil.GetStageTheme(SharedData.stageIndex)) && 
			!CommonUtil.IsFinalTheme(SharedData.stageIndex)) {

			StageTheme nextTheme = CommonUtil.GetNextStageTheme(SharedData.stageIndex);
			if(nextTheme != StageTheme.None && nextTheme != StageTheme.Nature) {
			// unlock
				return true;
			} else {
				return false;
			}
		}
		
		return false;
	}
	
	bool CheckLastDungeion() {
		if(CommonUtil.IsFinalStageInTheme(SharedData.stageIndex, CommonUtil.GetStageTheme(SharedData.stageIndex)) && 
			CommonUtil.IsFinalTheme(SharedData.stageIndex)) {
			return true;
		} else {
			return false;
		}
	}

	
	void ShowGameModeResultPanel() {
		gameModeResultPanel.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// True when this clear both advanced stored progress and opened a new theme. ClickReplayCommon
	/// then sends the player to the dungeon screen instead of replay.
	/// </summary>
	bool IsReplayLocked() {
		return (prevStage_ != FriendManager.myData.stage) && CheckOpenNewTheme();
	}
	
	bool IsNextStageLocked() {
		int currentStage = SharedData.stageIndex;
		return (prevStage_ != FriendManager.myData.stage) && CommonUtil.IsFinalStageInTheme(currentStage, CommonUtil.GetStageTheme(currentStage));
	}
	
	// Callback - Buttons
	void ClickReplay() {
		// An event stage with no initialised event or no plays left resets stageIndex to 0 and
		// shows a popup whose OK calls ExitGame by name. The return skips the direct exit below.
		// Random event and daily stages return to the previous dungeon view, and all other paths
		// exit at once.
		if(SharedData.IsEventStage()) {
			if(FriendManager.myData.event_stageInit == 0) {
				PopupUI.instance.ShowOk(Localization.Localize("ERROR98"), gameObject, "ExitGame");
				
				SharedData.stageIndex = 0;
				SharedData.lobbyEnterBehavior = LobbyEnterBehavior.Dungeon;
				return;
			} else if(FriendManager.myData.event_play_cnt <= 0) {
				PopupUI.instance.ShowOk(Localization.Localize("ERROR33"), gameObject, "ExitGame");
				
				SharedData.stageIndex = 0;
				SharedData.lobbyEnterBehavior = LobbyEnterBehavior.Dungeon;
				return;
			} else {
				ClickReplayCommon();
			}
		}  else if(SharedData.IsEventRandomStage() || SharedData.IsDailyStage()) {
			SharedData.lobbyEnterBehavior = LobbyEnterBehavior.Dungeon_Prev;				
		} else {
			ClickReplayCommon();
		}

        ExitGame();
	}
	
	void ClickReplayCommon() {
		if(LevelScoreData.instance.isCleared && IsReplayLocked()) {
			
			SharedData.lobbyEnterBehavior = LobbyEnterBehavior.Dungeon;
		} else {
			SharedData.lobbyEnterBehavior = LobbyEnterBehavior.Dungeon_Replay;
		}
	}
	
	void ClickNext() {
		if(SharedData.IsEventStage() && FriendManager.myData.event_stageInit == 0) {
			SharedData.stageIndex = 0;
			SharedData.lobbyEnterBehavior = LobbyEnterBehavior.Dungeon;
			PopupUI.instance.ShowOk(Localization.Localize("ERROR98"), gameObject, "ExitGame");
		}
		else {
			ExitGame();
		}
	}
	
	void ClickManage() {
		SharedData.lobbyEnterBehavior = LobbyEnterBehavior.Manage;

        ExitGame();
	}
	
	void ClickShop() {
		ExitGame();
	}
	
	void ClickQuickMenu() {
		MissionSuccessPopupUI.instance.ClearMissionList();
		
		SharedData.gameTipCsn = failedResult.failCSN;
		
		// The fail tip cast to GameTipType picks where the lobby opens, and unlisted tips keep the
		// current lobbyEnterBehavior. ONESHOT returns because ClickReplay already calls ExitGame.
		switch((GameTipType)failedResult.failTip) {
		case GameTipType.EVOLVE:
		case GameTipType.ENCHNAT:
		case GameTipType.EQUIPMENT:
			SharedData.lobbyEnterBehavior = LobbyEnterBehavior.Manage;
			break;
		case GameTipType.ONESHOT:
			ClickReplay();
			return;
		case GameTipType.LEVELUP:
			SharedData.lobbyEnterBehavior = LobbyEnterBehavior.Dungeon;
			break;
		case GameTipType.NEWCHAR:
			SharedData.lobbyEnterBehavior = LobbyEnterBehavior.Shop;
			break;
		}

        ExitGame();
	}
	
	void ExitGame() {
		// With STAGE_1_1 cleared but GATCHA not cleared, leaving goes through MoveToLobby. The
		// stage tutorial reloads the title scene, Boss sets its own lobby target, and every other
		// case keeps the behavior already chosen.
		if(FriendManager.CheckTutorialCleared(TUTORIAL_STEP.STAGE_1_1) && 
               !FriendManager.CheckTutorialCleared(TUTORIAL_STEP.GATCHA)) {
			MoveToLobby();
			return;
		}
		
		if(FriendManager.IsTutorialPlaying(TUTORIAL_STEP.STAGE)) {
			ProgressUI.instance.Show();
			LoadingMain.LoadLevel("title");
		} else {
			if(SharedData.GetGameMode() == GameMode.Boss) {
				MoveToBoss();
			} else {
				LocalUser();
			}
		}
	}
	
	void MoveToSurvivor() {
		SharedData.lobbyEnterBehavior = LobbyEnterBehavior.Survivor;
		LocalUser();
	}
	
	void MoveToBoss() {
		SharedData.lobbyEnterBehavior = LobbyEnterBehavior.Boss;
		LocalUser();
	}
	
	void MoveToReview() {
		SharedData.lobbyEnterBehavior = LobbyEnterBehavior.Survivor;
		LocalUser();
	}
	
	void MoveToLobby() {
		if(FriendManager.IsTutorialPlaying(TUTORIAL_STEP.STAGE)) {
			ExitGame();
			
			return;
		}
		
		// If the request was never sent, this call only sends it. Leaving happens on a later call,
		// once isPacketSent_ is set.
		if(!isPacketSent_) {
			SendGameOver();		
			return;
		}
		
		SharedData.lobbyEnterBehavior = LobbyEnterBehavior.None;
		LocalUser();
	}
	
	void LocalUser() {
		Debug.Log("[ProgressUI] show LocalUser");
		
		ProgressUI.instance.Show();
		
		// The friend list is fetched from the server only when CheckFriendListUpdate is false.
		// Otherwise onSuccessFriendList runs immediately with an empty string.
		if(!SharedData.CheckFriendListUpdate()) {
			FriendManager.SendUpdateFriendList(gameObject, "onSuccessFriendList", false);
		} else {
			onSuccessFriendList(string.Empty);
		}
	}
	
	void onLocalUserComplete(string result) {
	}
	
	/// <summary>
	/// These handlers each request the friend list with the third argument true, whatever their
	/// result text.
	/// </summary>
	void onLocalUserError(string result) {
		FriendManager.SendUpdateFriendList(gameObject, "onSuccessFriendList", true);
	}
	
	void onFriendsComplete(string result) {
		FriendManager.SendUpdateFriendList(gameObject, "onSuccessFriendList", true);
	}
	
	void onFriendsError(string result) {
		FriendManager.SendUpdateFriendList(gameObject, "onSuccessFriendList", true);
	}
	
	void onSuccessFriendList(string text) {
		FriendManager.FriendList(text);
		
		if(isOpenRandomEventDungeon) {
			FriendManager.SendOpenRandomEventDungeonPush();	
		}
		
		// Survivor first fetches event rewards and only fades out after they arrive, loading the
		// title by name on failure. Other modes hide the panel and fade out immediately.
		if(SharedData.GetGameMode() == GameMode.Survivor) {
			string url = "geteventreward";
			
			WWWUtil.instance.Get(url, gameObject, "onSuccessEventReward", "LoadTitle", true, true);
		}
		else {
			gameObject.SetActive(false);
			LevelUIManager.instance.FadeOut();
		}
	}
	
	void onSuccessEventReward(string text) {
		FriendManager.UpdateEventRewardList(text);
		
		gameObject.SetActive(false);
		LevelUIManager.instance.FadeOut();
	}
	
	void ShowClearPanel(UIPanel panel) {
		// The banner object activated here is always stageClearPanel. The title image goes on the
		// first sprite, inactive ones included, whose name contains "game_clear". In PvP a loss
		// with GetResult() >= 0 or a draw uses tit_end_6 rather than tit_end_5.
		levelResultTextObject.SetTextColor(LevelScoreData.instance.isCleared);

		levelResultTextObject.SetText(Localization.LocalizeStaticCDN(LevelScoreData.instance.isCleared ? "SCENEBASE63" : "SCENEBASE62"));

		
		stageClearPanel.gameObject.SetActive(true);
		if(LevelScoreData.instance.isCleared) {
			CustomEffectComponent clearEffect = GetComponentInChildren<CustomEffectComponent>();
			clearEffect.Play();
			
			AudioManager.PlaySFX("stage clear", 0f);
		}else {
			AudioManager.PlaySFX("Stage_BGM_Failed", 0f);
		}

		UISprite[] sprites = stageClearPanel.GetComponentsInChildren<UISprite>(true);

		foreach(UISprite sprite in sprites) {
			if(sprite.name.Contains("game_clear")) {
				if(SharedData.GetGameMode() == GameMode.Dungeon || SharedData.GetGameMode() == GameMode.Hell) {
					if(LevelScoreData.instance.isCleared){
						sprite.spriteName = "tit_end_1";
					}else{
						sprite.spriteName = "tit_end_3";
					}
				} else if(SharedData.GetGameMode() == GameMode.PvP) {
					if(LevelScoreData.instance.isCleared){
						sprite.spriteName = "tit_end_4";
					}else if(LevelManager.instance.GetResult() >= 0 || LevelScoreData.instance.isDrawed){
						sprite.spriteName = "tit_end_6";
					}else{
						sprite.spriteName = "tit_end_5";
					}
				} else if(SharedData.GetGameMode() == GameMode.Boss) {
					sprite.spriteName = "tit_end_9";
				} else {
					sprite.spriteName = "tit_end_2";
				}
				
				sprite.MakePixelPerfect();
				break;
			}
		}

		// Each tween's endpoints are pushed to twice the screen width, keeping their side. With
		// width 720, from.x -100 becomes -1440 and to.x 0 becomes +1440, because zero counts as
		// positive; each tween is then reset and played forward.
		TweenPosition[] positions = panel.GetComponentsInChildren<TweenPosition>(true);
		foreach(TweenPosition position in positions) {
			if(position.from.x < 0) {
				position.from.x = -ConfigUI.GetScreenWidth()*2;
			} else {
				position.from.x = ConfigUI.GetScreenWidth()*2;
			}

			if(position.to.x < 0) {
				position.to.x = -ConfigUI.GetScreenWidth()*2;
			} else {
				position.to.x = ConfigUI.GetScreenWidth()*2;
			}

			position.Reset();
			position.Play(true);
		}
	}
	
	public void OnClickToolTip() {
		clearedResult.OnClickToolTip();
	}
	
	/// <summary>
	/// Only tutorial step 552 is handled: it opens the manage screen on leaving. Other steps are
	/// ignored.
	/// </summary>
	void OnStepEnd(TutorialData data) {
		int step = data.step;
		
		switch(step) {
		case 552:
			SharedData.lobbyEnterBehavior = LobbyEnterBehavior.Manage;
			
			ExitGame();
			
			break;
		}
	}
	
	void OnStepStart(TutorialData data) {
		int step = data.step;
		
		switch(step) {
		case 552:
			// On the start of that same step the failed result view prepares its tutorial cut-out,
			// if the view is assigned.
			if(failedResult != null) {
				failedResult.FailTutorialCutOut();
			}
			break;
		}
	
	}
}
