// 약점 테마: 이 테마의 캐릭터에게 맞으면 추가 데미지
[System.Serializable]
public class OppositeTheme
{
	public CharacterTheme theme = CharacterTheme.None;
	public float additianalDamageRate;
}
