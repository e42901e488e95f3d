/*
 * Models a character in two forms. CharacterDataTool is a serializable snapshot of plain ints that
 * stores level directly. CharacterData keeps its stored values in NmssSv wrappers behind get/set
 * properties and derives the rest. Each equipment slot has a stored item id, a stored enchant
 * level and an inventory serial (isn), and the getters choose between the stored value and a
 * FriendManager lookup by that serial. Grade, max grade, evolve id, name, attack type and price
 * are read from CharacterDataManager by character id on every access, and level is computed from
 * exp, so none of them is cached.
 */
using System;
using NMSSSV;

[Serializable]
public class CharacterDataTool
{
	public int character;
	public int level;
	public int enchant_lv;
	public int weapon_item_id;
	public int weapon_enchant_lv;
	public int armor_item_id;
	public int armor_enchant_lv;
	public int necklace_item_id;
	public int necklace_enchant_lv;
	public int ring_item_id;
	public int ring_enchant_lv;
	public StrategyType strategyType;
	public CharacterDataTool()
	{
	}
}

public class CharacterData
{
	public StrategyType strategyType;
	public int randomSeed;
	public bool isNew;
	private NMSSSV.NmssSvInt csn_ = new NMSSSV.NmssSvInt(0);
	private NMSSSV.NmssSvInt character_ = new NMSSSV.NmssSvInt(0);
	private NMSSSV.NmssSvInt exp_ = new NMSSSV.NmssSvInt(0);
	private NMSSSV.NmssSvInt enchant_lv_ = new NMSSSV.NmssSvInt(0);
	private NMSSSV.NmssSvInt weapon_item_id_ = new NMSSSV.NmssSvInt(0);
	private NMSSSV.NmssSvInt armor_item_id_ = new NMSSSV.NmssSvInt(0);
	private NMSSSV.NmssSvInt necklace_item_id_ = new NMSSSV.NmssSvInt(0);
	private NMSSSV.NmssSvInt ring_item_id_ = new NMSSSV.NmssSvInt(0);
	/// <summary>
	/// Stored enchant levels. A getter returns one of these only while the matching isn is 0.
	/// </summary>
	private NMSSSV.NmssSvInt _weapon_enchant_lv = new NMSSSV.NmssSvInt(0);
	private NMSSSV.NmssSvInt _armor_enchant_lv = new NMSSSV.NmssSvInt(0);
	private NMSSSV.NmssSvInt _necklace_enchant_lv = new NMSSSV.NmssSvInt(0);
	private NMSSSV.NmssSvInt _ring_enchant_lv = new NMSSSV.NmssSvInt(0);
	/// <summary>
	/// Inventory serials that link each slot to an owned item. A value of 0 means no link, and the
	/// enchant getters then fall back to the stored levels.
	/// </summary>
	private NMSSSV.NmssSvLong weapon_isn_ = new NMSSSV.NmssSvLong(0);
	private NMSSSV.NmssSvLong armor_isn_ = new NMSSSV.NmssSvLong(0);
	private NMSSSV.NmssSvLong necklace_isn_ = new NMSSSV.NmssSvLong(0);
	private NMSSSV.NmssSvLong ring_isn_ = new NMSSSV.NmssSvLong(0);

	public int csn
	{
		get
		{
			return csn_.Get();
		}
		set
		{
			csn_.Set(value);
		}
	}

	public int character
	{
		get
		{
			return character_.Get();
		}
		set
		{
			character_.Set(value);
		}
	}

	public int exp
	{
		get
		{
			return exp_.Get();
		}
		set
		{
			exp_.Set(value);
		}
	}

	public int enchant_lv
	{
		get
		{
			return enchant_lv_.Get();
		}
		set
		{
			enchant_lv_.Set(value);
		}
	}

	public int weapon_item_id
	{
		get
		{
			// A nonzero stored id wins, and only a stored 0 falls through to a lookup by
			// weapon_isn. With id 0 and isn 5, the result is FindInventoryItemId(5). The armor,
			// necklace and ring getters follow the same rule.
			if (weapon_item_id_.Get() != 0)
				return weapon_item_id_.Get();

			return FriendManager.FindInventoryItemId(weapon_isn);
		}
		set
		{
			weapon_item_id_.Set(value);
		}
	}

	public int armor_item_id
	{
		get
		{
			if (armor_item_id_.Get() != 0)
				return armor_item_id_.Get();

			return FriendManager.FindInventoryItemId(armor_isn);
		}
		set
		{
			armor_item_id_.Set(value);
		}
	}

	public int necklace_item_id
	{
		get
		{
			if (necklace_item_id_.Get() != 0)
				return necklace_item_id_.Get();

			return FriendManager.FindInventoryItemId(necklace_isn);
		}
		set
		{
			necklace_item_id_.Set(value);
		}
	}
	public int ring_item_id
	{
		get
		{
			if (ring_item_id_.Get() != 0)
				return ring_item_id_.Get();

			return FriendManager.FindInventoryItemId(ring_isn);
		}
		set
		{
			ring_item_id_.Set(value);
		}
	}

	public int weapon_enchant_lv
	{
		get
		{
			long isn = weapon_isn_.Get();
			// This is the opposite priority to the item id getters. A nonzero isn makes the
			// inventory record authoritative and ignores the setter's value, and a missing record
			// gives 0 rather than the stored level. For example, isn 7 with stored level 3 and no
			// record gives 0. The other three slots work the same way.
			if (isn != 0)
			{
				InventoryData invenData = FriendManager.FindInventoryItem(isn);
				if (invenData != null)
					return invenData.enchant_lv;
				return 0;
			}
			return _weapon_enchant_lv.Get();
		}
		set
		{
			_weapon_enchant_lv.Set(value);
		}
	}

	public int armor_enchant_lv
	{
		get
		{
			long isn = armor_isn_.Get();
			if (isn != 0)
			{
				InventoryData invenData = FriendManager.FindInventoryItem(isn);
				if (invenData != null)
					return invenData.enchant_lv;
				return 0;
			}
			return _armor_enchant_lv.Get();
		}
		set
		{
			_armor_enchant_lv.Set(value);
		}
	}

	public int necklace_enchant_lv
	{
		get
		{
			long isn = necklace_isn_.Get();
			if (isn != 0)
			{
				InventoryData invenData = FriendManager.FindInventoryItem(isn);
				if (invenData != null)
					return invenData.enchant_lv;
				return 0;
			}
			return _necklace_enchant_lv.Get();
		}
		set
		{
			_necklace_enchant_lv.Set(value);
		}
	}

	public int ring_enchant_lv
	{
		get
		{
			long isn = ring_isn_.Get();
			if (isn != 0)
			{
				InventoryData invenData = FriendManager.FindInventoryItem(isn);
				if (invenData != null)
					return invenData.enchant_lv;
				return 0;
			}
			return _ring_enchant_lv.Get();
		}
		set
		{
			_ring_enchant_lv.Set(value);
		}
	}

	public long weapon_isn
	{
		get
		{
			return weapon_isn_.Get();
		}
		set
		{
			weapon_isn_.Set(value);
		}
	}

	public long armor_isn
	{
		get
		{
			return armor_isn_.Get();
		}
		set
		{
			armor_isn_.Set(value);
		}
	}

	public long necklace_isn
	{
		get
		{
			return necklace_isn_.Get();
		}
		set
		{
			necklace_isn_.Set(value);
		}
	}

	public long ring_isn
	{
		get
		{
			return ring_isn_.Get();
		}
		set
		{
			ring_isn_.Set(value);
		}
	}

	public int grade
	{
		get 
		{
			return CharacterDataManager.GetCharacterGrade(character);
		}
	}

	public int maxGrade
	{
		get
		{
			return CharacterDataManager.GetCharacterMaxGrade(character);
		}
	}

	public int evolveID
	{
		get
		{
			return CharacterDataManager.GetCharacterEvolveID(character);
		}
	}

	public int level
	{
		get
		{
			return CharacterDataManager.GetLevel(exp, character);
		}

		// Level is not stored: setting it writes exp as GetMaxExpByLevel(value - 1, grade), so
		// setting level 5 stores the value for level 4. grade is derived from character, so
		// character must be set before level.
		set
		{
			int maxExp = CharacterDataManager.GetMaxExpByLevel(value - 1, this.grade);
			exp = maxExp;
		}
	}

	public string name
	{
		get 
		{
			return CharacterDataManager.GetCharacterName(character);
		}
	}

	public AttackType attackType
	{
		get
		{
			return CharacterDataManager.GetAttackType(this.character);
		}
	}

	public int price
	{
		get
		{
			return CharacterDataManager.GetCharacterPrice(this.character);
		}
	}
}
