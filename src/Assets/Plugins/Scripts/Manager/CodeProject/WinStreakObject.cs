using UnityEngine;

// PvP 결과 화면의 연승 도장 (10, 20, ... 연승)
public class WinStreakObject : MonoBehaviour
{
	public UILabel streakLabel;
	public UISprite stampSprite;
	public string stampSpritePrefix = "stamp_winstreak_";	// + 연승 수

	public void SetStreak(int streak)
	{
		streakLabel.text = CommonUtil.GetNumFromLanguage(streak);
		stampSprite.spriteName = stampSpritePrefix + streak;
		stampSprite.MakePixelPerfect();
	}
}
