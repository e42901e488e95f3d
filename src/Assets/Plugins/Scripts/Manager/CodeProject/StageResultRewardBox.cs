/*
 * Toggles a reward box between closed and open sprites and can fade in a light. OpenDisabled shows
 * an open box greyed to half brightness. Clicking sends SelectItem with this box to the parent.
 */
using UnityEngine;

public class StageResultRewardBox : MonoBehaviour {
    public UISprite boxSprite;
    public string openSpriteName;
    public string closeSpriteName;
    public UIButton button;
    public UISprite lightSprite;
    
    
    void Awake() {
        // Boxes start closed and unclickable until EnableButton is called.
        button.isEnabled = false;
        Close();
    }
    
    public void Open(bool showLight) {
		boxSprite.color = Color.white;
        boxSprite.spriteName = openSpriteName;
        boxSprite.MakePixelPerfect();
        
        if(showLight) {
			lightSprite.gameObject.SetActive(true);
			CommonUtil.ClearTweens(lightSprite.gameObject);
			// Fades the light from alpha 0 to 1 over 0.5 seconds, after clearing any earlier
			// tweens.
			CommonUtil.AddTweenAlpha(lightSprite.gameObject, 0, 1, 0.5f, 0);
        }
    }
    
    public void OpenDisabled() {
		this.Open(false);
	
		boxSprite.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
	}
    
    public void Close() {
        // Does not reset the colour; a greyed box stays grey until the next Open sets it back to
        // white.
        boxSprite.spriteName = closeSpriteName;
        boxSprite.MakePixelPerfect();
        lightSprite.gameObject.SetActive(false);
    }
    
    public void EnableButton(bool enable) {
        button.isEnabled = enable;
    }

    void OnClick() {
		this.transform.parent.SendMessage("SelectItem", this);
    }
}
