/// <summary>
/// Guide screen kinds are numbered 0 to 3. Link targets group by hundreds: 1 to 11 carry no mode
/// prefix, 101 and up are survivor, 201 and up are PvP, and 301 and up are boss.
/// </summary>
public enum GuideType
{
    GuideCharacter = 0,
    GuideBattleSurvivor,
    GuideBattleTeam,
    GuideBattleBoss
}

public enum GuideLinkType
{
    NONE = 0,
    CHARACTER_ENCHANT = 1,
    CHARACTER_MIX = 2,
    EQUIPMENT_EQUIP = 3,
    EQUIPMENT_ENCHAT = 4,
    CHANGE_ATTACK = 5,
    SKILL_ENCHANT = 6,
    SKILL_CHANAGE = 7,
    SOULSTONE = 8,
    BREAKLIMIT = 9,
    FUSION = 10,
    SUMMONS = 11,

    SURVIVOR_READY = 101,
    SURVIVOR_PLAY = 102,
    SURVIVOR_GOLDENBELL = 103,
    SURVIVOR_LEAGUE = 104,
    SURVIVOR_REWARD = 105,

    PVP_READY = 201,
    PVP_PLAY = 202,
    PVP_LEAGUE = 203,
    PVP_REWARD = 204,

    BOSS_READY = 301,
    BOSS_PLAY = 302,
    BOSS_EFFECT = 303,
    BOSS_LEAGUE = 304,
    BOSS_REWARD = 305,
}
