/*
 * Loads a stage scene and then builds the characters that play in it, reporting progress to the
 * loading screen as it goes. LoadLevel starts the chain: either the scene loads directly, or an
 * asset bundle is fetched first and onAssetBundleLoaded resumes it. LoadLevelAsync then runs
 * LoadMonsterAssetBundles and LoadNextBundle, which fill the prefab cache and spawn players and
 * monsters (or both PvP teams) before sending OnLoadLevelComplete to the listener. loadingStep,
 * levelName_, eventListener_ and the shared mobBase_ parent carry state between these steps, so a
 * new LoadLevel call resets them before anything else runs.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class LevelListData
{
	public string level; // 씬 파일 이름(leve0_L)
	/// <summary>
	/// Both points stay -1 until something assigns a real index.
	/// </summary>
	public int startPoint = -1;
	public int endPoint = -1;
}

/// <summary>
/// 스테이지 로딩 및 캐릭터 생성을 관리하는 클래스
/// </summary>
public class LevelLoader : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null whenever no loader exists in the scene.
	/// </summary>
	public static LevelLoader instance;

	/// <summary>
	/// 생성한 플레이어 오브젝트의 레퍼런스 
	/// </summary>
	public GameObject myPlayer;
	
	/// <summary>
	/// Assigned only by CreatePlayersSurvival, where it holds the inactive party-AI copy of the
	/// player's own character.
	/// </summary>
	public GameObject myPlayerParty;

	private GameObject currentScene_; // 로딩된 씬의 레퍼런스
	private GameObject eventListener_; // 이벤트 리스너
	/// <summary>
	/// Created lazily by the first Create* call; every spawned character is parented under it.
	/// </summary>
	private GameObject mobBase_; // 몬스터 상속용 최상위 객체

	/// <summary>
	/// Kept so that onAssetBundleLoaded can start the scene load after the bundle callback and so
	/// error popups can name the level.
	/// </summary>
	private string levelName_; // 프리팹 로딩을 위해 폴더 구조로 저장해두는 스테이지 이름
	private Dictionary<string, List<int>> bundleTable_; // 몬스터용 AssetBundle을 저장할 Table
	
	private Dictionary<string, GameObject> prefabCache_; // 로딩할 프리팹 캐시
	/// <summary>
	/// Holds one of the loadStep constants and decides how SetLoadingProgress maps a step-local
	/// fraction onto the overall bar.
	/// </summary>
	private int loadingStep;

	/// <summary>
	/// Plain int constants rather than an enum, so they compare directly against loadingStep.
	/// </summary>
	private struct loadStep
	{
		public const int none = 0;
		public const int level = 1;
		public const int player = 2;
		public const int mob = 3;
	}

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		instance = null;
	}

	/// <summary>
	/// Maps a 0..1 fraction inside the current step to an overall value. For example, level step
	/// 0.5 gives 0.25 + 0.125 = 0.375, and player step 0.6 gives 0.5 + 0.15 = 0.65. The mob step
	/// ignores its argument and always reports 1. Any other step value leaves the 0.001 default.
	/// </summary>
	public float SetLoadingProgress (float currentPercent)
	{
		float percent = 0.001f;

		if (loadingStep == loadStep.none)
		{
			percent = 0.001f;
		}
		else if (loadingStep == loadStep.level)
		{
			percent = 0.25f + 0.25f * currentPercent;
		}
		else if (loadingStep == loadStep.player)
		{
			percent = 0.5f + 0.25f * currentPercent;
		}
		else if (loadingStep == loadStep.mob)
		{
			percent = 1f;
		}

		LoadingMain.SetLoadingProgress(percent);

		return percent;
	}

	/// <summary>
	/// 지정한 스테이지의 레벨을 로드하고 캐릭터를 생성한다.
	/// </summary>
	/// <param name="levelName">로드할 레벨 이름</param>
	/// <param name="startPoint">진입 포인트 번호</param>
	/// <param name="eventListener">로드 완료 이벤트 받을 오브젝트 포인터</param>
	public void LoadLevel (string levelName, int startPoint, GameObject eventListener)
	{
		// Resetting the step first makes the bar start near zero even if a previous load ended at
		// the mob step.
		loadingStep = loadStep.none;
		SetLoadingProgress(0f);

		// 로딩 완료 이벤트를 받을 오브젝트 지정
		eventListener_ = eventListener;

		// 레벨 로딩
		levelName_ = levelName;

		// A non-null name loads a real scene. A null name skips scene loading and builds
		// characters in the scene that is already open.
		if (levelName != null)
		{
			if (SharedData.IsTutorial ())
			{
				// Tutorial scenes load without fetching a dynamic asset bundle first. Other levels
				// load the bundle, and the manager calls onAssetBundleLoaded on this object by
				// name when it finishes.
				StartCoroutine ("LoadLevelAsync", levelName);
			}
			else
			{
				SingletonMono<AssetBundleMgr>.Instance.LoadDynamicAssetBundles (levelName, gameObject, "onAssetBundleLoaded");
			}
		}
		else // 없는 레벨일 경우. (테스트용, 로컬 리소스로)
		{
			if (SharedData.GetGameMode() != GameMode.PvP)
			{
				// The non-PvP branch returns here, and LoadNextBundle sends the completion event
				// when its coroutine ends.
				StartCoroutine (LoadMonsterAssetBundles ());
				return;
			}
			else
			{
				CreatePlayersForPvP ();
			}

			// Only the PvP branch reaches these lines.
			ConfigUI.ResetOptions ();

			// 이벤트 리스너에게 완료 이벤트 전달
			eventListener_.SendMessage ("OnLoadLevelComplete");
		}
	}

	/// <summary>
	/// Receives the bundle loader's result by name. An empty or null string means success.
	/// </summary>
	private void onAssetBundleLoaded (string error)
	{
		if (string.IsNullOrEmpty (error))
		{
			StartCoroutine ("LoadLevelAsync", levelName_);
		}
		else
		{
			// The code picks the localization key by absolute value and formats the message with
			// the signed code. For example, -3 selects ERROR_COMMENT3. The popup receives this
			// object and the name LoadTitle for its OK button.
			int errorCode = Error.StringToCode (error);
			PopupUI.instance.ShowOk (string.Format (Localization.Localize (string.Format ("ERROR_COMMENT{0}", Mathf.Abs (errorCode))), errorCode), gameObject, "LoadTitle");
		}
	}
	
	/// <summary>
	/// 레벨 로딩 (비동기)
	/// </summary>
	/// <param name="levelName">로드할 씬 이름</param>
	/// <returns>IEnumerator</returns>
	IEnumerator LoadLevelAsync (string levelName)
	{
		// 최초 실행 시에는 currentScene_이 존재하지 않는다. 그때는 씬 이름만으로 로딩한다.
		// Destroy를 호출한다고 하더라도 로딩할 때는 현재 씬(로딩 씬)을 제거해야 메모리 소비가 줄어든다
		if (null != currentScene_)
		{
			// Destroying the previous scene object before starting the load lowers the memory peak
			// while the new scene streams in.
			Destroy (currentScene_);
			currentScene_ = null;
		}

		// Application.LoadLevelAsync replaces the open scene with the named one.
		AsyncOperation async = Application.LoadLevelAsync (levelName);
		
		// Set after the load starts so the polled progress maps into the 0.25..0.5 band.
		loadingStep = loadStep.level;

		while (async.isDone == false)
		{
			SetLoadingProgress(async.progress);
			// Yielding 0 waits one frame between progress updates.
			yield return 0;
		}
		
		// 로드한 씬의 AssetBundle은 언로드 시킨다. 다시 로드해야 한다면 다시 로드해서 사용하면 된다.
		// 로드한 씬의 AssetBundle을 계속 메모리에 가지고 있기에는 너무 큰 리소스.
		SingletonMono<AssetBundleMgr>.Instance.UnloadDynamicAssetBundles ();

		// 로딩 시작 이벤트
		eventListener_.SendMessage ("OnLoadLevelStart");

		// Character creation runs only after OnLoadLevelStart has been sent to the listener.
		yield return StartCoroutine (LoadMonsterAssetBundles ());
	}

	/// <summary>
	/// 몬스터 에셋번들 로딩
	/// </summary>
	IEnumerator LoadMonsterAssetBundles ()
	{
		// 캐시 초기화
		prefabCache_ = new Dictionary<string, GameObject>();

		// The cache is recreated on every load, so prefabs from a previous stage are not reused.
		// GetPrefab needs this to have run at least once, or prefabCache_ is null.
		yield return StartCoroutine (LoadNextBundle ());
	}

	IEnumerator LoadNextBundle ()
	{
		string prefabName = string.Empty;
		string prefabPath = string.Empty;
		
		// A null or empty table skips bundle loading entirely and goes straight to character
		// creation.
		if (bundleTable_ != null && bundleTable_.Count != 0)
		{
			foreach (string bundleName in bundleTable_.Keys)
			{
				// Each list must contain at least one id, because element 0 chooses the bundle to
				// open.
				List<int> mobList = bundleTable_[bundleName];
				
				// 일부 스테이지(10000)에는 같은 캐릭터 다른 AI를 사용하기 때문에 1번째 항목의 AI가 동일하게 사용됨
				AssetBundleInfo info = SingletonMono<AssetBundleMgr>.Instance
					.LoadMonsterAssetBundle (CharacterDataManager.GetCharacterPrefabName (mobList[0]));
				
				foreach (int mob in mobList)
				{
					prefabName = CharacterDataManager.GetCharacterPrefabName (mob);
					prefabPath = "monster/" + prefabName + ".prefab";
					
					// Prefabs are read from the bundle opened above and cached before the bundle
					// is unloaded.
					GameObject prefab = AssetBundleLoader.Load (prefabPath, typeof(GameObject)) as GameObject;
					if (null == prefab)
					{
						CommonUtil.DebugErrorPopup ("[ERROR] prefab(" + prefabPath + ") is NOT EXIST!");
						// A missing prefab is reported and skipped. GetPrefab will try to load it
						// again later.
						continue;
					}
					
					// Dictionary.Add throws if the same prefab name appears twice across the
					// table, so names must be unique.
					prefabCache_.Add (prefabName, prefab);
				}
				
				if(info != null)
					info.Unload ();
			}
			
			// Clearing the table means a later load will not re-read the same bundles.
			bundleTable_ = null;
		}
		
		// Story and raid modes spawn the player's side first and then set up scene monsters. PvP
		// spawns both teams from slots instead.
		if (SharedData.GetGameMode() != GameMode.PvP)
		{
			yield return StartCoroutine (CreatePlayers ());
			yield return StartCoroutine (CreateMobs ());
		}
		else
		{
			yield return StartCoroutine (CreatePlayersForPvP ());
		}
		
		ConfigUI.ResetOptions ();
		eventListener_.SendMessage ("OnLoadLevelComplete");
	}

	/// <summary>
	/// 몬스터 캐시
	/// </summary>
	/// <param name="prefabName">에셋명</param>
	/// <returns></returns>
	public GameObject GetPrefab (string prefabName)
	{
		if (!prefabCache_.ContainsKey (prefabName))
		{
			string prefabPath = "monster/" + prefabName + ".prefab";

			GameObject prefab = AssetBundleLoader.Load (prefabPath, typeof(GameObject)) as GameObject;
			if (null == prefab)
			{
				CommonUtil.DebugErrorPopup ("[ERROR] prefab(" + prefabPath + ") is NOT EXIST!");
				return null;
			}

			prefabCache_.Add (prefabName, prefab);

			return prefab;
		}

		return prefabCache_[prefabName];
	}

	/// <summary>
	/// 플레이어 생성
	/// </summary>
	/// <param name="characterId">캐릭터 정보 아이디</param>
	/// <param name="level">레벨</param>
	/// <param name="startPoint">레벨의 시작 위치</param>
	/// <returns></returns>
	public GameObject CreatePlayer (int csn, int characterId, int level, GameObject startPoint, int partyIndex, bool bPartyMode = false)
	{
		if (-1 == characterId)
		{
			return null;
		}
		
		if (null == mobBase_)
		{
			mobBase_ = new GameObject ("mobBase");
		}

		// prefabName already starts with "ai/", so the AI path below becomes
		// "ai/ai/<name>_AI.prefab" or "ai/ai/<name>_PartyAI.prefab".
		string prefabName = "ai/" + CharacterDataManager.GetCharacterPrefabName (characterId);

		// Checked before the switch because index 2 and the rotation below both read startPoint's
		// transform.
		if (null == startPoint)
		{
			CommonUtil.DebugErrorPopup ("[ERROR] stage startPoint is NOT EXIST in level(" + levelName_ + ")");
			return null;
		}
		
		Vector3 startPointPos;
		switch (partyIndex) {
		case 0:
			startPointPos = LevelManager.instance.GetStartPointPosition();
			break;
		case 1:
			startPointPos = LevelManager.instance.GetStartPointPosition();
			break;
		case 2: // 서먼(조그마한 움직임으로도 겹치게 됨. 겹치지 않도록 조정)
			// The summon stands one unit back and to the side of the start point. The offset is
			// turned by the inverse of the point's rotation and then added to its position, so it
			// does not overlap the player.
			startPointPos =  new Vector3(-1f, 0f, -1f);
			startPointPos = Quaternion.Inverse(startPoint.transform.rotation) * startPointPos;
			startPointPos+= startPoint.transform.position;
			break;
		default:
			startPointPos = LevelManager.instance.GetStartPointPosition();
			break;
		}
		
		GameObject mob = CharacterDataManager.GetCharacterObject (characterId, startPointPos, startPoint.transform.rotation);

		mob.tag = "Player";
		mob.layer = LayerMask.NameToLayer ("Character");
		mob.transform.parent = mobBase_.transform;
		
		CharacterController characterController = mob.GetComponent<CharacterController>();
		if (null == characterController)
		{
			characterController = mob.AddComponent<CharacterController>();
		}
		// At this point the AI child is not yet attached, so GetHeight normally measures the
		// renderers. The controller gets radius = height = half the measured height, so a 2-unit
		// model gives radius 1, height 1 and center y 1.
		float size = GetHeight (mob) / 2f;
		characterController.radius = size;
		characterController.height = size;
		characterController.center = new Vector3 (0f, characterController.height, 0f);
		
		string bundleName = string.Empty;
		// Party mode and the summon (index 2) use the _PartyAI prefab. All other cases use _AI.
		if(bPartyMode)
			bundleName = "ai/" + prefabName + "_PartyAI.prefab";
		else if(partyIndex != 2)
			bundleName = "ai/" + prefabName + "_AI.prefab";
		else
			bundleName = "ai/" + prefabName + "_PartyAI.prefab";
		
		GameObject prefab = AssetBundleLoader.Load (bundleName, typeof(GameObject)) as GameObject;
		if (null == prefab)
		{
			CommonUtil.DebugErrorPopup ("[ERROR] prefab(" + bundleName + ") is NOT EXIST!");
			return null;
		}

		GameObject aiInstance = Instantiate (prefab, Vector3.zero, Quaternion.identity) as GameObject;

		aiInstance.transform.parent = mob.transform;
		
		
		// The AI component lives on the instantiated AI prefab, not on the character model.
		AI ai = aiInstance.GetComponentInChildren<AI>();
		ai.partyIndex = partyIndex;
		ai.characterId = characterId;
		ai.csn = csn;
		ai.InitUI ();

		// 스테이터스 기본값 설정
		ai.status = AttachStatusData (ai, csn, characterId, level, CharacterType.Player);
		ai.DefaultSetting ();

		NavMeshAgent agent = mob.AddComponent<NavMeshAgent>();
		// This measurement can differ from the one used for the controller, because the AI child
		// now exists and GetHeight prefers a positive ai.data.height.
		agent.height = GetHeight (mob);
		// Very large acceleration and turn speed make the agent reach full speed and facing almost
		// at once.
		agent.acceleration = 10000000f;
		agent.angularSpeed = 10000000f;
		agent.avoidancePriority = 50;

		// A stored HP of 0 means "not set" and gives full maxhp. Any other stored value carries
		// over, for example damage taken on a previous stage.
		if (partyIndex == -1)
		{
			int hp = SharedData.GetPlayerHP ();
			if (hp == 0)
				hp = ai.status.maxhp;
			
			ai.status.hp = hp;
		}
		else
		{
			int hp = SharedData.GetPartyHP (partyIndex);
			if (hp == 0)
				hp = ai.status.maxhp;
			
			ai.status.hp = hp;
		}
		
		// linkedObjects is sized here, so callers that fill slots 0 or 1 depend on isPartyMode or
		// friendUserId being set before this call.
		if(LevelManager.instance.isPartyMode)
			ai.linkedObjects = new GameObject[2];
		else if (!string.IsNullOrEmpty (SharedData.friendUserId))
			ai.linkedObjects = new GameObject[1];

		AttachAnimationEventListener (mob);

		return mob;
	}
	/// <summary>
	/// 플레이어 생성 - PvP용
	/// </summary>
	/// <param name="characterId"></param>
	/// <param name="level"></param>
	/// <param name="startPoint"></param>
	/// <param name="partyIndex"></param>
	/// <returns></returns>
	public GameObject CreatePvPPlayer (int csn, int characterId, int level, GameObject startPoint, int partyIndex)
	{
		if (-1 == characterId)
		{
			return null;
		}
		
		if (null == mobBase_)
		{
			mobBase_ = new GameObject ("mobBase");
		}
		
		string prefabName = "ai/" + CharacterDataManager.GetCharacterPrefabName (characterId);

		Vector3 startPointPos = startPoint.transform.position;

		GameObject mob = CharacterDataManager.GetCharacterObject (characterId, startPointPos, startPoint.transform.rotation);
		mob.tag = "Player";
		mob.layer = LayerMask.NameToLayer ("Character");
		mob.transform.parent = mobBase_.transform;
		
		CharacterController characterController = mob.GetComponent<CharacterController>();
		if (null == characterController)
		{
			characterController = mob.AddComponent<CharacterController>();
		}
		float size = GetHeight (mob) / 2f;
		characterController.radius = size;
		characterController.height = size;
		characterController.center = new Vector3 (0f, characterController.height, 0f);

		string bundleName = "ai/" + prefabName + "_AI.prefab";
		GameObject prefab = AssetBundleLoader.Load (bundleName, typeof(GameObject)) as GameObject;
		if (null == prefab)
		{
			CommonUtil.DebugErrorPopup ("[ERROR] prefab(" + bundleName + ") is NOT EXIST!");
			return null;
		}
		
		GameObject aiInstance = Instantiate (prefab, Vector3.zero, Quaternion.identity) as GameObject;
		aiInstance.transform.parent = mob.transform;
		
		
		AI ai = aiInstance.GetComponentInChildren<AI>();
		ai.partyIndex = partyIndex;
		ai.characterId = characterId;
		ai.csn = csn;
		ai.InitUI ();

		// 스테이터스 기본값 설정
		ai.status = AttachStatusData (ai, csn, characterId, level, CharacterType.Player);
		ai.DefaultSetting ();

		NavMeshAgent agent = mob.AddComponent<NavMeshAgent>();
		agent.height = GetHeight (mob);
		agent.acceleration = 10000000f;
		agent.angularSpeed = 10000000f;
		agent.avoidancePriority = 50;

		CommonUtil.ChangeLayer (mob, LayerMask.NameToLayer ("Character"));
		AttachAnimationEventListener (mob);

		return mob;
	}
	/// <summary>
	/// 적 캐릭터 생성 - PvP용
	/// </summary>
	/// <param name="characterId"></param>
	/// <param name="level"></param>
	/// <param name="startPoint"></param>
	/// <param name="partyIndex"></param>
	/// <returns></returns>
	public GameObject CreatePvPEnemy (int csn, int characterId, int level, GameObject startPoint, int partyIndex)
	{
		if (-1 == characterId)
		{
			return null;
		}
		
		if (null == mobBase_)
		{
			mobBase_ = new GameObject ("mobBase");
		}

		string prefabName = "ai/" + CharacterDataManager.GetCharacterPrefabName (characterId);

		Vector3 startPointPos = startPoint.transform.position;

		GameObject mob = CharacterDataManager.GetCharacterObject (characterId, startPointPos, startPoint.transform.rotation);
		mob.tag = "Enemy";
		mob.layer = LayerMask.NameToLayer ("Character");
		mob.transform.parent = mobBase_.transform;
		
		CharacterController characterController = mob.GetComponent<CharacterController>();
		if (null == characterController)
		{
			characterController = mob.AddComponent<CharacterController>();
		}
		float size = GetHeight (mob) / 2f;
		characterController.radius = size;
		characterController.height = size;
		characterController.center = new Vector3 (0f, characterController.height, 0f);

		string bundleName = "ai/" + prefabName + "_AI.prefab";
		GameObject prefab = AssetBundleLoader.Load (bundleName, typeof(GameObject)) as GameObject;
		if (null == prefab)
		{
			CommonUtil.DebugErrorPopup ("[ERROR] prefab(" + bundleName + ") is NOT EXIST!");
			return null;
		}
		
		GameObject aiInstance = Instantiate (prefab, Vector3.zero, Quaternion.identity) as GameObject;
		aiInstance.transform.parent = mob.transform;
		
		AI ai = aiInstance.GetComponentInChildren<AI>();
		ai.partyIndex = partyIndex;
		ai.characterId = characterId;
		ai.csn = csn;
		ai.InitUI ();

		// 스테이터스 기본값 설정
		ai.status = AttachStatusData (ai, csn, characterId, level, CharacterType.Player, true);
		ai.DefaultSetting ();

		NavMeshAgent agent = mob.AddComponent<NavMeshAgent>();
		agent.height = GetHeight (mob);
		agent.acceleration = 10000000f;
		agent.angularSpeed = 10000000f;
		agent.avoidancePriority = 50;

		AttachAnimationEventListener (mob);
		CommonUtil.ChangeLayer (mob, LayerMask.NameToLayer ("Character"));
		return mob;
	}
	
	/// <summary>
	/// 다크 포레스트 던전 캐릭터 생성
	/// </summary>
	/// <returns></returns>
	IEnumerator CreatePlayersSurvival ()
	{
		// Must be true before the CreatePlayer calls below so each AI gets two linkedObjects
		// slots, which the loop fills by index i.
		LevelManager.instance.isPartyMode = true;
		
		// 스테이지 진입 지점 확보
		loadingStep = loadStep.player;
		
		GameObject startPointObj = LevelManager.instance.GetStartPoint(false);
		CharacterData data = SharedData.GetInGameCharacter(SharedData.myCsn);
		// Every character is created twice. One copy uses the _AI prefab and is directly
		// controlled; the other uses _PartyAI. Controll_AI on the party copy points to the
		// controlled copy, and Party_AI links back the other way.
		myPlayer = CreatePlayer(data.csn, data.character, data.level, startPointObj, -1, false);
		AI ai = myPlayer.GetComponentInChildren<AI>();
		ai.AddComponents ();
		
		myPlayerParty = CreatePlayer(data.csn, data.character, data.level, startPointObj, -1, true);
		AI myPlayerAi_Party = myPlayerParty.GetComponentInChildren<AI>();
		myPlayerAi_Party.AddComponents ();
		
		myPlayerAi_Party.Controll_AI = ai;
		ai.Controll_AI = null;
		
		myPlayerAi_Party.Party_AI = null;
		ai.Party_AI = myPlayerAi_Party;
		
		// For the player's own character the controlled copy stays active and the party copy is
		// hidden. The deck loop below does the reverse.
		myPlayerParty.SetActive(false);
		
		LevelManager.instance.playingIndex = -1;

		// Started only after myPlayer is assigned, because SetBuffList reads it.
		StartCoroutine ("SetBuffList");
		
		yield return 0;
		
		SetLoadingProgress (0.6f);

		for (int i = 0; i < 2; ++i)
		{
			GameObject party = null;
			GameObject partyControll = null;
			// A slot value above 0 is a character serial and is used to look up that character's
			// data. Empty slots create nothing.
			if (SharedData.slot[i].Get() > 0)
			{
				CharacterData userData = SharedData.GetInGameCharacter(SharedData.slot[i].Get());
				partyControll = CreatePlayer(userData.csn, userData.character, userData.level, startPointObj, i, false);
				party = CreatePlayer(userData.csn, userData.character, userData.level, startPointObj, i, true);
				
				AI partyControllAi = partyControll.GetComponentInChildren<AI>();
				
				AI deckAi = party.GetComponentInChildren<AI>();
				deckAi.Controll_AI = partyControllAi;
				
				partyControllAi.Controll_AI = null;
				deckAi.Party_AI = null;
				
				partyControllAi.Party_AI = deckAi;
				
				LevelManager.instance.SetDeckPlayerAI(i,deckAi);
				
				deckAi.AddComponents ();
				partyControllAi.AddComponents();
				ai.linkedObjects[i] = party;
				
				yield return 0;
			}
			if (null != partyControll)
				partyControll.SetActive(false);
			if (null != party)
				party.SetActive(true);
		}
		
		// With loadingStep at player, 0.8 maps to 0.5 + 0.2 = 0.7 overall.
		SetLoadingProgress (0.8f);
	}

	/// <summary>
	/// 스토리, 레이드 캐릭터 생성
	/// </summary>
	/// <returns></returns>
	IEnumerator CreatePlayers ()
	{
		// Set before CreatePlayer so linkedObjects is sized only by whether a friend id is
		// present.
		LevelManager.instance.isPartyMode = false;
		
		// 스테이지 진입 지점 확보
		loadingStep = loadStep.player;
		
		GameObject startPointObj = LevelManager.instance.GetStartPoint(false);
		CharacterData data = SharedData.GetInGameCharacter(SharedData.myCsn);
		myPlayer = CreatePlayer(data.csn, data.character, data.level, startPointObj, -1, false);
		AI ai = myPlayer.GetComponentInChildren<AI>();
		ai.AddComponents ();

		LevelManager.instance.playingIndex = -1;
		
		StartCoroutine ("SetBuffList");

		yield return 0;
		
		// Maps to 0.575 overall in the player step.
		SetLoadingProgress (0.3f);

		GameObject friend = null;
		if (!string.IsNullOrEmpty (SharedData.friendUserId))
		{
			UserData userData = FriendManager.FindUserData(SharedData.friendUserId);
			// 없으면 랜덤으로
			if (userData == null)
				userData = FriendManager.RandomFriendData;

			// csn -1 and partyIndex 2 give the friend the offset spawn and the _PartyAI prefab.
			friend = CreatePlayer(-1, userData.character, userData.level, startPointObj, 2, false);
			AI summonAi = friend.GetComponentInChildren<AI>();
			summonAi.AddComponents ();
			LevelManager.instance.SetSummonAI(summonAi);

			yield return 0;
		}
		
		SetLoadingProgress (0.6f);
		
		// 자신을 호출한 친구를 제외한 나머지 친구는 숨김
		if (null != friend && !LevelManager.instance.isSummoning())
		{
			friend.SetActive(false);
		}

		if (null != friend)
		{
			// Slot 0 exists because friendUserId was non-empty when myPlayer was created.
			ai.linkedObjects[0] = friend;
		}
		
		for (int i = 0; i < 2; ++i)
		{
			GameObject party = null;
			if (SharedData.slot[i].Get() > 0)
			{
				CharacterData userData = SharedData.GetInGameCharacter(SharedData.slot[i].Get());
				party = CreatePlayer(userData.csn, userData.character, userData.level, startPointObj, i, false);
				AI deckAi = party.GetComponentInChildren<AI>();
				if(null != friend)
					deckAi.linkedObjects[0] = friend;
				
				LevelManager.instance.SetDeckPlayerAI(i,deckAi);
				
				deckAi.AddComponents ();
				
				yield return 0;
			}

			if (null != party)
			{
				// Deck characters are created but start hidden.
				party.SetActive(false);
			}
		}

		SetLoadingProgress (0.8f);
	}

	/// <summary>
	/// Waits one frame after creation before applying buffs. Clearing the shared list afterwards
	/// keeps the same buffs from being applied again on the next load.
	/// </summary>
	IEnumerator SetBuffList()
	{
		AI ai = myPlayer.GetComponentInChildren<AI>();
		yield return 0;
		ai._buffManager.AddBuff (SharedData.myPlayerBuffList.ToArray (), true);
		SharedData.myPlayerBuffList.Clear ();
	}

	/// <summary>
	/// PvP용 캐릭터 생성
	/// </summary>
	/// <returns></returns>
	IEnumerator CreatePlayersForPvP ()
	{
		LevelManager.instance.isPartyMode = false;

		#region 나의 플레이어 생성

		// Own characters use regen points 1 to 3 and enemies use 4 to 6, so slot 0 spawns at point
		// 1 for the player's side and point 4 for the enemy's.
		for (int i = 0; i < 3; ++i)
		{
			GameObject party = null;

			if (SharedData.pvpSlot[i].Get () > 0)
			{
				GameObject myPointObj = LevelRoundData.instance.GetRegenPoint (1 + i);
				CharacterData userData = SharedData.GetInGameCharacter (SharedData.pvpSlot[i].Get());
				party = CreatePvPPlayer (userData.csn, userData.character, userData.level, myPointObj, i);
				AI ai = party.GetComponentInChildren<AI>();
				ai.strategyType = userData.strategyType;
				ai.SetTargetingType ();

				LevelManager.instance.AddMyPvPAI (ai);

				yield return 0;
			}
		}

		#endregion

		#region 적 캐릭터 생성

		for (int i = 0; i < 3; ++i)
		{
			GameObject enemy = null;
			
			if (SharedData.enemySlot[i].Get () > 0)
			{
				GameObject enemyPointObj = LevelRoundData.instance.GetRegenPoint (4 + i);
				CharacterData userData = SharedData.GetInGameEnemy (SharedData.enemySlot[i].Get());
				enemy = CreatePvPEnemy (userData.csn, userData.character, userData.level, enemyPointObj, i);
				AI ai = enemy.GetComponentInChildren<AI>();
				ai.strategyType = userData.strategyType;
				ai.SetTargetingType ();
				
				LevelManager.instance.AddEnemyPvPAI (ai);
				
				yield return 0;
			}
		}

		#endregion
	}
	
	/// <summary>
	/// 몬스터 생성
	/// </summary>
	/// <returns></returns>
	public GameObject CreateMob (int characterId, int level, GameObject startPoint)
	{
		if (-1 == characterId)
		{
			return null;
		}
		
		if (null == mobBase_)
		{
			mobBase_ = new GameObject ("mobBase");
		}
		
		GameObject prefab;
		
		GameObject mob;
		if (startPoint != null)
			mob = CharacterDataManager.GetCharacterObject (characterId, startPoint.transform.position, startPoint.transform.rotation);
		else
			mob = CharacterDataManager.GetCharacterObject (characterId,  Vector3.zero, Quaternion.identity);
		
		mob.tag = "Monster";
		mob.layer = LayerMask.NameToLayer ("Monster");
		mob.transform.parent = mobBase_.transform;
		
		if (null == mob.GetComponent<CharacterController>())
		{
			mob.AddComponent("CharacterController");
		}

		AttachAnimationEventListener (mob);

		AI ai = mob.GetComponentInChildren<AI>();
		if (null == ai)
		{
			// Monster AI prefabs live under "ai/ai/" with a _MobAI suffix.
			string prefabName = "ai/ai/" + CharacterDataManager.GetCharacterPrefabName (characterId) + "_MobAI.prefab";

			prefab = AssetBundleLoader.Load (prefabName, typeof(GameObject)) as GameObject;
			if (null == prefab)
			{
				CommonUtil.DebugErrorPopup ("[ERROR] prefab(" + prefabName + ") is NOT EXIST!");
				return null;
			}
			
			GameObject child = Instantiate (prefab, Vector3.zero, Quaternion.identity) as GameObject;
			child.transform.parent = mob.transform;
			child.transform.localPosition = Vector3.zero;
			child.transform.localRotation = Quaternion.identity;
		}

		// Looked up again so that an AI added from the prefab above is found.
		ai = mob.GetComponentInChildren<AI>();
		ai.characterId = characterId;
		ai.InitUI ();

		// 스테이터스 기본값 설정
		ai.status = AttachStatusData (ai, -1, characterId, level, CharacterType.Monster);
		ai.DefaultSetting ();
		
		return mob;
	}

	/// <summary>
	/// 스테이지 아이템 박스 생성
	/// </summary>
	/// <returns></returns>
	public GameObject CreateBox (GameObject regenPoint)
	{
		// The box is placed at the regen point, and both its start and destination are set there
		// through SendMessage.
		GameObject prefab = AssetBundleLoader.Load ("item/DroppedBox2.prefab", typeof(GameObject)) as GameObject;
		GameObject box = Instantiate (prefab) as GameObject;
		
		box.transform.position = regenPoint.transform.position;
		box.SendMessage ("SetStartPosition", regenPoint.transform.position);
		box.SendMessage ("SetDestination", regenPoint.transform.position);

		return box;
	}
		
	/// <summary>
	/// Unlike the player paths, this keeps the default speeds and uses a 0.5 radius with
	/// low-quality avoidance.
	/// </summary>
	public static void AttachNavMeshAgent (GameObject mob)
	{
		NavMeshAgent agent = mob.AddComponent<NavMeshAgent>();
		agent.radius = 0.5f;
		agent.height = GetHeight (mob);
		agent.obstacleAvoidanceType = ObstacleAvoidanceType.LowQualityObstacleAvoidance;
	}

	public static void DetachNavMeshAgent (GameObject mob)
	{
		NavMeshAgent agent = mob.GetComponent<NavMeshAgent>();
		if (null != agent)
		{
			// DestroyImmediate removes the agent at once instead of at the end of the frame, so
			// later code in the same frame no longer sees it.
			DestroyImmediate (agent);
		}
	}

	/// <summary>
	/// 몬스터 생성
	/// </summary>
	/// <returns></returns>
	IEnumerator CreateMobs ()
	{
		// 몬스터 위치 확보
		loadingStep = loadStep.mob;
		// In the mob step SetLoadingProgress reports 1 whatever fraction is passed, so the calls
		// in the loop do not move the bar.
		SetLoadingProgress(0f);

		// Works on monsters already placed in the loaded scene by tag, not on ones created through
		// CreateMob.
		GameObject[] mobs = GameObject.FindGameObjectsWithTag ("Monster");
		string prefabPath = string.Empty;

		// 씬에 있는 캐릭터들에게 AI-프리팹을 붙임
		float loadTotal = mobs.Length;
		for (int i = 0; i < mobs.Length; i++)
		{
			// With no monsters the loop does not run, so i / loadTotal is never computed with a
			// zero total.
			SetLoadingProgress(i / loadTotal);

			GameObject mob = mobs[i];
			
			AttachAnimationEventListener (mob);
			
			AI ai = mob.GetComponentInChildren<AI>();
			if (null == ai)
			{
				// Scene monsters take their AI path from the object's name. Objects that already
				// have an AI are left untouched and get no NavMeshAgent here.
				prefabPath = "ai/ai/" + mob.name + "_MobAI.prefab";

				GameObject prefab = AssetBundleLoader.Load (prefabPath, typeof(GameObject)) as GameObject;
				if (null == prefab)
				{
					CommonUtil.DebugErrorPopup ("[ERROR] prefab(" + prefabPath + ") is NOT EXIST!");
					continue;
				}

				GameObject child = Instantiate (prefab, Vector3.zero, Quaternion.identity) as GameObject;
				child.transform.parent = mob.transform;
				child.transform.localPosition = Vector3.zero;
				child.transform.localRotation = Quaternion.identity;
				ai = mob.GetComponentInChildren<AI>();
				ai.DefaultSetting ();
				
				NavMeshAgent agent = mob.AddComponent<NavMeshAgent>();
				agent.height = GetHeight (mob);
				// Yields one frame only after a monster actually received an AI.
				yield return 0;
			}
		}
	}

	/// <summary>
	/// Animation 이벤트 리스너를 붙인다. //mecanimation 에서는 안붙여도됨.
	/// </summary>
	/// <param name="obj">대상 오브젝트</param>
	void AttachAnimationEventListener (GameObject obj)
	{
		// Only characters with a legacy Animation component get the listener. Others return
		// immediately, before the shadow settings are touched.
		Animation anim = obj.GetComponentInChildren<Animation>();
		if (null == anim) return;
		
		// The listener goes on the object that holds the Animation, which may be a child of obj.
		anim.gameObject.AddComponent("AnimationEventListener");

		SkinnedMeshRenderer rotateObjParent = obj.GetComponentInChildren<SkinnedMeshRenderer>();
		if (null != rotateObjParent)
		{
			// Only the first SkinnedMeshRenderer found has its shadows turned off.
			rotateObjParent.receiveShadows = rotateObjParent.castShadows = false;
		}
	}

	CharacterStatus AttachStatusData (AI ai, int csn, int character, int level, CharacterType characterType, bool isEnemy = false)
	{
		CharacterStatus status = new CharacterStatus();
		status.setAI (ai);

		// Item boxes skip the stat lookup. Random.Range with int arguments excludes the upper
		// bound, so a box gets 1 to 4 HP.
		if (!CharacterDataManager.IsItemBox (character))
		{
			CharacterDataManager.GetStatusData (csn, character, level, characterType, ref status, isEnemy);
		}
		else
		{
			status.maxhp = UnityEngine.Random.Range (1, 5);
			status.hp = status.maxhp;
		}
		Debug.LogWarning (string.Format ("[STATUS] ctype:{0} atk:{1} def:{2} hp:{3} lv:{4}", character, status.atk, status.def, status.hp, level));

		return status;
	}

	/// <summary>
	/// GameObject의 크기를 반환.
	/// </summary>
	/// <param name="obj">Renderer 컴포넌트가 포함된 GameObject</param>
	/// <returns>AI 데이터의 높이 혹은 SkinnedMeshRenderer 중 가장 큰 높이. 비정상적인 객체일 경우 1 리턴</returns>
	public static float GetHeight (GameObject obj)
	{
		AI ai = obj.GetComponentInChildren<AI>();
		if (null != ai && 0f < ai.data.height)
		{
			return ai.data.height;
		}
		float height = 0f;
		SkinnedMeshRenderer[] renderers = obj.GetComponentsInChildren<SkinnedMeshRenderer>();
		for (int i = 0; i < renderers.Length; i++)
		{
			height = Mathf.Max (height, renderers[i].bounds.extents.y * 2f);
		}

		if (0 >= height)
		{
			return 1;
		}

		return height;
	}
}
