/// GCS 에서 각 기능을 구별짓기 위해 넣어준 roamingState 값들입니다.
/// 기존의 어뷰징 제재 기능 / 게임 시작시, 난입 기능에 대하여 구별짓기 위해 사용합니다.
public enum GAME_MODE
{
    /// <summary>
    /// Values 0 to 6 follow declaration order; eGAMEMODE_TYPE below numbers modes differently, with
    /// PVP at 0.
    /// </summary>
    SURVIVOR = 0,
    PVP,
    BOSS,
    PVPNEWBIE,
    VALENTINE_SEND,
    VALENTINE_RCV,
    GUILDBATTLE,
}

internal enum eGAMEMODE_TYPE
{
    eGAMEMODE_PVP = 0,
    eGAMEMODE_SURVIVAL,
    eGAMEMODE_BOSS,
    eGAMEMODE_END
};
