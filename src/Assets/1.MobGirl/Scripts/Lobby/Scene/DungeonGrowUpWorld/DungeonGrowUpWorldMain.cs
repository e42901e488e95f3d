/*
 * Runs the dungeon world map scene. Stage buttons found under buttonObject are indexed by
 * stageIndex, and the map panel's clip is sized to the screen when the scene wakes. On start it
 * fetches clear times from the server if none are cached, then runs InitUI and asks for the random
 * event dungeon list. The first Update after each enable runs UpdateUI, which focuses the map on a
 * stage and places the character, bosses, cloud and side buttons. Progress comes from
 * FriendManager.myData.stage, and the selected stage is shared through SharedData. Stage indices
 * are read with the theme as stageIndex / 10000 and the stage number as stageIndex % 100.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

[SceneMain(LobbyScene.Dungeon)]
public class DungeonGrowUpWorldMain : SceneMain<DungeonGrowUpWorldMain>
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so other code sees null once the scene is gone.
	/// </summary>
	public static DungeonGrowUpWorldMain instance { get; private set; }

	/// <summary>
	/// True until the first UpdateUI. That call shows stageUI and may start a tutorial; later calls
	/// refresh the random event button instead.
	/// </summary>
	private bool firstUpdate_ = true;

	/// <summary>
	/// Set by OnEnable and consumed by the next Update, so UpdateUI runs once per enable rather
	/// than every frame.
	/// </summary>
	private bool update_;

	public GameObject infoPanel;

	public WorldCharacterView characterView;
	public WorldCharacterView mainBossView;
	public WorldCharacterView subBossView1;
	public WorldCharacterView subBossView2;

	public UITexture characterTexture;

	/// <summary>
	/// Index 0 anchors the tutorial speech bubble, index 1 follows myData.dailydungeon_enable, and
	/// index 2 is the event dungeon button.
	/// </summary>
	public GameObject[] _sideButton = new GameObject[3];

	/// <summary>
	/// Keyed by each child button's stageIndex; Dictionary.Add throws if two buttons share an
	/// index.
	/// </summary>
	Dictionary<int, GrowupWorldButton> g_buttonTable_ = new Dictionary<int, GrowupWorldButton>();

	public GameObject buttonObject;

	int difficulty_ = 1;

	PinchToZoomPanel pinchToZoom;

	public UIPanel mapPanel;

	private UIDraggablePanel draggablePanel;

	private UIDragPanelContents ground;
	private BoxCollider groundCollider;
	/// <summary>
	/// Ground scale after InitClipPanel; GetPanelCoordinates divides the current scale by it, so x
	/// tracks pinch zoom.
	/// </summary>
	private Vector3 initGroundScale;
	/// <summary>
	/// Captured in OnStart; it is the top of the vertical scroll range in GetPanelCoordinates.
	/// </summary>
	private float initPanelPosY;
	private float initPanelHeight = 1500f; //theme당 패널 세로 크기
	private float cloudMoveDuration = 1f;
	/// <summary>
	/// Ratio of the adjusted clip height to the authored one; SetFocus multiplies button x by it.
	/// </summary>
	private float positionOffset = 1f;

	public GameObject unlockPanel;

	public UILabel eventDungeonLabel;
	public UISprite eventDungeonSprite;

	public GameObject _cloud;

	// 테마 클리어 보상
	public ClearRewardPanel _clearRewardUI = null;
	[HideInInspector]
	public Dictionary<int, List<ThemeClearReward>> themeRewardDic = new Dictionary<int, List<ThemeClearReward>>();

	public UILabel coinLabel;
	public UILabel cashLabel;

	public GameObject nextStageEffect;

	public GameObject stageUI;

	public GameObject randomEventButton;

	/// <summary>
	/// Non-null only while a tutorial arrow step is active; Update re-pins the arrow to the current
	/// stage button every frame.
	/// </summary>
	private Transform tutorialArrowHelperTrans;

	public int difficulty
	{
		set { difficulty_ = value; }
		get { return difficulty_; }
	}

	protected override void Awake()
	{
		base.Awake();
		instance = this;
	}

	/// <summary>
	/// Components must be cached before InitClipPanel, which uses ground, groundCollider and
	/// pinchToZoom. Zoom is limited to the range 0 to 0.5.
	/// </summary>
	protected override void OnAwake()
	{
		base.OnAwake();

		GrowupWorldButton[] buttons = buttonObject.GetComponentsInChildren<GrowupWorldButton>();
		foreach (GrowupWorldButton button in buttons)
		{
			g_buttonTable_.Add(button.stageIndex, button);
		}
		
		stageUI.SetActive(false);

		pinchToZoom = mapPanel.GetComponentInChildren<PinchToZoomPanel>();
		draggablePanel = mapPanel.GetComponentInChildren<UIDraggablePanel>();
		ground = draggablePanel.GetComponentInChildren<UIDragPanelContents>();
		groundCollider = ground.GetComponent<BoxCollider>();

		pinchToZoom.zoomMinValue = 0f;
		pinchToZoom.zoomMaxValue = 0.5f;

		LoadThemeClearRewardData();

		InitClipPanel();
	}

	/// <summary>
	/// A stageClearTimeCount of 0 means no clear times are cached. onSuccess then runs InitUI and
	/// SendRandomEventDungeon after the request; otherwise both run here immediately.
	/// </summary>
	protected override void OnStart()
	{
		SharedData.stageIndex = GetCurrentStageIndex();

		initPanelPosY = mapPanel.transform.localPosition.y;
		pinchToZoom.initPanelPosY = initPanelPosY;
		pinchToZoom.initPanelHeight = initPanelHeight;

		InitBossStageIndex();
		
		if (SharedData.stageClearTimeCount == 0)
		{
			string url = "getmydungeoncleartime";
			WWWUtil.instance.Get(url, gameObject, "onSuccess", "LoadTitle", true, true);
		}
		else
		{
			InitUI();

			SendRandomEventDungeon();
		}

        EventManager.Instance.addEventListener(CustomEventObj.UI_GROWUP_WORLD_SELECT_DUNGEON, gameObject, "OnSelectDungeon");
        EventManager.Instance.addEventListener(CustomEventObj.UI_GROWUP_WORLD_SELECT_CUR_POSITION, gameObject, "OnSelectCurPosition");

        EventManager.Instance.addEventListener(CustomEventObj.UI_UPDATE, gameObject, "UpdateTopUI");

		UISprite sprite = _cloud.gameObject.GetComponentInChildren<UISprite>();
		if (sprite)
			sprite.calculatebound = false;

		// A pending selection past the last cleared stage shows the LOBBY32 popup instead of
		// opening the stage.
		if(SharedData.selectStageIndex > 0)
		{
			if (SharedData.selectStageIndex > FriendManager.myData.stage)
				PopupUI.instance.ShowOk(Localization.Localize("LOBBY32"), null, "");
			else
				OnSelectDungeon(SharedData.selectStageIndex);
		}

		SharedData.inGameClearedStageIndex = 0;
	}

	/// <summary>
	/// Reads the "records" array. Each record's dungeon_id and sec are held until the record's
	/// object end and then stored. A field missing from a record keeps the previous record's value,
	/// and a null or the end of the array stops the scan.
	/// </summary>
	void onSuccess(string text)
	{
		int stageIndex = 0, seconds = 0;

		JsonReader reader = new JsonReader(text);
		while (reader.Read())
		{
			if (JsonUtil.IsPropertyName(reader, "records"))
			{
				while (reader.Read())
				{
					if (JsonUtil.IsValueNull(reader) || JsonUtil.IsArrayEndToken(reader))
						break;

					if (JsonUtil.IsObjectEndToken(reader))
					{
						SharedData.SetStageClearTime(stageIndex, seconds);
					}
					else if (JsonUtil.IsPropertyToken(reader))
					{
						if (JsonUtil.IsPropertyName(reader, "dungeon_id"))
						{
							stageIndex = JsonUtil.GetValueInt(reader);
						}
						else if (JsonUtil.IsPropertyName(reader, "sec"))
						{
							seconds = JsonUtil.GetValueInt(reader);
						}
					}
				}
			}
		}

		// Each fully cleared theme reports its total clear time to that theme's leaderboard.
		for (int theme = 1 ; theme <= CommonUtil.NumOfTheme ; theme++)
		{
			if (CommonUtil.IsClearedTheme(theme))
			{
				Plugins.GameCenter.ReportScore(Plugins.GameCenter.GetDungeonLeaderBoardID(theme), SharedData.GetThemeClearTime(theme));
			}
		}

		InitUI();

		SendRandomEventDungeon();
	}

	//	NGUI의 스크린을 스트레치 시키며 스케일 값이 달라지므로.
	void InitClipPanel()
	{
		// Example: with a 640x960 clip on a 1920x1080 screen, 1.78 >= 0.667, so width becomes
		// 1920*960/1080 = 1706.7 and height stays. A taller screen instead sets height to
		// root.activeHeight.
		Vector4 initClip = mapPanel.clipRange;
		UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);

		{
			float init = initClip.w;

			initClip.x = 0f;
			initClip.y = 0f;
			if ((float)Screen.width / (float)Screen.height >= initClip.z / initClip.w)
				initClip.z = Screen.width * initClip.w / Screen.height;
			else
				initClip.w = root.activeHeight;

			positionOffset = initClip.w / init;

			mapPanel.clipRange = initClip;

			// Scales the ground so one theme's 1500-unit slice fits activeHeight. For example, an
			// activeHeight of 960 gives a scale of 0.64.
			ground.cachedTransform.localScale = new Vector3(root.activeHeight / initPanelHeight, root.activeHeight / initPanelHeight, ground.cachedTransform.localScale.z);
			ground.cachedTransform.localPosition = new Vector3(0f, 0f, ground.cachedTransform.localPosition.z);

			initGroundScale = ground.transform.localScale;

			// The collider is refitted to the scaled widget bounds so drags register across the
			// whole map.
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(ground.cachedTransform);

			Vector3 center = b.center;
			center.z = 0f;

			groundCollider.center = center;
			groundCollider.size = new Vector3(b.size.x, b.size.y, 0f);

			pinchToZoom.UpdateZoomData(0, ground.cachedTransform);
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		
		update_ = true;

		// Started by name so that StopCoroutine("UpdateTimeEvent") in OnDestroy can find it.
		StartCoroutine("UpdateTimeEvent");
	}

	private void OnDestroy()
	{
		StopCoroutine("UpdateTimeEvent");

		instance = null;
	}

	private void OnDisable()
	{
		characterView.Unload();
		mainBossView.Unload();
		subBossView1.Unload();
		subBossView2.Unload();
	}

	void Update()
	{
		// The map can be dragged or tweened, so the arrow follows the button each frame.
		// Subtracting 2 from z keeps it in front.
		if (tutorialArrowHelperTrans != null)
		{
			int stageIndex = GetCurrentStageIndex();
			if (g_buttonTable_.ContainsKey(stageIndex))
			{
				GrowupWorldButton button = g_buttonTable_[stageIndex];
				tutorialArrowHelperTrans.position = button.cachedTransform.position;

				Vector3 v = tutorialArrowHelperTrans.localPosition;
				v.z -= 2f;
				tutorialArrowHelperTrans.localPosition = v;
			}
		}

		if (!update_)
			return;

		update_ = false;

		UpdateUI(true);
	}
	
	/// <summary>
	/// The stage after the last cleared one, as computed by CommonUtil.GetNextStageIndex.
	/// </summary>
	int GetCurrentStageIndex()
	{
		int stageIndex = CommonUtil.GetNextStageIndex(clearedStageIndex);
		return stageIndex;
	}
	
	void UpdateTopUI()
	{
		MyData mydata = FriendManager.myData;

		// A negative cash value is shown as "-" rather than a number.
		cashLabel.text = (mydata.cash < 0) ? "-" : CommonUtil.GetNumFromLanguage(mydata.cash);
		coinLabel.text = CommonUtil.GetNumFromLanguage(mydata.coin);
	}
	
	/// <summary>
	/// Example: if theme 1 has 10 stages, 10110 gives theme 1, and because 10110 % 100 == 10 and it
	/// is not the final theme, it returns 2.
	/// </summary>
	int GetLastTheme(int stageIndex)
	{
		int theme = stageIndex / 10000;
		if (!CommonUtil.IsFinalTheme(stageIndex) && stageIndex % 100 == CommonUtil.GetNumOfStagePerTheme(theme))
			theme++;

		return theme;
	}

	/// <summary>
	/// Returns the last stage of the theme the player is in; no progress (0) is treated as 10101.
	/// </summary>
	int GetLastStageIndex()
	{
		int curStageIndex = clearedStageIndex;

		if (curStageIndex == 0)
		{
			curStageIndex = 10101;
		}

		int theme = GetLastTheme(curStageIndex);

		return CommonUtil.MakeStageIndex(theme, CommonUtil.GetNumOfStagePerTheme(theme));
	}

	/// <summary>
	/// The main boss is the theme's last stage, and sub bosses sit at stages 5 and 10. A sub boss
	/// slot that equals the main boss's stage is not assigned.
	/// </summary>
	void InitBossStageIndex()
	{
		int lastStageIndex = GetLastStageIndex();
		int theme = lastStageIndex / 10000;

		mainBossView.stageIndex = lastStageIndex;

		int sub1 = CommonUtil.MakeStageIndex(theme, 5);
		if (lastStageIndex != sub1)
			subBossView1.stageIndex = sub1;

		int sub2 = CommonUtil.MakeStageIndex(theme, 10);
		if (lastStageIndex != sub2)
			subBossView2.stageIndex = sub2;
	}

	/// <summary>
	/// A boss with no stage or with a stage already cleared is hidden. Otherwise its model is
	/// loaded and its visibility is set against the focused stage.
	/// </summary>
	void UpdateBoss(WorldCharacterView _bossView, int currentIndex)
	{
		if (_bossView.stageIndex == 0 || _bossView.stageIndex <= clearedStageIndex)
		{
			_bossView.gameObject.SetActive(false);
			return;
		}

		SetBossViewModeling(_bossView, _bossView.stageIndex);
		SetBossViewActive(_bossView, currentIndex);
	}

	void UpdateUI(bool instant)
	{
		if (firstUpdate_)
			stageUI.SetActive(true);

		//Stage Focus
		int stageIndex = (SharedData.selectStageIndex != SharedData.stageIndex) ? GetCurrentStageIndex() : SharedData.selectStageIndex;

		if (SharedData.selectStageIndex > 0)
		{
			SharedData.selectStageIndex = 0;
		}
		
        if (g_buttonTable_.ContainsKey(stageIndex))
        {
			SharedData.stageIndex = stageIndex;
			GrowupWorldButton button = g_buttonTable_[stageIndex];
			SetFocus(button.cachedTransform, instant, true);
		}

        //Character Set
        CharacterData data = FriendManager.GetMyCharacterDataBySlotIndex(1);
        if (data != null)
        {
            characterView.LoadCharacter(data.character, false);
            characterView.PlayAnimation("walk");
        }

		//Button Set
		foreach (GrowupWorldButton b in g_buttonTable_.Values)
			b.gameObject.SetActive(false);

		// Each button is hidden and then shown again with UpdateUI, so every button refreshes its
		// own state.
		foreach (KeyValuePair<int, GrowupWorldButton> item in g_buttonTable_)
		{
			item.Value.gameObject.SetActive(true);
			item.Value.UpdateUI();
		}

        //Boss Set
        int lastStageIndex = GetLastStageIndex();
        int theme = lastStageIndex / 10000;
        
        UpdateBoss(mainBossView, stageIndex);
        UpdateBoss(subBossView1, stageIndex);
        UpdateBoss(subBossView2, stageIndex);

		//Side Button
		MyData mydata = FriendManager.myData;

		if (mydata.dailydungeon_enable)
			_sideButton[1].SetActive(true);
		else
			_sideButton[1].SetActive(false);
			
		_sideButton[2].SetActive(false);

		if (mydata.event_stageInit > 0)
        {
			if(!EventDungeonName.CheckEventDungeonIntro(mydata.event_stageInit))
			{
				_sideButton[2].SetActive(true);
			}

			if (eventDungeonLabel)
				eventDungeonLabel.text = Localization.Localize(EventDungeonName.GetEventButtonName(mydata.event_stageInit));

			if (eventDungeonSprite)
				eventDungeonSprite.spriteName = EventDungeonName.GetEventButtonImg(mydata.event_stageInit);
		}

		//Unpack Material 정리
		SharedData.ResetItemInfo();

		//top UI
		UpdateTopUI();

		//cloud
		SetCloudPosition((!UnlockTheme()) ? theme : theme - 1);

		if (firstUpdate_)
		{
			firstUpdate_ = false;

			// The first time through, if the world tutorial is not done, the DUNGEON_WORLD step is
			// shown when GATCHA is cleared and INGROWTH_DUNGEON otherwise.
			if (!FriendManager.CheckTutorialCleared(TUTORIAL_STEP.DUNGEON_WORLD))
            {
	            if (FriendManager.CheckTutorialCleared(TUTORIAL_STEP.GATCHA))
	            {
					TutorialUI.Show(TUTORIAL_STEP.DUNGEON_WORLD, gameObject);
	            }
	            else
	            {
					TutorialUI.Show(TUTORIAL_STEP.INGROWTH_DUNGEON, gameObject);
	            }
            }
        }
		else
		{
			RefreshRandomEventDungeonButton();
		}
	}

	bool UnlockTheme()
    {
		// True when a theme other than None or Nature was just unlocked and SharedData.stageIndex
		// is not at the maximum unlock stage.
		return (SharedData.unlockedStageTheme != StageTheme.None && SharedData.unlockedStageTheme != StageTheme.Nature && !UnlockManager.isMaxUnlockStage(SharedData.stageIndex));
	}

	/// <summary>
	/// The cloud x is (theme - 1) * 1500, so theme 3 places it at 3000. The animated form tweens
	/// from the previous theme's slot, (theme - 2) * 1500, over cloudMoveDuration.
	/// </summary>
	public void SetCloudPosition(int theme, bool bAni = false)
    {
		Vector3 cloudTargetPos = new Vector3((theme - 1) * initPanelHeight, _cloud.transform.localPosition.y, _cloud.transform.localPosition.z);
	
		if (bAni)
		{
			Vector3 preCloudPos = new Vector3((theme - 2) * initPanelHeight, _cloud.transform.localPosition.y, _cloud.transform.localPosition.z);

			CommonUtil.AddTweenPosition(_cloud, preCloudPos, cloudTargetPos, cloudMoveDuration);
		}
		else
			_cloud.transform.localPosition = cloudTargetPos;
    }

	public bool CheckAfterClearTutorial()
	{
		// Checked in order with short-circuit evaluation; the first mode whose tutorial is playing
		// or still owed returns true.
		if (CheckBattleModeTutorial(TUTORIAL_STEP.PVP_INFO, 20114, 3) ||	
			CheckBattleModeTutorial(TUTORIAL_STEP.SURVIVAL_INFO, 30114, 4) ||
			CheckBattleModeTutorial(TUTORIAL_STEP.BOSS_INFO, 50114, 6))		
			return true;
		
		return false;
    }

	public void StartBattleTutorial()
	{
		// Delayed by cloudMoveDuration so the cloud tween can finish before the scene switches to
		// Main.
		Invoke("OnStartBattleTutorial", cloudMoveDuration);
	}

	void OnStartBattleTutorial()
	{
		LobbySceneBase.SwitchSceneAsync(LobbyScene.Main);
	}

	/// <summary>
	/// Owed means not cleared while progress is past unlockStage. For example, a stage of 20115
	/// exceeds 20114 and triggers PVP_INFO.
	/// </summary>
	bool CheckBattleModeTutorial(TUTORIAL_STEP tutorialStep, int unlockStage, int hideAction)
	{
		if (FriendManager.IsTutorialPlaying(tutorialStep) || 
			(!FriendManager.CheckTutorialCleared(tutorialStep) && FriendManager.myData.stage > unlockStage))
		{
			return true;
		}

		return false;
	}

	void OnSelectDungeon(CustomEventObj evt)
    {
		// The event's "param" argument must be an int stage index.
		OnSelectDungeon((int)evt.arguments["param"]);
    }

	/// <summary>
	/// stageIndex must have a button in g_buttonTable_, because the indexer is used without a
	/// check.
	/// </summary>
	void OnSelectDungeon(int stageIndex)
    {
		SharedData.stageIndex = stageIndex;
		
		infoPanel.SetActive(true);
		
		GrowupWorldButton button = g_buttonTable_[stageIndex];
		characterView.transform.localPosition = new Vector3(button.transform.localPosition.x, button.transform.localPosition.y, -55f);

		//Boss Set
		SetBossViewActive(mainBossView, stageIndex);
		SetBossViewActive(subBossView1, stageIndex);
		SetBossViewActive(subBossView2, stageIndex);
	}

	void OnSelectDifficulty(CustomEventObj evt)
	{
		difficulty = (int)evt.arguments["param"];
		// Non-instant, so the map focus is tweened rather than jumped.
		UpdateUI(false);
	}

	void OnSelectCurPosition(CustomEventObj evt)
    {
		if (g_buttonTable_.ContainsKey(SharedData.stageIndex))
		{
			GrowupWorldButton button = g_buttonTable_[SharedData.stageIndex];

			SetFocus(button.cachedTransform);
		}
	}

	/// <summary>
	/// The character is moved to the button at z -55. The panel target is the negated button
	/// position, with x scaled by positionOffset. The instant path converts and constrains the
	/// target, then writes clipRange as the negated offset so the clip stays over the same content.
	/// </summary>
	void SetFocus(Transform t, bool instant = false, bool nextStage = false)
	{
		Vector3 destination = new Vector3(t.localPosition.x, t.localPosition.y, -55f);
		characterView.transform.localPosition = destination;

		if (nextStage)
			nextStageEffect.transform.localPosition = destination;

		Vector4 cr = mapPanel.clipRange;
		float x = -t.localPosition.x * positionOffset, y = -t.localPosition.y;

		if (instant)
		{
			GetPanelCoordinates(ref x, ref y, cr.w);

			ModifyPosition(ref x, ref y, cr);

			cr.x = -x;
			cr.y = -y;

			mapPanel.clipRange = cr;
			mapPanel.transform.localPosition = new Vector2(x, y);
        }
		else
			StartCoroutine("TweenRoutine", new Vector2(x, y));
	}

	/// <summary>
	/// The last mob in the stage's list is used as the boss model. It is placed 50 units above the
	/// stage button at z -5.
	/// </summary>
	void SetBossViewModeling(WorldCharacterView _bossView, int stageIndex)
	{
		List<int> mobList = StageDataManager.GetStageMobList(stageIndex);

		if (mobList.Count > 0)
		{
			_bossView.gameObject.SetActive(true);
			_bossView.LoadCharacter(mobList[mobList.Count - 1]);

			if (g_buttonTable_.ContainsKey(stageIndex))
			{
				GrowupWorldButton button = g_buttonTable_[stageIndex];

				_bossView.transform.localPosition = new Vector3(button.cachedTransform.localPosition.x, button.cachedTransform.localPosition.y + 50f, -5f);
				_bossView.stageIndex = stageIndex;
			}
		}
	}

	void SetBossViewActive(WorldCharacterView _bossView, int playerStageIndex)
	{
		// Shown only when the boss is not at the focused stage and its stage is past the last
		// cleared one.
		_bossView.gameObject.SetActive((_bossView.stageIndex != playerStageIndex) && (_bossView.stageIndex > clearedStageIndex));
		_bossView.PlayAnimation("idle");
	}

	private void GetPanelCoordinates(ref float x, ref float y, float panelHeight)
	{
		// x is scaled by the current zoom relative to the zoom at startup.
		x = x * ground.transform.localScale.x / initGroundScale.x;

		// unit is the scrollable height: the scaled map height minus the visible height. Example:
		// scale 1 and height 960 give 540, so a button y of -480 maps to -270 past initPanelPosY.
		// That lies within 216 (540 / 2.5) of the top, so it snaps to initPanelPosY.
		float unit = ground.transform.localScale.y * initPanelHeight - panelHeight;
		y = (y / 960f) * unit + initPanelPosY;

		if (y - (unit / 2.5f) < initPanelPosY)	//판넬 위쪽 천막
			y = initPanelPosY;
		else if (y + (unit / 2.5f) > initPanelPosY + unit) //판넬 아래쪽 천막.
			y = initPanelPosY + unit;
	}

	/// <summary>
	/// delta grows by 10 per second, so the move takes about 0.1 s. Vector2.Lerp clamps, so the
	/// last frame lands on the target.
	/// </summary>
	IEnumerator TweenRoutine(Vector2 targetPos)
	{
		Vector4 cr = mapPanel.clipRange;
		Vector2 startVector = mapPanel.transform.localPosition;

		float delta = 0;

		GetPanelCoordinates(ref targetPos.x, ref targetPos.y, cr.w);

		ModifyPosition(ref targetPos.x, ref targetPos.y, cr);

		while (true)
		{
			delta += Time.deltaTime * 10f;

			Vector2 cur = Vector2.Lerp(startVector, targetPos, delta);

			cr.x = -cur.x;
			cr.y = -cur.y;

			mapPanel.clipRange = cr;
			mapPanel.transform.localPosition = cur;

			if (delta > 1f)
				break;

			yield return 0;
		}
	}

	/// <summary>
	/// Builds the view rect at the target and shifts the target by NGUIMath.ConstrainRect so the
	/// view stays inside the draggable bounds. Offsets under 0.001 are ignored.
	/// </summary>
	private void ModifyPosition(ref float x, ref float y, Vector4 clipRange)
	{
		clipRange.x = -x;
		clipRange.y = -y;

		float halfWidth = clipRange.z * 0.5f;
		float halfHeight = clipRange.w * 0.5f;

		if (null == draggablePanel)
			draggablePanel = mapPanel.GetComponentInChildren<UIDraggablePanel>();

		if (null != draggablePanel)
		{
			SpringPanel springPanel = draggablePanel.GetComponentInChildren<SpringPanel>();
			
			// The SpringPanel is disabled so it does not pull the panel away from the position set
			// here.
			if (springPanel != null)
				springPanel.enabled = false;

			Vector2 minDrag = new Vector2(draggablePanel.bounds.min.x, draggablePanel.bounds.min.y);
			Vector2 maxDrag = new Vector2(draggablePanel.bounds.max.x, draggablePanel.bounds.max.y);
			Vector2 minRange = new Vector2(clipRange.x - halfWidth, clipRange.y - halfHeight);
			Vector2 maxRange = new Vector2(clipRange.x + halfWidth, clipRange.y + halfHeight);

			Vector2 offset = NGUIMath.ConstrainRect(minDrag, maxDrag, minRange, maxRange);

			if (offset.magnitude > 0.001f)
			{
				x += offset.x;
				y += offset.y;
			}
		}
	}

	public int clearedStageIndex
	{
		get { return FriendManager.myData.stage; }
	}
	
	/// <summary>
	/// Polled every 5 seconds. The daily button is shown only on the change to enabled and is
	/// hidden whenever the flag is off.
	/// </summary>
	bool updateTimeEvent_ = false;
	IEnumerator UpdateTimeEvent()
	{
		while (true)
		{
			if (FriendManager.myData.dailydungeon_enable)
			{
				if (!updateTimeEvent_)
				{
					_sideButton[1].SetActive(true);
					updateTimeEvent_ = true;
				}
			}
			else
			{
				updateTimeEvent_ = false;
				_sideButton[1].SetActive(false);
			}

			yield return new WaitForSeconds(5f);
		}
	}

	/// <summary>
	/// Arrow steps point at the next stage button. The bubble step uses side button 0, or
	/// Vector3.one if it is missing, converted to viewport space with the layer 10 camera. Repeat
	/// and after-gacha steps open the info panel on the cleared stage, or on 10101 when no stage is
	/// cleared.
	/// </summary>
	void OnStepStart(TutorialData data)
	{
		switch ((TUTORIAL_STEP)data.step)
		{
		case TUTORIAL_STEP.DUNGEON_WORLD:
		case TUTORIAL_STEP.INGROWTH_DUNGEON:
			{
				//던전 스테이지 버튼으로 튜토리얼 화살표 이동
				int stageIndex = GetCurrentStageIndex();
				if (g_buttonTable_.ContainsKey(stageIndex))
				{
					GrowupWorldButton button = g_buttonTable_[stageIndex];
					tutorialArrowHelperTrans = TutorialUI.instance.arrow.transform;
					tutorialArrowHelperTrans.position = button.cachedTransform.position;
					
					Vector3 v = tutorialArrowHelperTrans.localPosition;
					v.z -= 2f;
					tutorialArrowHelperTrans.localPosition = v;
				}
			}
			break;
		case TUTORIAL_STEP.INGROWTH_DUNGEON_BEFORE_HERO_GACHA:
			{
				// 레이드 버튼으로 말풍선 이동
				Vector3 pos = Vector3.one;

				if (_sideButton[0])
					pos = _sideButton[0].transform.position;

				pos.y += 0.1f;

				Camera _uiCamera = NGUITools.FindCameraForLayer(10);
				pos = _uiCamera.WorldToViewportPoint(pos);
				
				TooltipUI.SetBubblePosition(pos);
			}
			break;
		case TUTORIAL_STEP.INGROWTH_DUNGEON_REPEATING:
		case TUTORIAL_STEP.INGROWTH_DUNGEON_AFTER_HERO_GACHA:
			{
				SharedData.stageIndex = (clearedStageIndex != 0) ? clearedStageIndex : 10101;
				infoPanel.SetActive(true);
			}
			break;
		}
	}

	/// <summary>
	/// Repeat and after-gacha steps enter the dungeon through the info panel and report the end of
	/// DUNGEON_WORLD. Clearing tutorialArrowHelperTrans stops Update from moving the arrow.
	/// </summary>
	void OnStepEnd(TutorialData data)
	{
		switch ((TUTORIAL_STEP)data.step)
		{
		case TUTORIAL_STEP.INGROWTH_DUNGEON_REPEATING:
		case TUTORIAL_STEP.INGROWTH_DUNGEON_AFTER_HERO_GACHA:
			{
				infoPanel.SendMessage("OnClickEnter");
				FriendManager.SendTutorialEnd(TUTORIAL_STEP.DUNGEON_WORLD);
			}
			break;
		case TUTORIAL_STEP.INGROWTH_DUNGEON:
			{
				// 레이드 버튼으로 말풍선 이동
				Vector3 pos = Vector3.one;

				if (_sideButton[0])
					pos = _sideButton[0].transform.position;

				pos.y += 0.1f;

				Camera _uiCamera = NGUITools.FindCameraForLayer(10);
				pos = _uiCamera.WorldToViewportPoint(pos);

				TooltipUI.SetBubblePosition(pos);

				tutorialArrowHelperTrans = null;
			}
			break;
		case TUTORIAL_STEP.DUNGEON_WORLD:
			{
				tutorialArrowHelperTrans = null;
			}
			break;
		}
	}

	void ClickError()
	{
		PopupUI.instance.ShowOk(Localization.Localize("ERROR96"), null, "");
	}

	void ClickDailyInfo()
	{
		// Relies on a scene object named UI_Popup with a DailyDungeonPopup child.
		GameObject popup = GameObject.Find("UI_Popup").gameObject;
		popup.transform.FindChild("DailyDungeonPopup").gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Expects objects holding "theme" and a "reward" array of {type, count, icon}. The inner loop
	/// consumes the reward objects, so the next object end seen belongs to the theme. Rewards with
	/// NULL type or zero count are dropped, themes of 0 are skipped, and a repeated theme makes Add
	/// throw.
	/// </summary>
	void LoadThemeClearRewardData()
	{
		themeRewardDic.Clear();

		TextAsset txtFile = AssetBundleLoader.Load("text/data/themeClearReward.txt", typeof(TextAsset)) as TextAsset;

		if (txtFile == null)
			return;

		int themeKey = 0;
		List<ThemeClearReward> rewards = new List<ThemeClearReward>();

		JsonReader reader = new JsonReader(txtFile.text);
		while (reader.Read())
		{
			if (JsonUtil.IsObjectEndToken(reader))
			{
				if(themeKey != 0)
					themeRewardDic.Add(themeKey, rewards);
			}
			else if (reader.Token == JsonToken.ObjectStart)
			{
				themeKey = 0;
				rewards = new List<ThemeClearReward>();
			}
			else if (JsonUtil.IsPropertyToken(reader))
			{
				if (JsonUtil.IsPropertyName(reader, "theme"))
				{
					themeKey = JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "reward"))
				{
					ThemeClearReward clearREward = new ThemeClearReward();

					while (reader.Read())
					{
						if (JsonUtil.IsArrayEndToken(reader))
							break;
						else if (JsonUtil.IsObjectEndToken(reader))
						{
							if(clearREward.eType != REWARD_TYPE.NULL && clearREward.count != 0)
								rewards.Add(clearREward);							
						}
						else if (JsonUtil.IsObjectStartToken(reader))
							clearREward = new ThemeClearReward();
						else if (JsonUtil.IsPropertyToken(reader))
						{
							if (JsonUtil.IsPropertyName(reader, "type"))
							{
								clearREward.eType = (REWARD_TYPE)JsonUtil.GetValueInt(reader);
							}
							else if (JsonUtil.IsPropertyName(reader, "count"))
							{
								clearREward.count = JsonUtil.GetValueInt(reader);
							}
							else if (JsonUtil.IsPropertyName(reader, "icon"))
							{
								clearREward.icon = JsonUtil.GetValue(reader);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns null for a theme with no loaded rewards.
	/// </summary>
	public List<ThemeClearReward> GetThemeClearReward(int theme)
	{
		if (!themeRewardDic.ContainsKey(theme))
			return null;

		return themeRewardDic[theme];
	}

	/// <summary>
	/// A theme unlock panel comes first. Otherwise a sub boss reward is shown if the stage just
	/// cleared in game matches a sub boss, and if not, the max level popup.
	/// </summary>
	void InitUI()
	{
		if (UnlockTheme())
		{
			ShowDungeonUnlockPannel();
		}
		else if (SharedData.inGameClearedStageIndex != 0)
		{
			WorldCharacterView _bossView = (subBossView1.stageIndex == SharedData.inGameClearedStageIndex) ? subBossView1 :
				(subBossView2.stageIndex == SharedData.inGameClearedStageIndex) ? subBossView2 : null;

			if (_bossView != null)
				ShowSubBossClearPannel(_bossView.stageIndex);
			else
				MaxLevelPopupUI.instance.Show(true);
		}
		else
		{
			MaxLevelPopupUI.instance.Show(true);
		}

		// The saved flag is reset to 0 after the review view opens, so it appears once per set.
		if (PlayerPrefs.GetInt("Stage1_7_FirstClear", 0) == 1)
		{
			Plugins.FenretoS.ShowReviewView();
			PlayerPrefs.SetInt("Stage1_7_FirstClear", 0);
		}
	}

	/// <summary>
	/// Tweens the cloud into the current stage's theme slot, then shows the max level popup.
	/// </summary>
	void OnCloseRewardPopup()
	{		
		int theme = GetCurrentStageIndex() / 10000;

		SetCloudPosition(theme, true);

		MaxLevelPopupUI.instance.Show(true);
	}

	void ShowSubBossClearPannel(int subBossIndex)
	{
		List<int> mobList = StageDataManager.GetStageMobList(subBossIndex);
		if (mobList.Count > 0)
		{
			int characterIndex = mobList[mobList.Count - 1];
			string name = CharacterDataManager.GetCharacterName(characterIndex);

			TutorialCharRewardPopupUI.Show(characterIndex, string.Format(Localization.Localize("CLEAR_REWARD6"), name), string.Format(Localization.Localize("CLEAR_REWARD7"), CharacterDataManager.GetCharacterGrade(characterIndex), name));
		}
	}

	void ShowDungeonUnlockPannel()
	{	
		DungeonUnlockPanel _unlockPanel = unlockPanel.GetComponent<DungeonUnlockPanel>();
		_unlockPanel._openedTheme = SharedData.unlockedStageTheme;
		ShareThemeClearPopupUI.Show(SharedData.unlockedStageTheme, _unlockPanel);
		// Resetting to None makes UnlockTheme false afterwards, so the panel is not shown again.
		SharedData.unlockedStageTheme = StageTheme.None;
	}

	void ShopwMissionPopup()
	{
		MissionSuccessPopupUI.instance.Show();
	}

	public void ShowEventDungeonIntoPopup()
	{
		// Continues only when FriendManager.IsTutorialPlaying returns true for TUTORIAL_STEP.NONE.
		if (!FriendManager.IsTutorialPlaying(TUTORIAL_STEP.NONE))
			return;

		if (EventDungeonName.CheckEventDungeonIntro(FriendManager.myData.event_stageInit))
		{
			EventDungeonIntroPopupUI.Show(EventDungeonName.GetEventDungeonPlayfabKey(FriendManager.myData.event_stageInit), _sideButton[2]);
        }
    }

	void SendRandomEventDungeon()
    {
		string url = "getbuddyrandomdungeonlist";
		WWWUtil.instance.Get(url, gameObject, "OnSuccessRandomEventDungeon", "", true, true);
	}

	void OnSuccessRandomEventDungeon(string text)
	{
		JsonReader reader = new JsonReader(text);

		// The server time "now" defaults to 0 when missing and is passed to the random dungeon
		// list parser.
		string str = JsonUtil.GetValue(text, "now");
		long now = string.IsNullOrEmpty(str) ? 0 : long.Parse(str);

		while (reader.Read())
		{
			if (JsonUtil.IsPropertyName(reader, "free_play_cnt"))
			{
				FriendManager.myData.random_event_dungeon_free_cnt = JsonUtil.GetValueInt(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "cash_play_cnt"))
			{
				FriendManager.myData.random_event_dungeon_cash_cnt = JsonUtil.GetValueInt(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "free_play_limit"))
			{
				FriendManager.myData.random_event_dungeon_free_limit = JsonUtil.GetValueInt(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "cash_play_limit"))
			{
				FriendManager.myData.random_event_dungeon_cash_limit = JsonUtil.GetValueInt(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "random_dungeon"))
			{
				FriendManager.ParseRandomEventDungeonList(reader, now);
			}
		}

		RefreshRandomEventDungeonButton();
	}

	void RefreshRandomEventDungeonButton()
	{
		// Shown when FriendManager.IsOpenableRandomEventDungeon(true) allows it.
		randomEventButton.SetActive(FriendManager.IsOpenableRandomEventDungeon(true));
	}
}
