/*
 * Runs the stage result screen. Show fills in the clear time, the character experience slots and
 * the reward items, then starts a success or a failure coroutine depending on LevelScoreData's
 * cleared flag. Both coroutines start the coin count-up, advance the character slots, reveal the
 * bottom buttons and decide which of retry, next-stage and ok stay visible and where they sit,
 * using x positions captured on the first Show. Show reads the experience values that SavePrevExp
 * stored, so that call should come first; otherwise the slots start from 0. Both paths end by
 * offering to befriend the stage's random friend, and the server reply is handled in onSuccessAdd
 * or onFailAdd.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class StageResult : MonoBehaviour
{
	public GameObject resultInfo;
	public GameObject bottomButtons;
	
	public UILabel timeLabel;
	public UILabel coinLabel;
	
	public GameObject newRecord;
	
	public GameObject expWarning;
	public StageResultCharacterSlot[] characterSlots;
	
	public StageResultCharacterInfo[] rewardItems;
	
	public UIButton nextStageButton;
	public UIButton retryButton;
	public UIButton okButton;

	public UIButton tooltipButton;
	public GameObject[] buttonTooltipList;

	public GameObject failObj;
	public UITexture failTipTexture;
	public UILabel failTipButtonLabel;
	public GameObject[] failTipExp;

	public GameObject failTipButton;

	//FAIL_TIP
	public int failTip;
	/// <summary>
	/// Set by GetFailTipType to the csn of the first character that met the chosen tip's condition.
	/// Tips 4 and 5 record none, so it becomes 0, and the fallback tip 6 leaves the previous value
	/// untouched.
	/// </summary>
	public int failCSN;

	/// <summary>
	/// Experience snapshots for character slot indices 1 to 3, taken by SavePrevExp. A value stays
	/// at its earlier value (0 at first) when that slot has no data.
	/// </summary>
	private int prevExp1;
	private int prevExp2;
	private int prevExp3;

	/// <summary>
	/// Set once a friend request is sent, so OpenRandomFriendInvite does not offer it again on this
	/// component.
	/// </summary>
	private bool isFriendAdd;
	/// <summary>
	/// Original x positions of retry, next-stage and ok, in that order. Later layouts are computed
	/// from these values rather than from positions already shifted.
	/// </summary>
	private float[] orgButtonPos;

	/// <summary>
	/// Event, daily and event-random stages enable all three buttons. Other stages hide next-stage
	/// after a failed attempt at stage 10101, or after clearing a stage that UnlockManager reports
	/// as the max unlock stage.
	/// </summary>
	void Start()
	{
		isFriendAdd = false;

		if ( SharedData.IsEventStage() || SharedData.IsDailyStage() || SharedData.IsEventRandomStage() ) {
			nextStageButton.gameObject.SetActive(true);
			retryButton.gameObject.SetActive(true);
			okButton.gameObject.SetActive(true);
		}
		else {
			if ( LevelScoreData.instance.isCleared == false && SharedData.stageIndex == 10101 ) {
				nextStageButton.gameObject.SetActive(false);
			}

			if ( LevelScoreData.instance.isCleared == true && UnlockManager.isMaxUnlockStage( SharedData.stageIndex ) == true ) {
				nextStageButton.gameObject.SetActive(false);
			}
		}
	}

	public void SavePrevExp()
	{
		CharacterData data = FriendManager.GetMyCharacterDataBySlotIndex( 1 );
		if ( data != null ) 
			prevExp1 = data.exp;

		data = FriendManager.GetMyCharacterDataBySlotIndex( 2 );
		if ( data != null )
			prevExp2 = data.exp;

		data = FriendManager.GetMyCharacterDataBySlotIndex( 3 );	
		if ( data != null )
			prevExp3 = data.exp;
	}

	/// <summary>
	/// With a null receiveList no rewards are shown. receiveList must not hold more entries than
	/// rewardItems, because entries are shown by matching index.
	/// </summary>
	public void Show(List<StageResultRewardData> receiveList = null, GameObject eventListner = null)
	{
		// Captured only on the first call. Repeated Show calls therefore reset layouts from the
		// original positions, not from the offsets applied by an earlier result.
		if( orgButtonPos == null ) {
			orgButtonPos = new float[ 3 ];
			orgButtonPos[ 0 ] = retryButton.transform.localPosition.x;
			orgButtonPos[ 1 ] = nextStageButton.transform.localPosition.x;
			orgButtonPos[ 2 ] = okButton.transform.localPosition.x;
		}

		gameObject.SetActive( true );
		bottomButtons.SetActive( false );
		// Elapsed time is rounded to whole seconds before formatting, e.g. 83.6 becomes 84.
		int time = Mathf.RoundToInt(LevelScoreData.instance.elapsedTime);
		timeLabel.text = TimerManager.GetTimeString(time);
		
		if( IsExpGatherableStage() == true ) {
			expWarning.gameObject.SetActive(false);
			// UI slot 0 always shows the main character. When slot2csn is 0, the slot-3 character
			// moves up into UI slot 1 and UI slot 2 gets no data. The same mapping is repeated in
			// both coroutines so the animated slots match the filled ones.
			characterSlots[ 0 ].SetData(FriendManager.myData.csn, prevExp1);
			if( FriendManager.myData.slot2csn != 0 ) {
				characterSlots[ 1 ].SetData( FriendManager.myData.slot2csn, prevExp2 );
				characterSlots[ 2 ].SetData( FriendManager.myData.slot3csn, prevExp3 );	
			}
			else {
				characterSlots[ 1 ].SetData( FriendManager.myData.slot3csn, prevExp3 );	
			}	
		}
		else {
			expWarning.gameObject.SetActive(true);
		}

		int i;
		// Every reward item is hidden first so that items from a previous Show do not linger when
		// fewer rewards arrive.
		for (i = 0; i < rewardItems.Length; i++)
		{
			rewardItems[ i ].Hide();
		}

		if (receiveList != null)
		{
			for (i = 0; i < receiveList.Count; i++)
			{
				rewardItems[ i ].Show(receiveList[ i ]);
			}

			if ( receiveList.Count == 3 ) {
				//  perfect clear
				Plugins.GameCenter.ReportEvent( EVENT_TYPE.PERFECT_CLEAR, 1 );
			}
		}

		if (LevelScoreData.instance.isCleared == true)
		{
			if (LevelScoreData.instance.isNewRecord == true)
			{
				StartCoroutine("PlayNewRecord");
				AudioManager.PlaySFX( "record_best", 2.5f );
			}

			StartCoroutine("OnStartSuccess");
		}
		else
		{
			StartCoroutine("OnStartFailed");
		}

		if( failObj != null ) {
			// The fail panel is shown only when the stage was not cleared.
			failObj.SetActive( !LevelScoreData.instance.isCleared );
		}

		if( LevelScoreData.instance.isCleared == false ) {
			// This runs before UpdateFailTip, whose GetFailTipType returns tip 2 whenever the
			// GROWTH tutorial reports as playing.
			if( FriendManager.CheckTutorialCleared( TUTORIAL_STEP.GROWTH ) == false ) {
				FriendManager.SetTutorialPlay( TUTORIAL_STEP.GROWTH );
				TutorialUI.Show( 551, eventListner );
				NMLog.ConditionTutorial((int)NMLog.TUTORIAL_STEP.FIRST_FAILED);
			}

			UpdateFailTip();
		}
	}

	IEnumerator PlayNewRecord()
	{
		yield return new WaitForSeconds(2.0f);
		newRecord.gameObject.SetActive(true);
	}

	/// <summary>
	/// failTipExp holds six entries for tip types 1 to 6, and only the one matching failTip stays
	/// active. The image paths are built from the type, e.g. tip 3 loads "ui/failtip/FailTip3.png"
	/// and "FailTip3_alpha.png". The texture widget's scale is saved before the texture is set and
	/// restored afterwards.
	/// </summary>
	void UpdateFailTip()
	{
		failTip = this.GetFailTipType();

		for (int i = 1; i < 7; i++)
		{
			if (i == failTip)
				failTipExp[i - 1].SetActive(true);
			else
				failTipExp[i - 1].SetActive(false);
		}

		SetFailTipButton(failTip);

		var scale = failTipTexture.transform.localScale;

		//AssetBundleLoader로 실패 팁 이미지 로드
		var texture		= AssetBundleLoader.Load("ui/failtip/FailTip" + failTip + ".png", typeof(Texture)) as Texture;
		var texture_Alpha= AssetBundleLoader.Load("ui/failtip/FailTip" + failTip + "_alpha.png", typeof(Texture)) as Texture;
		CommonUtil.SetExtendTexture(failTipTexture, texture, texture_Alpha);

		failTipTexture.transform.localScale = scale;
	}

	/// <summary>
	/// The failure path has no slide-in, so the buttons appear at once.
	/// </summary>
	IEnumerator OnStartFailed()
	{
		StartCoroutine("UpdateRoutine");

		if ( IsExpGatherableStage() == true ) {
			characterSlots[ 0 ].OnUpdateRoutine();
			if( FriendManager.myData.slot2csn != 0 ) {
				characterSlots[ 1 ].OnUpdateRoutine();
				characterSlots[ 2 ].OnUpdateRoutine();	
			}
			else {
				characterSlots[ 1 ].OnUpdateRoutine();	
			}
		}

		bottomButtons.SetActive( true );

		if ( !SharedData.IsEventStage() && !SharedData.IsDailyStage() && !SharedData.IsEventRandomStage() ) {
			if ( UnlockManager.isMaxUnlockStage( SharedData.stageIndex ) == true ) {
				nextStageButton.gameObject.SetActive( false );
				// On the max unlock stage, retry and ok are placed symmetrically at plus and minus
				// a third of their original spread. For example, retry at -300 and ok at 300 give
				// posX 200, so they end at -200 and 200.
				float posX = ( orgButtonPos[ 2 ] - orgButtonPos[ 0 ] ) / 3.0f;
				CommonUtil.SetLocalPositionX( retryButton.gameObject, -posX );
				CommonUtil.SetLocalPositionX( okButton.gameObject, posX );
			}
		}

		//	새로운 친구 추가.
		yield return null;
		// Follows a one-frame yield, so the invite popup opens a frame after the buttons appear.
		OpenRandomFriendInvite();
	}

	/// <summary>
	/// The tooltip's visibility mirrors its button's. When the button is visible, the tooltip takes
	/// the button's x, keeps its own y, and is raised by 1.1 times the button's box collider
	/// height; e.g. a height of 80 adds 88.
	/// </summary>
	void SetTooltipPosition( GameObject tooltip, GameObject button )
	{
		tooltip.SetActive( button.activeSelf );
		if( button.activeSelf == true ) {
			Vector3 targetPos = button.transform.localPosition;

			Vector3 vOrgPos = tooltip.transform.localPosition;
			targetPos.y = vOrgPos.y;

			var BoxCollider = button.collider as BoxCollider;
			if( BoxCollider != null ) {
				targetPos.y += ( BoxCollider.size.y * 1.1f );
			}

			tooltip.transform.localPosition = targetPos;
		}
	}

	IEnumerator OnStartSuccess()
	{
		// resultInfo starts far off to the left. Active reward items slide to x 265 one after
		// another, 0.4 s apart, and then resultInfo slides to x 0. Only items made active by Show
		// are animated.
		resultInfo.transform.localPosition = new Vector3(-1600, 0, 0);

		Vector3 movePos;
		for(int i=0 ; i<rewardItems.Length ; i++)
		{
			if( rewardItems[ i ].gameObject.activeInHierarchy == true ) {
				movePos = rewardItems[ i ].transform.localPosition; 
				movePos.x = 265;
				TweenPosition.Begin(rewardItems[ i ].gameObject, 0.3f, movePos);
				yield return new WaitForSeconds(0.4f);
			}	
		}

		yield return new WaitForSeconds(0.5f);

		movePos = resultInfo.transform.localPosition; 
		movePos.x = 0;
		
		TweenPosition.Begin(resultInfo, 0.3f, movePos);
		yield return new WaitForSeconds(0.4f);

		StartCoroutine("UpdateRoutine");

		if ( IsExpGatherableStage() == true ) {
			characterSlots[ 0 ].OnUpdateRoutine();
			if( FriendManager.myData.slot2csn != 0 ) {
				characterSlots[ 1 ].OnUpdateRoutine();
				characterSlots[ 2 ].OnUpdateRoutine();	
			}
			else {
				characterSlots[ 1 ].OnUpdateRoutine();	
			}
		}

		yield return new WaitForSeconds(0.5f);

		bottomButtons.SetActive( true );
	
		// 튜토리얼 스테이지에서는 okButton만 쓰일 수 있도록
		if( isOnlyOKButtonActive() == true ) {
			retryButton.gameObject.SetActive( false );
			nextStageButton.gameObject.SetActive( false );
			okButton.gameObject.SetActive( true );
		}
		else if( isOnlyNextStageButtonActive() == true ) {
			retryButton.gameObject.SetActive( false );
			okButton.gameObject.SetActive( false );
			nextStageButton.gameObject.SetActive( true );
		}
		else {
			if ( !SharedData.IsEventStage() && !SharedData.IsDailyStage() && !SharedData.IsEventRandomStage() ) {
				if ( UnlockManager.isMaxUnlockStage( SharedData.stageIndex ) == true ) {
					nextStageButton.gameObject.SetActive( false );
					float posX = ( orgButtonPos[ 2 ] - orgButtonPos[ 0 ] ) / 3.0f;
					CommonUtil.SetLocalPositionX( retryButton.gameObject, -posX );
					CommonUtil.SetLocalPositionX( okButton.gameObject, posX );
				}
			}
		}

		// With only ok left, ok moves to next-stage's original x, the centre slot; with only
		// next-stage left, next-stage goes there. Otherwise ok returns to its own x, except on the
		// max unlock stage, which keeps the symmetric layout set above.
		if( nextStageButton.gameObject.activeSelf == false && retryButton.gameObject.activeSelf == false ) {
			CommonUtil.SetLocalPositionX( okButton.gameObject, orgButtonPos[ 1 ] );
		}
		else if( okButton.gameObject.activeSelf == false && retryButton.gameObject.activeSelf == false ) {
			CommonUtil.SetLocalPositionX( nextStageButton.gameObject, orgButtonPos[ 1 ] );
		}
		else {
			if ( UnlockManager.isMaxUnlockStage( SharedData.stageIndex ) == false ) {
				CommonUtil.SetLocalPositionX( okButton.gameObject, orgButtonPos[ 2 ] );
			}
		}

		// 국가별 Stage1-3은 충분히 보상 받을 수 있으니 Tooltip은 처음부터 안보이게..
		if( tooltipButton != null ) {
			// The tooltip button is shown only for stage indices below 10103. Its three tooltips
			// are then positioned over whichever buttons remain visible.
			tooltipButton.gameObject.SetActive( SharedData.stageIndex < 10103 );		
			if( tooltipButton.gameObject.activeSelf == true ) {
				SetTooltipPosition( buttonTooltipList[ 0 ], nextStageButton.gameObject );
				SetTooltipPosition( buttonTooltipList[ 1 ], retryButton.gameObject );
				SetTooltipPosition( buttonTooltipList[ 2 ], okButton.gameObject );
			}
		}

		//	새로운 친구 추가.
		OpenRandomFriendInvite();
	}

	bool IsExpGatherableStage()
	{
		// Experience is gained everywhere except in Hell mode and on event stages. This decides
		// both whether the slots are filled and whether the warning shows.
		return SharedData.GetGameMode() != GameMode.Hell && SharedData.IsEventStage() == false;
	}

	/// <summary>
	/// Counts the coin label up from 0 to the earned coins over two seconds, since t grows by 0.5
	/// per second, after a 0.5 s delay. For example, with 200 coins the label reads 50 when t is
	/// 0.25. The last frame reaches t of at least 1, so Lerp clamps to the exact total. Zero coins
	/// leaves "0" and plays no sound.
	/// </summary>
	IEnumerator UpdateRoutine()
	{
		int from = 0;
		int to = LevelScoreData.instance.coin;
		
		float t = 0;
		
		coinLabel.text = "0";
		
		if (to == 0)
			yield break;

		yield return new WaitForSeconds(0.5f);

		AudioManager.PlaySFX( "record_count", 0f );

		while (true)
		{
			t += Time.deltaTime * 0.5f;
			coinLabel.text = CommonUtil.GetNumFromLanguage( (int)Mathf.Lerp(from, to, t) );
			if (t >= 1)
				break;
			yield return 0;
		}
	}

	//	스테이지 클리어 친구 추가.
	void OpenRandomFriendInvite()
	{
		// The offer is made only when a random friend exists, matches SharedData.friendUserId, the
		// STAGE tutorial is not playing, and no request was already sent. Confirming names
		// SendRandomFriendAdd on this gameObject as the callback.
		if( FriendManager.RandomFriendData != null
			&& FriendManager.RandomFriendData.userid == SharedData.friendUserId 
			&& FriendManager.IsTutorialPlaying( TUTORIAL_STEP.STAGE ) == false && isFriendAdd == false ) {

			PopupUI.instance.ShowOkCancel( string.Format( Localization.Localize( "FRIEND1" ), FriendManager.RandomFriendData.nick ), gameObject, "SendRandomFriendAdd", string.Empty );
		}
	}
	void SendRandomFriendAdd()
	{
		// Marked before the request goes out, so the offer is not repeated even if the request
		// fails.
		isFriendAdd = true;
		string str = "addfriend?fopenid=" + FriendManager.RandomFriendData.userid;
		WWWUtil.instance.Get( str, gameObject, "onSuccessAdd", "onFailAdd", true, true );
	}

	void onSuccessAdd(string text)
	{
		string f_pid = string.Empty;

		// The JSON reply is read token by token. A ret of 0 means the two players are now friends;
		// any other value means the request is pending. The friend's exp is converted to a level,
		// and f_pid is kept as the push target.
		JsonReader reader = new JsonReader( text );
		while( reader.Read() ) {
			if( JsonUtil.IsPropertyName( reader, "ret" ) == true ) {
				if( JsonUtil.GetValueInt( reader ) == 0 ) {
					PopupUI.instance.ShowOk( string.Format( Localization.Localize( "FRIEND9" ), FriendManager.RandomFriendData.nick ), null, string.Empty );
					FriendManager.RandomFriendData.buddystate = FRIEND_STATE.ISFRIEND;
					FriendManager.RandomFriendData.isNew = true;

					NMLog.AddFriend(FriendManager.RandomFriendData.userid, FriendManager.RandomFriendData.nick);
				}
				else {
					PopupUI.instance.ShowOk( string.Format( Localization.Localize( "FRIEND10" ), FriendManager.RandomFriendData.nick ), null, string.Empty );
					FriendManager.RandomFriendData.buddystate = FRIEND_STATE.REQUEST;

					NMLog.RequestFriend(FriendManager.RandomFriendData.userid, FriendManager.RandomFriendData.nick);
				}
			}
			else if( JsonUtil.IsPropertyName( reader, "exp" ) == true ) {
				FriendManager.RandomFriendData.level = CharacterDataManager.GetLevel( JsonUtil.GetValueInt( reader ), FriendManager.RandomFriendData.character );
			}
			else if( JsonUtil.IsPropertyName( reader, "mission_list" ) == true ) {
				MissionManager.UpdateMissionList( reader, true, true, false );
			}
			else if( JsonUtil.IsPropertyName( reader, "f_pid" ) == true ) {
				f_pid = JsonUtil.GetValue( reader );
			}
            else if (JsonUtil.IsPropertyName(reader, "locale") == true)
            {
                FriendManager.RandomFriendData.locale = JsonUtil.GetValue(reader);
            }
        }

		// The random friend is added to the friend list, with the tracking event, only if no user
		// with that id is known yet, which avoids duplicate entries.
		if( FriendManager.FindUserData( FriendManager.RandomFriendData.userid ) == null ) {
			FriendManager.AddFriend( FriendManager.RandomFriendData );
			Plugins.thirdparty.AdjustTrackEvent( PluginsThirdParty.ADJUST_EVENT_INVITE_INGAME_FRIEND );
		}

		List<string> l_pid_list = new List<string>();
		l_pid_list.Add( f_pid );

		// 스테이지 클리어 하여 친구신청 OR 수락시 친구에게 보냄
		NotificationManager.sendPushNotification( NOtificationStringTag.FRIEND_PUSH, FriendManager.RandomFriendData.locale, l_pid_list, NotificationManager.PUSH_NOTIFICATION.ePUSH_NOTIFICATION_FRIENDINVITE );
	}

	/// <summary>
	/// Known server error strings each map to a localized popup. Any other error string shows
	/// nothing.
	/// </summary>
	void onFailAdd(string error)
	{
		if( "already-friend" == error ) {
			PopupUI.instance.ShowOk( string.Format( Localization.Localize( "FRIEND2" ), FriendManager.RandomFriendData.nick ), null, string.Empty );
		}
		else if( "already-request" == error ) {
			PopupUI.instance.ShowOk( string.Format( Localization.Localize( "FRIEND3" ), FriendManager.RandomFriendData.nick ), null, string.Empty );
		}
		else if( "max-request" == error ) {
			PopupUI.instance.ShowOk( Localization.Localize( "FRIEND4" ), null, string.Empty );
		}
		else if( "max-friend" == error ) {
			PopupUI.instance.ShowOk( Localization.Localize( "FRIEND8" ), null, string.Empty );
		}
		else if( "friend-cannot-recv" == error ) {
			PopupUI.instance.ShowOk( string.Format( Localization.Localize( "FRIEND5" ), FriendManager.RandomFriendData.nick ), null, string.Empty );
		}
		else if( "cooltime" == error ) {
			PopupUI.instance.ShowOk( Localization.Localize( "FRIEND6" ), null, string.Empty );
		}
	}

	/// <summary>
	/// Ok alone is shown while the PVP_INFO tutorial plays, when the Stage1_7_FirstClear preference
	/// equals 1, or when FRIENDHELP is not cleared and the player's stage is 10105.
	/// </summary>
	bool isOnlyOKButtonActive()
	{
		bool isOnlyOKButton = false;

		if( FriendManager.IsTutorialPlaying( TUTORIAL_STEP.PVP_INFO ) == true ) {
			isOnlyOKButton = true;
		}
		else if( PlayerPrefs.GetInt( "Stage1_7_FirstClear", 0 ) == 1 ) {
			isOnlyOKButton = true;
		}
		else if( FriendManager.CheckTutorialCleared( TUTORIAL_STEP.FRIENDHELP ) == false && FriendManager.myData.stage == 10105 ) {
			isOnlyOKButton = true;
		}

		return isOnlyOKButton;
	}

	/// <summary>
	/// Next-stage alone is shown while the STAGE tutorial plays, or when GATCHA is not cleared and
	/// the player's stage is 10101.
	/// </summary>
	bool isOnlyNextStageButtonActive()
	{
		bool isOnlyNextStageButton = false;

		if( FriendManager.IsTutorialPlaying( TUTORIAL_STEP.STAGE ) == true ) {
			isOnlyNextStageButton = true;
		}
		else if( FriendManager.CheckTutorialCleared( TUTORIAL_STEP.GATCHA ) == false && FriendManager.myData.stage == 10101 ) {
			isOnlyNextStageButton = true;
		}

		return isOnlyNextStageButton;
	}

	public void OnClickToolTip()
	{
		tooltipButton.gameObject.SetActive( false );
	}

	/// <summary>
	/// Bit i of tipFlags marks tip i as applicable. Bit 2 means a character at max level and max
	/// enhance with grade 5 or less; bit 4 means one below max enhance; bit 8 means one missing any
	/// equipment; bit 16 means itemInfo is 0; bit 32 means one below max level. For each bit, only
	/// the first matching character's csn is kept. Nothing sets bit 64, so tip 6 comes only from
	/// the fallback.
	/// </summary>
	int GetFailTipType()
	{
		if( FriendManager.IsTutorialPlaying( TUTORIAL_STEP.GROWTH ) == true ) {
			return 2;
		}

		List<CharacterData> chList = SharedData.character_list;
		SharedData.gameTipCsn = 0;
		int[] tempCsn = new int[7];

		int tipFlags = 0;

		for (int i = 0; i < chList.Count; i++)
		{
			if ((tipFlags & 2) == 0
				&& chList[i].level == CharacterDataManager.GetMaxLevel(chList[i].character)
				&& chList[i].enchant_lv == CharacterDataManager.GetMaxEnhance(chList[i].character)
				&& chList[i].grade <= 5)
			{
				tipFlags |= 2;
				tempCsn[1] = chList[i].csn;
			}

			if ((tipFlags & 4) == 0
				&& chList[i].enchant_lv < CharacterDataManager.GetMaxEnhance(chList[i].character))
			{
				tipFlags |= 4;
				tempCsn[2] = chList[i].csn;
			}

			if ((tipFlags & 8) == 0)
			{
				if (
					       chList[i].armor_isn == 0
					    || chList[i].necklace_isn == 0
					    || chList[i].ring_isn == 0
					    || chList[i].weapon_isn == 0 )
				{
					tipFlags |= 8;
					tempCsn[3] = chList[i].csn;
				}
			}

			if ((tipFlags & 32) == 0
				&& chList[i].level < CharacterDataManager.GetMaxLevel(chList[i].character))
			{
				tipFlags |= 32;
			}
		}

		if (SharedData.itemInfo == 0)
		{
			tipFlags |= 16;
		}

		// Picks the lowest applicable tip not yet shown, records it in SharedData and saves it to
		// PlayerPrefs. For example, flags 8|32 with tip 3 already shown return 5.
		for( int i=1 ; i<7 ; i++ ) {
			if( ( tipFlags & ( 1 << i ) ) != 0 && SharedData.CheckGameTipType( ( GameTipType )i ) == false ) {
				SharedData.SetGameTip( ( GameTipType )i );
				PlayerPrefs.SetInt( "FAIL_TIP", SharedData.gameTip );
				failCSN = tempCsn[ i ];
				return i;
			}
		}

		// When every applicable tip has already been shown, SharedData.gameTip is cleared and the
		// fallback tip 6 is used.
		SharedData.gameTip = 0;
		return 6;
	}

	void SetFailTipButton(int failTipType)
	{
		// The button text key is built from the type, e.g. tip 3 reads "FAILTIPBTN3".
		failTipButtonLabel.text = Localization.Localize("FAILTIPBTN" + failTipType);
	}

	public void FailTutorialCutOut()
	{
		// This does nothing when failTipButton is unassigned. Otherwise it dims the screen and
		// calls OnCutout0 with the fixed vector (325, 50, 0) and the button's world position.
		if( failTipButton == null ) {
			return;
		}

		TutorialUI.OnDim( true, false );
		TutorialUI.OnCutout0( true, new Vector3( 325f, 50f, 0f ), failTipButton.transform.position, "Black_16by16" );
	}
}
