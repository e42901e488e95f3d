using UnityEngine;

// 캐릭터 이펙트 정보 (EffectController.effectList, CommonEffect.effectList)
[System.Serializable]
public class EffectData
{
	public string id = string.Empty;		// 시그널 id
	public GameObject prefab;
	public string audioName = string.Empty;
	public EffectPlayType playType;
	public bool follow = true;				// 캐릭터를 따라다님
	public string parentNode = string.Empty;	// 붙일 노드 이름 (없으면 캐릭터 루트)
	public EffectBaseY baseY;
	public Vector3 pos;
	public Vector3 rot;

	// 재생 전에 사운드를 미리 읽어 둔다
	public void Load()
	{
		if (!string.IsNullOrEmpty(audioName))
			AudioClipCache.GetAudioClip(audioName);
	}
}
