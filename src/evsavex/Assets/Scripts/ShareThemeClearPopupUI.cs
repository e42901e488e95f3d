/*
 * Popup shown after a stage theme is cleared: Show takes the newly opened theme, displays the
 * sprite of the theme before it, and closing re-activates the given unlock panel.
 */
using UnityEngine;

public class ShareThemeClearPopupUI : AbstractPopupUI<ShareThemeClearPopupUI>
{
	public UISprite themeSprite;

	private StageTheme clearedTheme_;
	private DungeonUnlockPanel unlockPanel_;

	public static void Show( StageTheme openedTheme, DungeonUnlockPanel unlockPanel )
	{
		instance.OnShow( openedTheme, unlockPanel );
	}
	
	private void OnShow( StageTheme openedTheme, DungeonUnlockPanel unlockPanel )
	{
		base.OnShow();
		// E.g. an opened theme with value 3 gives cleared theme 2, and onShare adds 1 back, so its
		// URL ends in "3.png".
		clearedTheme_ = (StageTheme)((int)openedTheme - 1);
		unlockPanel_ = unlockPanel;
		themeSprite.spriteName = CommonUtil.GetThemeSpriteName( (int)clearedTheme_ );
	}
	
	protected override void OnClose()
	{
		base.OnClose();
		unlockPanel_.gameObject.SetActive( true );
	}
	
	private void onShare( ShareHandler shareCallback )
	{
		shareCallback.onShareCallback( Localization.Localize("SHARE2"),
			PatchSystem.base_url + "SNS/theme/" + ((int)clearedTheme_ + 1) + ".png");
	}
}
