using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mob 리젠 정보.
/// </summary>
[Serializable]
public class MobRegenData
{
	/// <summary>
	/// Not serialized: these fields are never read from saved data, so they keep these defaults
	/// until runtime code assigns them.
	/// </summary>
	[NonSerialized] public int level = 1;
	[NonSerialized] public int mobGroup = -1;
	[NonSerialized] public float scale = 1.0f;
	[NonSerialized] public int trigger = -1;
	[NonSerialized] public int gateNo = -1;
	[NonSerialized] public int switchNo = -1;
	[NonSerialized] public int trigMaster = -1;

	// 리젠 위치 그룹
	public List<List<int>> regenPoint;
	// 몬스터 종류
	public int mob;
	// 리젠 딜레이
	public float[] regenDelay;
	// 도착하자마쟈 공격으로 인식 여부
	public bool firstAttack;
	// 몹의 시야각
	public float sight;
	// 보스 종류
	public int bossType;
	// 키 몹 여부
	public bool isKeyMob;
	// 던전 완료시 지급할 재화량
	public int coin;
	// 던전 완료시 지급할 보너스 재화량
	public int bonus;
	// 몹 순찰 시간
	public float[] patrolInterval;
	// 몹 순찰 거리
	public float patrolDist;
	// 몹 체력바 숨김 여부
	public bool hideHP;
}

public class GimmickRegenData : ICloneable
{
	// 기믹 종류
	public GimmickType type;
	// 랜덤 방법의 기믹 여부
	public bool isRandom;
	// 기믹 경고 보여지는 시간
	public float warningTime = 2.0f;
	// 기믹 몹 소환 거리
	public float distance;
	// 소환 포인트 위치
	public Vector3 pos;
	// 소환 산포 위치
	public List<int> startPoint;
	// 도착 산포 위치
	public List<int> endPoint;
	// 리젠 딜레이
	public float[] regenDelay;
	// 소환 간격
	public float[] intervalTime;
	// 다음 웨이브까지의 텀
	public float[] waveCooltime;
	// 몹소환 카운트
	public int maxCount;
	// 웨이브 갯수
	public int waveCount;
	// 계속 반복할 기믹인지(캐릭터 시야에서 벋어나면 제거하고 다시 소환)
	public bool isLoop;
	public bool isBoss;

	/// <summary>
	/// Deep copy: lists and arrays get new storage, so changing a clone's points or timings leaves
	/// the source untouched. Any field added to this class must also be copied here, or clones
	/// silently get its default value.
	/// </summary>
	public object Clone()
	{
		GimmickRegenData clone = new GimmickRegenData();
		clone.type = type;
		clone.isRandom = isRandom;
		clone.warningTime = warningTime;
		clone.distance = distance;
		// Vector3 is a struct, so assignment copies the value.
		clone.pos = pos;

		// A null collection stays null in the clone rather than becoming empty.
		if (startPoint != null)
		{
			clone.startPoint = new List<int>();
			clone.startPoint.AddRange(startPoint);
		}

		if (endPoint != null)
		{
			clone.endPoint = new List<int>();
			clone.endPoint.AddRange(endPoint);
		}

		if (regenDelay != null)
		{
			clone.regenDelay = new float[regenDelay.Length];
			Array.Copy(regenDelay, clone.regenDelay, regenDelay.Length);
		}

		if (intervalTime != null)
		{
			clone.intervalTime = new float[intervalTime.Length];
			Array.Copy(intervalTime, clone.intervalTime, intervalTime.Length);
		}

		if (waveCooltime != null)
		{
			clone.waveCooltime = new float[waveCooltime.Length];
			Array.Copy(waveCooltime, clone.waveCooltime, waveCooltime.Length);
		}

		clone.maxCount = maxCount;
		clone.waveCount = waveCount;
		clone.isLoop = isLoop;
		clone.isBoss = isBoss;
		return clone;
	}
}

public class RoundData
{
	// 리젠 정보
	public MobRegenData[] regenData;
	// Gimmick 정보
	public GimmickRegenData[] gimmickData;
	// 라운드에 존재하는 비순환 Gimmick 수
	public int nonLoopGimmickCount = 0;
	// 라운드에 존재하는 GATE　수
	public List<int> gates = null;
	// 라운드에 존재하는 SWITCH 수
	public List<int> switchs = null;
	// 반복되지 않은 awake
	private List<GimmickRegenData> awakebox = null;
	// Awake_Loop 타입
	private List<GimmickRegenData> awake_loop = null;
}
