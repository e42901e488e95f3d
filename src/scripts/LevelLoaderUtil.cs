using UnityEngine;

/// <summary>
/// 씬 전환 도우미.
/// LoadLevelAdditive(Async): 로딩 화면(loadingObject)만 남기고 지금 씬을 다음 씬으로 바꾼다.
/// 로딩 화면은 다음 씬이 다 준비된 뒤 불러온 쪽이 지운다 (LoadingMain.OnLoadLevelComplete).
/// </summary>
public static class LevelLoaderUtil
{
	private const string TITLE_LEVEL = "title";

	public static void LoadLevelAdditive(string levelName, GameObject loadingObject)
	{
		KeepLoadingObject(loadingObject);
		DestroyBattleBase();
		Application.LoadLevel(levelName);
	}

	public static AsyncOperation LoadLevelAdditiveAsync(string levelName, GameObject loadingObject)
	{
		KeepLoadingObject(loadingObject);
		DestroyBattleBase();
		return Application.LoadLevelAsync(levelName);
	}

	/// <summary>
	/// 어디서든 타이틀로: 떠 있는 입력 막기를 풀고 타이틀 씬을 다시 읽는다.
	/// </summary>
	public static void LoadTitleLevel()
	{
		Debug.Log("[LevelLoaderUtil] LoadTitleLevel");
		Time.timeScale = 1f;
		if (ProgressUI.IsVisible())
		{
			ProgressUI.instance.Hide();
		}
		// 채팅은 로비에 들어올 때마다 새 로그인으로 설치한다 (LobbySceneBase.Start -> ChatUI.Install): 타이틀에서는 지운다.
		if (null != ChatUI.instance)
		{
			ChatUI.instance.chatClient.DisConnect();
			Object.Destroy(ChatUI.instance.gameObject);
		}
		DestroyBattleBase();
		Application.LoadLevel(TITLE_LEVEL);
	}

	/// <summary>
	/// 전투 기본 씬(sceneBase, sceneBase_pvp: LevelBase(_pvp)와 LevelLoader, LevelUIManager, HUD)은 레벨 씬을 읽는 동안 남도록
	/// LevelBase.Awake가 DontDestroyOnLoad로 만든다. 전투를 떠나 다른 씬으로 바꿀 때는 지금 씬과 함께 지운다.
	/// </summary>
	private static void DestroyBattleBase()
	{
		Component[] roots = { LevelBase.instance, LevelBase_pvp.instance, LevelUIManager.instance, null == HUDRoot.go ? null : HUDRoot.go.transform };
		foreach (Component c in roots)
		{
			if (null != c)
			{
				Object.Destroy(c.transform.root.gameObject);
			}
		}
	}

	private static void KeepLoadingObject(GameObject loadingObject)
	{
		if (null == loadingObject)
		{
			return;
		}

		Transform root = loadingObject.transform;
		while (null != root.parent)
		{
			root = root.parent;
		}
		Object.DontDestroyOnLoad(root.gameObject);
	}
}
