// 로그인 방식 (PlayerPrefs "LOGIN_PLATFORM")
public enum Platform
{
	Guest = 0,
	WeChat,
	QQ,
	GoogleOrGameCenter,
}
