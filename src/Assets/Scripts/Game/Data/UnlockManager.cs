// 서버(로그인 정보)가 알려주는 컨텐츠 오픈 상태
public static class UnlockManager
{
	public static bool unlock_pvp = false;					// open_pvp
	public static bool unlock_boss = false;					// open_boss
	public static int unlock_stage = 0;						// open_stage : 플레이 가능한 마지막 스테이지
	public static int invite_reward_character = 0;			// invite_reward_monster
	public static bool unlock_ultimateEnchant = false;		// open_ultimate_enchant
	public static int mob_grade_max = CharacterDataManager.MAX_GRADE;	// max_monster_grade
	public static bool only_pvp_newbie = false;				// only_pvp_newbie
	public static bool unlock_accessory = false;			// open_accessory
	public static bool unlock_chat = false;					// open_chat
	public static bool unlock_theme_clear_reward = false;	// open_theme_clear_reward
	public static bool unlock_pay = false;					// unlock_pay
	public static bool event_fortune = false;				// event_fortune

	public static int getMaxUnlockStage()
	{
		return unlock_stage;
	}

	// 열려있는 마지막 스테이지 이상인가 (다음 스테이지 없음)
	public static bool isMaxUnlockStage(int stageIndex)
	{
		return stageIndex >= unlock_stage;
	}

	public static int getMobGradeMax()
	{
		return mob_grade_max;
	}

	// 헬(영웅 테마) 던전은 열린 스테이지가 영웅 테마까지 닿아야 열린다.
	public static bool isOpenHell()
	{
		return unlock_stage / 10000 >= (int)StageTheme.Hero;
	}

	public static bool isOpenBoss()
	{
		return unlock_boss;
	}

	public static bool isOpenPVP()
	{
		return unlock_pvp;
	}

	public static bool isOpenAccessory()
	{
		return unlock_accessory;
	}

	public static bool isOnlyPVPNewbie()
	{
		return only_pvp_newbie;
	}
}
