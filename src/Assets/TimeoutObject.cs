/*
 * Creates one persistent watcher that records when the app is paused and, on resume after ten
 * minutes or more, reloads the title level.
 */
using UnityEngine;

// 앱이 백그라운드에 오래 있다가 돌아오면 (세션 만료) 타이틀로 돌아간다.
public class TimeoutObject : MonoBehaviour
{
	private const double TIMEOUT_SECONDS = 600.0;

	private static TimeoutObject instance_;

	private System.DateTime pausedTime_;
	private bool paused_;

	public static void Install()
	{
		if (null != instance_)
			return;

		GameObject go = new GameObject("TimeoutObject");
		DontDestroyOnLoad(go);
		instance_ = go.AddComponent<TimeoutObject>();
	}

	void OnDestroy()
	{
		if (instance_ == this)
			instance_ = null;
	}

	void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			pausedTime_ = System.DateTime.Now;
			paused_ = true;
			return;
		}

		// A resume with no recorded pause is ignored.
		if (!paused_)
			return;

		paused_ = false;
		if ((System.DateTime.Now - pausedTime_).TotalSeconds >= TIMEOUT_SECONDS)
		{
			Debug.Log("[TimeoutObject] session timeout : back to title");
			// Restores normal time so a slowed or stopped clock is not carried into the title.
			Time.timeScale = 1.0f;
			LevelLoaderUtil.LoadTitleLevel();
		}
	}
}
