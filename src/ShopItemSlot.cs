/*
 * Renders one shop row from a ShopItemData and runs that row's purchase flow. SetData stores the
 * item, and UpdateUI switches the slot-type, price, discount, bonus, first-buy and icon widgets to
 * match it. Buy splits by item kind: timed packs, the external web shop, gifts, and regular
 * purchases. A regular purchase passes CheckPrice, then a confirm popup calls BuyGacha or BuyItem
 * by method name. BuyItem either sends a server GET whose reply comes back through
 * onSuccess/onFail and the honor variants, or starts store billing. The success handlers parse the
 * JSON reply, write the new currency, timer and inventory values into the shared FriendManager and
 * TimerManager state, show reward UI and broadcast UI_UPDATE so headers such as ShopMain refresh.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System.Collections;
using IAP;
using AssetBundles;

public class ShopItemSlot : MonoBehaviour
{
    public UISprite uiSpriteButtonBg;
    public UILabel nameLabel;
    public UILabel descLabel;
    public UILabel priceLabel;
    public UILabel currencyLabel;
    public UILabel buttonMiddleLabel;

    /// <summary>
    /// When a discount is shown, entry 1 must hold the discounted-price label and entry 2 the
    /// sprite that is sized to the price text, so the array needs at least three entries.
    /// </summary>
    public GameObject[] discount;
    /// <summary>
    /// Indexed by (int)priceType - 1, so the price type with enum value 1 maps to entry 0.
    /// </summary>
    public GameObject[] priceTypeObjs;

    public UITexture iconTexture;
    public UISprite giftSprite;
    public UILabel bonusLabel;

    /// <summary>
    /// One object per SHOP_SLOT_TYPE, indexed by its int value; UpdateUI keeps exactly the matching
    /// one active.
    /// </summary>
    public GameObject[] slotTypeObj;
    public UISprite disableSprite;

    public GameObject newbieLabel;

    /// <summary>
    /// Indexed by FRISTBUY_OBJECT_TYPE; when the array is empty, UpdateUI leaves the first-buy
    /// widgets and descLabel untouched.
    /// </summary>
    public GameObject[] fristBuyObjs;
    enum FRISTBUY_OBJECT_TYPE : int
    {
        FRISTBUY_OBJECT = 0,
        FRISTBUY_NAME,
        FRISTBUY_DESC,
        FRISTBUY_END
    };


    ShopItemData data_;
    public ShopItemData data { get { return data_; } }

    /// <summary>
    /// A character result list of exactly this length goes to RepeatGachaResultUI, unless the slot
    /// is a CHAR_CARD slot.
    /// </summary>
    static readonly int REPEAT_GACHA_COUNT = 11;

    /// <summary>
    /// Every handler and the countdown coroutine read data_, so this must run before the slot is
    /// used; it also redraws at once.
    /// </summary>
    public void SetData(ShopItemData itemData)
    {
        data_ = itemData;

        UpdateUI();
    }

    private void UpdateUI()
    {
        for (int i = 0; i < slotTypeObj.Length; i++)
        {
            if (i == (int)data_.slotType)
            {
                slotTypeObj[i].SetActive(true);
            }
            else
            {
                slotTypeObj[i].SetActive(false);
            }
        }

        // Overwrites the inspector value of nameLabel with the first UILabel under the active
        // slot-type object, so each slot type carries its own name label.
        nameLabel = slotTypeObj[(int)data_.slotType].GetComponentInChildren<UILabel>();

        nameLabel.text = data_.name;
        descLabel.text = data_.desc;
        giftSprite.gameObject.SetActive(data_.isGift);

        // FREE is tested before isAlternativeShop, so a free alternative-shop item gets the free
        // label and keeps its desc and price labels visible.
        if (data_.priceType == ITEM_PRICE_TYPE.FREE)
        {
            priceLabel.text = Localization.Localize("SHOP_CN1");
            priceLabel.pivot = UIWidget.Pivot.Center;
            priceLabel.gameObject.SetLocalPositionX(0);
        }
        else if (data_.isAlternativeShop)
        {
            buttonMiddleLabel.text = data_.desc;
            descLabel.gameObject.SetActive(false);
            priceLabel.gameObject.SetActive(false);
            currencyLabel.gameObject.SetActive(false);
        }
        else if (data_.priceType == ITEM_PRICE_TYPE.APPSTORE || data_.priceType == ITEM_PRICE_TYPE.GOOGLEPLAY)
        {
            // Store-priced items show the store's localized amount and currency symbol when
            // product details exist.
            IAPSkuDetails skuDetail = Plugins.FenretosIAP.GetProductDetails(data_.itemid);
            if (skuDetail != null)
            {
                priceLabel.text = skuDetail.amount;

                currencyLabel.text = skuDetail.currencySymbol;
            }
            else
            {
                // With no store details, price is taken as hundredths: price 499 → 4.99f → "4.99"
                // (f2 keeps two decimals).
                priceLabel.text = string.Format("{0,0:f2}", data_.price * 0.01f);
            }
        }
        else
        {
            priceLabel.text = CommonUtil.GetNumFromLanguage(data_.price);
        }

        // 수량 할인
        if (data_.discounted_price > 0 && FriendManager.CheckTutorialCleared(TUTORIAL_STEP.GATCHA))
        {
            // Discount widgets appear only when discounted_price > 0 and the GATCHA tutorial step
            // is cleared.
            for (int i = 0; i < discount.Length; i++)
            {
                discount[i].SetActive(true);
            }
            UILabel comp = discount[1].GetComponentInChildren<UILabel>();
            comp.text = CommonUtil.GetNumFromLanguage(data_.discounted_price);
            // priceLabel already holds its final text here, so the measured width matches what is
            // drawn; a printed width of 42 gives the sprite an x scale of 52.
            Vector2 vSize = CommonUtil.CalculatePrintedSize(priceLabel);
            UISprite spr = discount[2].GetComponentInChildren<UISprite>();
            spr.gameObject.SetLocalScaleX(vSize.x + 10f);
        }
        else
        {
            // Without a discount, the price label is moved to y = -2 and every discount object is
            // hidden.
            priceLabel.gameObject.SetLocalPositionY(-2);
            for (int i = 0; i < discount.Length; i++)
            {
                discount[i].SetActive(false);
            }
        }

        // The localization key is "SHOP" followed by 13 + tabIdx, so tabIdx 2 gives "SHOP15".
        if (data_.bonus_value > 0 && FriendManager.CheckTutorialCleared(TUTORIAL_STEP.GATCHA))
        {
            string bonusString;
            if (!IsExpBoost())
            {
                bonusString = string.Format(Localization.Localize("SHOP" + (13 + data_.tabIdx)), data_.bonus_value);
            }
            else
            {
                // On the exp-boost tab the bonus is a duration, so bonus_value is formatted as a
                // short time string instead of a number.
                bonusString = string.Format(Localization.Localize("SHOP" + (13 + data_.tabIdx)), TimerManager.GetVeryShortKoreanTimeString(data_.bonus_value));
            }
            bonusLabel.text = bonusString;

            // The label's parent is toggled so the bonus background hides and shows together with
            // the text.
            bonusLabel.cachedTransform.parent.gameObject.SetActive(true);
        }
        else
        {
            bonusLabel.cachedTransform.parent.gameObject.SetActive(false);
        }

        // A first-buy item swaps descLabel for the first-buy name and description; the else branch
        // brings descLabel back only when first-buy objects exist.
        if (data_.fristBuy && FriendManager.CheckTutorialCleared(TUTORIAL_STEP.GATCHA))
        {
            if (fristBuyObjs.Length > 0)
            {
                fristBuyObjs[(int)FRISTBUY_OBJECT_TYPE.FRISTBUY_OBJECT].gameObject.SetActive(true);

                UILabel fristBuyNameLabel = fristBuyObjs[(int)FRISTBUY_OBJECT_TYPE.FRISTBUY_NAME].GetComponentInChildren<UILabel>();
                // A missing UILabel converts to false through UnityEngine.Object's bool operator,
                // so the text is simply not set.
                if (fristBuyNameLabel)
                    fristBuyNameLabel.text = data_.name_fristbuy;

                UILabel fristBuyDescLabel = fristBuyObjs[(int)FRISTBUY_OBJECT_TYPE.FRISTBUY_DESC].GetComponentInChildren<UILabel>();
                if (fristBuyDescLabel)
                    fristBuyDescLabel.text = data_.desc_fristbuy;

                descLabel.gameObject.SetActive(false);
            }
        }
        else
        {
            if (fristBuyObjs.Length > 0)
            {
                fristBuyObjs[(int)FRISTBUY_OBJECT_TYPE.FRISTBUY_OBJECT].gameObject.SetActive(false);
                descLabel.gameObject.SetActive(true);

            }
        }

        // All price-type icons are hidden first, so only the one for the current type stays on;
        // alternative-shop items show none.
        for (int i = 0; i < priceTypeObjs.Length; i++)
        {
            priceTypeObjs[i].SetActive(false);
        }

        if (!data_.isAlternativeShop)
        {
            priceTypeObjs[(int)data_.priceType - 1].SetActive(true);
        }

        // The alpha texture path is the icon name plus "_alpha".
        Texture icontexture = AssetBundleLoader.Load("downloadUI/shopItem/" + data_.icon + ".png", typeof(Texture)) as Texture;
        iconTexture.mainTexture = icontexture;
        iconTexture.alphaTexture = AssetBundleLoader.Load("downloadUI/shopItem/" + data_.icon + "_alpha.png", typeof(Texture)) as Texture;
        // The widget's scale is set to the texture's pixel size, which draws the icon at native
        // size; this needs the main icon load to succeed.
        iconTexture.transform.localScale = new Vector3(icontexture.width, icontexture.height, 1f);

        // Newbie and event pack rows show newbieLabel, and SetRemainTime writes their countdown
        // into it.
        newbieLabel.gameObject.SetActive((PackageTypeHelper.IsNewbiePackShopItem(data_.id) || PackageTypeHelper.IsEventPackShopItem(data_.id)));
    }

    /// <summary>
    /// Branch order matters: pack items are matched before the alternative-shop, gift and regular
    /// branches, so a pack never reaches CheckPrice here.
    /// </summary>
    void Buy()
    {
        if (PackageTypeHelper.IsNewbiePackShopItem(data_.id))
        {
            // An expired pack (timer ≤ 0) shows a notice and asks the parent to open tab 1 through
            // SendMessage; otherwise the pack popup opens with the user's current pack type.
            if (TimerManager.instance.UpdateNewbiePackTimer() <= 0)
            {
                PopupUI.instance.ShowOk(Localization.Localize("NEWBIEPACKPOPUP2"), null, string.Empty);
                this.gameObject.transform.parent.SendMessage("OpenTab", 1);
            }
            else NewbiePackPopupUI.instance.Show(FriendManager.myData.newbie_pack_type, false);

        }
        else if (PackageTypeHelper.IsEventPackShopItem(data_.id))
        {
            if (TimerManager.instance.UpdateEventPackTimer() <= 0)
            {
                PopupUI.instance.ShowOk(Localization.Localize("NEWBIEPACKPOPUP2"), null, string.Empty);
                this.gameObject.transform.parent.SendMessage("OpenTab", 1);
            }
            else NewbiePackPopupUI.instance.Show(FriendManager.myData.event_pack_type, false);
        
        }
        else if(data_.isAlternativeShop)
        {
            // The alternative shop opens an external web page with a fixed game id and the player
            // id as query parameters; the language code "arab" or "tr" picks a localized path and
            // any other code uses the default path.
            string paramKey = string.Empty;
            string url = string.Empty;
            paramKey = "GameId=" + 40;

            if (LocalizationModule.GetLanguageCode() == "arab")
            {
                url = string.Format("https://www.webshop.example/ar/MobileRedirection?{0}&GameUserId={1}", paramKey, Plugins.FenretoS.playerId);
            }
            else if (LocalizationModule.GetLanguageCode() == "tr")
            {
                url = string.Format("https://www.webshop.example/tr/MobileRedirection?{0}&GameUserId={1}", paramKey, Plugins.FenretoS.playerId);
            }
            else
            {
                url = string.Format("https://www.webshop.example/MobileRedirection?{0}&GameUserId={1}", paramKey, Plugins.FenretoS.playerId);
            }

            Plugins.common.OpenWeb(url);

        }
        else if (!data_.isGift)
        {
            // Regular purchases need CheckPrice to pass; stamina items that would fill life to max
            // are refused before any confirm popup appears.
            if (CheckPrice())
            {
                if (CheckNotBuyStamina())
                {
                    PopupUI.instance.ShowOk(Localization.Localize("SHOP24"), null, string.Empty);
                    return;
                }

                if (IsCharacterGacha())
                {
                    // Confirming calls BuyGacha on this object, which checks the price again
                    // before buying.
                    PopupUI.instance.ShowOkCancel(string.Format(Localization.Localize("SHOP7"), data_.name), this.gameObject, "BuyGacha", string.Empty);
                }
                else if (data_.characterId == 0)
                {
                    // characterId 0 marks a plain item; free items use their own confirm text.
                    if (data_.priceType == ITEM_PRICE_TYPE.FREE)
                    {
                        PopupUI.instance.ShowOkCancel(string.Format(Localization.Localize("SHOP_CN2"), data_.name), this.gameObject, "BuyItem", string.Empty);
                    }
                    else if (data_.fristBuy)
                    {
                        // The confirm text shows the sum of the numbers
                        // CommonUtil.GetNumberFromString reads from both names; names giving 100
                        // and 20 show 120.
                        int fristbuytotalcash = CommonUtil.GetNumberFromString(data_.name) + CommonUtil.GetNumberFromString(data_.name_fristbuy);
                        string editNameTotalCash = string.Format(Localization.Localize("MESSAGE4"), CommonUtil.GetNumFromLanguage(fristbuytotalcash));

                        PopupUI.instance.ShowOkCancel(string.Format(Localization.Localize("SHOP7"), editNameTotalCash), this.gameObject, "BuyItem", string.Empty);
                    }
                    else
                    {
                        PopupUI.instance.ShowOkCancel(string.Format(Localization.Localize("SHOP7"), data_.name), this.gameObject, "BuyItem", string.Empty);
                    }

                }

                else
                {
                    // Character items confirm through CharacterBuyPopupUI, which calls BuyItem on
                    // this object.
                    CharacterBuyPopupUI.instance.Show(data_.characterId, Localization.Localize("SHOP22"), this.gameObject, "BuyItem");
                }
            }
            else
            {
                ShowErrorPopup();
            }
        }
        else
        {
            ClickGift();
        }
    }

    /// <summary>
    /// Sends data_ to the parent's ShowGiftFriendList when affordable; otherwise shows the
    /// currency-specific shortage popup.
    /// </summary>
    void ClickGift()
    {
        if (CheckPrice())
        {
            gameObject.transform.parent.SendMessage("ShowGiftFriendList", data_);
        }
        else
        {
            ShowErrorPopup();
        }
    }

    void BuyGacha()
    {
        // The price is checked again because the confirm popup can close long after Buy checked
        // it.
        if (CheckPrice())
        {
            BuyItem();
        }
        else
        {
            RewardCharacterUI.Close(); // 구입 실패시 데일 캐릭터 카드가 나오는걸 막음
            ShowErrorPopup();
        }
    }

    /// <summary>
    /// Items with an empty itemid are bought from the game server; the rest go to store billing
    /// with the store id and the shop id.
    /// </summary>
    void BuyItem()
    {
        if (string.IsNullOrEmpty(data_.itemid))
        {
            if (IsHonor())
            {
                // For sid 123 and id 5 this builds "exchangehonorpnt?sid=123&goods_index=5".
                string param = "exchangehonorpnt?sid=" + FriendManager.myData.sid;
                param += "&goods_index=" + data_.id;

                // WWW 서버에 전송
                WWWUtil.instance.Get(param, this.gameObject, "onSuccessChangeHonor", "onFailChangeHonor");
            }
            else
            {
                // For tabIdx 3 and id 2 this builds "buyitem?category=3&index=2".
                string param = "buyitem?category=" + data_.tabIdx;
                param += "&index=" + data_.id;

                // WWW 서버에 전송
                WWWUtil.instance.Get(param, this.gameObject, "onSuccess", "onFail");
            }
        }
        else
        {
            Plugins.FenretosIAP.StartBilling(this.gameObject, data_.itemid, data_.id);
        }
    }

    /// <summary>
    /// The request carries no parameters; the reply goes to onSuccessLuckbox or onFailLuckbox.
    /// </summary>
    void BuyLuckbox()
    {
        string param = "buyluckybox";

        // WWW 서버에 전송
        WWWUtil.instance.Get(param, this.gameObject, "onSuccessLuckbox", "onFailLuckbox");
    }

    /// <summary>
    /// Until the generic tutorial is cleared, the result is true only while the GATCHA step is
    /// still open, so the tutorial gacha needs no funds.
    /// </summary>
    bool CheckPrice()
    {
        if (FriendManager.IsGenericTutorialCleared() == false)
        {
            return !FriendManager.CheckTutorialCleared(TUTORIAL_STEP.GATCHA);
        }

        // A nonzero discounted price replaces the list price: with price 300, discount 250 and 260
        // coins, the check passes.
        int price = data_.discounted_price;
        if (price == 0)
        {
            price = data_.price;
        }

        if (data_.priceType == ITEM_PRICE_TYPE.COIN)
        {
            return price <= FriendManager.myData.coin;
        }
        else if (data_.priceType == ITEM_PRICE_TYPE.CASH)
        {
            // A negative cash balance also passes; ShopMain shows such a balance as "-".
            return price <= FriendManager.myData.cash || FriendManager.myData.cash < 0;
        }
        else if (data_.priceType == ITEM_PRICE_TYPE.FRIENDPOINT)
        {
            return price <= FriendManager.myData.friendship;
        }
        else if (data_.priceType == ITEM_PRICE_TYPE.HONOR)
        {
            return price <= FriendManager.myData.honor;
        }
        else
        {
            // Store, free and any other price types are not checked locally.
            return true;
        }
    }

    /// <summary>
    /// Parses the reply, records the new coin total, and shows one reward chosen from four possible
    /// amounts.
    /// </summary>
    void onSuccessLuckbox(string param)
    {
        JsonReader reader = new JsonReader(param);

        // Slots in priority order: add_pnt, add_cash, add_life, add_coin. The first nonzero slot
        // becomes the shown id, so add_pnt 0 and add_cash 5 give 5.
        int[] itemids = new int[4];
        REWARD_TYPE msgType = 0;

        while (reader.Read())
        {
            if (reader.Token == JsonToken.PropertyName)
            {
                if (JsonUtil.IsPropertyName(reader, "coin"))
                {
                    Plugins.thirdparty.trackCoin(JsonUtil.GetValueInt(reader));
                    FriendManager.myData.coin = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "msg_type"))
                {
                    msgType = (REWARD_TYPE)JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "add_pnt"))
                {
                    itemids[0] = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "add_cash"))
                {
                    itemids[1] = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "add_life"))
                {
                    itemids[2] = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "add_coin"))
                {
                    itemids[3] = JsonUtil.GetValueInt(reader);
                }
            }
        }

        int itemid = 0;
        for (int i = 0; i < itemids.Length; i++)
        {
            if (itemids[i] != 0)
            {
                itemid = itemids[i];
                break;
            }
        }

        RewardItemUI.ShowItemId(msgType, itemid, Localization.Localize("REWARDNAME10_1"));

        EventManager.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_UPDATE));
    }

    /// <summary>
    /// Walks the buy reply once, collecting gacha results and writing currency, life, mission and
    /// leaderboard values as their properties appear; timer setup and result UI wait until the
    /// whole reply has been read.
    /// </summary>
    void onSuccess(string param)
    {
        List<int> characterIds = new List<int>();
        List<int> characterCsns = new List<int>();

        List<int> itemIds = new List<int>();
        List<long> itemIsns = new List<long>();

        long sNow = 0;
        long sChargeDt = 0;
        long sExpBoosterDt = 0;
        // Set only when charge_dt appears, so the life timer is reset only when the server sent a
        // charge time.
        bool bFound = false;

        int addSec = 0;
        int addCoin = 0;
        int addLife = 0;

        JsonReader Reader = new JsonReader(param);
        while (Reader.Read())
        {
            if (Reader.Token == JsonToken.PropertyName)
            {
                if (JsonUtil.IsPropertyName(Reader, "gacha_list"))
                {
                    // ParseGachaList reads further tokens from this same reader, and the loop here
                    // resumes wherever it stopped.
                    ParseGachaList(Reader, characterIds, characterCsns, itemIds, itemIsns);
                }
                else if (JsonUtil.IsPropertyName(Reader, "exp_booster_end_dt"))
                {
                    sExpBoosterDt = JsonUtil.GetValueLong(Reader);
                }
                else if (JsonUtil.IsPropertyName(Reader, "coin"))
                {
                    Plugins.thirdparty.trackCoin(JsonUtil.GetValueInt(Reader));
                    FriendManager.myData.coin = JsonUtil.GetValueInt(Reader);
                }
                else if (JsonUtil.IsPropertyName(Reader, "cash"))
                {
                    Plugins.thirdparty.trackCash(JsonUtil.GetValueInt(Reader));
                    FriendManager.myData.cash = JsonUtil.GetValueInt(Reader);
                }
                else if (JsonUtil.IsPropertyName(Reader, "life"))
                {
                    Plugins.thirdparty.trackKey(JsonUtil.GetValueInt(Reader));
                    FriendManager.myData.life = JsonUtil.GetValueInt(Reader);
                }
                else if (JsonUtil.IsPropertyName(Reader, "max_life"))
                {
                    TimerManager.instance.max_life = JsonUtil.GetValueInt(Reader);
                }
                else if (JsonUtil.IsPropertyName(Reader, "life_expand_limit_cnt"))
                {
                    FriendManager.mCountLifeExtend = JsonUtil.GetValueInt(Reader);
                }
                else if (JsonUtil.IsPropertyName(Reader, "friendship_pnt"))
                {
                    Plugins.thirdparty.trackHeart(JsonUtil.GetValueInt(Reader));
                    FriendManager.myData.friendship = JsonUtil.GetValueInt(Reader);
                }
                else if (JsonUtil.IsPropertyName(Reader, "now"))
                {
                    sNow = JsonUtil.GetValueLong(Reader);
                }
                else if (JsonUtil.IsPropertyName(Reader, "charge_dt"))
                {
                    bFound = true;
                    sChargeDt = JsonUtil.GetValueLong(Reader);
                }
                else if (JsonUtil.IsPropertyName(Reader, "mission_list"))
                {
                    MissionManager.UpdateMissionList(Reader, true, true);

                }
                else if (JsonUtil.IsPropertyName(Reader, "total_coin"))
                {
                    Plugins.GameCenter.ReportScore(PluginsGameCenter.eLeaderBoardID.CumulativeGold, JsonUtil.GetValueInt(Reader));
                }
                else if (JsonUtil.IsPropertyName(Reader, "addSec"))
                {
                    addSec = JsonUtil.GetValueInt(Reader);
                }
                else if (JsonUtil.IsPropertyName(Reader, "addCoin"))
                {
                    addCoin = JsonUtil.GetValueInt(Reader);
                }
                else if (JsonUtil.IsPropertyName(Reader, "addLife"))
                {
                    addLife = JsonUtil.GetValueInt(Reader);
                }
            }
        }

        // Done after the loop because it needs both now and charge_dt, which may arrive in either
        // order.
        if (bFound)
        {
            TimerManager.instance.SetupLifeChargeTimer(sNow, sChargeDt);
        }

        // An exp-booster end time above zero means a booster was bought; it is set up against the
        // server time and logged with addSec.
        if (sExpBoosterDt > 0)
        {
            TimerManager.instance.expBoosterData.Setup(sNow, sExpBoosterDt);
            NMLog.BuyBooster(data_.id, data_.price, addSec);
        }

        // Character results take precedence over item results; a reply with neither shows the
        // generic reward popup.
        if (characterIds.Count != 0)
        {
            if (data_.slotType == SHOP_SLOT_TYPE.CHAR_CARD)
            {
                RewardCharacterUI.ShowCharacterBuy(characterIds.ToArray(), data_.name, data_.desc);
            }
            else if (characterIds.Count == REPEAT_GACHA_COUNT)
            {
                RepeatGachaResultUI.Show(characterIds.ToArray());
            }
            else
            {
                // Friend-point and event items pass their own data with a false flag; every other
                // gacha passes the parent ShopItemList's reference entry with true.
                ShopItemData referenceData = gameObject.transform.parent.GetComponent<ShopItemList>().GetReferenceData(data_);

                if (data_.priceType == ITEM_PRICE_TYPE.FRIENDPOINT)
                {
                    RewardCharacterUI.ShowGachaResult(characterIds.ToArray(), data_, false, true, true);
                }
                else if(data_.eventItem)
                {
                    RewardCharacterUI.ShowGachaResult(characterIds.ToArray(), data_, false, true, true);
                }
                else
                {
                    RewardCharacterUI.ShowGachaResult(characterIds.ToArray(), referenceData, true, true, true);
                }
            }

            // Only the first character is logged; the logged price is the discounted price when
            // above 0, otherwise the list price (discount 0, price 300 → 300).
            NMLog.BuyChar(characterCsns[0], characterIds[0], data_.discounted_price <= 0 ? data_.price : data_.discounted_price, data_.priceType, data_.id);
        }
        else if (itemIds.Count != 0)
        {
            RewardItemUI.ShowEquipment(itemIds.ToArray(), data_.name);

            NMLog.BuyItem(itemIsns[0], itemIds[0], data_.discounted_price <= 0 ? data_.price : data_.discounted_price, data_.priceType);
        }
        else
        {
            // The generic reward reuses this slot's icon textures; the last argument is true for
            // friend-point items.
            RewardItemUI.Show(Localization.Localize("SHOP8"), iconTexture.mainTexture, iconTexture.alphaTexture, data_.name, null, string.Empty, string.Empty, 1f, data_.priceType == ITEM_PRICE_TYPE.FRIENDPOINT);
            AudioManager.PlaySFX("item_buy");

            // Tab 3 purchases are logged as coin buys and tab 4 purchases as life buys, with the
            // amounts read from the reply.
            if (data_.tabIdx == 3)
            {
                NMLog.BuyCoin(data_.id, data_.discounted_price <= 0 ? data_.price : data_.discounted_price, addCoin);
            }
            else if (data_.tabIdx == 4)
            {
                NMLog.BuyLife(data_.id, data_.discounted_price <= 0 ? data_.price : data_.discounted_price, data_.priceType, addLife);
            }
        }

        EventManager.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_UPDATE));
        // Runs after the reply was parsed, because it reads the life_expand_limit_cnt value stored
        // above.
        UpdateExtendKeyPrice();

        // On the life tab, an extension count of 7 or more dispatches the buy-stamina shop event.
        if (data_.tabIdx == 4 &&
            FriendManager.mCountLifeExtend >= 7)
        {
            EventManager.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_SHOP_BUY_STAMINA));
        }

        // The first successful purchase during the GATCHA tutorial reports that step as finished.
        if (FriendManager.CheckTutorialCleared(TUTORIAL_STEP.GATCHA) == false)
        {
            FriendManager.SendTutorialEnd(TUTORIAL_STEP.GATCHA, null, null);
            NMLog.TutorialFlow(11);
        }
    }

    /// <summary>
    /// Only the life-extension item (tab 4, id 7) changes its price: its cost comes from a
    /// count→cost table for the current extension count, and the label is left unchanged when the
    /// count is missing.
    /// </summary>
    void UpdateExtendKeyPrice()
    {
        if (data_.tabIdx == 4
            && data_.id == 7)
        {
            TextAsset charTextAsset = AssetBundleLoader.Load("text/data/TB_M_MAX_LIFE_PRICE.txt", typeof(TextAsset)) as TextAsset;
            if (charTextAsset != null)
            {
                Dictionary<int, int> lifePrices = new Dictionary<int, int>();

                int price = 0;
                int count = 0;
                JsonReader reader = new JsonReader(charTextAsset.text);
                while (reader.Read())
                {
                    // Each object end stores the last count and cost read, so every count must
                    // appear once, because Dictionary.Add throws on a repeated key.
                    if (JsonUtil.IsObjectEndToken(reader))
                    {
                        lifePrices.Add(count, price);
                    }

                    if (reader.Token == JsonToken.PropertyName)
                    {
                        if (JsonUtil.IsPropertyName(reader, "count"))
                        {
                            count = JsonUtil.GetValueInt(reader);
                        }
                        if (JsonUtil.IsPropertyName(reader, "cost"))
                        {
                            price = JsonUtil.GetValueInt(reader);
                        }
                    }
                }

                if (lifePrices.ContainsKey(FriendManager.mCountLifeExtend))
                {
                    priceLabel.text = lifePrices[FriendManager.mCountLifeExtend].ToString();
                }
            }
        }
    }

    /// <summary>
    /// Shows the progress overlay, then hands the received text to the store purchase call.
    /// </summary>
    void onSuccessBillingStart(string text)
    {
        Debug.Log("[ProgressUI] show onSuccessBillingStart");

        ProgressUI.instance.Show();

        Plugins.FenretosIAP.Purchase(text);
    }

    void onFailBillingStart(string error)
    {
        PopupUI.instance.ShowOk(Localization.Localize("ERROR21"), null, string.Empty);
        return;
    }

    /// <summary>
    /// Reads gacha entries until the array ends. A nested "character" or "item" object is handled
    /// by AddCharacter or AddItem, and the method returns right after adding it. Flat entries
    /// collect new, ctype and csn, and each object end adds one character.
    /// </summary>
    void ParseGachaList(JsonReader reader, List<int> character_list, List<int> character_csn_list, List<int> item_list, List<long> item_isn_list)
    {
        bool bCharHistNew = false;
        int ctypeParam = 0;
        int csnParam = 0;
        while (reader.Read())
        {
            if (JsonUtil.IsArrayEndToken(reader))
                break;

            if (JsonUtil.IsPropertyToken(reader))
            {
                if (JsonUtil.IsPropertyName(reader, "character"))
                {
                    AddCharacter(reader, out ctypeParam, out csnParam);
                    character_list.Add(ctypeParam);
                    character_csn_list.Add(csnParam);
                    break;
                }

                if (JsonUtil.IsPropertyName(reader, "item"))
                {
                    int itemid;
                    long isn;
                    AddItem(reader, out itemid, out isn);
                    item_list.Add(itemid);
                    item_isn_list.Add(isn);
                    break;
                }

                if (JsonUtil.IsPropertyName(reader, "new"))
                {
                    bCharHistNew = JsonUtil.GetValueBoolean(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "ctype"))
                {
                    ctypeParam = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "csn"))
                {
                    csnParam = JsonUtil.GetValueInt(reader);
                }

            }
            else if (JsonUtil.IsObjectEndToken(reader))
            {
                // Flat-form characters start at level 1, are added to the roster, and are marked
                // new in the history when "new" was true.
                CharacterData data = new CharacterData();
                data.level = 1;
                data.character = ctypeParam;
                data.csn = csnParam;

                if (bCharHistNew == true)
                {
                    CharacterDataManager.SetHistoryNew(data.character, true);
                }

                FriendManager.AddMyCharacter(data);

                character_list.Add(data.character);
                character_csn_list.Add(data.csn);
                continue;
            }
        }
    }

    /// <summary>
    /// Reads one character object up to its end, registers it at level 1, marks its history as new
    /// if new_char_hist was true, and returns its ctype and csn.
    /// </summary>
    void AddCharacter(JsonReader reader, out int character, out int csn)
    {
        CharacterData data = new CharacterData();
        data.level = 1;
        bool bCharHistNew = false;
        while (reader.Read())
        {
            if (reader.Token == JsonToken.ObjectEnd)
            {
                if (bCharHistNew == true)
                {
                    CharacterDataManager.SetHistoryNew(data.character, true);
                }
                FriendManager.AddMyCharacter(data);
                break;
            }

            if (reader.Token == JsonToken.PropertyName)
            {
                if (JsonUtil.IsPropertyName(reader, "csn"))
                {
                    data.csn = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "ctype"))
                {
                    data.character = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "new_char_hist"))
                {
                    bCharHistNew = JsonUtil.GetValueBoolean(reader);
                }
            }

        }

        character = data.character;
        csn = data.csn;
    }

    /// <summary>
    /// Reads isn and item_id up to the object end and adds the item to the inventory; a missing
    /// field stays 0.
    /// </summary>
    void AddItem(JsonReader reader, out int item_id, out long isn)
    {
        item_id = 0;
        isn = 0;
        while (reader.Read())
        {
            if (reader.Token == JsonToken.ObjectEnd)
            {
                FriendManager.AddInventory(isn, item_id);
                break;
            }

            if (reader.Token == JsonToken.PropertyName)
            {
                if (JsonUtil.IsPropertyName(reader, "isn"))
                {
                    isn = JsonUtil.GetValueLong(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "item_id"))
                {
                    item_id = JsonUtil.GetValueInt(reader);
                }
            }
        }
    }

    /// <summary>
    /// Known server error strings map to specific popups; a shortage in any currency uses the same
    /// popup as CheckPrice failures.
    /// </summary>
    void onFail(string error)
    {
        RewardCharacterUI.Close(); // 구입 실패시 데일 캐릭터 카드가 나오는걸 막음

        // 에러 코드에 따른 팝업 처리
        if ("not-enough-coin" == error) ShowErrorPopup();
        else if ("not-enough-cash" == error) ShowErrorPopup();
        else if ("not-enough-friendship-pnt" == error) ShowErrorPopup();
        else if ("not-enough-character-slot" == error) PopupUI.instance.ShowCharacterError(null, "MoveToManage");
        else if ("not-enough-inventory-slot" == error) EquipmentSell.instance.ShowShop(Localization.Localize("ERROR37"), null, "MoveToManage");
        else if ("buy-limit" == error) PopupUI.instance.ShowOk(Localization.Localize("ERROR36"), null, string.Empty);
        else if ("already-max-life" == error) PopupUI.instance.ShowOk(Localization.Localize("ERROR45"), null, string.Empty);
        else if ("not-gacha-item" == error) PopupUI.instance.ShowOk(Localization.Localize("ERROR100"), null, string.Empty);
        else
        {
            // For an unknown error, the localization key uses the absolute code: code -12 →
            // "ERROR_COMMENT12". The popup's OK calls LoadTitle.
            int code = Error.StringToCode(error);
            PopupUI.instance.ShowOk(string.Format(Localization.Localize(string.Format("ERROR_COMMENT{0}", Mathf.Abs(code))), code), this.gameObject, "LoadTitle");
        }
    }

    /// <summary>
    /// A buy limit here shows ERROR38, not the ERROR36 used for regular purchases; other errors go
    /// back to the title in the same way as onFail.
    /// </summary>
    void onFailLuckbox(string error)
    {
        // 에러 코드에 따른 팝업 처리
        if ("buy-limit" == error) PopupUI.instance.ShowOk(Localization.Localize("ERROR38"), null, string.Empty);
        else
        {
            int code = Error.StringToCode(error);
            PopupUI.instance.ShowOk(string.Format(Localization.Localize(string.Format("ERROR_COMMENT{0}", Mathf.Abs(code))), code), this.gameObject, "LoadTitle");
        }
    }

    /// <summary>
    /// The reward popup is shown whenever msg_type is present, whatever its value; honor_pnt
    /// replaces the stored honor total.
    /// </summary>
    void onSuccessChangeHonor(string text)
    {
        JsonReader reader = new JsonReader(text);
        while (reader.Read())
        {
            if (JsonToken.PropertyName.ToString() == reader.Token.ToString())
            {
                if (JsonUtil.IsPropertyName(reader, "msg_type"))
                {
                    RewardItemUI.Show(Localization.Localize("SHOP8"), iconTexture.mainTexture, iconTexture.alphaTexture, data_.name, null, string.Empty);
                    AudioManager.PlaySFX("item_buy");
                }
                else if (JsonUtil.IsPropertyName(reader, "honor_pnt"))
                {
                    FriendManager.myData.honor = JsonUtil.GetValueInt(reader);
                }
            }
        }

        EventManager.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_UPDATE));
    }

    void onFailChangeHonor(string error)
    {
        // 에러 코드에 따른 팝업 처리
        if ("not-enough-honor-pnt" == error) PopupUI.instance.ShowOk(Localization.Localize("ERROR34"), null, string.Empty);
        else
        {
            int code = Error.StringToCode(error);
            PopupUI.instance.ShowOk(string.Format(Localization.Localize(string.Format("ERROR_COMMENT{0}", Mathf.Abs(code))), code), this.gameObject, "LoadTitle");
        }
    }

    /// <summary>
    /// Coin and cash shortages offer a jump to their shop through callbacks on this object;
    /// friend-point and honor shortages only inform; other price types show nothing.
    /// </summary>
    void ShowErrorPopup()
    {
        if (data_.priceType == ITEM_PRICE_TYPE.COIN)
        {
            PopupUI.instance.ShowOkCancel(Localization.Localize("SHOP1"), this.gameObject, "MoveToCoinShop", string.Empty);
        }
        else if (data_.priceType == ITEM_PRICE_TYPE.CASH)
        {
            PopupUI.instance.ShowOkCancel(Localization.Localize("SHOP3"), this.gameObject, "MoveToCashShop", string.Empty);
        }
        else if (data_.priceType == ITEM_PRICE_TYPE.FRIENDPOINT)
        {
            PopupUI.instance.ShowOk(Localization.Localize("SHOP4"), null, string.Empty);
        }
        else if (data_.priceType == ITEM_PRICE_TYPE.HONOR)
        {
            PopupUI.instance.ShowOk(Localization.Localize("SHOP34"), null, string.Empty);
        }
    }

    /// <summary>
    /// Character gacha rows are tab 1 with id 1 or 2 (any id ≤ 2).
    /// </summary>
    bool IsCharacterGacha()
    {
        if (data_.tabIdx == 1 && data_.id <= 2)
            return true;
        return false;
    }

    bool IsHonor()
    {
        return data_.tabIdx == 6;
    }

    bool IsKey()
    {
        return data_.tabIdx == 4;
    }

    bool IsExpBoost()
    {
        return data_.tabIdx == 2;
    }

    void OnDestroy()
    {
        StopCoroutine("SetRemainTime");
    }

    /// <summary>
    /// Started by name so that the string form of StopCoroutine in OnDestroy and in the loop can
    /// stop it.
    /// </summary>
    void OnEnable()
    {
        StartCoroutine("SetRemainTime");
    }

    /// <summary>
    /// Once a second, writes the remaining pack time into newbieLabel and ends when the pack timer
    /// reaches 0. For rows that are not packs it keeps waking every second without writing
    /// anything.
    /// </summary>
    IEnumerator SetRemainTime()
    {
        while (true)
        {
            UILabel label = newbieLabel.GetComponent<UILabel>();

            if (PackageTypeHelper.IsNewbiePackShopItem(data_.id))
            {
                // The label shows the stored remaining time before UpdateNewbiePackTimer refreshes
                // it, so the text is one tick behind.
                label.text = TimerManager.GetTimeString((int)TimerManager.instance.newbiePackData.remainTime);
                if (TimerManager.instance.UpdateNewbiePackTimer() <= 0)
                {
                    StopCoroutine("SetRemainTime");
                    break;
                }
            }
            else if (PackageTypeHelper.IsEventPackShopItem(data_.id))
            { 
                label.text = TimerManager.GetTimeString((int)TimerManager.instance.eventPackData.remainTime);
                if (TimerManager.instance.UpdateEventPackTimer() <= 0)
                {
                    StopCoroutine("SetRemainTime");
                    break;
                }
            }
            yield return new WaitForSeconds(1);
        }

    }

    /// <summary>
    /// Life items other than the extension item (id 7) add a fixed amount per id; a purchase is
    /// refused when life + amount ≥ max_life, so life 60 + 80 = 140 against a max of 120 is
    /// refused.
    /// </summary>
    bool CheckNotBuyStamina()
    {
        if (data_.tabIdx == 4 &&
            data_.id != 7)
        {
            int staminaValue = 0;
            switch (data_.id)
            {
                case 1: staminaValue = 35; break;
                case 2: staminaValue = 80; break;
                case 3: staminaValue = 150; break;
                case 4: staminaValue = 230; break;
                // Ids outside 1–5 add 0, so they are refused only when life is already at or above
                // max.
                case 5: staminaValue = 10; break;
            }

            if (FriendManager.myData.life + staminaValue >= FriendManager.myData.max_life)
            {
                return true;
            }
        }

       

        return false;
    }
}
