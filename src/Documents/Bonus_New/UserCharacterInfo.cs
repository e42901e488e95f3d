/*
 * Character info panel that listens for UI_CLICK_CHARACTER events, takes the clicked CharacterData
 * from the event's "data" argument and redraws it. Disabling the panel clears that data, and
 * HideAccessorySlot hides the necklace and ring slots where they are assigned.
 */
using UnityEngine;

public class UserCharacterInfo : MyCharacterInfo
{
    protected override void Start()
    {
        base.Start();
        SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_CLICK_CHARACTER, this.gameObject, "ClickCharacter");
    }

    private void ClickCharacter(CustomEventObj evt)
    {
        data = (CharacterData)evt.arguments["data"];
        UpdateUI();
    }

    protected override void OnDisable()
    {
        data = null;
    }

    void OnClickClose()
    {
        ChatUI.instance.HideCharacterInfo();
    }

	protected override void HideAccessorySlot()
	{
		if(null != necklaceSlot) {
			necklaceSlot.gameObject.SetActive(false);
		}

		if(null != ringSlot) {
			ringSlot.gameObject.SetActive(false);
		}
	}
}
