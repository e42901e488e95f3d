using UnityEngine;

// 애니메이션 클립 이벤트 수신기 (LevelLoader.AttachAnimationEventListener 가 Animation 이 있는 오브젝트에 붙인다).
// 클립의 시그널은 같은 오브젝트의 AnimationController 가 재생 시간에 맞춰 전달하므로, 클립 이벤트는 그쪽으로 넘긴다.
public class AnimationEventListener : MonoBehaviour
{
	private AnimationController aniCtrl_;

	// 클립 이벤트: 이펙트 시그널
	void OnEffect(string effectId)
	{
		AnimationController ctrl = GetController();
		if (null != ctrl)
			ctrl.SendEffectSignal(effectId);
	}

	// 클립 이벤트: 사운드 시그널
	void OnSound(string soundId)
	{
		AnimationController ctrl = GetController();
		if (null != ctrl)
			ctrl.SendSoundSignal(soundId);
	}

	private AnimationController GetController()
	{
		if (null == aniCtrl_)
			aniCtrl_ = GetComponent<AnimationController>();
		return aniCtrl_;
	}
}
