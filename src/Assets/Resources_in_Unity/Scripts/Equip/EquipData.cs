/*
 * Holds one equipment entry's table values and turns its up to two abilities into localized text.
 * The two ability amounts live inside `NmssSvInt` wrappers and are read and written through
 * `Get`/`Set`. `description` formats the raw amounts. `Desc` passes each amount through
 * `EquipmentEnchantFunc.GetValue` together with an enchant level and the item's grade. The icon
 * path is built from `icon`, and the texture is loaded from the asset bundle on every read.
 */
using UnityEngine;

public class EquipData
{
	public int id;
	public string icon;
	public int cate1;
	public int cate2;
	public int grade;
	public int price;
	public EquipmentCategory mainCategory;
	public int subCategory;
	public EquipAbilityType type1;
	public EquipAbilityType type2;
	public string tooltip;

	private string		name_;
	public	string		desc;
	
	/// <summary>
	/// The amounts exist only inside these wrappers; the `value1`/`value2` properties are the only
	/// way in or out.
	/// </summary>
	private NMSSSV.NmssSvInt value1_ = new NMSSSV.NmssSvInt(0);
	private NMSSSV.NmssSvInt value2_ = new NMSSSV.NmssSvInt(0);

	public int value1
	{
		get { return value1_.Get(); }
		set { value1_.Set(value); }
	}

	public int value2
	{
		get { return value2_.Get(); }
		set { value2_.Set(value); }
	}
	
	public string name	{
		get
		{
			return name_;
		}
		set
		{
			name_ = value;
		}
	}
	
	/// <summary>
	/// Each ability uses the localized format under the key "EQUIPABIL" plus the enum's integer
	/// value, for example type1 = 3 gives "EQUIPABIL3" formatted with value1. If only type2 is set,
	/// the text begins with " / ".
	/// </summary>
	public string description
	{
		get
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder(128);
			if (type1 != EquipAbilityType.None)
				sb.AppendFormat(Localization.Localize("EQUIPABIL" + (int)type1), value1);
			if (type2 != EquipAbilityType.None)
			{
				sb.Append(" / ");
				sb.AppendFormat(Localization.Localize("EQUIPABIL" + (int)type2), value2);
			}
			
			return sb.ToString();
		}
	}
	
	public static string Desc(InventoryData data)
	{
		return Desc(data.data, data.enchant_lv);
	}
	
	/// <summary>
	/// Same layout as `description`, but each amount is first scaled by enchant level and grade.
	/// With the default level of 0, `GetValue` still runs.
	/// </summary>
	public static string Desc(EquipData data, int enchantLevel = 0)
	{
		EquipAbilityType type1 = data.type1;
		EquipAbilityType type2 = data.type2;

		System.Text.StringBuilder sb = new System.Text.StringBuilder(128);
		if (type1 != EquipAbilityType.None)
			sb.AppendFormat(Localization.Localize("EQUIPABIL" + (int)type1),  
			                EquipmentEnchantFunc.GetValue (type1, data.value1, enchantLevel, data.grade));
		if (type2 != EquipAbilityType.None)
		{
			sb.Append(" / ");
			sb.AppendFormat(Localization.Localize("EQUIPABIL" + (int)type2), 
			                EquipmentEnchantFunc.GetValue (type2, data.value2, enchantLevel, data.grade));
		}
		

		
		return sb.ToString();		
	}

	public string iconpath	{
		get
		{
			// For example, icon "a01" gives "ui/equipIcons/a01.png".
			return "ui/equipIcons/" + icon + ".png";
		}
	}
	
	public Texture iconTexture {
		get
		{
			// A new `Load` call on each access. `as` yields null when the loaded object is not a
			// `Texture`.
			return AssetBundleLoader.Load(iconpath, typeof(Texture)) as Texture;
		}
	}

	public bool isWeapon
	{
		get
		{
			return mainCategory == EquipmentCategory.Weapon;
		}
	}

	public bool isArmor
	{
		get
		{
			return mainCategory == EquipmentCategory.Armor;
		}
	}

	public bool isNecklace
	{
		get
		{
			return mainCategory == EquipmentCategory.Necklace;
		}
	}

	public bool isRing
	{
		get
		{
			return mainCategory == EquipmentCategory.Ring;
		}
	}
	
	public bool isNonEquippable
	{
		get
		{
			// Values 1 to 4 count as equippable; only values strictly above 4 return true.
			return cate1 > 4;
		}
	}
	
	public bool isLegendary
	{
		get
		{
			// Returns false for every item whatever its fields hold.
			return false;
		}
	}
}
