/*
 * Plays clips on the Animation found on this object or a child, and each frame fires the signals
 * whose times fall inside the stretch of clip time that has passed since the previous frame.
 * Effect, sound and skill signals go to the EffectController, SoundController and SkillManager
 * found under the character root. Per-clip settings come from aniData, with the AI component's
 * aniData as fallback. One queued clip starts when the current one stops. Play resets currentAni_,
 * currentData_ and elapsed_, and Stop clears them.
 */
using UnityEngine;

// 캐릭터 애니메이션 재생과 시그널(이펙트/스킬/사운드) 전달
public class AnimationController : MonoBehaviour
{
	public const float FRAME_RATE = 30.0f;

	public AnimationData[] aniData = new AnimationData[0];

	private Animation animation_;
	private AI ai_;
	private SkillManager skillManager_;
	private EffectController effectController_;
	private SoundController soundController_;

	private string currentAni_;
	private string queuedAni_;
	private AnimationData currentData_;
	/// <summary>
	/// Update advances this by deltaTime times the state speed. For looping clips it keeps growing
	/// past the clip length, and DispatchSignals splits it into cycles.
	/// </summary>
	private float elapsed_;		// 현재 클립의 재생 시간 (클립 시간 기준)

	#region play

	public void Play(string aniName, bool restart)
	{
		Animation ani = GetAnimation();
		if (null == ani || string.IsNullOrEmpty(aniName))
			return;

		// Any direct Play discards a pending queued clip.
		queuedAni_ = null;

		// Without restart, a clip that is already playing keeps running and its signals are not
		// sent again.
		if (!restart && aniName == currentAni_ && ani.IsPlaying(aniName))
			return;

		AnimationData data = FindData(aniName);
		AnimationState state = ani[aniName];
		if (null != state)
		{
			state.speed = GetSpeed(aniName, data);
			if (null != data)
				state.wrapMode = data.loop ? WrapMode.Loop : WrapMode.Once;
		}

		// Stopping first makes the clip start again from time zero instead of continuing.
		if (restart || ani.IsPlaying(aniName))
			ani.Stop();
		ani.Play(aniName);

		currentAni_ = aniName;
		currentData_ = data;
		elapsed_ = 0.0f;
		// The window (-1, 0] fires signals at frame 0 right away, because Update only handles
		// times after the previous elapsed_.
		DispatchSignals(-1.0f, 0.0f);
	}

	public void PlayQueued(string aniName, bool restart)
	{
		Animation ani = GetAnimation();
		if (null == ani)
			return;

		// If nothing is tracked or the current clip has ended, the clip plays at once. Otherwise
		// only the latest queued name is kept until Update sees the current clip end.
		if (null == currentAni_ || !ani.IsPlaying(currentAni_))
		{
			Play(aniName, restart);
			return;
		}
		queuedAni_ = aniName;
	}

	// 루프 클립은 반복 재생 (데이터에 루프가 아니라고 되어 있는 클립만 한번 재생)
	public void PlayWithCheckLoop(string aniName, bool restart = false)
	{
		Play(aniName, restart);

		Animation ani = GetAnimation();
		if (null == ani || aniName != currentAni_)
			return;

		AnimationState state = ani[aniName];
		// Unlike Play, a clip with no AnimationData is set to Loop here.
		if (null != state)
			state.wrapMode = (null == currentData_ || currentData_.loop) ? WrapMode.Loop : WrapMode.Once;
	}

	public void Stop()
	{
		Animation ani = GetAnimation();
		if (null != ani)
			ani.Stop();

		currentAni_ = null;
		currentData_ = null;
		queuedAni_ = null;
		elapsed_ = 0.0f;
	}

	public bool IsPlaying(string aniName)
	{
		Animation ani = GetAnimation();
		if (null == ani || string.IsNullOrEmpty(aniName))
			return false;

		return ani.IsPlaying(aniName);
	}

	public bool IsExist(string aniName)
	{
		Animation ani = GetAnimation();
		if (null == ani || string.IsNullOrEmpty(aniName))
			return false;

		return null != ani[aniName];
	}

	// 첫번째 시그널 시점 (클립 시간, 초).
	// 스킬 시그널 데이터가 없는 스킬 클립은 기본 타격 시점, 그 밖에 시그널이 없으면 0
	public float GetFirstSignalFrame(string aniName, SignalType type)
	{
		AnimationData data = FindData(aniName);
		int first = -1;
		if (null != data && null != data.signals)
		{
			foreach (AnimationData.Signal signal in data.signals)
			{
				// Keeps the smallest frame of the type. For example, skill signals at frames 12
				// and 6 give 6 / 30 = 0.2 seconds.
				if (signal.type == type && (first < 0 || signal.frame < first))
					first = signal.frame;
			}
		}

		if (first >= 0)
			return first / FRAME_RATE;

		if (type == SignalType.Skill && IsSkillAnimation(aniName))
			return GetDefaultHitTime(aniName);

		return 0.0f;
	}

	#endregion

	#region signal

	public void SendEffectSignal(string effectId)
	{
		EffectController effect = GetEffectController();
		if (null != effect && !string.IsNullOrEmpty(effectId))
			effect.OnSignal(effectId, true);
	}

	public void SendEffectStopSignal(string effectId)
	{
		EffectController effect = GetEffectController();
		if (null != effect && !string.IsNullOrEmpty(effectId))
			effect.OnSignal(effectId, false);
	}

	public void SendSoundSignal(string soundId)
	{
		if (null == soundController_)
			soundController_ = FindInRoot<SoundController>();
		if (null != soundController_ && !string.IsNullOrEmpty(soundId))
			soundController_.OnSignal(soundId);
	}

	public void StopAllEffects()
	{
		EffectController effect = GetEffectController();
		if (null != effect)
			effect.StopAllEffects();
	}

	void Update()
	{
		if (null == currentAni_)
			return;

		Animation ani = GetAnimation();
		if (null == ani)
			return;

		AnimationState state = ani[currentAni_];
		float speed = (null != state) ? state.speed : 1.0f;

		// This branch covers both a clip that has finished and a clip that something else has
		// replaced.
		if (!ani.IsPlaying(currentAni_))
		{
			// 끝까지 재생된 경우 남은 시그널 처리 (다른 클립으로 바뀐 경우는 제외)
			if (!ani.isPlaying && null != state)
				DispatchSignals(elapsed_, state.length);

			// Tracking ends here. A queued clip then starts with a fresh elapsed_ through Play.
			currentAni_ = null;
			currentData_ = null;

			if (null != queuedAni_)
			{
				string next = queuedAni_;
				queuedAni_ = null;
				Play(next, false);
			}
			return;
		}

		float prev = elapsed_;
		// The speed is read from the state, so signals follow skill clips that GetSpeed has scaled
		// by atk_speed.
		elapsed_ += Time.deltaTime * speed;
		DispatchSignals(prev, elapsed_);
	}

	// (from, to] 구간의 시그널 전달. 루프 클립은 반복 구간마다 전달
	private void DispatchSignals(float from, float to)
	{
		// The name is captured so the loop can tell when a signal handler has started another
		// clip.
		string aniName = currentAni_;
		AnimationData data = currentData_;
		AnimationData.Signal[] signals = (null != data && null != data.signals) ? data.signals : new AnimationData.Signal[0];

		float length = GetLength(aniName);
		int lastSkillFrame = GetLastFrame(signals, SignalType.Skill);

		bool loop = null != data && data.loop && length > 0.0f;
		// Example: with length 1 s, from 0.9 and to 2.1, cycles 0 to 2 are checked. A signal at
		// frame 15 (0.5 s) fires only at 1.5, because 0.5 is not after from and 2.5 is past to.
		// With from -1, Max gives cycle 0.
		int firstCycle = loop ? Mathf.Max(0, Mathf.FloorToInt(from / length)) : 0;
		int lastCycle = loop ? Mathf.FloorToInt(to / length) : 0;

		for (int cycle = firstCycle; cycle <= lastCycle; ++cycle)
		{
			foreach (AnimationData.Signal signal in signals)
			{
				float time = signal.frame / FRAME_RATE + cycle * length;
				if (time <= from || time > to)
					continue;

				// isLastHit is true for every skill signal at the greatest skill frame, so
				// SkillManager can tell which hit is the final one.
				SendSignal(signal, signal.type == SignalType.Skill && signal.frame == lastSkillFrame);

				// 시그널 처리 중 다른 클립이 재생되면 중단
				if (aniName != currentAni_)
					return;
			}
		}

		// 스킬 시그널 데이터가 없는 스킬 클립은 기본 타격 시점에 한번 타격
		if (lastSkillFrame < 0 && IsSkillAnimation(aniName))
		{
			// The default hit is at half the clip length, so a 1.2 s clip hits at 0.6 s. hitTime
			// is not shifted by cycle, so only the first pass is checked.
			float hitTime = GetDefaultHitTime(aniName);
			if (hitTime > from && hitTime <= to)
			{
				AnimationData.Signal signal = new AnimationData.Signal();
				signal.type = SignalType.Skill;
				signal.param = string.Empty;
				SendSignal(signal, true);
			}
		}
	}

	private static int GetLastFrame(AnimationData.Signal[] signals, SignalType type)
	{
		int last = -1;
		foreach (AnimationData.Signal signal in signals)
		{
			if (signal.type == type && signal.frame > last)
				last = signal.frame;
		}
		return last;
	}

	private float GetLength(string aniName)
	{
		Animation ani = GetAnimation();
		if (null == ani || string.IsNullOrEmpty(aniName) || null == ani[aniName])
			return 0.0f;

		return ani[aniName].length;
	}

	private float GetDefaultHitTime(string aniName)
	{
		return GetLength(aniName) * 0.5f;
	}

	private bool IsSkillAnimation(string aniName)
	{
		if (null == skillManager_)
			skillManager_ = FindInRoot<SkillManager>();

		// A clip counts as a skill clip when SkillManager holds skill data under the clip's name.
		return null != skillManager_ && null != skillManager_.skillList && null != skillManager_.GetSkillData(aniName);
	}

	private void SendSignal(AnimationData.Signal signal, bool isLastHit)
	{
		switch (signal.type)
		{
		case SignalType.Effect:
			SendEffectSignal(signal.param);
			break;
		case SignalType.Sound:
			SendSoundSignal(signal.param);
			break;
		case SignalType.Skill:
			if (null == skillManager_)
				skillManager_ = FindInRoot<SkillManager>();
			if (null != skillManager_)
				skillManager_.OnSignal(signal.param, isLastHit);
			break;
		}
	}

	#endregion

	#region data

	private AnimationData FindData(string aniName)
	{
		// This object's own aniData takes precedence over the AI's.
		AnimationData data = FindData(aniData, aniName);
		if (null != data)
			return data;

		// 예전 프리팹은 AI 에 애니메이션 데이터가 있음
		if (null == ai_)
			ai_ = FindInRoot<AI>();
		if (null != ai_)
			return FindData(ai_.aniData, aniName);

		return null;
	}

	private static AnimationData FindData(AnimationData[] list, string aniName)
	{
		if (null == list)
			return null;

		foreach (AnimationData data in list)
		{
			if (null != data && data.name == aniName)
				return data;
		}
		return null;
	}

	// 스킬 애니메이션은 공격 속도에 맞춰 재생 (SkillManager 의 프레임 계산과 같은 기준)
	private float GetSpeed(string aniName, AnimationData data)
	{
		// Example: data.speed 1.2 with atk_speed 1.5 gives 1.8 for a skill clip. Non-positive
		// values of either are ignored.
		float speed = (null != data && data.speed > 0.0f) ? data.speed : 1.0f;

		if (null == ai_)
			ai_ = FindInRoot<AI>();

		if (null != ai_ && null != ai_.status && IsSkillAnimation(aniName))
		{
			float atkSpeed = ai_.status.atk_speed;
			if (atkSpeed > 0.0f)
				speed *= atkSpeed;
		}
		return speed;
	}

	private Animation GetAnimation()
	{
		if (null == animation_)
		{
			// The result is cached: the Animation on this object, or else the first one among its
			// children.
			animation_ = GetComponent<Animation>();
			if (null == animation_)
				animation_ = GetComponentInChildren<Animation>();
		}
		return animation_;
	}

	private EffectController GetEffectController()
	{
		if (null == effectController_)
			effectController_ = FindInRoot<EffectController>();
		return effectController_;
	}

	private T FindInRoot<T>() where T : Component
	{
		T component = GetComponent<T>();
		if (null != component)
			return component;

		// 캐릭터 루트: AI 를 자식으로 가진 오브젝트 (이 오브젝트가 아니면 부모)
		Transform root = (null != transform.parent && null == GetComponentInChildren<AI>()) ? transform.parent : transform;
		// Searches everything below the chosen root and returns the first T found there.
		return root.GetComponentInChildren<T>();
	}

	#endregion
}
