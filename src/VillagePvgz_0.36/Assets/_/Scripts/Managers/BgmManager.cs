/*
 * Maps each BgmIndex value to a music file name and loads that clip through
 * AudioManager.GetBGMAudioClip.
 */
using UnityEngine;

public class BgmManager
{
	public enum BgmIndex : int
	{
		Nature         = 0,
		Swamp          = 1,
		Dark           = 2,
		Fire           = 3,
		Star           = 4,
		HeroNature     = 5,
		HeroSwamp      = 6,
		HeroDark       = 7,
		HeroFire       = 8,
		HeroStar       = 9,
		StageBoss      = 10,
		Event          = 11,
		Event2         = 12,
		Battle         = 13,
		PVP            = 14,
		VSBoss         = 15,
		EventExo		= 16,
		EventExoBoss	= 17,
		EventDano		= 18,
		WEEKBoss		= 19,
		WEEK_BGM		= 20,

		// 스테이지 전투: 테마의 일반 단계는 테마 곡, 마지막(보스) 단계는 보스 곡
		BattleSwamp = Swamp, BattleDarkness = Dark, BattleFire = Fire, BattleLight = Star, BattleDaily = Battle,
		/// <summary>
		/// Every BATTLE_NORMAL alias and BATTLE_DAILY equal StageBoss (10), so all of them resolve
		/// to the same path entry.
		/// </summary>
		BATTLE_NORMAL_01 = StageBoss, BATTLE_NORMAL_02 = StageBoss, BATTLE_NORMAL_03 = StageBoss, BATTLE_NORMAL_04 = StageBoss, BATTLE_NORMAL_05 = StageBoss, BATTLE_DAILY = StageBoss,
	}
	
	/// <summary>
	/// Indexed by the enum's integer value, so the order must match BgmIndex exactly: 21 names for
	/// values 0 to 20. The names already end in .ogg.
	/// </summary>
	private static readonly string[] _bgmPath = new string[] {
		"stage_bgm_nature.ogg",
		"stage_bgm_swamp.ogg",
		"stage_bgm_dark.ogg",
		"stage_bgm_fire.ogg",
		"stage_bgm_star.ogg",
		"stage_bgm_hero_01.ogg",
		"stage_bgm_hero_02.ogg",
		"stage_bgm_hero_03.ogg",
		"stage_bgm_hero_04.ogg",
		"stage_bgm_hero_05.ogg",
		"stage_bgm_BOSS.ogg",
		"stage_bgm_christmas.ogg",
		"stage_bgm_christmas_hard.ogg",
		"stage_bgm_battle.ogg",
		"stage_bgm_PVP.ogg",
		"Stage_BGM_VSBoss.ogg",
		"stage_bgm_exo_gen.ogg",
		"stage_bgm_exo_boss.ogg",
		"stage_bgm_dano.ogg",
		"stage_bgm_week_boss.ogg",
		"stage_bgm_week_gen.ogg"
	};

	public static AudioClip GetBgmClip(BgmIndex bgmIdx)
	{
		// An index outside 0 to 20 makes the array access throw IndexOutOfRangeException.
		return AudioManager.GetBGMAudioClip(_bgmPath[(int)bgmIdx]);
	}
}
