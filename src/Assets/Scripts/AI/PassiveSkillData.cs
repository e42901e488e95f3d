using UnityEngine;

// 패시브 스킬 정보 (조건을 만족하면 발동)
[System.Serializable]
public class PassiveSkillData
{
	public PassiveCondition condition;
	public float condParam;				// HpDown/HpUp: hp 비율, UseSkill: 스킬 번호 (-1 모든 스킬, -2 기본 공격 제외)
	public float useRate = 1.0f;		// 발동 확률 (1 = 100%)
	public float coolTime;
	public float range;					// 0 보다 크면 범위 안의 적 전체

	public string effectName = string.Empty;
	public GameObject hitPrefab;
	public string hitSoundName = string.Empty;

	public float damageMul;
	public int criticalRate;
	public MultiTargetType multiTargetType;
	public HitData normalHit = new HitData();
	public HitData criticalHit = new HitData();
	public BuffData2 buffData = new BuffData2();
	public BuffData2 buffData2 = new BuffData2();
}
