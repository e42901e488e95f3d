using UnityEngine;
using System.Collections;

// 로비의 첫 화면 (LobbyScene.Main): 내 정보와 재화, 패키지 상품 버튼, 첫 구매 이벤트, 보상 창, 메시지 확인 튜토리얼.
[SceneMain(LobbyScene.Main)]
public class LobbyMain : SceneMain<LobbyMain>
{
	// 로비 팝업(출석 등)이 닫힌 뒤에 할 일. 이 값들이 아니면 그 값이 보여 줄 튜토리얼 단계 번호다.
	public enum ActionOnLobbyScene
	{
		None = 0,
		Reward = -1,					// 보상 창
		ProfileMessageReplySend = -2,	// 프로필 메시지 답장 보상 창
	}

	// 메시지 확인 튜토리얼의 첫 단계 (tutorialData.txt 의 step)
	public const int MESSAGE_TUTORIAL_STEP = 1100;
	// 튜토리얼 보상 전의 로비 단계: 상점 버튼(뽑기, 다음은 ShopItemList 의 GACHA_DIM..GACHA_END), 관리 버튼(팀, 다음은 MyTeamPanel 의 CHARACTER)
	public const int GACHA_TUTORIAL_STEP = 2800;
	public const int TEAM_TUTORIAL_STEP = 500;

	public static LobbyMain instance { get; private set; }

	public UILabel nickLabel;
	public UILabel coinLabel;
	public UILabel cashLabel;
	public UILabel lifeLabel;
	public GameObject messageNewIcon;		// 읽지 않은 메시지 표시

	public GameObject newbiePackButton;		// 뉴비 패키지 상품
	public UISprite newbiePackSprite;
	public UILabel newbiePackTimeLabel;
	public GameObject eventPackButton;		// 이벤트(라마단) 패키지 상품
	public UISprite eventPackSprite;
	public UILabel eventPackTimeLabel;

	public ShopBuyEvent shopBuyEvent;		// 첫 구매 이벤트 알림
	public GameObject rewardPanel;			// 보상 창 (보상은 메시지함으로 간다)

	// 뉴비 패키지가 새로 생겼다: 첫 화면에 오면 패키지 팝업을 띄운다.
	[HideInInspector]
	public bool newbieEventTriger = false;

	private float nextTimeUpdate_;

	// 입장 팝업을 띄운 로그인 세션 (로그인마다 한 번 띄운다)
	private static string entryPopupSid_;

	protected override void Awake()
	{
		base.Awake();
		instance = this;
	}

	void OnDestroy()
	{
		if ((object)instance == (object)this)
		{
			instance = null;
		}
	}

	protected override void OnStart()
	{
		SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_UPDATE, gameObject, "UpdateTopUI");
		SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_MSG_NEW_UPDATE, gameObject, "UpdateTopUI");
	}

	// 로비 첫 화면에 올 때마다: 튜토리얼의 로비 단계가 남았으면 그 버튼을 가리키고, 다 했으면 (로그인마다 한 번) 입장 팝업을 띄운다.
	void CheckEntryPopups()
	{
		if (null == FriendManager.myData || entryPopupSid_ == FriendManager.myData.sid || ShowLobbyTutorial())
		{
			return;
		}
		entryPopupSid_ = FriendManager.myData.sid;
		StartCoroutine(ShowEntryPopups());
	}

	// 튜토리얼 보상은 뽑기(GATCHA)와 팀(CHARACTER) 단계가 끝나야 받는다: 남은 단계의 버튼을 가리킨다.
	bool ShowLobbyTutorial()
	{
		if (FriendManager.IsGenericTutorialCleared())
		{
			return false;
		}
		if (!FriendManager.CheckTutorialCleared(TUTORIAL_STEP.GATCHA))
		{
			FriendManager.SetTutorialPlay(TUTORIAL_STEP.GATCHA);
			TutorialUI.Show(GACHA_TUTORIAL_STEP, gameObject);
			return true;
		}
		if (!FriendManager.CheckTutorialCleared(TUTORIAL_STEP.CHARACTER))
		{
			FriendManager.SetTutorialPlay(TUTORIAL_STEP.CHARACTER);
			TutorialUI.Show(TEAM_TUTORIAL_STEP, gameObject);
			return true;
		}
		return false;
	}

	#region entry popups

	// 로비에 들어오면 차례로 띄우는 팝업: 튜토리얼 보상, 이벤트 공지, 출석(닫으면 보상 창), 다음 날 접속 보상, 패키지, 신년 운세 이벤트, 리뷰.
	// 앞의 팝업이 닫혀야 다음 팝업을 띄운다.
	IEnumerator ShowEntryPopups()
	{
		MyData myData = FriendManager.myData;

		// 튜토리얼 보상을 아직 안 받은 새 유저: 튜토리얼 보상 창 (받으면 재화와 읽지 않은 메시지 수가 갱신된다)
		if (!FriendManager.IsGenericTutorialCleared())
		{
			GameObject popup = TutorialRewardPopupUI.instance.gameObject;
			TutorialRewardPopupUI.Show();
			yield return StartCoroutine(WaitForClose(popup));
		}

		EventPopupData[] notices = FriendManager.GetEventPopupData();
		if (null != notices)
		{
			foreach (EventPopupData notice in notices)
			{
				GameObject popup = LobbyNoticePopupUI.instance.gameObject;
				LobbyNoticePopupUI.Show(notice.title, notice.text);
				yield return StartCoroutine(WaitForClose(popup));
			}
		}

		if (!myData.attendance_confirm)
		{
			GameObject popup = AttendancePopupUI.instance.gameObject;
			AttendancePopupUI.instance.Show((int)ActionOnLobbyScene.Reward);
			yield return StartCoroutine(WaitForClose(popup));
			yield return StartCoroutine(WaitForClose(rewardPanel));
		}

		if (myData.available_login_reward || myData.available_nextday_login_reward)
		{
			GameObject popup = NextdayRewardPopupUI.instance.gameObject;
			NextdayRewardPopupUI.Show();
			yield return StartCoroutine(WaitForClose(popup));
		}

		if (myData.newbie_pack_type != ePackageType.PT_NONE || myData.event_pack_type != ePackageType.PT_NONE)
		{
			GameObject popup = NewbiePackPopupUI.instance.gameObject;
			if (NewbiePackPopupUI.instance.Show(ePackageType.PT_NONE, true))
			{
				yield return StartCoroutine(WaitForClose(popup));
			}
		}

		if (UnlockManager.event_fortune && myData.fortune_qty > 0)
		{
			GameObject popup = NewyearEventPopupUI.instance.gameObject;
			NewyearEventPopupUI.Show();
			yield return StartCoroutine(WaitForClose(popup));
		}

		ReviewPopupUI.Show();
	}

	// 팝업(창)이 닫히거나(꺼지거나) 없어질 때까지
	IEnumerator WaitForClose(GameObject popup)
	{
		while (null != popup && popup.activeSelf)
		{
			yield return null;
		}
	}

	#endregion

	protected override void OnEnable()
	{
		base.OnEnable();

		if (null == FriendManager.myData)
		{
			return;
		}

		UpdateTopUI();
		SetNewbiePackButton();
		SetRamadanEventPackButton();

		if (newbieEventTriger)
		{
			newbieEventTriger = false;
			NewbiePackPopupUI.instance.Show(FriendManager.myData.newbie_pack_type);
		}

		CheckEntryPopups();
	}

	void Update()
	{
		nextTimeUpdate_ -= Time.deltaTime;
		if (nextTimeUpdate_ > 0f)
		{
			return;
		}
		nextTimeUpdate_ = 1f;

		UpdatePackTime(newbiePackButton, newbiePackTimeLabel, TimerManager.instance.UpdateNewbiePackTimer());
		UpdatePackTime(eventPackButton, eventPackTimeLabel, TimerManager.instance.UpdateEventPackTimer());
	}

	void UpdateTopUI()
	{
		MyData myData = FriendManager.myData;

		nickLabel.text = myData.nick;
		coinLabel.text = CommonUtil.GetNumFromLanguage(myData.coin);
		cashLabel.text = (myData.cash < 0) ? "-" : CommonUtil.GetNumFromLanguage(myData.cash);
		lifeLabel.text = myData.life.ToString();
		if (null != messageNewIcon)
		{
			messageNewIcon.SetActive(myData.unread_msg > 0);
		}
	}

	#region package

	// 뉴비 패키지 버튼: 뉴비 패키지를 살 수 있는 시간 동안 보인다.
	public void SetNewbiePackButton()
	{
		ePackageType type = FriendManager.myData.newbie_pack_type;
		SetPackButton(newbiePackButton, newbiePackSprite, newbiePackTimeLabel, type, TimerManager.instance.UpdateNewbiePackTimer());
	}

	// 이벤트(라마단) 패키지 버튼
	public void SetRamadanEventPackButton()
	{
		ePackageType type = FriendManager.myData.event_pack_type;
		SetPackButton(eventPackButton, eventPackSprite, eventPackTimeLabel, type, TimerManager.instance.UpdateEventPackTimer());
	}

	void SetPackButton(GameObject button, UISprite sprite, UILabel timeLabel, ePackageType type, int remainTime)
	{
		bool show = (type != ePackageType.PT_NONE && remainTime > 0);
		button.SetActive(show);
		if (!show)
		{
			return;
		}

		string image = NewbiePackPopupUI.instance.GetButtonImage(type);
		if (!string.IsNullOrEmpty(image))
		{
			sprite.spriteName = image;
		}
		timeLabel.text = TimerManager.GetTimeString(remainTime);
	}

	void UpdatePackTime(GameObject button, UILabel timeLabel, int remainTime)
	{
		if (!button.activeSelf)
		{
			return;
		}
		if (remainTime <= 0)
		{
			button.SetActive(false);
			return;
		}
		timeLabel.text = TimerManager.GetTimeString(remainTime);
	}

	void ClickNewbiePack()
	{
		NewbiePackPopupUI.instance.Show(FriendManager.myData.newbie_pack_type);
	}

	void ClickEventPack()
	{
		NewbiePackPopupUI.instance.Show(FriendManager.myData.event_pack_type);
	}

	// 내 프로필: UserInfoMain 은 userData 의 프로필을 보여 준다.
	void ClickProfile()
	{
		UserInfoMain.userData = FriendManager.GetMyUserData();
		LobbySceneBase.SwitchSceneAsync(LobbyScene.UserInfo, false, null);
	}

	#endregion

	#region reward / tutorial

	// 보상 창 (출석 보상, 프로필 메시지 답장 보상): 닫으면 메시지 확인 튜토리얼로 이어진다.
	public void ShowRewardPanel(int onHideAction)
	{
		rewardPanel.SetActive(true);
	}

	void ClickCloseReward()
	{
		rewardPanel.SetActive(false);
		UpdateTopUI();
		CheckMessageTutorial();
	}

	// 메시지함에 보상이 와 있고 메시지 확인 튜토리얼을 아직 안 했으면 시작한다.
	public void CheckMessageTutorial()
	{
		if (FriendManager.CheckTutorialCleared(TUTORIAL_STEP.MESSAGE_CHECK))
		{
			return;
		}
		if (FriendManager.myData.unread_msg <= 0 || !LobbySceneBase.IsCurrentScene(LobbyScene.Main))
		{
			return;
		}

		FriendManager.SetTutorialPlay(TUTORIAL_STEP.MESSAGE_CHECK);
		TutorialUI.Show(MESSAGE_TUTORIAL_STEP, gameObject);
	}

	// 메시지 확인 튜토리얼이 끝나면 (다음 단계로 넘어가지 않는 단계) 기록하고 메시지함으로 간다.
	// 뽑기 단계는 상점의 뽑기 탭으로 (OpenShopTab 처럼), 팀 단계는 관리 화면으로 간다.
	void OnStepEnd(TutorialData data)
	{
		if (data.step == GACHA_TUTORIAL_STEP)
		{
			LobbySceneBase.SwitchSceneAsync(LobbyScene.Shop, false, delegate()
			{
				CustomEventObj customEventObj = new CustomEventObj(CustomEventObj.UI_OPEN_SHOP);
				customEventObj.arguments.Add("param", SHOP_TAB.GACHA);
				EventManager.Instance.dispatchEvent(customEventObj);
			});
			return;
		}
		if (data.step == TEAM_TUTORIAL_STEP)
		{
			LobbySceneBase.SwitchSceneAsync(LobbyScene.Manage, false, null);
			return;
		}
		if (!FriendManager.IsTutorialPlaying(TUTORIAL_STEP.MESSAGE_CHECK) || data.action == TUTORIAL_TYPE.MOVE)
		{
			return;
		}

		FriendManager.SendTutorialEnd(TUTORIAL_STEP.MESSAGE_CHECK);
		LobbySceneBase.SwitchSceneAsync(LobbyScene.Message, false, null);
	}

	#endregion
}
