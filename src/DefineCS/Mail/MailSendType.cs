/// <summary>
/// Message send kinds. Values are explicit and partly out of order: JUST_MESSAGE 4, BINGO 9,
/// UNITE_EVENT 18 and RALLY 25 are declared last but fill gaps among the sequential values.
/// </summary>
public enum MessageSendType
{
    USER_MSG = 0,
    MISSION,
    SURVIVAL_REWARD,
    PVP_REWARD,
    FROM_GM = 5,
    MAX_LEVEL,
    URL,
    HONOR_PNT,
    LUCKBOX = 10,
    THEME_CLEAR,
    MARKET,
    FORTUNE_EVENT,
    BOSS_REWARD,
    SURVIVAL_PNT,
    PVP_PNT,

    FRIEND_NUM = 22,
    BUY_ACCUMULATE = 23,
    GOOGLEPLAY_QUESTS = 24,
    DANO_EVENT = 26,

    JUST_MESSAGE = 4, BINGO = 9, UNITE_EVENT = 18, RALLY = 25,
    ALL_RECEIVE = -1, ALL_RECEIVE_FPOINT = -2,	// readmessage?sn= 에 보내는 "모두 받기" (선물 / 우정 포인트)
}
