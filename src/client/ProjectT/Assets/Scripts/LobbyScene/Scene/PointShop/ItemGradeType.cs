// 포인트 상점 아이템 등급(PointShopData.grade, LeagueGrade)의 다른 이름
public static class ItemGradeType
{
	public const LeagueGrade None = LeagueGrade.None;
}
