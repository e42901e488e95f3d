/// <summary>
/// Three private string fields named after NOtificationStringTag's three push tags.
/// </summary>
public struct NotificationString
{
    string FRIEND_PUSH;
    string FACEBOOK_PUSH;
    string RANDOM_EVENT_PUSH;
}
