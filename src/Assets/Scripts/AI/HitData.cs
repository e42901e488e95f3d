/*
 * Carries the parameters of one hit: hitType and force are edited in the inspector, the hidden
 * fields are filled when the hit happens, and ProjectileManager.Copy copies each field by hand, so
 * a new field must be added there too.
 */
using UnityEngine;

// 타격 정보 (스킬 데이터에 저장되고, 타격 시 공격자 정보가 채워져 전달됨)
[System.Serializable]
public class HitData
{
	public HitType hitType = HitType.Weak;
	public float force;				// 넉백 세기

	[HideInInspector]
	public AI ai;					// 공격자
	[HideInInspector]
	public BuffData buffData = new BuffData();
	[HideInInspector]
	public BuffData buffData2 = new BuffData();
	[HideInInspector]
	public float damageMul;
	[HideInInspector]
	public bool isCritical;
	[HideInInspector]
	public int skillIndex;
	[HideInInspector]
	public MultiTargetType multiTargetType;
	[HideInInspector]
	public float multiTargetRange;
	[HideInInspector]
	public bool projectile;
	[HideInInspector]
	public ProjectileData projData;
	[HideInInspector]
	public AudioClip hitSound;
	[HideInInspector]
	public int hitInterval;
}
