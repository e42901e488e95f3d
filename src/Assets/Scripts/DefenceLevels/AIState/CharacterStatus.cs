/*
 * Holds one character's combat stats and works out their effective values from buffs and game-mode
 * rates. Base values sit in NMSSSV wrapper fields read with Get and written with Set. Each setter
 * stores the base, and each getter recomputes the effective value on every read. Buff amounts come
 * from the owning AI's buff manager through GetBuffParam and IsBuffExist. For mobs, atk, def and
 * maxhp are also multiplied by a boss-type and game-mode rate, and atk and def by the level's
 * power-up rate. setAI must be called before any derived getter, since they all dereference the
 * AI.
 */
using UnityEngine;

public class CharacterStatus
{
	public int level;
	public float atk_delay;

	private AI ai_;
	
	// NmssSvInt, NmssSvFloat 을 이용하여 핵에 대응
	NMSSSV.NmssSvInt hp_ = new NMSSSV.NmssSvInt(0);
	NMSSSV.NmssSvInt atk_ = new NMSSSV.NmssSvInt(0);
	NMSSSV.NmssSvInt def_ = new NMSSSV.NmssSvInt(0);

	NMSSSV.NmssSvInt maxhp_ = new NMSSSV.NmssSvInt(0);
	NMSSSV.NmssSvFloat atk_speed_ = new NMSSSV.NmssSvFloat(1);
	NMSSSV.NmssSvFloat move_speed_ = new NMSSSV.NmssSvFloat(1);
	NMSSSV.NmssSvFloat base_move_speed_ = new NMSSSV.NmssSvFloat(1);
	NMSSSV.NmssSvFloat critical_ = new NMSSSV.NmssSvFloat(0);
	NMSSSV.NmssSvFloat criticalDamage_ = new NMSSSV.NmssSvFloat(0);
	NMSSSV.NmssSvFloat dodge_ = new NMSSSV.NmssSvFloat(0);
	NMSSSV.NmssSvFloat tenacity_ = new NMSSSV.NmssSvFloat(0);
	NMSSSV.NmssSvFloat penetration_ = new NMSSSV.NmssSvFloat(0);
	
	#region ATK

	public void setAI(AI ai)
	{
		ai_ = ai;
	}

	
	public int atk
	{
		get
		{
			// Base 100 with Debuff_Atk 0.1 and Buff_Atk 0.2 gives 100 − 10 + 20 = 110, and
			// BloodLust adds 20 more for 130. A mob with boss rate 1.5 and power-up 0.2 then gets
			// 130 × 1.5 × 1.2 = 234.
			float downRate = atk_.Get() * atkDownRate;
			float upRate = atk_.Get() * atkUpRate;

			float warriorAwakeAdd = 0;
			if (IsBuffExist(BuffType.BloodLust))
			{
				warriorAwakeAdd = atk_.Get() * 0.2f;
			}
			
			float statusRate = 1.0f;
			float powerUpRate = 1.0f;
			if (ai_.IsMob())
			{
				sStatusRate bossRate = CharacterDataManager.GetBossRateData(ai_.data.bossType,
					SharedData.GetGameMode());
				statusRate *= bossRate.atk;
				powerUpRate += LevelManager.instance.GetPowerUpRate();
			}

			return Mathf.RoundToInt((atk_.Get() - downRate + upRate + warriorAwakeAdd) * statusRate * powerUpRate);
		}
		set
		{
			atk_.Set(value);
		}
	}

	public float atkUpRate
	{
		get
		{
			// Each term is a fraction of base attack taken from the buff's param1; a missing buff
			// adds 0.
			return GetBuffParam(BuffType.Buff_Atk)
				+ GetBuffParam(BuffType.Boss_Fury)
				+ GetBuffParam(BuffType.Buff_All)
				+ GetBuffParam(BuffType.Awake);
		}
	}

	public float atkDownRate
	{
		get
		{
			return GetBuffParam(BuffType.Debuff_Atk)
				+ GetBuffParam(BuffType.Debuff_All);
		}
	}

	#endregion

	#region DEF
	public int def
	{
		get
		{
			float downRate = def_.Get() * defDownRate;
			float upRate = def_.Get() * defUpRate;

			float statusRate = 1.0f;
			float powerUpRate = 1.0f;
			if (ai_.IsMob())
			{
				sStatusRate bossRate = CharacterDataManager.GetBossRateData(ai_.data.bossType,
					SharedData.GetGameMode());
				statusRate *= bossRate.def;
				powerUpRate += LevelManager.instance.GetPowerUpRate();
			}

			return CommonUtil.RoundToInt((def_.Get() - downRate + upRate) * statusRate * powerUpRate);
		}
		set
		{
			def_.Set(value);
		}
	}

	public float defUpRate
	{
		get
		{
			// SuperArmor counts as a defence gain and Holic, below, as a defence loss, each as a
			// fraction of base defence.
			return GetBuffParam(BuffType.Buff_Def)
				+ GetBuffParam(BuffType.SuperArmor)
				+ GetBuffParam(BuffType.Buff_All);
		}
	}

	public float defDownRate
	{
		get
		{
			return GetBuffParam(BuffType.Debuff_Def)
				+ GetBuffParam(BuffType.Holic)
				+ GetBuffParam(BuffType.Debuff_All);
		}
	}

	#endregion

	#region HP
	public int hp
	{
		get
		{
			return hp_.Get();
		}
		set
		{
			hp_.Set(value);
		}
	}
	#endregion

	#region ATKSpeed
	public float atk_speed
	{
		get
		{
			// Base 1 with Buff_AtkSpeed 0.3 and BloodLust gives 1 + 0.3 + 0.5 = 1.8. Unlike
			// move_speed, no floor at 0 is applied.
			float upRate = atk_speed_.Get() * atk_speedUpRate;
			float downRate = atk_speed_.Get() * atk_speedDownRate;

			float warriorAwakeAdd = 0;
			if (IsBuffExist(BuffType.BloodLust))
			{
				warriorAwakeAdd = atk_speed_.Get() * 0.5f;
			}

			return atk_speed_.Get() + upRate - downRate + warriorAwakeAdd;
		}
		set
		{
			atk_speed_.Set(value);
		}
	}

	public float atk_speedUpRate
	{
		get
		{
			// Boss_Fury, Buff_Speed and Awake read param2 here but param1 for attack, so one buff
			// can carry separate attack and speed amounts.
			return GetBuffParam(BuffType.Buff_AtkSpeed)
				+ GetBuffParam(BuffType.Boss_Fury, 2)
				+ GetBuffParam(BuffType.Buff_Speed, 2)
				+ GetBuffParam(BuffType.Awake, 2);
		}
	}

	public float atk_speedDownRate
	{
		get
		{
			return GetBuffParam(BuffType.Debuff_AtkSpeed)
				+ GetBuffParam(BuffType.Debuff_Speed, 2);
		}
	}
	#endregion

	#region MoveSpeed
	public float move_speed
	{
		get
		{
			float upRate = move_speed_.Get() * move_speedUpRate;
			float downRate = move_speed_.Get() * move_speedDownRate;

			// The base move speed is multiplied by the stored multiplier, but the buff terms scale
			// only by the multiplier. With base 2, multiplier 1 and Buff_MoveSpeed 0.5 the result
			// is 2 + 0.5 = 2.5.
			float movSpeed = base_move_speed * move_speed_.Get()
				+ upRate - downRate;

			// A slow larger than the speed clamps to 0 rather than going negative.
			if (movSpeed < 0) movSpeed = 0;

			return movSpeed;
		}
		set
		{
			move_speed_.Set(value);
		}
	}

	public float move_speedUpRate
	{
		get
		{
			return GetBuffParam(BuffType.Buff_MoveSpeed)
				+ GetBuffParam(BuffType.Buff_Speed)
				+ GetBuffParam(BuffType.Boss_Fury, 2)
				+ GetBuffParam(BuffType.Awake, 3);
		}
	}

	public float move_speedDownRate
	{
		get
		{
			return GetBuffParam(BuffType.Debuff_MoveSpeed)
				+ GetBuffParam(BuffType.Debuff_Speed);
		}
	}

	#endregion

	#region BaseMoveSpeed
	public float base_move_speed
	{
		get
		{
			return base_move_speed_.Get();
		}
		set
		{
			base_move_speed_.Set(value);
		}
	}
	#endregion

	public int maxhp
	{
		get
		{
			// Only the mode rate scales max HP, not buffs or the power-up rate, and the stored hp
			// is never scaled.
			float statusRate = 1.0f;
			if (ai_.IsMob())
			{
				sStatusRate bossRate = CharacterDataManager.GetBossRateData(ai_.data.bossType,
					SharedData.GetGameMode());
				statusRate *= bossRate.hp;
			}

			return CommonUtil.RoundToInt(maxhp_.Get() * statusRate);
		}
		set
		{
			maxhp_.Set(value);
		}
	}

	public float critical
	{
		get
		{
			// BloodLust or Awake forces a critical value of 100 whatever is stored.
			if (IsBuffExist(BuffType.BloodLust) || IsBuffExist(BuffType.Awake))
			{
				return 100.0f;
			}
			else
			{
				return critical_.Get();
			}
		}
		set
		{
			critical_.Set(value);
		}
	}

	public float criticalDamage
	{
		get
		{
			return criticalDamage_.Get();
		}
		set
		{
			criticalDamage_.Set(value);
		}
	}

	public float dodge
	{
		get
		{
			return dodge_.Get();
		}
		set
		{
			dodge_.Set(value);
		}
	}

	public float tenacity
	{
		get
		{
			return tenacity_.Get();
		}
		set
		{
			tenacity_.Set(value);
		}
	}

	public float penetration
	{
		get
		{
			return penetration_.Get();
		}
		set
		{
			penetration_.Set(value);
		}
	}

	#region Buffs

	/// <summary>
	/// Returns 0 when there is no buff manager or the buff is absent. A param of 1 selects param1,
	/// and any other value selects param2.
	/// </summary>
	private float GetBuffParam(BuffType buffType, int param = 1)
	{
		if (ai_._buffManager != null)
		{
			BuffData data = ai_._buffManager.GetBuffData(buffType);
			if (data == null)
				return 0.0f;

			if (param == 1)
			{
				return data.param1;
			}
			else
			{
				return data.param2;
			}
		}
		else
		{
			return 0.0f;
		}
	}

	private bool IsBuffExist( BuffType buffType )
	{
		if (ai_._buffManager != null)
		{
			return ai_._buffManager.IsExist(buffType);
		}
		return false;
	}

	#endregion
}
