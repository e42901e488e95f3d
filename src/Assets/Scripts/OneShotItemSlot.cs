/*
 * One one-shot item, shown as a checkbox. On enable it switches itemType to the variant for the
 * current mode and keeps a saved check only while the item is still usable or affordable. It then
 * draws the image and either the count or the price. OnActivate checks the rules, records the
 * choice in SharedData and PlayerPrefs, and broadcasts UI_SELECT_ONESHOT_ITEM. Other slots answer
 * that event by unchecking themselves when the two items exclude each other.
 */
using UnityEngine;

public class OneShotItemSlot : MonoBehaviour
{
    public ONESHOT_ITEM_TYPE itemType;
    public UILabel priceLabel;
    public GameObject priceObject;
    public UILabel countLabel;
    public UISprite bgSprite;

    private UICustomCheckbox checkBox_;

    /// <summary>
    /// Cleared when another slot's event unchecks this one, so that the next OnActivate leaves the
    /// description alone. OnActivate sets it back to true every time.
    /// </summary>
    private bool updateDesc_ = true;

    private void Awake()
    {
        // The label uses itemType as it stands before OnEnable runs SetItemID.
        priceLabel.text = GetPrice(itemType).ToString();
        checkBox_ = GetComponent<UICustomCheckbox>();
    }
    
    private void Start()
    {
        SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_SELECT_ONESHOT_ITEM, gameObject, "OnSelectOneshotItem");
    }
   
    private void SetCheckBox(bool value)
    {
        checkBox_.isChecked = value;
    }

    private void OnEnable()
    {
        SetItemID();

        CommonUtil.CheckExceptionItemInfo();
        // A saved check is kept only if EnableOneshotItem allows the item or the coins cover its
        // price. Otherwise both the pref and the shared state are cleared.
        if (CommonUtil.CheckPlayerPrefsItemInfo(itemType) && (FriendManager.EnableOneshotItem(itemType) || FriendManager.myData.coin >= GetPrice(itemType)))
        {
            SharedData.SetItemInfo(itemType, true);
        }
        else
        {
            CommonUtil.SetPlayerPrefsItemInfo(itemType, false);
            SharedData.SetItemInfo(itemType, false);
        }
        if (SharedData.CheckItemInfo(itemType))
        {
            SetCheckBox(true);
        }
        UpdateItemImg();
        UpdateItem();

    }

    private void OnBack()
    {
        if (checkBox_.isChecked)
        {
            SetCheckBox(false);
        }
    }

    private void OnActivate(bool isActive)
    {
        if (updateDesc_)
        {
            // Reaches the panel two levels up so it can show this item's description.
            transform.parent.parent.SendMessage("onSelectItem", this);
        }
        updateDesc_ = true;

        if (isActive)
        {
            // Rules are tried in order. SKIP below stage 50101 shows a tooltip and unchecks. An
            // item that is neither saved, enabled nor affordable prompts the coin shop and
            // unchecks. Otherwise the choice is saved and broadcast.
            if (itemType == ONESHOT_ITEM_TYPE.SKIP && FriendManager.myData.stage < 50101)
            {
                TooltipUI.Show(Localization.Localize("COMMON123"), string.Empty);
                SetCheckBox(false);
            }
            else if (!SharedData.CheckItemInfo(itemType) && !FriendManager.EnableOneshotItem(itemType) && FriendManager.myData.coin < GetPrice(itemType))
            {
                PopupUI.instance.ShowOkCancel(Localization.Localize("SHOP1"), gameObject, "MoveToCoinShop", string.Empty);
                SetCheckBox(false);
            }
            else
            {
                SharedData.SetItemInfo(itemType, true);
                CommonUtil.SetPlayerPrefsItemInfo(itemType, true);
                SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_UPDATE));

                CustomEventObj sendEvent = new CustomEventObj(CustomEventObj.UI_SELECT_ONESHOT_ITEM);
                // OnSelectOneshotItem in the other slots reads this key.
                sendEvent.arguments[ "itemType" ] = itemType;
                SingletonMono<EventManager>.Instance.dispatchEvent(sendEvent);

            }
        }
        else
        {
            SharedData.SetItemInfo(itemType, false);
            CommonUtil.SetPlayerPrefsItemInfo(itemType, false);
            SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_UPDATE));
        }
    }

    private void OnSelectOneshotItem(CustomEventObj evt)
    {
        // Only a checked slot reacts. AUTOPLAY and AUTOSKILL exclude each other, and so do their
        // BATTLE variants. updateDesc_ is cleared before unchecking so the description stays on
        // the newly checked item.
        if (!checkBox_.isChecked)
        {
             return;
        }

		ONESHOT_ITEM_TYPE type = (ONESHOT_ITEM_TYPE)evt.arguments[ "itemType" ];
        if (itemType == ONESHOT_ITEM_TYPE.AUTOPLAY && type == ONESHOT_ITEM_TYPE.AUTOSKILL)
        {
            updateDesc_ = false;
            checkBox_.isChecked = false;
            SharedData.SetItemInfo(itemType, false);
        }
        else if (itemType == ONESHOT_ITEM_TYPE.AUTOSKILL && type == ONESHOT_ITEM_TYPE.AUTOPLAY)
        {
            updateDesc_ = false;
            checkBox_.isChecked = false;
            SharedData.SetItemInfo(itemType, false);
        }
        else if (itemType == ONESHOT_ITEM_TYPE.AUTOPLAY_BATTLE && type == ONESHOT_ITEM_TYPE.AUTOSKILL_BATTLE)
        {
            updateDesc_ = false;
            checkBox_.isChecked = false;
            SharedData.SetItemInfo(itemType, false);
        }
        else if (itemType == ONESHOT_ITEM_TYPE.AUTOSKILL_BATTLE && type == ONESHOT_ITEM_TYPE.AUTOPLAY_BATTLE)
        {
            updateDesc_ = false;
            checkBox_.isChecked = false;
            SharedData.SetItemInfo(itemType, false);
        }
    }

    private void SetItemID()
    {
        // PvP, Boss and Survivor use the BATTLE forms of DEF_5, ATK_5 and AUTOSKILL, and other
        // modes use the plain forms. Because the swap works both ways, one slot follows the mode
        // across enables.
        if (SharedData.GetGameMode() == GameMode.PvP || SharedData.GetGameMode() == GameMode.Boss || SharedData.GetGameMode() == GameMode.Survivor)
        {
            if (itemType == ONESHOT_ITEM_TYPE.DEF_5)
                itemType = ONESHOT_ITEM_TYPE.DEF_BATTLE_5;
            else if (itemType == ONESHOT_ITEM_TYPE.ATK_5)
                itemType = ONESHOT_ITEM_TYPE.ATK_BATTLE_5;
            else if (itemType == ONESHOT_ITEM_TYPE.AUTOSKILL)
                itemType = ONESHOT_ITEM_TYPE.AUTOSKILL_BATTLE;
        }
        else
        {
            if (itemType == ONESHOT_ITEM_TYPE.DEF_BATTLE_5)
                itemType = ONESHOT_ITEM_TYPE.DEF_5;
            else if (itemType == ONESHOT_ITEM_TYPE.ATK_BATTLE_5)
                itemType = ONESHOT_ITEM_TYPE.ATK_5;
            else if (itemType == ONESHOT_ITEM_TYPE.AUTOSKILL_BATTLE)
                itemType = ONESHOT_ITEM_TYPE.AUTOSKILL;
        }
    }

    private void UpdateItem()
    {
        OneShotItemData data = FriendManager.GetOneShotItem(itemType);
        // A missing record or a count of 0 shows the price instead of the count.
        if (data != null)
        {
            if (data.count > 0)
            {
                countLabel.gameObject.SetActive(true);
                priceObject.SetActive(false);
                countLabel.text = string.Format(Localization.Localize("ONESHOTITEM_COUNT"), data.count);
            }
            else
            {
                countLabel.gameObject.SetActive(false);
                priceObject.SetActive(true);
            }
        }
        else
        {
            countLabel.gameObject.SetActive(false);
            priceObject.SetActive(true);
        }
    }

    private void UpdateItemImg()
    {
        // The path uses the numeric type after SetItemID, so the BATTLE forms load their own
        // image. The texture object is then scaled to the image's width and height.
        string path = "ui/oneshotitem/item_" + (int)itemType + ".png";

        UITexture tex = GetComponentsInChildren<UITexture>(true)[0];
        Texture alpha = AssetBundleLoader.Load(CommonUtil.GetAlphaTexturePath(path), typeof(Texture)) as Texture;
        CommonUtil.SetExtendTexture(tex, AssetBundleLoader.Load(path, typeof(Texture)) as Texture, alpha);
        CommonUtil.SetLocalScale(tex.gameObject, tex.mainTexture.width, tex.mainTexture.height);

        // SKIP and the BATTLE types get item-bg2, and the other listed types and any unlisted type
        // get item-bg.
        bgSprite.spriteName = IsStageItem() ? "item-bg" : "item-bg2";

    }

    private int GetPrice(ONESHOT_ITEM_TYPE itemType)
    {
        if (itemType == ONESHOT_ITEM_TYPE.AUTOPLAY)
        {
            return CommonData.autoPlayItemCoin;
        }
        else if (itemType == ONESHOT_ITEM_TYPE.AUTOPLAY_BATTLE)
        {
            return CommonData.autoPlayItemCoin;
        }
        else if (itemType == ONESHOT_ITEM_TYPE.AUTOSKILL)
        {
            return CommonData.autoSkillItemCoin;
        }
        else if (itemType == ONESHOT_ITEM_TYPE.SKIP)
        {
            return CommonData.skipItemCoin;
        }
        return CommonData.oneshotItemCoin;
    }

    private bool IsStageItem()
    {
        switch(itemType)
        {
            case ONESHOT_ITEM_TYPE.AUTOPLAY:
            case ONESHOT_ITEM_TYPE.AUTOSKILL:
            case ONESHOT_ITEM_TYPE.DEF_5:
            case ONESHOT_ITEM_TYPE.ATK_5:
            case ONESHOT_ITEM_TYPE.HEAL_10:
            case ONESHOT_ITEM_TYPE.SUMMON:
                return true;
            case ONESHOT_ITEM_TYPE.SKIP:
            case ONESHOT_ITEM_TYPE.AUTOPLAY_BATTLE:
            case ONESHOT_ITEM_TYPE.AUTOSKILL_BATTLE:
            case ONESHOT_ITEM_TYPE.DEF_BATTLE_5:
            case ONESHOT_ITEM_TYPE.ATK_BATTLE_5:
                return false;
            default:
                return true;
        }
    }
}
