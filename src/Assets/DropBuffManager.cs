/*
 * Applies a picked-up drop's effect to the local player. Each public method does nothing when
 * there is no LevelManager, no player AI, or the player is dead. Timed effects go through AddBuff,
 * which packs the type, duration and up to three parameters into a BuffData for the player's buff
 * manager. Heal and HumanBomb act directly.
 */
using UnityEngine;

// 상자(DroppedObject)를 먹었을 때 내 플레이어에게 주는 효과
public class DropBuffManager
{
	private const float HEAL_RATE = 30.0f;			// 최대 HP 의 %
	private const float BLOODLUST_TIME = 10.0f;
	private const float DOUBLESCORE_TIME = 15.0f;
	private const float INVINCIBLE_TIME = 5.0f;
	private const float AWAKE_TIME = 10.0f;

	private static AI GetMyPlayerAI()
	{
		if (null == LevelManager.instance)
			return null;

		AI ai = LevelManager.instance.GetMyPlayerAI();
		if (null == ai || ai.IsDead())
			return null;

		return ai;
	}

	private static void AddBuff(BuffType type, float time, float param1 = 0.0f, float param2 = 0.0f, float param3 = 0.0f)
	{
		AI ai = GetMyPlayerAI();
		if (null == ai)
			return;

		BuffData buffData = new BuffData();
		buffData.type = type;
		buffData.time = time;
		buffData.param1 = param1;
		buffData.param2 = param2;
		buffData.param3 = param3;
		ai._buffManager.AddBuff(buffData, null, false);
	}

	public static void Heal()
	{
		AI ai = GetMyPlayerAI();
		if (null == ai)
			return;

		// Both effect signals are sent before the HP is added.
		ai._aniCtrl.SendEffectSignal("bigHeal_txt");
		ai._aniCtrl.SendEffectSignal("bigHeal");
		ai.AddHP(HEAL_RATE, true);
	}

	public static void HumanBomb()
	{
		if (null == GetMyPlayerAI())
			return;

		// The bomb is run by the level, but only after the alive-player check has passed.
		LevelManager.instance.HumanBomb();
	}

	// 공격력 +20%, 공격속도 +50%, 크리티컬 100% (CharacterStatus 참고)
	public static void BloodLust()
	{
		AddBuff(BuffType.BloodLust, BLOODLUST_TIME);
	}

	public static void DoubleScore()
	{
		AddBuff(BuffType.DoubleScore, DOUBLESCORE_TIME);
	}

	public static void Invincible()
	{
		AddBuff(BuffType.Invincible, INVINCIBLE_TIME);
	}

	// 보스전 각성: 공격력, 공격속도, 이동속도 증가 + 크리티컬 100%
	public static void AwakeBuff()
	{
		// These three values fill param1 to param3; every other timed buff here leaves all three
		// at 0.
		AddBuff(BuffType.Awake, AWAKE_TIME, 0.5f, 0.5f, 0.3f);
	}
}
