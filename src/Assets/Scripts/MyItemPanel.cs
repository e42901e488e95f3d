/*
 * Runs the one-shot item panel: each time it is enabled it clears the description, redraws the
 * random-item slot and lays out the item checkboxes. The random item id is stored per game mode
 * (PvP, Boss, Survivor, or a default field for every other mode), and each method here picks the
 * field with the same mode test. Buying goes through a popup whose OK button calls a method named
 * by string, and a successful purchase stores the returned id and coin balance before redrawing.
 */
using UnityEngine;

public class MyItemPanel : MonoBehaviour
{
    public OneShotItemDesc itemDesc;
    public UITexture randomItemTexture;
    public UILabel randomItemPriceLabel;
    public GameObject randomItemCheck;
    public UISprite randomItemEmpty;

    public UICustomCheckbox[] checkBoxes;

    private void Start()
    {
        // The price is written once here, so a later change to CommonData.randomItemCoin does not
        // reach this label.
        randomItemPriceLabel.text = CommonData.randomItemCoin.ToString();
    }
    
    private void OnEnable()
    {
        // Resetting to NONE means no earlier selection survives a reopen. Passing false redraws
        // the random item without selecting it.
        itemDesc.SelectItem(ONESHOT_ITEM_TYPE.NONE, false);
        UpdateRandomItem(false);
        UpdateOneshotItems();
    }

    private void UpdateOneshotItems()
    {
        // Slots 0 and 1 are always shown. Slot 2 shows only in Normal or Hell outside the survivor
        // event, slot 4 only in Survivor, and 3, 5 and 6 never. The array needs at least seven
        // entries.
        checkBoxes[0].gameObject.SetActive(true);
        checkBoxes[1].gameObject.SetActive(true);
        checkBoxes[2].gameObject.SetActive((SharedData.GetGameMode() == GameMode.Normal || SharedData.GetGameMode() == GameMode.Hell) && !SharedData.IsEventSurvivor());
        checkBoxes[3].gameObject.SetActive(false);
        checkBoxes[4].gameObject.SetActive(SharedData.GetGameMode() == GameMode.Survivor);
        checkBoxes[5].gameObject.SetActive(false);
        checkBoxes[6].gameObject.SetActive(false);

        // Visible boxes are placed 168 units apart starting at -252, and hidden ones take the
        // current x without advancing it. For example, in Survivor the visible slots 0, 1 and 4
        // land at -252, -84 and 84.
        float x = -252;
        for (int i = 0; i < checkBoxes.Length; i++)
        {
            CommonUtil.SetLocalPositionX(checkBoxes[i].gameObject, x);
            if (checkBoxes[i].gameObject.activeSelf)
            {
                x += 168;
            }
        }
    }

    /// <summary>
    /// A slot's x is passed on so the description can place its pointer over that slot.
    /// </summary>
    private void onSelectItem(OneShotItemSlot itemSlot)
    {
        itemDesc.SelectItem(itemSlot.itemType, false, itemSlot.transform.localPosition.x);
    }

    private void onSelectRandomItem()
    {
        int randomitemid = FriendManager.myData.randomitemid;
        if (SharedData.GetGameMode() == GameMode.PvP)
        {
            randomitemid = FriendManager.myData.pvprandomitemid;
        }
        else if (SharedData.GetGameMode() == GameMode.Boss)
        {
            randomitemid = FriendManager.myData.bossrandomitemid;
        }
        else if (SharedData.GetGameMode() == GameMode.Survivor)
        {
            randomitemid = FriendManager.myData.survivalrandomitemid;
        }
        // An id of 0 means no random item is held, and the description is then left unchanged.
        if (randomitemid != 0)
        {
            itemDesc.SelectItem((ONESHOT_ITEM_TYPE)randomitemid, true);
        }
    }

    private void BuyRandomItem()
    {
        // The coin check runs locally before any request. A shortage sends OK to MoveToCoinShop;
        // otherwise OK sends the purchase.
        if (FriendManager.myData.coin < CommonData.randomItemCoin)
        {
            PopupUI.instance.ShowOkCancel(Localization.Localize("SHOP1"), gameObject, "MoveToCoinShop", string.Empty);
        }
        else
        {
            PopupUI.instance.ShowOkCancel(Localization.Localize("SHOP2"), gameObject, "SendBuyRandomItem", string.Empty);
        }
    }

    private void SendBuyRandomItem()
    {
        string url = "getrandomitem?sid=";
        url += FriendManager.myData.sid;
        // Only one mode flag is sent for PvP, Boss or Survivor, while every other mode sends all
        // three as 0.
        if (SharedData.GetGameMode() == GameMode.PvP)
        {
            url += "&pvp=1";
        }
        else if (SharedData.GetGameMode() == GameMode.Boss)
        {
            url += "&boss=1";
        }
        else if (SharedData.GetGameMode() == GameMode.Survivor)
        {
            url += "&survivor=1";
        }
        else
        {
            url += "&pvp=0";
            url += "&boss=0";
            url += "&survivor=0";
        }
        WWWUtil.instance.Get(url, gameObject, "onSuccessBuyRandomItem", "onFailBuyRandomItem", true, true);
    }

    private void onSuccessBuyRandomItem(string param)
    {
        LitJson.JsonReader reader = new LitJson.JsonReader(param);
        while (reader.Read())
        {
            // item_id goes into the same per-mode field that UpdateRandomItem reads. coin replaces
            // the local balance outright, so nothing is subtracted here.
            if (JsonUtil.IsPropertyName(reader, "item_id"))
            {
                if (SharedData.GetGameMode() == GameMode.PvP)
                {
                    FriendManager.myData.pvprandomitemid = JsonUtil.GetValueInt(reader);
                }
                else if (SharedData.GetGameMode() == GameMode.Boss)
                {
                    FriendManager.myData.bossrandomitemid = JsonUtil.GetValueInt(reader);
                }
                else if (SharedData.GetGameMode() == GameMode.Survivor)
                {
                    FriendManager.myData.survivalrandomitemid = JsonUtil.GetValueInt(reader);
                }
                else
                {
                    FriendManager.myData.randomitemid = JsonUtil.GetValueInt(reader);
                }
            }
            else if (JsonUtil.IsPropertyName(reader, "coin"))
            {
                Plugins.thirdparty.trackCoin(JsonUtil.GetValueInt(reader));
                FriendManager.myData.coin = JsonUtil.GetValueInt(reader);
            }
        }
        // Passing true also selects the new item in the description.
        UpdateRandomItem(true);
        SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_UPDATE));
        AudioManager.PlaySFX("item_buy");
    }

    private void onFailBuyRandomItem(string error)
    {
        // A server-side coin shortage gets the same shop prompt as the local check. Any other
        // error picks its message by the absolute code, so code -3 reads ERROR_COMMENT3 with -3
        // formatted in.
        if ("not-enough-coin" == error)
        {
            PopupUI.instance.ShowOkCancel(Localization.Localize("SHOP1"), gameObject, "MoveToCoinShop", string.Empty);
        }
        else
        {
            int code = Error.StringToCode(error);
            PopupUI.instance.ShowOk(string.Format(Localization.Localize(string.Format("ERROR_COMMENT{0}", Mathf.Abs(code))), code), gameObject, "LoadTitle");
        }
    }

    private void UpdateRandomItem(bool bSelect)
    {
        int randomitemid;
        if (SharedData.GetGameMode() == GameMode.PvP)
        {
            randomitemid = FriendManager.myData.pvprandomitemid;
        }
        else if (SharedData.GetGameMode() == GameMode.Boss)
        {
            randomitemid = FriendManager.myData.bossrandomitemid;
        }
        else if (SharedData.GetGameMode() == GameMode.Survivor)
        {
            randomitemid = FriendManager.myData.survivalrandomitemid;
        }
        else
        {
            randomitemid = FriendManager.myData.randomitemid;
        }
        // With id 0 the texture is cleared and the empty marker shown. Otherwise the image and its
        // alpha texture are loaded by id, so id 12 loads ui/oneshotItem/item_12.png.
        if (randomitemid == 0)
        {
            randomItemTexture.mainTexture = null;
            randomItemTexture.alphaTexture = null;
            randomItemTexture.alpha = 0;
            randomItemCheck.SetActive(false);
            randomItemEmpty.gameObject.SetActive(true);
        }
        else
        {
            string path = "ui/oneshotItem/item_" + randomitemid + ".png";
            Texture tex = AssetBundleLoader.Load(path, typeof(Texture)) as Texture;
            CommonUtil.SetTexture(randomItemTexture, tex);
            randomItemTexture.alpha = 1f;
            Texture alpha = AssetBundleLoader.Load(CommonUtil.GetAlphaTexturePath(path), typeof(Texture)) as Texture;
            randomItemTexture.alphaTexture = alpha;
            randomItemEmpty.gameObject.SetActive(false);
            randomItemCheck.SetActive(true);

            if (bSelect)
            {
                onSelectRandomItem();
            }
        }
    }
}
