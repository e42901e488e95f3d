/*
 * Redraws the battle guide at its page number whenever it becomes active.
 */
using UnityEngine;

public class GuideBattlePageButton : MonoBehaviour
{
	public UITexture _textureGuide;
	public int _pageNumber;

	void OnActivate(bool active)
	{
		if (!active)
			return;

		GuideBattle.UpdateBattleGuideUI(_pageNumber);
	}
}
