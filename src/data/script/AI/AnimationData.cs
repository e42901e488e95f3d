using UnityEngine;

// 애니메이션 클립별 설정과 시그널 (이펙트, 스킬 타격, 사운드 시점)
[System.Serializable]
public class AnimationData
{
	[System.Serializable]
	public class Signal
	{
		public SignalType type;
		public int frame;		// 30fps 기준 프레임
		public string param;	// 이펙트/사운드 id, 스킬 시그널 파라미터
	}

	public string name = string.Empty;	// 클립 이름
	public bool loop;
	public float speed = 1.0f;
	public Signal[] signals = new Signal[0];
}
