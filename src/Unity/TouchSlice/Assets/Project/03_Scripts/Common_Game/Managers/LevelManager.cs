/// <summary>
/// Runs a stage made of several levels, with one instance reachable through the static instance
/// property. On Awake it adds the round, gimmick and cooltime components and parses the stage JSON
/// into levelList; Start then asks LevelLoader to load level 0. The load callbacks set up the
/// camera, the audio listener, the lights and monster regen, and CheckLoadComplete turns on
/// updateEnabled_. Each Update, while enabled and not fading, polls LevelRoundData for player
/// death, for cleared key monsters (which opens the exit door or finishes the stage) and for
/// cleared gate or switch keepers. NextLevel and Restart only start a fade-out, and
/// OnFadeOutComplete then loads the next level, reloads the stage or exits to the lobby. The
/// controlled AI can be swapped with a deck slot by tagging, or joined by its linked party for a
/// timed summon.
/// </summary>
public class LevelManager : UnityEngine.MonoBehaviour {

	/// <summary>
	/// Backing field for the instance property; Awake sets it and OnDestroy clears it.
	/// </summary>
	public static LevelManager instance_;

	/// <summary>
	/// Filled by LoadStage from the stage JSON and indexed by currentLevel.
	/// </summary>
	public LevelListData[] levelList;

	public UnityEngine.AudioClip portalAudioClip;
	public UnityEngine.AudioClip doorAudioClip;

	/// <summary>
	/// Set by EnableLevel. Restart sets it to -1 outside PvP so that the next OnFadeOutComplete,
	/// which loads currentLevel + 1 in Normal and Hell, lands on level 0.
	/// </summary>
	[UnityEngine.HideInInspector]
	/// <summary> 현재 타는 인덱스 </summary>
	public int currentLevel = 0;

	/// <summary> 전체 이펙트 AI(소환수 이펙트 포함) </summary>
	private System.Collections.Generic.List<AI> _playerAIList = new System.Collections.Generic.List<AI>();
	/// <summary> 본체 이펙트 AI </summary>
	private AI _myPlayerAI;
	/// <summary> 소환수 이펙트 AI </summary>
	private AI[] _deckPlayerAI = new AI[2];
	/// <summary> 소환수 소환 이펙트 AI </summary>
	private AI _summonAI;
	/// <summary> 일반 몬스터 이펙트 AI </summary>
	protected AI[] _monsterAIList;

	/// <summary>
	/// Set by SummonParty, cleared by Restart and by EndSummon when a summon AI is set; read
	/// through isSummoning.
	/// </summary>
	private bool _isSummon;
	/// <summary> 몬스터에 의한 게임 진행여부 </summary>
	protected bool updateEnabled_ = false;
	/// <summary> 플레이어에 의한 게임 진행 여부 </summary>
	protected bool controlEnabled_ = false;
	/// <summary> 실제 문이 열리는 순간 </summary>
	protected bool isOpenDoor = false;
	/// <summary> 게임오버 여부 </summary>
	protected bool isGameOver_ = false;

	/// <summary> 각 스테이지에 배치된 감옥에 의한 게임 진행여부 판단 </summary>
	protected System.Collections.Generic.List<int> openGates;
	/// <summary> 각 스테이지에 배치된 스위치에 의한 게임 진행여부 판단 </summary>
	protected System.Collections.Generic.List<int> openSwitchs;

	/// <summary>
	/// Cached exit and entrance objects, looked up again by EnableLevel for each level.
	/// </summary>
	private UnityEngine.GameObject startPointObj_;
	private UnityEngine.GameObject endPointObj_;
	/// <summary>
	/// Gate and switch number to scene object, rebuilt by EnableLevel; numbers with no matching
	/// object are left out, and GetGate and GetSwitch then search the scene by name.
	/// </summary>
	private System.Collections.Generic.Dictionary<int, UnityEngine.GameObject> gates_;
	private System.Collections.Generic.Dictionary<int, UnityEngine.GameObject> switchs_;

	/// <summary>
	/// -100 means no height has been measured yet, so GetGroundPosition raycasts only while it
	/// still holds that value.
	/// </summary>
	public float terrainY_ = -100.0f;

	/// <summary> 현재 진행되고 있는 라운드 </summary>
	[UnityEngine.HideInInspector]
	public int playingIndex;

	/// <summary> 파티모드 여부 </summary>
	public bool isPartyMode = false;

	/// <summary> 친구 소환을 할 수 있는 상태 여부 </summary>
	public bool isFriendSummonAble = true;

	/// <summary> 태그 가능 여부 0 : 1번, 1 : 2번 파티 </summary>
	private bool[] tagCooltime = new bool[2];

	protected virtual void Awake () {
		instance = this;

		// These components must exist before LoadStage runs, because a detail property in the
		// stage JSON is passed to LevelRoundData.instance.LoadJson.
		gameObject.AddComponent<LevelRoundData>();
		gameObject.AddComponent<GimmickManager>();
		gameObject.AddComponent<CooltimeManager>();

		LoadStage(SharedData.stageIndex);
	}

	/// <summary>
	/// Drops the static reference along with this object and resets the shared level data.
	/// </summary>
	private void OnDestroy() {
		instance_ = null;
		SharedData.ResetLevelData();
	}

	/// <summary>
	/// Only resets state and starts a fade-out. The reload happens in OnFadeOutComplete, which sees
	/// SharedData.restarting and calls OnRestart after the level is enabled. In PvP the fade-out
	/// path reloads the stage at level 0 whatever currentLevel holds.
	/// </summary>
	public virtual void Restart() {
		SharedData.restarting = true;
		if(SharedData.GetGameMode() == GameMode.PvP)
			currentLevel = 0;
		else
			currentLevel = -1;
		_isSummon = false;
		isFriendSummonAble = true;
		updateEnabled_ = false;
		controlEnabled_ = false;
		isOpenDoor = false;
		isGameOver_ = false;
		LevelUIManager.instance.FadeOut();
	}

	/// <summary>
	/// Runs after the restarted level is enabled. It resets the UI, HUD and round data and starts a
	/// fresh battle log; LevelBase is restarted only outside PvP.
	/// </summary>
	protected virtual void OnRestart() {
		if(SharedData.GetGameMode() != GameMode.PvP)
			LevelBase.instance.Restart();
		LevelUIManager.instance.Restart();
		HUDManager.instance.Restart();
		LevelRoundData.instance.Reset();
		BattleLogManager.LogClear();
		BattleLogManager.StageStart(SharedData.stageIndex);
	}

	private void LoadStage(int stageIndex) {
		string stageData = StageDataManager.GetStageData(stageIndex);
		LoadStage(stageData);
	}

	/// <summary>
	/// Walks the LitJson token stream. Each ObjectStart begins a new LevelListData and each
	/// ObjectEnd appends the one being built. The keys level, startpoint and endpoint fill that
	/// entry, and a detail key hands the reader itself to LevelRoundData.
	/// </summary>
	private void LoadStage(string stageData) {
		System.Collections.Generic.List<LevelListData> levelList = new System.Collections.Generic.List<LevelListData>();
		LevelListData levelData = null;
		LitJson.JsonReader reader = new LitJson.JsonReader(stageData);
		while (reader.Read()) {
			// Token kinds are compared by their enum names as strings.
			if ("ObjectStart" == reader.Token.ToString()) {
				levelData = new LevelListData();
			}
			else if ("ObjectEnd" == reader.Token.ToString()) {
				levelList.Add(levelData);
			}
			else if ("PropertyName" == reader.Token.ToString()) {
				if (JsonUtil.IsPropertyName(reader, "level")) {
					levelData.level = JsonUtil.GetValue(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "startpoint")) {
					levelData.startPoint = JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "endpoint")) {
					levelData.endPoint = JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "detail")) {
					LevelRoundData.instance.LoadJson(reader);
				}
			}
		}
		// The local list shadows the field; the parsed result replaces levelList as a whole.
		this.levelList = levelList.ToArray();
	}

	/// <summary>
	/// Shows the scene at once with no fade-in, then enables level 0, which starts the level load.
	/// </summary>
	protected virtual void Start() {
		BattleLogManager.StageStart(SharedData.stageIndex);
		LevelUIManager.instance.FadeInNow();
		EnableLevel(0);
	}

	public void resetMobAIList()
    {
		_monsterAIList = LevelRoundData.instance.GetMobAIList();
	}
	/// <summary>
	/// Receives the outcome of a revival. True resumes monster updates and player control and
	/// resets the tag timer. False marks the game over, so the next fade-out exits to the lobby,
	/// and closes the round score.
	/// </summary>
	public void OnRevival(bool isRevival) {
		if (isRevival) {
			updateEnabled_ = true;
			controlEnabled_ = true;
			LevelUIManager.instance.SendMessage("TagRemainTimeReset");
		}
		else {
			updateEnabled_ = false;
			controlEnabled_ = false;
			isGameOver_ = true;
			LevelUIManager.instance.SendMessage("OnGameOver");
			LevelScoreData.instance.OnEndRound();
		}
	}

	/// <summary>
	/// The three branches are exclusive each frame: the player died, key monsters are cleared, or
	/// gates and switches are checked.
	/// </summary>
	protected virtual void Update () {
		if (!updateEnabled_)	return;
		if (LevelUIManager.IsFading()) {
			return;
		}

		// Refreshed every frame so IsAllMonsterDead, GotoDieAllMonster and GetMonsterAIList see
		// the current round's monsters.
		_monsterAIList = LevelRoundData.instance.GetMobAIList();

		// Both flags stop and the UI starts the revival countdown; OnRevival turns them back on or
		// ends the game.
		if (GetMyPlayerAI().IsDead()) {
			updateEnabled_ = false;
			controlEnabled_ = false;
			LevelUIManager.instance.SendMessage("SetRevivalTime");
		}
		else if (LevelRoundData.instance.IsAllKeyMonsterDead()) {
			// In Normal and Hell the exit reacts as soon as key monsters die; other modes also
			// wait until monster regen has ended.
			if (SharedData.GetGameMode() == GameMode.Normal || SharedData.GetGameMode() == GameMode.Hell || LevelRoundData.instance.IsMobRegenEnded()) {
				// A latch, so the door or clear sequence starts only once; CheckLoadComplete
				// clears it when the next level finishes loading.
				if (isOpenDoor)	return;

				isOpenDoor = true;

				// Polling stops only if every monster is dead, not just key ones; otherwise Update
				// keeps running and returns at the latch.
				if (LevelRoundData.instance.IsAllMonsterDead())
					updateEnabled_ = false;

				if (!IsFinalLevel())
					StartCoroutine("OpenDoor");
				else {
					// Re-arms the check, so if the game is paused (timeScale 0) or no camera
					// exists yet, the clear is tried again next frame instead of being lost.
					updateEnabled_ = true;
					isOpenDoor = false;
					if (UnityEngine.Time.timeScale <= 0) return;
					if (null == PlayerTargetCamera.instance) return;

					updateEnabled_ = false;
					controlEnabled_ = false;
					LevelUIManager.instance.SetMoveTarget(null);
					LevelUIManager.instance.SetMonsterTarget(null);
					AudioManager.PlaySFX("Stage_Clear_start", 0f);
					PlayerTargetCamera.instance.ZoomIn();
					PlaySuccessAnimation(GetMyPlayer());

					isGameOver_ = true;
					// Half-speed slow motion during the clear animation; the public ExitGame sets
					// timeScale back to 1.
					UnityEngine.Time.timeScale = 0.5f;

					LevelUIManager.instance.SendMessage("OnLevelClear");
				}
			}
		}
		else {
			// openGates and openSwitchs record numbers already handled, so each opening coroutine
			// starts only once per level even though this runs every frame.
			int[] gateNos = LevelRoundData.instance.GetGates();
			if (gateNos != null) {
				for (int i = 0; i < gateNos.Length; i++) {
					if (this.openGates.Contains(gateNos[i]))	continue;

					if (LevelRoundData.instance.IsAllGateKeeperDead(gateNos[i])) {
						this.openGates.Add(gateNos[i]);
						StartCoroutine("OpenGate", gateNos[i]);
					}
				}
			}

			int[] switchNos = LevelRoundData.instance.GetSwitchs();
			if (switchNos != null) {
				for (int i = 0; i < switchNos.Length; i++) {
					if (this.openSwitchs.Contains(switchNos[i]))	continue;

					if (LevelRoundData.instance.IsAllSwitchKeeperDead(switchNos[i])) {
						this.openSwitchs.Add(switchNos[i]);
						StartCoroutine("OpenSwitch", switchNos[i]);
					}
				}
			}
		}
	}

	/// <summary>
	/// A level whose endpoint is -1 has no exit door, so GetEndPoint returns null and nothing
	/// opens. Otherwise the door gets an OpenDoor message after 0.5 seconds.
	/// </summary>
	private System.Collections.IEnumerator OpenDoor() {
		UnityEngine.GameObject door = GetEndPoint(false);
		if (null == door)	yield break;
		yield return new UnityEngine.WaitForSeconds(0.5f);
		door.SendMessage("OpenDoor");
	}

	/// <summary>
	/// Same pattern as OpenDoor: waits 0.5 seconds and sends OpenGate to the gate object found by
	/// number.
	/// </summary>
	private System.Collections.IEnumerator OpenGate(int gateNo) {
		UnityEngine.GameObject gate = GetGate(gateNo, false);
		if (null == gate)	yield break;
		yield return new UnityEngine.WaitForSeconds(0.5f);
		gate.SendMessage("OpenGate");
	}

	private System.Collections.IEnumerator OpenSwitch(int switchNo) {
		UnityEngine.GameObject switch_ = GetSwitch(switchNo, false);
		if (null == switch_)	yield break;
		yield return new UnityEngine.WaitForSeconds(0.5f);
		switch_.SendMessage("OpenSwitch");
	}

	/// <summary>
	/// Disables updates and control for the load; CheckLoadComplete enables updates again once
	/// loading ends.
	/// </summary>
	public void EnableLevel(int level) {
		updateEnabled_ = false;
		controlEnabled_ = false;

		// Moves the listener back under this object while the current player is still known.
		AttachAudioListener(false);

		if (levelList != null)
			LevelLoader.instance.LoadLevel(levelList[level].level, levelList[level].startPoint, gameObject);
		else
			LevelLoader.instance.LoadLevel(null, -1, gameObject);

		// Must be set before the lookups below, since GetStartPoint and GetEndPoint index
		// levelList by currentLevel.
		currentLevel = level;
		startPointObj_ = GetStartPoint(true);
		endPointObj_ = GetEndPoint(true);
		gates_ = GetGates(LevelRoundData.instance.GetGates());
		switchs_ = GetSwitchs(LevelRoundData.instance.GetSwitchs());

		// Fresh lists, so gates and switches of the new level can open even if their numbers were
		// used before.
		openGates = new System.Collections.Generic.List<int>();
		openSwitchs = new System.Collections.Generic.List<int>();
	}

	/// <summary>
	/// Returns pos_ with y replaced by the terrain height. The first measuring call casts down from
	/// y = 100 against layer 9 only (mask 1 &lt;&lt; 9 = 512) and stores the hit height. Example:
	/// pos_ (3, 7, 5) with a hit at y 0.2 returns (3, 0.2, 5), and later calls reuse 0.2 for any x
	/// and z. On a miss y becomes -100, and the next call casts again.
	/// </summary>
	public UnityEngine.Vector3 GetGroundPosition(UnityEngine.Vector3 pos_) {
		UnityEngine.Vector3 rayStart = pos_;
		if (terrainY_ == -100.0f) {
			rayStart.y = 100.0f;
			UnityEngine.RaycastHit hitInfo;
			if (UnityEngine.Physics.Raycast(rayStart, UnityEngine.Vector3.down, out hitInfo, float.PositiveInfinity, 1 << 9)) {
				terrainY_ = hitInfo.point.y;
			}
		}

		rayStart.y = terrainY_;

		return rayStart;
	}

	/// <summary>
	/// With bUpdate or no cached object, it searches the scene: startpoint 2 gives "Door2", and -1
	/// gives "StartPoint". A result found this way is returned but not cached here; EnableLevel
	/// stores it.
	/// </summary>
	public UnityEngine.GameObject GetStartPoint(bool bUpdate=false) {
		if (bUpdate || null == startPointObj_) {
			int startPoint = levelList[currentLevel].startPoint;

			UnityEngine.GameObject startPointObj = null;

			if (startPoint != -1)
				startPointObj = UnityEngine.GameObject.Find("Door" + startPoint);
			else
				startPointObj = UnityEngine.GameObject.Find("StartPoint");

			return startPointObj;
		}
		else {
			return startPointObj_;
		}
	}

	/// <summary>
	/// Returns the point 1.5 units along the start object's local z axis. Example: an object at
	/// (10, 0, 0) turned 90 degrees about y turns (0, 0, 1.5) into (1.5, 0, 0), which gives (11.5,
	/// 0, 0). With no start object it returns (0, 0, 1.5) as is.
	/// </summary>
	public UnityEngine.Vector3 GetStartPointPosition() {
		UnityEngine.Vector3 position = new UnityEngine.Vector3(0.0f, 0.0f, 1.5f);
		UnityEngine.GameObject startPointObj = GetStartPoint();
		if (null == startPointObj)	return position;
		position = startPointObj.transform.rotation * position;
		position += startPointObj.transform.position;
		return position;
	}

	/// <summary>
	/// An endpoint of -1 returns null; any other number n looks up "Door" + n.
	/// </summary>
	public UnityEngine.GameObject GetEndPoint(bool bUpdate=false) {
		if (bUpdate || null == startPointObj_) {
			int endPoint = levelList[currentLevel].endPoint;

			if (endPoint == -1)
				return null;

			UnityEngine.GameObject endPointObj = null;

			if (endPoint != -1)
				endPointObj = UnityEngine.GameObject.Find("Door" + endPoint);

			return endPointObj;
		}
		else {
			return endPointObj_;
		}
	}

	/// <summary>
	/// Looks up "Gate" + n for each number. The same number twice with a found object makes
	/// Dictionary.Add throw ArgumentException.
	/// </summary>
	public System.Collections.Generic.Dictionary<int, UnityEngine.GameObject> GetGates(int[] gateNos) {
		System.Collections.Generic.Dictionary<int, UnityEngine.GameObject> gates = new System.Collections.Generic.Dictionary<int, UnityEngine.GameObject>();

		if (gateNos != null) {
			for (int i = 0; i < gateNos.Length; i++) {
				UnityEngine.GameObject gateObj = UnityEngine.GameObject.Find("Gate" + gateNos[i]);
				if (gateObj != null)
					gates.Add(gateNos[i], gateObj);
			}
		}

		return gates;
	}

	/// <summary>
	/// Returns null when neither the map nor the scene has the gate.
	/// </summary>
	public UnityEngine.GameObject GetGate(int gateNo, bool bUpdate=false) {
		if (gates_.ContainsKey(gateNo)) {
			return gates_[gateNo];
		}
		else {
			return UnityEngine.GameObject.Find("Gate" + gateNo);
		}
	}

	/// <summary>
	/// Same as GetGates, with objects named "Switch" + n.
	/// </summary>
	public System.Collections.Generic.Dictionary<int, UnityEngine.GameObject> GetSwitchs(int[] switchNos) {
		System.Collections.Generic.Dictionary<int, UnityEngine.GameObject> switchs = new System.Collections.Generic.Dictionary<int, UnityEngine.GameObject>();

		if (switchNos != null) {
			for (int i = 0; i < switchNos.Length; i++) {
				UnityEngine.GameObject switchObj = UnityEngine.GameObject.Find("Switch" + switchNos[i]);
				if (switchObj != null) {
					switchs.Add(switchNos[i], switchObj);
				}
			}
		}

		return switchs;
	}

	public UnityEngine.GameObject GetSwitch(int switchNo, bool bUpdate=false) {
		if (switchs_.ContainsKey(switchNo)) {
			return switchs_[switchNo];
		} else {
			return UnityEngine.GameObject.Find("Switch" + switchNo);
		}
	}

	/// <summary>
	/// Creates the camera rig from the asset bundle prefab only when the scene has no
	/// PlayerTargetCamera, and shifts it by the start point position added to the prefab's own
	/// position.
	/// </summary>
	protected virtual void OnLoadLevelStart() {
		PlayerTargetCamera myPlayerTargetCamera = UnityEngine.Object.FindObjectOfType(typeof(PlayerTargetCamera)) as PlayerTargetCamera;
		if (null == myPlayerTargetCamera) {
			UnityEngine.GameObject cameraZoomObjPrefab = AssetBundleLoader.Load("etc/CameraZoom.prefab", typeof(UnityEngine.GameObject)) as UnityEngine.GameObject;
			UnityEngine.GameObject cameraZoomObj = UnityEngine.Object.Instantiate(cameraZoomObjPrefab) as UnityEngine.GameObject;
			cameraZoomObj.transform.position += GetStartPointPosition();

			myPlayerTargetCamera = cameraZoomObj.GetComponent<PlayerTargetCamera>();
		}
	}

	/// <summary>
	/// _myPlayerAI must be set first, since GetMyPlayer and AttachAudioListener below read it. The
	/// camera follows the player except in PvP, where its target is cleared.
	/// </summary>
	protected virtual void OnLoadLevelComplete() {
		UnityEngine.GameObject myPlayer = LevelLoader.instance.myPlayer;
		_myPlayerAI = myPlayer.GetComponentInChildren<AI>();
		PlayerTargetCamera myPlayerTargetCamera = UnityEngine.Object.FindObjectOfType(typeof(PlayerTargetCamera)) as PlayerTargetCamera;
		if(SharedData.GetGameMode() != GameMode.PvP)
			myPlayerTargetCamera.targetObject = GetMyPlayer();
		else
			myPlayerTargetCamera.targetObject = null;
		AttachAudioListener(true);

		UnityEngine.GameObject startPoint = GetStartPoint();
		if (null != startPoint) {
			// DontRequireReceiver lets a start object with no SetAsEntrance handler pass without
			// error.
			startPoint.SendMessage("SetAsEntrance", UnityEngine.SendMessageOptions.DontRequireReceiver);
		}

		DisableLights();
		if(SharedData.GetGameMode() != GameMode.PvP)
			LevelRoundData.instance.CreateCache();
		if (SharedData.GetGameMode() == GameMode.Normal || SharedData.GetGameMode() == GameMode.Hell)
			LevelRoundData.instance.StartMobRegen();

		StartCoroutine(CheckLoadComplete());
	}

	/// <summary>
	/// Polls once per frame until LoadingMain reports the load done, then plays music, fades in,
	/// enables updates and clears the door latch.
	/// </summary>
	private System.Collections.IEnumerator CheckLoadComplete() {
		while (!LoadingMain.OnLoadLevelComplete()) {
			yield return null;
		}

		PlayBGM();

		LevelUIManager.instance.FadeIn();
		updateEnabled_ = true;
		isOpenDoor = false;

		BattleLogManager.Status();
	}

	/// <summary>
	/// Scans every GameObject. Objects with a non-directional light are destroyed whole. The first
	/// directional light is kept and any later one destroyed: ++light_count gives 1 for the first,
	/// which is kept, and 2 for the second, which is destroyed. Objects without a light lose their
	/// Animator and have shadow casting and receiving turned off.
	/// </summary>
	protected void DisableLights() {
		int light_count = 0;
		UnityEngine.GameObject[] gameObjects = UnityEngine.Object.FindObjectsOfType(typeof(UnityEngine.GameObject)) as UnityEngine.GameObject[];
		foreach (UnityEngine.GameObject gameObject in gameObjects) {
			UnityEngine.Light light = gameObject.GetComponent<UnityEngine.Light>();
			if (null != light) {
				if (light.type != UnityEngine.LightType.Directional) {
					UnityEngine.Object.Destroy(gameObject);
				}
				else if(1 < ++light_count) {
					UnityEngine.Object.Destroy(gameObject);
				}
			}
			else {
				UnityEngine.Animator animator = gameObject.GetComponent<UnityEngine.Animator>();
				if (null != animator) {
					UnityEngine.Object.Destroy(animator);
				}

				UnityEngine.Renderer renderer = gameObject.GetComponent<UnityEngine.Renderer>();
				if (null != renderer) {
					renderer.castShadows = renderer.receiveShadows = false;
				}
			}
		}
		// Logs the number of directional lights found, including those destroyed.
		UnityEngine.Debug.Log(light_count);
	}

	/// <summary>
	/// Offsets the slot by (-1, 0, -1) for index 0 and (1, 0, -1) for index 1, rotated by the
	/// inverse of the player's rotation. Example: an unrotated player at (5, 0, 5) gives (4, 0, 4)
	/// and (6, 0, 4). Other indices keep -1 for x.
	/// </summary>
	private UnityEngine.Vector3 GetSummonPosition(int partyIndex) {
		UnityEngine.Vector3 position = new UnityEngine.Vector3(-1.0f, 0.0f, -1.0f);
		if (partyIndex == 1) position.x = -position.x;
		UnityEngine.Transform player = _myPlayerAI.GetRootGameObject().transform;
		position = UnityEngine.Quaternion.Inverse(player.rotation) * position;
		position = position + player.position;
		return position;
	}

	public void SetMyPlayerAI(AI myPlayerAI) {
		_myPlayerAI = myPlayerAI;
	}

	/// <summary>
	/// Lasts 20 seconds, or 30 with the summon item. It does nothing while fading or while the
	/// player is dead.
	/// </summary>
	public void SummonParty() {
		float time = 20f;
		if (SharedData.CheckItemInfo(ONESHOT_ITEM_TYPE.SUMMON))
			time = 30f;
		if (LevelUIManager.IsFading()) {
			return;
		}
		if (GetMyPlayerAI().IsDead()) {
			return;
		}

		int partyIndex = 0;

		// Each linked object gets the next slot index, 0 then 1, for GetSummonPosition.
		foreach (UnityEngine.GameObject linkedObjs in _myPlayerAI.linkedObjects) {
			linkedObjs.SetActive(true);
			UnityEngine.Vector3 position = GetSummonPosition(partyIndex++);
			AI _ai;
			_ai = linkedObjs.GetComponentInChildren<AI>();
			// The nav agent is warped and the transform set, so both agree on the new position.
			_ai._navAgent.Warp(position);
			linkedObjs.transform.position = position;
			LevelUIManager.instance.ShowDustEffect(linkedObjs.transform.position);

			_ai.Reset(0, CharacterType.Player, 0);
			_isSummon = true;
		}
		AI[] monsterList = GetMonsterAIList();
		foreach (AI monster in monsterList) {
			monster.SendMessage("OnTargetDead", UnityEngine.SendMessageOptions.DontRequireReceiver);
		}

		LevelUIManager.instance.SendSummonStart(time);
		AudioManager.PlaySFX("summon_friend", 0f);
		// Started by name so that EndSummon can cancel it with StopCoroutine by the same name.
		StartCoroutine("SummonEndRoutine", time);
	}

	private System.Collections.IEnumerator SummonEndRoutine(float timer_) {
		yield return new UnityEngine.WaitForSeconds(timer_);
		EndSummon();
	}

	/// <summary>
	/// Always cancels a pending timer. The rest runs only when a summon AI was registered through
	/// SetSummonAI.
	/// </summary>
	public void EndSummon() {
		StopCoroutine("SummonEndRoutine");

		if (null == _summonAI)
			return;

		_summonAI.GetRootGameObject().SetActive(false);
		LevelUIManager.instance.SendSummonEnd();
		LevelUIManager.instance.ShowDustEffect(_summonAI.GetRootGameObject().transform.position);

		_summonAI = null;
		_isSummon = false;
	}

	/// <summary>
	/// Knockback pulse around the controlled AI at call time. Each living monster within radius 3
	/// is hit, with damage multiplier 0 and force 100, from the party object. Squared distances are
	/// compared: 2.9 gives 8.41 &lt;= 9 and is hit, while 3.1 gives 9.61 and is not.
	/// </summary>
	public void TagExplosion(UnityEngine.GameObject party)
    {
		AI _ai = GetMyPlayerAI();
		AI[] _ais = GetMonsterAIList();

		float radius = 3;
		float force = 100;

		HitData hitData = new HitData();
		hitData.buffData = new BuffData();
		hitData.buffData2 = new BuffData();
		hitData.damageMul = 0;
		hitData.hitType = HitType.KnockBack;
		hitData.hitSound = null;
		hitData.isCritical = false;
		hitData.projectile = false;
		hitData.skillIndex = 0;
		hitData.force = force;
		hitData.multiTargetType = MultiTargetType.Player;
		hitData.multiTargetRange = radius;
		hitData.ai = _ai;


		UnityEngine.Vector3 pPos = _ai.GetPosition();
		foreach (AI ai in _ais)
		{
			if (!ai.IsDead())
			{
				if((pPos - ai.GetPosition()).sqrMagnitude <= radius* radius)
				{
					ai.GotoHitState(party, hitData);
				}
			}
		}

		LevelUIManager.instance.ShowDustEffect(_ai.GetPosition());
	}

    /// <summary>
    /// Swaps the controlled character with deck slot index. In party mode the slot holds a ghost
    /// whose Controll_AI is the real character, and the outgoing player's Party_AI ghost takes the
    /// slot. Otherwise the slot holds the benched character itself and receives the outgoing AI.
    /// Both paths do nothing while fading or while the player is dead.
    /// </summary>
    public void TagPlayer(int index) {
		if (isPartyMode)
		{
			if (LevelUIManager.IsFading()) {
				return;
			}
			if (GetMyPlayerAI().IsDead()) {
				return;
			}

			AI friendAI = GetDeckPlayerAI(index);
			if (friendAI == null)
				return;

			AI friendPlayerAI = friendAI.Controll_AI;
			if (friendPlayerAI == null)
				return;

			AI myPlayer = GetMyPlayerAI();
			AI myGhost = myPlayer.Party_AI;

			UnityEngine.GameObject myGhostObj = myGhost.GetRootGameObject();
			UnityEngine.GameObject myPlayerObj = myPlayer.GetRootGameObject();
			UnityEngine.GameObject friendGhostObj = friendAI.GetRootGameObject();
			UnityEngine.GameObject friendPlayerObj = friendPlayerAI.GetRootGameObject();

			// Detach runs while the old player is current and attach runs after SetMyPlayerAI, so
			// the listener ends up on the incoming character.
			AttachAudioListener(false);

			friendPlayerObj.transform.position = myPlayer.GetPosition();
			friendPlayerObj.SetActive(true);

			// HP 동기화
			SharedData.UpdatePartyHP(index, myPlayer.status.hp);
			// The outgoing HP goes into slot index, and the player HP is taken from the deck
			// ghost's status.
			SharedData.UpdatePlayerHP(friendAI.status.hp);
			HUDManager.instance.SetMyPlayerImage(friendAI.characterId);
			
			// Called before the controller switches, so the pulse centres on the outgoing player's
			// position, where the incoming character was just placed.
			TagExplosion(friendPlayerObj);

			LevelLoader.instance.myPlayer = friendPlayerObj;

			SetDeckPlayerAI(index, myGhost);

			myPlayerObj.SetActive(false);
			myGhostObj.SetActive(true);
			
			SetMyPlayerAI(friendPlayerAI);
			
			AI[] ghosts = GetDeckPlayerAIList();

			// Relinks both deck ghosts to the incoming character so they follow it; linkedObjects
			// must have at least as many entries as the deck.
			for (int i = 0; i < ghosts.Length; i++)
			{
				UnityEngine.GameObject fO = ghosts[i].GetRootGameObject();
				friendPlayerAI.linkedObjects[i] = fO;
				fO.SetActive(true);
				
				// The ghost just placed in this slot takes the spot where the incoming character's
				// own ghost stood, and that ghost is then hidden.
				if (i == index)
				{
					fO.transform.position = friendGhostObj.transform.position;
				}
			}
			friendGhostObj.SetActive(false);

			playingIndex = friendPlayerAI.partyIndex;

			friendPlayerAI.ChangeSkillIcon();

			SharedData.swapMyCsn(index);

			PlayerTargetCamera myPlayerTargetCamera = UnityEngine.Object.FindObjectOfType(typeof(PlayerTargetCamera)) as PlayerTargetCamera;
			myPlayerTargetCamera.targetObject = friendPlayerObj;

			AttachAudioListener(true);

			AudioManager.PlaySFX("summon_friend", 0f);

			// 0 means no tag yet, so only the round of the first tag is recorded.
			if (LevelScoreData.instance.firsttaground == 0)
			{
				LevelScoreData.instance.firsttaground = LevelRoundData.instance.GetCurrentRound();
			}
			LevelScoreData.instance.tagCount += 1;
		}
		else
		{
			if (LevelUIManager.IsFading()) {
				return;
			}
			if (GetMyPlayerAI().IsDead()) {
				return;
			}

			AI initialAI = GetDeckPlayerAI(index);
			if (initialAI == null)
				return;

			AI myPlayerAI = GetMyPlayerAI();
			UnityEngine.GameObject initialObj = initialAI.GetRootGameObject();

			AttachAudioListener(false);
			initialObj.transform.position = myPlayerAI.GetPosition();
			initialObj.SetActive(true);

			// 힐팩 E 소모품(태그 회복량 +10%)
			float itemHeal = 1.0f;
			// Bonuses apply only outside PvP. HEAL_10 adds 0.1, and randomitemid 3 adds 0.1 or 103
			// adds 0.15. Example: HEAL_10 with 103 gives 1.25, so the heal is 37.5.
			if (SharedData.GetGameMode() != GameMode.PvP)
			{
				if (SharedData.CheckItemInfo(ONESHOT_ITEM_TYPE.HEAL_10))
				{
					itemHeal += 0.1f;
				}
				if (FriendManager.myData.randomitemid == 3)
                {
					itemHeal += 0.1f;
				}
                else if (FriendManager.myData.randomitemid == 103)
                {
					itemHeal += 0.15f;
				}
			}

			// The UI gets the outgoing HP ratio before the heal, for example 40 / 200 = 0.2.
			LevelUIManager.instance.ChangeTextureAndHeal(index, myPlayerAI.characterId, (float)myPlayerAI.status.hp / (float)myPlayerAI.status.maxhp);
			// Heals the character going to the bench, and its healed HP is stored in the slot
			// next.
			myPlayerAI.AddHP(30f * itemHeal, false);
			SharedData.UpdatePartyHP(index, myPlayerAI.status.hp);
			SharedData.UpdatePlayerHP(initialAI.status.hp);
			HUDManager.instance.SetMyPlayerImage(initialAI.characterId);
			HUDManager.instance.UpdateHP(initialAI.status.hp, initialAI.status.maxhp);
			TagExplosion(initialObj);

			LevelLoader.instance.myPlayer = initialObj;

			// Still the outgoing AI here, since SetMyPlayerAI runs further down.
			SetDeckPlayerAI(index, _myPlayerAI);

			// Maintained buffs are read before ClearAllBuff below, then added to the incoming AI
			// at the end of the frame in which it was activated.
			BuffData[] buffs = _myPlayerAI._buffManager.GetMainTainBuff();
			StartCoroutine(SetBuffDataRoutine(buffs, initialAI));

			myPlayerAI._skillManager.ResetSkill();
			myPlayerAI._buffManager.ClearAllBuff();
			myPlayerAI._aniCtrl.StopAllEffects();

			myPlayerAI.GetRootGameObject().SetActive(false);

			SetMyPlayerAI(initialAI);

			playingIndex = initialAI.partyIndex;

			initialAI.ChangeSkillIcon();

			SharedData.swapMyCsn(index);

			PlayerTargetCamera myPlayerTargetCamera = UnityEngine.Object.FindObjectOfType(typeof(PlayerTargetCamera)) as PlayerTargetCamera;
			myPlayerTargetCamera.targetObject = initialObj;

			AttachAudioListener(true);

			AudioManager.PlaySFX("summon_friend", 0f);

			if (LevelScoreData.instance.firsttaground == 0)
			{
				LevelScoreData.instance.firsttaground = LevelRoundData.instance.GetCurrentRound();
			}
			LevelScoreData.instance.tagCount += 1;
		}

	}
	System.Collections.IEnumerator SetBuffDataRoutine(BuffData[] buffList,AI _ai)
    {
		yield return new UnityEngine.WaitForEndOfFrame();
		_ai._buffManager.AddBuff(buffList,true);
	}
	/// <summary>
	/// tagIndex must be 0 or 1, the size of tagCooltime.
	/// </summary>
	public bool isTagCooltime(int tagIndex)
    {
		return tagCooltime[tagIndex];
    }
	public void SetTagCooltime(int tagIndex, bool isCooltime)
    {
		tagCooltime[tagIndex] = isCooltime;
    }
    public bool isSummoning() {
		return _isSummon;
	}

	/// <summary>
	/// False when there are no linked objects. Otherwise true only if no active member is alive, so
	/// inactive members count as dead: one inactive and one dead active member gives true.
	/// </summary>
	public bool IsAllPartyDead() {
		if (_myPlayerAI.linkedObjects == null)
			return false;
		if (_myPlayerAI.linkedObjects.Length == 0)
			return false;

		foreach (UnityEngine.GameObject obj in _myPlayerAI.linkedObjects) {
			if (obj.activeSelf && !obj.GetComponentInChildren<AI>().IsDead())
				return false;
		}
		return true;
	}

	/// <summary>
	/// Normal mode plays only on the first or final level, and middle levels keep the current
	/// track. bFinalStage holds when currentLevel &gt;= Length - 1: with 3 levels, level 0 gets the
	/// theme track, 1 returns and 2 gets the final variant. A one-level stage gets the final
	/// variant. Hell and other modes play only at level 0, while PvP and Boss play on every call.
	/// </summary>
	protected void PlayBGM() {
		UnityEngine.AudioClip bgmClip = null;

		bool bFinalStage = (currentLevel >= levelList.Length - 1);

		// story, territory
		if (SharedData.GetGameMode() == GameMode.Normal) {
			if (!bFinalStage && currentLevel > 0)	return;
			switch (CommonUtil.GetStageTheme(SharedData.stageIndex)) {
			case StageTheme.None:
			case StageTheme.Nature:
                bgmClip = BgmManager.GetBgmClip(bFinalStage ? BgmManager.BgmIndex.BATTLE_NORMAL_01 : BgmManager.BgmIndex.Battle);
				break;
			case StageTheme.Swamp:
                bgmClip = BgmManager.GetBgmClip(bFinalStage ? BgmManager.BgmIndex.BATTLE_NORMAL_02 : BgmManager.BgmIndex.BattleSwamp);
				break;
			case StageTheme.Darkness:
				bgmClip = BgmManager.GetBgmClip(bFinalStage ? BgmManager.BgmIndex.BATTLE_NORMAL_03 : BgmManager.BgmIndex.BattleDarkness);
				break;
			case StageTheme.Fire:
				bgmClip = BgmManager.GetBgmClip(bFinalStage ? BgmManager.BgmIndex.BATTLE_NORMAL_04 : BgmManager.BgmIndex.BattleFire);
				break;
			case StageTheme.Star:
                bgmClip = BgmManager.GetBgmClip(bFinalStage ? BgmManager.BgmIndex.BATTLE_NORMAL_05 : BgmManager.BgmIndex.BattleLight);
				break;
			case StageTheme.Event:
				// Event stages use a clip named after the stage index rather than a fixed track.
				bgmClip = AudioManager.GetBGMAudioClip("stage_bgm_eventdungeon_" + SharedData.stageIndex + ".ogg");
				break;
			case StageTheme.Daily:
				bgmClip = BgmManager.GetBgmClip(bFinalStage ? BgmManager.BgmIndex.BATTLE_DAILY : BgmManager.BgmIndex.BattleDaily);
				break;
			}
		}
		// challenge
		else if (SharedData.GetGameMode() == GameMode.Hell) {
			if (currentLevel > 0)	return;
			switch (CommonUtil.GetHeroStageDungeonTheme(SharedData.stageIndex)) {
			case StageTheme.Swamp:
				bgmClip = BgmManager.GetBgmClip(BgmManager.BgmIndex.HeroSwamp);
				break;
			case StageTheme.Darkness:
				bgmClip = BgmManager.GetBgmClip(BgmManager.BgmIndex.HeroDark);
				break;
			case StageTheme.Fire:
				bgmClip = BgmManager.GetBgmClip(BgmManager.BgmIndex.HeroFire);
				break;
			case StageTheme.Star:
				bgmClip = BgmManager.GetBgmClip(BgmManager.BgmIndex.HeroStar);
				break;
			case StageTheme.Nature:
			default:
				bgmClip = BgmManager.GetBgmClip(BgmManager.BgmIndex.HeroNature);
				break;
			}
		}
		// pvp
		else if (SharedData.GetGameMode() == GameMode.PvP) {
			bgmClip = BgmManager.GetBgmClip(BgmManager.BgmIndex.PVP);
		}
		// boss
		else if (SharedData.GetGameMode() == GameMode.Boss) {
			bgmClip = BgmManager.GetBgmClip(BgmManager.BgmIndex.VSBoss);
		}
		else {
			if (currentLevel > 0)	return;
			bgmClip = BgmManager.GetBgmClip(BgmManager.BgmIndex.Battle);
		}
		AudioManager.PlayBGM(bgmClip, true);
		UnityEngine.Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// In Normal and Hell it does nothing on the last level. It keeps the player's buffs in
	/// SharedData and drops the monster lists; the load itself happens in OnFadeOutComplete.
	/// </summary>
	public virtual void NextLevel() {
		if (SharedData.GetGameMode() == GameMode.Normal || SharedData.GetGameMode() == GameMode.Hell) {
			if (currentLevel >= levelList.Length - 1)	return;
		}
		LevelUIManager.instance.FadeOut();
		SharedData.myPlayerBuffList = _myPlayerAI._buffManager.GetBuffList();
		_monsterAIList = null;
		LevelRoundData.instance.ClearMobAIList();
	}

	/// <summary>
	/// With the game over it leaves for the lobby. Normal and Hell advance one level, and other
	/// modes reparse the stage and start again at level 0. A restart is finished by OnRestart after
	/// the level is enabled.
	/// </summary>
	private void OnFadeOutComplete() {
		if (!isGameOver_) {
			if (SharedData.GetGameMode() == GameMode.Normal || SharedData.GetGameMode() == GameMode.Hell) {
				EnableLevel(currentLevel + 1);
			}
			else {
				LoadStage(SharedData.stageIndex);
				EnableLevel(0);
			}
			if (SharedData.restarting) {
				OnRestart();
			}
		}
		else {
			ExitGame("lobby_main");
		}
	}

	/// <summary>
	/// Also restores the normal time scale set to 0.5 by a stage clear.
	/// </summary>
	public void ExitGame() {
		isGameOver_ = true;
		ExitGame("lobby_main");
        UnityEngine.Time.timeScale = 1f;
	}

	/// <summary>
	/// False when no list is cached; null entries are skipped, so an empty list gives true.
	/// </summary>
	public bool IsAllMonsterDead() {
		if (_monsterAIList == null)	return false;
		foreach (AI monsterAI in _monsterAIList) {
			if (null != monsterAI && !monsterAI.IsDead())
				return false;
		}
		return true;
	}

	/// <summary>
	/// Kills only living entries whose IsCharacter is true; a null list does nothing.
	/// </summary>
	public void GotoDieAllMonster() {
		if (_monsterAIList == null) return;
		foreach (AI monsterAI in _monsterAIList) {
			if (null != monsterAI && !monsterAI.IsDead() && monsterAI.IsCharacter())
				monsterAI.GotoDie(true);
		}
	}

	/// <summary>
	/// True with no level list; otherwise true at the last index, for example 2 of 3 levels.
	/// </summary>
	public bool IsFinalLevel() {
		if (levelList == null) return true;
		return (currentLevel == levelList.Length - 1);
	}

	public UnityEngine.GameObject GetMyPlayer() {
		if (null == _myPlayerAI)	return null;
		return _myPlayerAI.GetRootGameObject();
	}

	public AI GetMyPlayerAI() {
		return _myPlayerAI;
	}

	public UnityEngine.GameObject[] GetPartyList() {
		return _myPlayerAI.linkedObjects;
	}
    /// <summary>
    /// Out-of-range indices return null instead of throwing.
    /// </summary>
    public AI GetDeckPlayerAI(int i) {
		if (i < 0 || i >= _deckPlayerAI.Length)
			return null;
		return _deckPlayerAI[i];
	}

	/// <summary>
	/// The controlled AI is checked first, then the deck with null slots skipped; returns null when
	/// nothing matches.
	/// </summary>
	public AI GetPlayerAIByCSN(int csn) {
		if (_myPlayerAI.csn == csn)
			return _myPlayerAI;
		return System.Array.Find(_deckPlayerAI, (AI deckAI) => {
			return (null != deckAI && deckAI.csn == csn);
		});
	}

	public AI[] GetDeckPlayerAIList() {
		return _deckPlayerAI;
	}

	/// <summary>
	/// No bounds check, so i must be 0 or 1.
	/// </summary>
	public void SetDeckPlayerAI(int i, AI _deckAI) {
		_deckPlayerAI[i] = _deckAI;
	}

	public void SetSummonAI(AI _ai) {
		_summonAI = _ai;
	}

	public AI GetSummonAI() {
		return _summonAI;
	}

	/// <summary>
	/// Rebuilds the shared list on each call: the controlled AI first, then the AI of each active
	/// linked object. ToArray returns a copy that later calls do not change.
	/// </summary>
	public AI[] GetPlayerAIList() {
		_playerAIList.Clear();
		_playerAIList.Add(_myPlayerAI);
		if (_myPlayerAI.linkedObjects != null)
		{
			for (int i = 0; i < _myPlayerAI.linkedObjects.Length; ++i)
			{
				if (_myPlayerAI.linkedObjects[i].activeSelf)
					_playerAIList.Add(_myPlayerAI.linkedObjects[i].GetComponentInChildren<AI>());
			}
		}
		return _playerAIList.ToArray();
	}

	public AI[] GetMonsterAIList() {
		return _monsterAIList;
	}

	/// <summary>
	/// Resets the random item id of the current mode, then loads the named scene through
	/// LoadingMain.
	/// </summary>
	private void ExitGame(string nextLevel) {
		if (SharedData.GetGameMode() == GameMode.PvP)
			FriendManager.myData.pvprandomitemid = 0;
		else if (SharedData.GetGameMode() == GameMode.Boss)
			FriendManager.myData.bossrandomitemid = 0;
		else if (SharedData.GetGameMode() == GameMode.Survivor)
			FriendManager.myData.survivalrandomitemid = 0;
		else
			FriendManager.myData.randomitemid = 0;

		LoadingMain.LoadLevel(nextLevel);
	}

	/// <summary>
	/// Attach moves the listener found under this object onto the current player at zero local
	/// offset and rotation; detach moves the player's listener back under this object. Without a
	/// player, or with no listener where expected, nothing changes.
	/// </summary>
	public void AttachAudioListener(bool bAttach) {
		UnityEngine.GameObject myPlayer = GetMyPlayer();

		if (null == myPlayer)	return;

		UnityEngine.AudioListener audioListener;

		if (bAttach) {
			audioListener = GetComponentInChildren<UnityEngine.AudioListener>();
			if (null == audioListener)	return;
			audioListener.transform.parent = myPlayer.transform;
			audioListener.transform.localPosition = UnityEngine.Vector3.zero;
			audioListener.transform.localRotation = UnityEngine.Quaternion.identity;
		}
		else {
			audioListener = myPlayer.GetComponentInChildren<UnityEngine.AudioListener>();
			if (null == audioListener)	return;
			audioListener.transform.parent = gameObject.transform;
		}
	}

	public virtual bool IsUpdateEnabled() {
		return updateEnabled_;
	}

	public bool IsGameOver() {
		return isGameOver_;
	}

	public static LevelManager instance
	{
		get {
			return instance_;
		}
		set {
			instance_ = value;
		}
	}

	/// <summary>
	/// Only the first deck slot whose characterId matches is updated. Its HP bar is set full and
	/// its party HP set to maxhp.
	/// </summary>
	public static void LevelUpPlayer(int mycsn, int ctype, int level) {
		if (SharedData.myCsn == mycsn) {
			if (instance._myPlayerAI.IsDead()) {
				// A dead player is reset to the new level, then hp is forced back to 0, so
				// leveling up does not revive it.
				instance._myPlayerAI.ResetStatus(level, CharacterType.Player);
				instance._myPlayerAI.status.hp = 0;
			} else {
				instance._myPlayerAI.ResetStatus(level, CharacterType.Player);
			}
			instance._myPlayerAI.LevelUpEffect();
			if (SharedData.IsTutorial())
				NMLog.TutorialFlow(5);
		}
		else {
			for (int i = 0; i < 2; i++) {
				AI deckAI = instance.GetDeckPlayerAI(i);
				if (null != deckAI) {
					if (deckAI.characterId == ctype) {
						deckAI.ResetStatus(level, CharacterType.Player);
						LevelUIManager.instance.UpdateTagHPbar(i, 1f);
						SharedData.UpdatePartyHP(i, deckAI.status.maxhp);
						return;
					}
				}
			}
		}
	}

	/// <summary>
	/// Mode hooks: this class does nothing or returns null or 0.
	/// </summary>
	public virtual void HumanBomb() { }
	public virtual void SetCameraAI(AI _ai) { }

    public virtual AI[] GetPvPAIList() { return null; }
	public virtual AI[] GetEnemyAIList() { return null; }
	public virtual AI GetPvPAI(int index) { return null; }
	public virtual AI GetEnemyAI(int index) { return null; }
	public virtual void AddMyPvPAI(AI _ai) { }
	public virtual void AddEnemyPvPAI(AI _ai) { }
	public virtual void AddEnemyDeadCount() { }
	public virtual void AddPvPDeadCount() { }
	public virtual int GetResult() { return 0; }
	public virtual float GetPowerUpRate() { return 0; }

	public void SetUpdateEnabled(bool _enabled)
    {
		updateEnabled_ = _enabled;
	}

	public bool isControlEnabled()
    {
		return controlEnabled_;
	}
	public void SetControlEnabled(bool _enabled)
	{
		controlEnabled_ = _enabled;
	}

    public virtual void AddBossDamage(int damage)
    {
        
    }

    public virtual int GetTotalBossDamage()
    {
		return 0;
    }

	public virtual void AddScore(AI ai, int score) { }

	/// <summary>
	/// Plays "succ" and queues "wait" on the first Animation under the character; without one,
	/// nothing plays.
	/// </summary>
	protected virtual void PlaySuccessAnimation(UnityEngine.GameObject characterObj) {
		UnityEngine.Animation ani = characterObj.GetComponentInChildren<UnityEngine.Animation>();
		if (ani == null)
			return;
		ani.Play("succ");
		ani.PlayQueued("wait");
	}
}
