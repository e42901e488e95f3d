using UnityEngine;

// 발사체 정보 (스킬 애니메이션 이름으로 찾음)
[System.Serializable]
public class ProjectileData
{
	public string aniName = string.Empty;	// 발사하는 스킬의 애니메이션
	public GameObject prefab;				// 날아가는 오브젝트
	public GameObject hitPrefab;			// 맞았을 때 이펙트 (없으면 대상의 피격 이펙트를 사용)
	public float speed = 10.0f;				// 초당 이동 거리
	public float height = 1.0f;				// 발사/도착 높이
}
