/*
 * On click, opens the battle guide at the configured page, mapping each of three guide types to a
 * guide category. Any other guide type does nothing.
 */
using UnityEngine;

public class GuideButton : MonoBehaviour
{
	public GuideType _guideType;
	public int _openPageNumber = 1;
	
	void OnClick()
	{
		switch(_guideType)
		{
			case GuideType.GuideBattleSurvivor:
				GuideBattle.Show(GuideBattle.Category.BattleSuvivor, _openPageNumber);
				break;
			case GuideType.GuideBattleTeam:
				GuideBattle.Show(GuideBattle.Category.BattleTeam, _openPageNumber);
				break;
			case GuideType.GuideBattleBoss:
				GuideBattle.Show(GuideBattle.Category.BattleBoss, _openPageNumber);
				break;
		}
	}
}
