/*
 * Listens for theme-tab events and, when a different theme is chosen, stores it in
 * HistoryMain.curTheme, rebuilds the child HistoryThemeSlot for that theme, and scrolls the parent
 * grid back to its start.
 */
using UnityEngine;
using LitJson;

using Rappelz;

public class HistoryList : MonoBehaviour
{
	public UIPanel panel;

	int updateCount_ = 0;

	void Start()
	{
		SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_OPEN_HISTORY_TAB, gameObject, "OnSelectThemeTab");
	}

	void LateUpdate()
	{
		if (updateCount_ > 0)
		{
			if ((--updateCount_) == 0)
			{
				panel.widgetsAreStatic = true;
			}
		}
	}


	public void UpdateUI() 
	{
		var slot = gameObject.GetComponentInChildren<HistoryThemeSlot>();
		if (slot)
		{
			slot.gameObject.SetActive(true);
			slot.UpdateUI(HistoryMain.curTheme);
		}
	}

	void OnSelectThemeTab(CustomEventObj evt) 
	{
		CharacterTheme theme = (CharacterTheme)(int)evt.arguments["CharacterTheme"];
		// Choosing the theme that is already current is ignored, so the list is neither rebuilt
		// nor scrolled.
		if(HistoryMain.curTheme != theme)
		{
			HistoryMain.curTheme = theme;

			UpdateUI();

			UIGrid grid = this.transform.parent.GetComponent<UIGrid>();

			if(grid)
			{
				grid.ScrollTo(0);
			}
		}
	}
}
