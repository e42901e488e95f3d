/// <summary>
/// Login platforms numbered 0 to 3, with Guest as the zero value.
/// </summary>
public enum LoginPlatform
{
    Guest = 0,
    GameCenter,
    GooglePlus,
    Facebook
}
