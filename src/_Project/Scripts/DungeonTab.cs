/*
 * Controls one theme tab. The hell tab (theme 6) hides itself unless hell is open. Activating a
 * tab reports its theme to eventListener through ClickTab, then shows or hides a tooltip based on
 * its lock state.
 */
using UnityEngine;

public class DungeonTab : MonoBehaviour {
	public int themeIndex;
	public GameObject eventListener;
	public bool locked;
	
	void Start() {
		gameObject.SetActive(themeIndex != 6 || UnlockManager.isOpenHell());
	}
	
	void OnActivate(bool isActivate) {
		if(isActivate) {
			eventListener.SendMessage("ClickTab", themeIndex, SendMessageOptions.DontRequireReceiver);
			
			Vector3 position = transform.localPosition;
			TextAnchor tooltipAnchor = TextAnchor.UpperCenter;
			// Tab 5 shifts the tooltip 30 units left; tabs from 6 on shift it 62 units right and
			// anchor it at its upper right.
			if( themeIndex == 5 ) position.x -= 30;
			if( themeIndex >= 6 ) {
				tooltipAnchor = TextAnchor.UpperRight;
				position.x += 62;
			}
			position = transform.parent.TransformPoint(position);
			
			if(locked) {
				if(themeIndex == 6 && !UnlockManager.isOpenHell()) {					
					TooltipUI.Show(Localization.Localize("KB_LOBBY1"), string.Empty, position.x, position.y, 0, tooltipAnchor, 3);
				} else {
					TooltipUI.Show(Localization.Localize("LOBBY33"), string.Empty, position.x, position.y, 0, tooltipAnchor, 3);
				}
			} else if(themeIndex == 6) {
				if(UnlockManager.isOpenHell()) {
					TooltipUI.Show(Localization.Localize("LOBBY37"), string.Empty, position.x, position.y, 0, tooltipAnchor, 3);
				} else {
					TooltipUI.Show(Localization.Localize("KB_LOBBY1"), string.Empty, position.x, position.y, 0, tooltipAnchor, 3);
				}	
			}else {
				// Unlocked regular tabs only hide any open tooltip.
				TooltipUI.Hide();	
			}			
		}
	}
}
