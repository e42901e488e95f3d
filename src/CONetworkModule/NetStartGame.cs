/// <summary>
/// Tutorial step numbers. Being const, each value is copied into callers at compile time, so
/// changing one needs every user rebuilt. Numbers are grouped by hundreds per tutorial and leave
/// gaps.
/// </summary>
public struct TutorialStep
{
    public const int TutorialStageStart = 1;
    public const int FirstAttackMove    = 6; // 공격하러 가요
    public const int ShortAttack        = 7; // 짧게 한번 누르기
    public const int FreeMove           = 8; // 자유이동
    public const int ShortAttack2       = 9; // 짧게 한번 누르기
    public const int LastMobMove        = 10; // 마지막 몹 잡으러 가요
    public const int BossShortAttack    = 11; // 보스전 단타로 때리기
    public const int BossShortAttackEnd = 12;
    public const int SkillOpen          = 16; // 스킬모드 활성화
    public const int TutorialStageSkill = 17; // 2.0 튜토리얼 스테이지 스킬 사용
    /// <summary>
    /// Declared before DiceStart but holds the larger number, 28 against 27, so declaration order
    /// is not step order.
    /// </summary>
    public const int TutorialStageReward= 28; // 스테이지 재도전
    public const int DiceStart          = 27;
    public const int NickNameReady      = 30; // 닉네임설정 준비
    public const int NickNameStart      = 31; // 닉네임설정 시작
    public const int NewDungeonStart    = 190;
    public const int NewDungeonEnd      = 191;


    /// <summary>
    /// Dungeon steps use the 200 range; 202 and 205 have no name between them.
    /// </summary>
    public const int DungeonStart = 200;
    public const int DungeonButton = 201;
    public const int DungeonRewardPopup = 203;      // 보상 나왔음
    public const int DungeonEnd = 204;
    public const int Stage1_1 = 206;
    public const int Stage1_1_End = 207;
    public const int TUTO_STAGE_1_1 = 210;

    public const int ReadyGachaStart = 302;
    public const int ReadyGachaShopButton = 303;
    public const int ReadyGachaEnd = 304;      // 캐릭터 추가
    public const int CharacterStart = 305;     // 캐릭터 클릭 시작
    public const int CharacterGotoManage = 306;// 캐릭터 정보 버튼 누르기
       
    public const int FriendHelpStart = 308;    // 조력자 선택.
    public const int FriendHelpSelect = 309;   // 조력자 선택.

    public const int ShopGachaStart = 401;
    public const int ShopGachaBuy = 402;
    public const int ShopGachaBuyButton = 403;

    public const int CharacterJoinStart = 500;
    public const int CharacterJoinButtonSelect = 501;
    public const int CharacterJoinSelect = 502;
    public const int CharacterJoinEnd = 503;

    public const int TutorialReward_Start = 504;
    public const int TutorialReward = 505;
    public const int EquipmentStart       = 506;
    public const int EquipmentPopupOpen   = 507;
    
    public const int CharacterOrderStart = 520;
    public const int CharacterOrderButtonSelect = 521;
    public const int CharacterOrderSelect = 522;
    public const int CharacterOrderEnd = 523;

    public const int GrowthStartInInfo = 550; // 성장 시스템 강화 유도
    public const int GrowthStartInGame = 551; // 성장 시스템 상점 유도
    public const int GrowthStartGotoEnchance = 552; // 성장 시스템 강화 유도

    /// <summary>
    /// Enchant steps are not consecutive; numbers such as 601 and 604 have no name.
    /// </summary>
    public const int NewEnchantReady                = 598;
    public const int NewEnchantReadyEnd = 599;
    public const int NewEnchantStart                = 600;
    public const int NewEnchantPointMaterials       = 602;
    public const int NewEnchantPointMaterials2      = 603;
    public const int NewEnchantPointEnhance         = 605;
    public const int NewEnchantEnd                  = 607;

    /// <summary>
    /// NewEvolveReady to NewEvolveEnd spans 608 to 709, with EvolveStart at 700 inside it.
    /// </summary>
    public const int NewEvolveReady = 608;
    public const int NewEvolveReadyCharInfo = 609; // CHARACTER 정보 화면이면 
    public const int NewEvolveReadyEnd = 610;
    public const int EvolveStart                    = 700;
    public const int EvolvePointComposeMaterials    = 702;
    public const int EvolvePointEvolveMaterials     = 705;
    public const int EvolvePointEvole               = 707;
    public const int NewEvolveEnd = 709;

    public const int EquipmentReady                 = 710;
    public const int NewEquipmentStart              = 711;
    public const int NewEquipmentEquip              = 712;
    public const int NewEquipmentClose              = 713;
    public const int NewEquipmentEnd              = 714;

    
    //핀볼 튜토리얼 관련
    public const int PinballSeeCharacter            = 750;
    public const int PinballSeeEquip                = 751;
    public const int PinballSeeShop                 = 752; 
    public const int PinballEnd                     = 753; 


	// TUTORIAL_ TYPE 별로 튜토리얼 단계 (01-PvP, 02-설정단계, 03-서바이벌, 04-보스, 100-미보유캐릭터이용)
    public const int PVP_START = 801;
    public const int PVP_END = 803;
    public const int PVP_HELP_END = 804;
    public const int SURVIVOR_END = 852;
    public const int BOSS_END = 862;

	// 80~199는 전면 수정을 전제하여 1000~ 재배정을 한다.
    public const int FriendStart                    = 900;
	public const int TabGameFriends					= 904;// 친구 리스트를 보여준다.
	public const int TabMakeFriends					= 905;// 다른 친구를 찾는다.

    public const int AUTO_START = 1000;     // 자동 시작
    public const int AUTO_END = 1001;       // 자동 시작 끝
    public const int TAG_START = 1010;
}
