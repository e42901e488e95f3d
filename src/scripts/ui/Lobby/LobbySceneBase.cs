/*
 * Requests to change the sub scene pass through one FIFO queue. RequestSwitch enqueues a request,
 * and ProcessRequests switches each request whose sub scene is registered. At the first one that
 * is not, it hands off to LoadSubSceneRoutine, which loads the scene, waits for registration and
 * then resumes processing. Switch pushes the left scene onto sceneStack_, toggles the sub scene
 * objects and runs the callback. isWaitForSwitchScene_ stays true from the start of processing
 * until the queue empties, including while a scene is loading.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 로비 씬(lobby_main)의 바탕: 로비의 화면(sub scene)을 LobbyScene 단위로 바꾼다.
// - 화면마다 씬 GetSceneName(scene) ("lobby_" + 이름 소문자) 이 있어서, 처음 갈 때 더해서 읽는다 (LoadLevelAdditiveAsync).
//   읽힌 화면의 SceneMain 이 Awake 에서 SetSubScene 으로 자기를 등록한다. LobbyScene.Main (LobbyMain) 은 lobby_main 에 같이 있다.
// - 이미 읽은 화면으로는 그 자리에서 바꾼다: 지금 화면을 끄고 갈 화면을 켠다.
// - 지나온 화면은 쌓아 두었다가 SwitchToPrevScene 으로 돌아간다. isBack 으로 바꾸면 지금 화면을 쌓지 않는다.
public class LobbySceneBase : MonoBehaviour
{
	public delegate void OnCompletedSwitchScene();

	/// <summary>
	/// A loaded scene whose SceneMain has not registered within these frames is treated as failed.
	/// </summary>
	private const int REGISTER_WAIT_FRAMES = 10;	// 씬을 읽은 뒤 화면이 등록되기를 기다리는 프레임 수

	public GameObject loadingPanel;	// 화면을 읽는 동안 보이는 로딩 패널

	private static LobbySceneBase instance_;

	public static LobbySceneBase instance
	{
		get
		{
			if (null == instance_)
			{
				instance_ = FindObjectOfType(typeof(LobbySceneBase)) as LobbySceneBase;
			}
			return instance_;
		}
	}

	private class SwitchRequest
	{
		public LobbyScene scene;
		public bool isBack;
		public OnCompletedSwitchScene onCompleted;
	}

	/// <summary>
	/// A destroyed object left in this map compares equal to null in the checks below, so its scene
	/// is loaded again.
	/// </summary>
	private Dictionary<LobbyScene, GameObject> subScenes_ = new Dictionary<LobbyScene, GameObject>();
	/// <summary>
	/// Back stack: the last element is the next target of SwitchToPrevScene.
	/// </summary>
	private List<LobbyScene> sceneStack_ = new List<LobbyScene>();
	private Queue<SwitchRequest> requests_ = new Queue<SwitchRequest>();
	private LobbyScene currentScene_ = LobbyScene.None;
	/// <summary>
	/// Updated only when Switch actually changes the scene.
	/// </summary>
	private LobbyScene prevScene_ = LobbyScene.None;
	private bool isWaitForSwitchScene_ = false;
	private bool isProcessing_ = false;

	public bool isWaitForSwitchScene
	{
		get { return isWaitForSwitchScene_; }
	}

	public GameObject manageMain
	{
		get { return GetSubScene(LobbyScene.Manage); }
	}

	public GameObject readyMain
	{
		get { return GetSubScene(LobbyScene.Ready); }
	}

	public GameObject messageMain
	{
		get { return GetSubScene(LobbyScene.Message); }
	}

	public GameObject missionMain
	{
		get { return GetSubScene(LobbyScene.Mission); }
	}

	void Awake()
	{
		instance_ = this;
	}

	void OnDestroy()
	{
		if ((object)instance_ == (object)this)
		{
			instance_ = null;
		}
	}

	void Start()
	{
		// Chat is installed on every lobby start, before the first switch.
		ChatUI.Install();
		EnterLobby();
	}

	#region static

	public static LobbyScene GetCurrentScene()
	{
		LobbySceneBase lobby = instance;
		return (null == lobby) ? LobbyScene.None : lobby.currentScene_;
	}

	public static bool IsCurrentScene(LobbyScene scene)
	{
		LobbySceneBase lobby = instance;
		return null != lobby && lobby.currentScene_ == scene;
	}

	// 바로 전에 떠나온 화면이 scene 인가
	public static bool IsPrevScene(LobbyScene scene)
	{
		LobbySceneBase lobby = instance;
		return null != lobby && lobby.prevScene_ == scene;
	}

	public static void SwitchSceneAsync(LobbyScene scene, bool isBack = false, OnCompletedSwitchScene onCompleted = null)
	{
		LobbySceneBase lobby = instance;
		if (null == lobby)
		{
			Debug.LogError("[LobbySceneBase] not in the lobby: " + scene);
			return;
		}
		lobby.RequestSwitch(scene, isBack, onCompleted);
	}

	public static string GetSceneName(LobbyScene scene)
	{
		return "lobby_" + scene.ToString().ToLower();
	}

	#endregion

	// SceneMain 이 Awake 에서 자기 화면을 등록한다.
	public void SetSubScene(LobbyScene scene, GameObject subScene)
	{
		subScenes_[scene] = subScene;
		// A registered scene that is not current is hidden at once, so only the current sub scene
		// stays active after an additive load.
		subScene.SetActive(scene == currentScene_);
	}

	public void SwitchToPrevScene()
	{
		// With an empty stack the target is Main. For example, leaving Shop with an empty stack
		// goes to Main, and in Main nothing happens.
		LobbyScene prev = LobbyScene.Main;
		if (sceneStack_.Count > 0)
		{
			prev = sceneStack_[sceneStack_.Count - 1];
			sceneStack_.RemoveAt(sceneStack_.Count - 1);
		}
		else if (currentScene_ == LobbyScene.Main)
		{
			return;
		}

		// isBack keeps the scene being left off the stack.
		RequestSwitch(prev, true, null);
	}

	// 쌓인 화면을 stopScene 까지 걷어 낸다: 그 뒤로 돌아가면 stopScene 으로 간다.
	public void RemoveToStopScene(LobbyScene stopScene)
	{
		int index = sceneStack_.LastIndexOf(stopScene);
		if (index >= 0)
		{
			// Example: the stack [Main, Dungeon, Ready, Shop] with stopScene Dungeon becomes
			// [Main, Dungeon].
			sceneStack_.RemoveRange(index + 1, sceneStack_.Count - index - 1);
		}
		else
		{
			// If stopScene is not stacked, the stack becomes just stopScene, or stays empty when
			// stopScene is the current scene.
			sceneStack_.Clear();
			if (currentScene_ != stopScene)
			{
				sceneStack_.Add(stopScene);
			}
		}
	}

	GameObject GetSubScene(LobbyScene scene)
	{
		GameObject subScene;
		subScenes_.TryGetValue(scene, out subScene);
		return subScene;
	}

	// 게임에서 돌아왔으면 SharedData.lobbyEnterBehavior 에 맞는 화면으로, 아니면 첫 화면으로 간다.
	void EnterLobby()
	{
		LobbyEnterBehavior behavior = SharedData.lobbyEnterBehavior;
		// Cleared at once, so the behavior applies to one lobby entry only.
		SharedData.lobbyEnterBehavior = LobbyEnterBehavior.None;

		List<LobbyScene> path = new List<LobbyScene>();
		path.Add(LobbyScene.Main);
		OnCompletedSwitchScene onCompleted = null;

		switch (behavior)
		{
		case LobbyEnterBehavior.Dungeon:
		case LobbyEnterBehavior.Dungeon_Next:
			path.Add(LobbyScene.Dungeon);
			break;
		case LobbyEnterBehavior.Dungeon_Replay:
			path.Add(GetDungeonScene());
			path.Add(LobbyScene.Ready);
			break;
		case LobbyEnterBehavior.Dungeon_Prev:
			path.Add(GetDungeonScene());
			break;
		case LobbyEnterBehavior.Survivor:
		case LobbyEnterBehavior.Survivor_Replay:
			path.Add(LobbyScene.GameMode);
			path.Add(LobbyScene.Games);
			onCompleted = SelectGameMode(GAME_MODE.SURVIVOR);
			break;
		case LobbyEnterBehavior.PvP:
			path.Add(LobbyScene.GameMode);
			path.Add(LobbyScene.Games);
			onCompleted = SelectGameMode(GAME_MODE.PVP);
			break;
		case LobbyEnterBehavior.Boss:
			path.Add(LobbyScene.GameMode);
			path.Add(LobbyScene.Games);
			onCompleted = SelectGameMode(GAME_MODE.BOSS);
			break;
		case LobbyEnterBehavior.Manage:
			path.Add(LobbyScene.Manage);
			break;
		case LobbyEnterBehavior.Shop:
			path.Add(LobbyScene.Shop);
			break;
		case LobbyEnterBehavior.UserInfo:
			path.Add(LobbyScene.UserInfo);
			break;
		}

		// Every entry but the last becomes the back stack. Example: Dungeon_Replay after a daily
		// stage gives the stack [Main, DailyDungeon] and switches to Ready. With no behavior the
		// stack is empty and the switch goes to Main.
		sceneStack_.Clear();
		for (int i = 0; i < path.Count - 1; ++i)
		{
			sceneStack_.Add(path[i]);
		}
		RequestSwitch(path[path.Count - 1], true, onCompleted);
	}

	// 방금 한 스테이지의 던전 목록 화면
	LobbyScene GetDungeonScene()
	{
		if (SharedData.IsDailyStage())
		{
			return LobbyScene.DailyDungeon;
		}
		if (SharedData.IsEventRandomStage())
		{
			return LobbyScene.RandomEventDungeon;
		}
		if (SharedData.IsEventStage())
		{
			return LobbyScene.EventDungeon;
		}
		return LobbyScene.Dungeon;
	}

	// 게임 모드 화면(GamesMain)에 모드를 알린다 (GameModeMain 과 같이).
	static OnCompletedSwitchScene SelectGameMode(GAME_MODE mode)
	{
		return delegate()
		{
			CustomEventObj evt = new CustomEventObj(CustomEventObj.UI_GAME_MODE);
			evt.arguments.Add("param", mode);
			SingletonMono<EventManager>.Instance.dispatchEvent(evt);
		};
	}

	void RequestSwitch(LobbyScene scene, bool isBack, OnCompletedSwitchScene onCompleted)
	{
		// None and Unknown are ignored, and their callback never runs.
		if (scene == LobbyScene.None || scene == LobbyScene.Unknown)
		{
			return;
		}

		SwitchRequest request = new SwitchRequest();
		request.scene = scene;
		request.isBack = isBack;
		request.onCompleted = onCompleted;
		requests_.Enqueue(request);

		// While a load is running, the request only waits in the queue; LoadSubSceneRoutine calls
		// ProcessRequests when it finishes.
		if (!isWaitForSwitchScene_)
		{
			ProcessRequests();
		}
	}

	// 읽어 둔 화면은 바로 바꾸고, 읽어야 하는 화면을 만나면 다 읽은 뒤에 이어 간다.
	// 바꾸는 도중(화면의 OnEnable 등)에 온 요청은 큐에 쌓였다가 차례로 처리된다.
	void ProcessRequests()
	{
		// Guards against reentry: a callback or OnEnable that calls RequestSwitch during Switch
		// only enqueues, and the running loop picks the request up.
		if (isProcessing_)
		{
			return;
		}
		isProcessing_ = true;
		isWaitForSwitchScene_ = true;

		while (requests_.Count > 0)
		{
			// Peek, not Dequeue, keeps the request at the head while its scene loads, so it is
			// switched afterwards.
			SwitchRequest request = requests_.Peek();
			if (null == GetSubScene(request.scene))
			{
				// isProcessing_ is released so the ProcessRequests call at the end of the
				// coroutine runs again. isWaitForSwitchScene_ stays true so new requests keep
				// waiting.
				isProcessing_ = false;
				StartCoroutine(LoadSubSceneRoutine(request.scene));
				return;
			}

			requests_.Dequeue();
			Switch(request);
		}

		isWaitForSwitchScene_ = false;
		isProcessing_ = false;
	}

	IEnumerator LoadSubSceneRoutine(LobbyScene scene)
	{
		if (null == GetSubScene(scene))
		{
			// Removes a key whose object was destroyed, so the registration wait looks for a fresh
			// entry.
			subScenes_.Remove(scene);
			if (null != loadingPanel)
			{
				loadingPanel.SetActive(true);
			}
			// Main lives in lobby_main and is not loaded here; only its registration is waited
			// for.
			if (scene != LobbyScene.Main)
			{
				AsyncOperation operation = Application.LoadLevelAdditiveAsync(GetSceneName(scene));
				while (!operation.isDone)
				{
					yield return null;
				}
			}

			for (int frame = 0; frame < REGISTER_WAIT_FRAMES && !subScenes_.ContainsKey(scene); ++frame)
			{
				yield return null;
			}
		}

		if (null != loadingPanel)
		{
			loadingPanel.SetActive(false);
		}

		if (null == GetSubScene(scene))
		{
			Debug.LogError("[LobbySceneBase] sub scene is not loaded: " + scene + " (" + GetSceneName(scene) + ")");
			// On failure the head request is dropped without its callback, and the rest of the
			// queue continues.
			requests_.Dequeue();
		}

		ProcessRequests();
	}

	void Switch(SwitchRequest request)
	{
		// A request for the current scene only runs its callback.
		if (request.scene != currentScene_)
		{
			if (!request.isBack && currentScene_ != LobbyScene.None)
			{
				sceneStack_.Add(currentScene_);
			}

			GameObject current = GetSubScene(currentScene_);
			if (null != current)
			{
				current.SetActive(false);
			}

			prevScene_ = currentScene_;
			currentScene_ = request.scene;
			// The indexer is safe here because ProcessRequests checked registration just before
			// calling Switch.
			subScenes_[request.scene].SetActive(true);
		}

		if (null != request.onCompleted)
		{
			request.onCompleted();
		}
	}
}
