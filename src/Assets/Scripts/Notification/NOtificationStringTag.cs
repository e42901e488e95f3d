/// <summary>
/// Push notification tags 0 to 2: friend, Facebook and random event.
/// </summary>
public enum NOtificationStringTag
{
    FRIEND_PUSH = 0,
    FACEBOOK_PUSH,
    RANDOM_EVENT_PUSH,
}
