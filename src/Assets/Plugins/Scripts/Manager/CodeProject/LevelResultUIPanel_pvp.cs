/*
 * Runs the PvP end-of-match screen, from reporting the battle to the server through to leaving for
 * the lobby. Each time the object is enabled, it schedules SendPvPEnd two seconds later, which
 * sends the battle log to the server. The server reply is handled by WaitRoutine. It parses the
 * JSON into the rating labels and the shared fields win_ and winStreak_. It then shows the finish
 * banner and, after 2.8 seconds, the result panel, or first the punishment alarm. Parsing has to
 * happen first, because the banner, stamp, trophy and character animation all read win_ or
 * winStreak_. The exit and visit handlers bump the play count and refresh the friend list when
 * needed. They end in onSuccessFriendList, which hides this panel and fades out the level UI.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using LitJson;


public class LevelResultUIPanel_pvp : MonoBehaviour {
	public	UILabel				prevRatingLabel;
	public	UILabel				addRatingLabel;
	public	UILabel				currRatingLabel;
	public	UILabel				curWinLabel;
	public	WinStreakObject		winSteakStamp;

	public	GameResultTextObject    pvpResultObject;
	public	UIPanel				pvpResultPanel;
	public	UIPanel				pvpFinishPanel;
	public	GameObject			resultStampObject;
	public	UISprite			resultTextSprite;
	public	UISprite			resultTrophy;
	public	LevelResultTextObject	pvpFinishTextSprite;
	public	UISprite			pvpFinishBGSprite;
	public	UIButton buttonOtherUser;
	public	PunishedAlarmLabel punishedAlaram;
	GameObject _playerObject;
	/// <summary>
	/// Write-only; ShowResultPanel reads the backing field to animate the player model and move the
	/// camera, and skips that part while it is null.
	/// </summary>
	public	GameObject	playerObject{ set { _playerObject = value; } }
	public	Transform playerCamera;

	/// <summary>
	/// Both come from the server reply in SetPvPResult and keep their old values if a reply lacks
	/// the key; a win_ of 1 selects the winning animation, text colour and message.
	/// </summary>
	int win_;
	int winStreak_;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null while no panel exists.
	/// </summary>
	public static LevelResultUIPanel_pvp instance;
    
    void Awake()
    {
        instance = this;
        // Restart deactivates this object, so a later SetActive(true) is what triggers OnEnable
        // and the server report.
        Restart();
    }

    void OnDestroy()
    {
        instance = null;
    }

	public void Restart(){
		this.gameObject.SetActive (false);
		pvpFinishPanel.gameObject.SetActive (false);
		pvpResultPanel.gameObject.SetActive (false);
		winSteakStamp.gameObject.SetActive (false);
		pvpFinishPanel.gameObject.SetActive (false);
		resultStampObject.SetActive (false);
		playerObject = null;
	}

	void Start () {
	
	}

	void OnEnable() {
		BattleLogManager.StageEnd();
		// The string name ties this to SendPvPEnd; renaming that method breaks the call silently.
		Invoke ("SendPvPEnd", 2f);
	}

	IEnumerator WaitRoutine(string text) {
		VibrationManager.Vibrate ();

		AudioManager.StopBGM();
		// This must run before ShowClearPanel, whose banner text and colour depend on the win_
		// this call fills in.
		SetPvPResult (text);

		ShowClearPanel(pvpFinishPanel);

		yield return new WaitForSeconds (2.8f);

		pvpFinishTextSprite.gameObject.SetActive (false);
		pvpFinishBGSprite.gameObject.SetActive (false);

		// Under the ZeroProfit punishment the result panel stays hidden, and the alarm gets this
		// object and the method name ShowResultPanel instead of a direct call.
		if (FriendManager.CheckPunished (Punish.ZeroProfit)) {
			pvpResultPanel.gameObject.SetActive (false);
			punishedAlaram.Show (this.gameObject, "ShowResultPanel");
		}
		else {
			ShowResultPanel();
		}
	}

	void SendPvPEnd() {
		BattleLogManager.StageEnd();

		// Builds, for example, "pvpend?gamekey=K&p=LOG", or "pvpnewbieend?..." in the newbie
		// queue, so the rating goes to the matching ladder.
		StringBuilder sb = new StringBuilder(128);
		if (!FriendManager.b_newbiePvp) {
			sb.Append("pvpend?");
		} else {
			sb.Append("pvpnewbieend?");
		}
		sb.Append("gamekey=").Append(SharedData.gameKey);
		sb.Append("&").Append("p=").Append(BattleLogManager.LogString());
		
		// The callback names are looked up on this GameObject; OnSuccess receives the reply text.
		WWWUtil.instance.Get(sb.ToString(), this.gameObject, "OnSuccess", "LoadTitle");
	}

	void OnSuccess(string text) {
		StartCoroutine ("WaitRoutine", text);
	}

	void UnlockNextStage() {
		// Only raises the stored stage, never lowers it.
		if (SharedData.stageIndex > FriendManager.myData.stage) {
			FriendManager.myData.stage = SharedData.stageIndex;
		}
	}

	void SetPvPResult(string text) {
		// Streams the tokens and reads the value after each known property name. Unknown keys are
		// skipped, and missing rating keys leave those labels at 0.
		JsonReader reader = new JsonReader (text);
		int prev_rating = 0;
		int curr_rating = 0;
		int add_rating = 0;
		
		while (reader.Read()) {
			if(JsonUtil.IsPropertyName(reader, "prev_rating")) {
				prev_rating = JsonUtil.GetValueInt(reader);
			} else if(JsonUtil.IsPropertyName(reader,"add_rating")) {
				add_rating = JsonUtil.GetValueInt(reader);
			} else if(JsonUtil.IsPropertyName(reader, "curr_rating")) {
				curr_rating = JsonUtil.GetValueInt(reader);
				// The new rating goes to the newbie or the normal rating, mirroring the endpoint
				// chosen in SendPvPEnd.
				if (!FriendManager.b_newbiePvp) {
					FriendManager.myData.rating = curr_rating;
				} else {
					FriendManager.myData.newbie_rating = curr_rating;
				}
			} else if(JsonUtil.IsPropertyName(reader, "win_streak")) {
				winStreak_ = JsonUtil.GetValueInt(reader);
			} else if(JsonUtil.IsPropertyName(reader, "win")) {
				win_ = JsonUtil.GetValueInt(reader);
			} else if(JsonUtil.IsPropertyName(reader, "unread_msg_cnt")) {
				FriendManager.myData.unread_msg = JsonUtil.GetValueInt(reader);
			} else if(JsonUtil.IsPropertyName(reader, "mission_list")) {
				// The reader itself is handed over, so MissionManager consumes the mission_list
				// tokens from the same stream.
				MissionManager.UpdateMissionList(reader, true, true);
			}
		}
		
		prevRatingLabel.text = CommonUtil.GetNumFromLanguage (prev_rating);
		// The gain is shown as a plain number, while the other values go through the
		// language-aware formatter.
		addRatingLabel.text = add_rating.ToString();
		currRatingLabel.text = CommonUtil.GetNumFromLanguage (curr_rating);
		curWinLabel.text = CommonUtil.GetNumFromLanguage (winStreak_);
        NMLog.GameEnd(0, win_, curr_rating, winStreak_, null, 0);
		
		StartCoroutine(ShowResultStampRoutine(win_));
	}
	
    
	/// <summary>
	/// Replays the tweens under the child named "UI", waits 0.25 s, then reveals the stamp with
	/// text chosen from the field win_.
	/// </summary>
	IEnumerator ShowResultStampRoutine(int win)
	{
		float interval = 0.25f;

        Transform t = pvpResultPanel.transform.FindChild("UI");
        if (t != null)
            CommonUtil.ResetTweens(t.gameObject, true);//show
        
        yield return new WaitForSeconds(interval);
		
		resultStampObject.SetActive(true);
		pvpResultObject.SetResultText(win_); 
	}

	void ShowResultPanel() {
		if(LevelScoreData.instance.isCleared) {
			AudioManager.PlaySFX("reward");
		}
		pvpResultPanel.gameObject.SetActive(true);

		// The stamp shows at multiples of ten up to 50: a streak of 10, 20 … 50 shows it, while 0,
		// 15 or 60 do not.
		if(winStreak_ % 10 == 0 && winStreak_ > 0 && winStreak_ <= 50) {
			AudioManager.PlaySFX("record_best", 2.5f);
			winSteakStamp.gameObject.SetActive(true);
			winSteakStamp.SetStreak(winStreak_);
			CommonUtil.ResetTweens(winSteakStamp.gameObject);
		}

		// Picks the sprite by result, for example "trophy_1" when win_ is 1.
		CommonUtil.SetSprite (resultTrophy, "trophy_" + win_);

		if (_playerObject != null) {
			AnimationController playerController = _playerObject.GetComponentInChildren<AnimationController>();
			if (playerController != null) {
				// Plays "succ" on a win and "fail" otherwise, then queues the idle "wait" clip.
				playerController.Play((win_ == 1) ? "succ" : "fail", false);
				playerController.PlayQueued("wait", false);
			}

			Animation animation = _playerObject.GetComponentInChildren (typeof(Animation)) as Animation;
			if (animation != null) {
				// Lifts the model 10 units along its local up axis. The camera is then placed 2
				// units in front of it, turned to face it, and nudged 0.25 left and 0.75 up in its
				// own space.
				animation.transform.Translate(0,10,0);

				playerCamera.position = animation.transform.position +animation.transform.forward*2;
				playerCamera.LookAt(animation.transform);
				playerCamera.Translate(-0.25f,0.75f, 0);
			}
			//reset VertexBone of NcParticle
			foreach(NcParticleSystem p in FindObjectsOfType<NcParticleSystem>()) {
				p.SendMessage("AddRenderEventCall");
			}
		}
		SetButton ();
	}
	
	void ExitGame()
    {		
		// ExitGame and ClickVisit differ only in the lobby entry behaviour they store and their
		// log text.
		if (!FriendManager.b_newbiePvp) {
			FriendManager.pvpPlayCount++;
		} else {
			FriendManager.newbiePvpPlayCount++;
		}
        SharedData.lobbyEnterBehavior = LobbyEnterBehavior.PvP;
        Debug.Log("[ProgressUI] show ExitGame");
		ProgressUI.instance.Show();

	        
	        // When CheckFriendListUpdate returns false the list is requested from the server;
	        // otherwise the callback runs at once with an empty string.
	        if (!SharedData.CheckFriendListUpdate ())
				FriendManager.SendUpdateFriendList(this.gameObject, "onSuccessFriendList");
			else 
				onSuccessFriendList (string.Empty);
	}
	
	void ClickVisit()
    {
		if (!FriendManager.b_newbiePvp) {
			FriendManager.pvpPlayCount++;
		} else {
			FriendManager.newbiePvpPlayCount++;
		}
        SharedData.lobbyEnterBehavior = LobbyEnterBehavior.UserInfo;
        Debug.Log("[ProgressUI] show ClickVisit");
		ProgressUI.instance.Show ();

	        
	        if (!SharedData.CheckFriendListUpdate ())
				FriendManager.SendUpdateFriendList(this.gameObject, "onSuccessFriendList");
		    else 
				onSuccessFriendList (string.Empty);

			Debug.Log ("PVP USERINFO:" + FriendManager.enemyData.nick);
	}

	void onLocalUserComplete(string result) {
	}
	
	void onLocalUserError(string result) {
		// These handlers re-request the friend list with an extra true argument, ending in the
		// same onSuccessFriendList callback.
		FriendManager.SendUpdateFriendList(this.gameObject, "onSuccessFriendList", true);
	}
	
	void onFriendsComplete(string result) {
		FriendManager.SendUpdateFriendList(this.gameObject, "onSuccessFriendList", true);
	}
	
	void onFriendsError(string result) {
		FriendManager.SendUpdateFriendList(this.gameObject, "onSuccessFriendList", true);
	}

	/// <summary>
	/// The end of both exit paths: stores the list, deactivates this panel, then fades out the
	/// level UI.
	/// </summary>
	void onSuccessFriendList(string text) {
		FriendManager.FriendList (text);
		
		this.gameObject.SetActive(false);

		LevelUIManager.instance.FadeOut();
	}

	/// <summary>
	/// Always activates pvpFinishPanel. A cleared stage plays the child CustomEffectComponent and
	/// the clear sound; otherwise the failed sound plays.
	/// </summary>
	void ShowClearPanel(UIPanel panel)
    {
		this.pvpFinishPanel.gameObject.SetActive (true);

		CustomEffectComponent customEffectComponent;
		if(LevelScoreData.instance.isCleared)
        {
			customEffectComponent = this.GetComponentInChildren<CustomEffectComponent > ();
			customEffectComponent.Play ();
			AudioManager.PlaySFX("stage clear");
		}
        else
        {
			AudioManager.PlaySFX("Stage_BGM_Failed");
		}

		if(SharedData.GetGameMode () == GameMode.PvP)
		{
			this.pvpFinishTextSprite.SetTextColor(win_ == 1);
			// A win_ of 1 and of 2 each select their own localized key; every other value falls
			// back to the third.
			string	messageKey = (win_ == 1) ? "SCENEBASE64" : (win_ == 2) ? "SCENEBASE65" : "SCENEBASE66";
			this.pvpFinishTextSprite.SetText(Localization.LocalizeStaticCDN(messageKey));
		}

        this.pvpFinishTextSprite.gameObject.SetActive (true);
        this.pvpFinishBGSprite.gameObject.SetActive (true);
        TweenPosition textTP = this.pvpFinishTextSprite.gameObject.GetComponent<TweenPosition> ();
		TweenPosition bgTP = this.pvpFinishBGSprite.gameObject.GetComponent<TweenPosition> ();
		// The text and the background sweep from one screen width left to one width right, for
		// example −1280 to 1280 on a 1280-wide screen.
		textTP.from.x = bgTP.from.x = -ConfigUI.GetScreenWidth ();
		textTP.to.x = bgTP.to.x = ConfigUI.GetScreenWidth ();
		textTP.Reset ();
		textTP.Play (true);
		bgTP.Reset ();
		bgTP.Play (true);
	}

	void SetButton() {
        if (buttonOtherUser != null)
        {
			// Enabled while lives remain or cash covers the PvP entry cost; with 0 lives, 5 cash
			// and a cost of 10, the button is disabled.
			buttonOtherUser.isEnabled = FriendManager.myData.pvp_life > 0 || !(FriendManager.myData.cash < CommonData.pvpStartCrystal);
        }
	}
}
