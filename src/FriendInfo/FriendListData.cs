/// <summary>
/// Friend states, plus friend tabs where NONE is -1, plus invite reward steps valued 1, 10, 20, 30
/// and 40.
/// </summary>
public enum FRIEND_STATE
{
    NOT = 0,
    ISFRIEND,
    REQUEST,
    REQUESTED,
    ISFACEBOOK_FRIEND,
}

public enum FRIEND_TAB
{
    NONE = -1,
    FACEBOOK_FRIEND = 0,
    FRIEND,
    REQUESTED,
    INVITE,
}

public enum KAKAOFRIEND_INVITE_REWARD_NUM
{
    STEP_0 = 1,
    STEP_1 = 10,
    STEP_2 = 20,
    STEP_3 = 30,
    STEP_4 = 40,
}
