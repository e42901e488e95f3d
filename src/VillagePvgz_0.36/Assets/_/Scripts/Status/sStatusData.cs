/*
 * Holds one set of combat stats. Each stat is kept in an NmssSvInt or NmssSvFloat wrapper and is
 * read or written only through Get and Set behind a property. Clone produces a separate instance
 * with the same values.
 */
using NMSSSV;
using System;
using UnityEngine;
public class sStatusData : ICloneable
{
	private NmssSvInt atk_ = new NmssSvInt(0);

	private NmssSvInt def_ = new NmssSvInt(0);

	private NmssSvInt hp_ = new NmssSvInt(0);

	private NmssSvFloat cri_ = new NmssSvFloat(0f);

	/// <summary>
	/// atk_speed and base_move_speed start at 1; every other stat starts at 0.
	/// </summary>
	private NmssSvFloat atk_speed_ = new NmssSvFloat(1f);

	private NmssSvFloat criDamage_ = new NmssSvFloat(0f);

	private NmssSvFloat dodge_ = new NmssSvFloat(0f);

	private NmssSvFloat tenacity_ = new NmssSvFloat(0f);

	private NmssSvFloat penetration_ = new NmssSvFloat(0f);

	private NmssSvFloat base_move_speed_ = new NmssSvFloat(1f);

	public int atk
	{
		get
		{
			return this.atk_.Get();
		}
		set
		{
			this.atk_.Set(value);
		}
	}

	public int def
	{
		get
		{
			return this.def_.Get();
		}
		set
		{
			this.def_.Set(value);
		}
	}

	public int hp
	{
		get
		{
			return this.hp_.Get();
		}
		set
		{
			this.hp_.Set(value);
		}
	}

	public float cri
	{
		get
		{
			return this.cri_.Get();
		}
		set
		{
			this.cri_.Set(value);
		}
	}

	public float atk_speed
	{
		get
		{
			return this.atk_speed_.Get();
		}
		set
		{
			this.atk_speed_.Set(value);
		}
	}

	public float criDamage
	{
		get
		{
			return this.criDamage_.Get();
		}
		set
		{
			this.criDamage_.Set(value);
		}
	}

	public float dodge
	{
		get
		{
			return this.dodge_.Get();
		}
		set
		{
			this.dodge_.Set(value);
		}
	}

	public float tenacity
	{
		get
		{
			return this.tenacity_.Get();
		}
		set
		{
			this.tenacity_.Set(value);
		}
	}

	public float penetration
	{
		get
		{
			return this.penetration_.Get();
		}
		set
		{
			this.penetration_.Set(value);
		}
	}

	public float base_move_speed
	{
		get
		{
			return this.base_move_speed_.Get();
		}
		set
		{
			this.base_move_speed_.Set(value);
		}
	}

	/// <summary>
	/// The new object's field initializers create fresh wrappers, and the initializer copies all
	/// ten values through the setters. The clone therefore holds its own wrapper instances rather
	/// than sharing this object's.
	/// </summary>
	public object Clone()
	{
		return new sStatusData
		{
			atk = this.atk,
			def = this.def,
			hp = this.hp,
			cri = this.cri,
			atk_speed = this.atk_speed,
			criDamage = this.criDamage,
			dodge = this.dodge,
			tenacity = this.tenacity,
			penetration = this.penetration,
			base_move_speed = this.base_move_speed
		};
	}
}
