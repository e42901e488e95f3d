/*
 * Gathers fixed integer IDs as static readonly fields of CharacterId for other code to read by
 * name; TutorialTargetEnchant and TutorialTargetEvolve both hold 2.
 */
using UnityEngine;

public static class CharacterId
{
	public static readonly int NextdayLoginReward = 5;
	public static readonly int TutorialComposeTarget = 1007;
	public static readonly int TutorialComposeReward = 1014;

	public static readonly int TutorialTargetEnchant = 2;

	public static readonly int TutorialTargetEvolve = 2;

	public static readonly int TutorialTargetCompose = 1118;

	public static readonly int TutorialEnchant = 1000;

	public static readonly int TutorialTargetEquipment = 175;
}
