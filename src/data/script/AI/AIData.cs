using UnityEngine;

// 캐릭터/몬스터 AI 설정 (프리팹에 저장, 몬스터는 스테이지 리젠 데이터로 일부 덮어씀)
[System.Serializable]
public class AIData
{
	// 상태 스크립트 이름 (AI.CreateState 로 생성)
	public string idleScript = string.Empty;
	public string targetedScript = string.Empty;
	public string hitScript = string.Empty;
	public string dieScript = string.Empty;

	public int level = 1;
	public float scale = 1.0f;
	public float height;
	public Texture texture;

	// 이동
	public float walkSpeed = 1.0f;
	public float dashSpeed = 2.0f;
	public float dashRange = 3.0f;
	[HideInInspector]
	public float addSpeed;
	public bool isStatic;

	// 스킬 사용 확률 (1번 스킬부터, 퍼센트)
	public int[] skillUseRate = new int[0];

	// 리젠 데이터 (MobRegenData)
	public bool firstAttack;
	public float sight;
	public int mobGroup = -1;
	public bool isKeyMob;
	public int bossType;
	public int coin;
	public int bonus;
	public float patrolDist;
	public float[] patrolInterval = new float[0];
	public int[] patrolPoints = new int[0];
	public int gateNo = -1;
	public int switchNo = -1;
	public int trigMaster = -1;
	public bool hideHP;
}
