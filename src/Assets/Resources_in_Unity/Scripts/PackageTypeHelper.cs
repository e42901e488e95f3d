/*
 * Classifies shop item ids by fixed lists of numbers.
 */
using UnityEngine;

public static class PackageTypeHelper
{
	public static bool IsEventPackShopItem(int id)
	{
		// Only these four ids match; every other id returns false.
		if (id == 206 || id == 207 || id == 208 || id == 210)
			return true;

		return false;
	}

	public static bool IsNewbiePackShopItem(int id)
	{
		switch (id)
		{
		case 201:
		case 205:
		case 209:
			return true;
		default:
			return false;
		}
	}
}
