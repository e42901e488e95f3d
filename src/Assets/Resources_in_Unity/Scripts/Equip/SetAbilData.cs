/*
 * Holds one set-bonus row: lists of weapon and armor ids, plus up to two abilities whose amounts
 * are kept in `NmssSvInt` wrappers. `desc` renders the abilities as localized text.
 */
using UnityEngine;
using System.Collections.Generic;

public class SetAbilData
{
	public int id;
	public string icon;
	public List<int> weapons = new List<int>();
	public List<int> armors = new List<int>();
	public EquipAbilityType type1;
	public EquipAbilityType type2;

	private string		name_;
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
	
	public string name
	{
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
	/// Joins the formatted abilities with " / ". When only type2 is set, the result starts with " /
	/// ", and when both are None it is empty.
	/// </summary>
	public string desc
	{
		get
		{
			string s = string.Empty;
			if (type1 != EquipAbilityType.None)
				s += string.Format(Localization.Localize("EQUIPABIL" + (int)type1), value1);
			if (type2 != EquipAbilityType.None)
				s += " / " + string.Format(Localization.Localize("EQUIPABIL" + (int)type2), value2);
			return s;
		}
	}	
}
