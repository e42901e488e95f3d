using UnityEngine;

// 모든 캐릭터가 같이 쓰는 이펙트 목록 (ai/common_effect 프리팹)
public class CommonEffect : MonoBehaviour
{
	public EffectData[] effectList = new EffectData[0];
}
