// ConfigUI.bgm 설정 값 (PlayerPrefs "bgm"): 0 이면 배경음을 켠다.
public enum Bgm
{
	ON = 0,
	OFF = 1,
}
