/*
 * Shows the text for a one-shot item and picks the pointer sprite to go with it. The upper sprite
 * is moved to the clicked slot's x for regular items, and the lower sprite is used for the random
 * item or for no selection.
 */
using UnityEngine;

public class OneShotItemDesc : MonoBehaviour
{
    public UILabel descLabel;
    public UISprite upperSprite;
    public UISprite lowerSprite;

	private void Awake() {}

    public void SelectItem(ONESHOT_ITEM_TYPE itemType, bool isRandomItem, float x = 0)
    {
        if (itemType == ONESHOT_ITEM_TYPE.NONE)
        {
            descLabel.text = Localization.Localize("ITEMDESC0");
            upperSprite.gameObject.SetActive(false);
            lowerSprite.gameObject.SetActive(true);
        }
        else
        {
            // The key is built from the enum's number, with a PvP prefix in PvP, so value 7 gives
            // ITEMDESC7 or PVPITEMDESC7.
            string locKey = "ITEMDESC" + (int)itemType;
            if (SharedData.GetGameMode() == GameMode.PvP)
            {
                locKey = "PVPITEMDESC" + (int)itemType;
            }
            string text = Localization.Localize(locKey);
            descLabel.text = text;

            if (!isRandomItem)
            {
                upperSprite.gameObject.SetActive(true);
                Vector3 pos = upperSprite.transform.localPosition;
                pos.x = x;
                upperSprite.transform.localPosition = pos;
                lowerSprite.gameObject.SetActive(false);
            }
            else
            {
                upperSprite.gameObject.SetActive(false);
                lowerSprite.gameObject.SetActive(true);
            }
        }
    }
}
