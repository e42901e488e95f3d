using UnityEngine;

// 스킬 정보 (SkillManager.skillList, 0번은 기본 공격)
[System.Serializable]
public class SkillData
{
	public string aniName = string.Empty;
	public string nextAni = string.Empty;	// 스킬 후 이어서 사용할 스킬 애니메이션
	public int skillIndex = -1;				// 우선순위 (-1: 없음)
	public Texture skillIcon;				// 아이콘이 있으면 액티브 스킬

	public float range;						// 0 이하: 거리 제한 없음
	public float coolTime;
	public float afterDelay;
	public bool ignoreHit;					// 사용 중 피격 모션 무시

	// 프레임 (30fps 기준)
	public int endFrame;
	public int moveStartFrame;
	public int moveEndFrame;
	public float moveSpeed;
	[HideInInspector]
	public float firstHitFrame;			// 첫 타격 시그널 시점 (초), AnimationController 에서 채움

	// 타격
	public float damageMul = 1.0f;
	public int criticalRate;
	public int maxHitCount = 1;
	public int hitInterval;
	public MultiTargetType multiTargetType;
	public float multiTargetRange;
	public bool projectile;
	public string hitSoundName = string.Empty;
	public HitData normalHit = new HitData();
	public HitData criticalHit = new HitData();
	public BuffData2 buffData = new BuffData2();
	public BuffData2 buffData2 = new BuffData2();
}
