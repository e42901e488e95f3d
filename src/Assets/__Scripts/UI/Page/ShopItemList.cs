/*
 * Drives the shop page's horizontal item list: it picks a tab, builds one slot per purchasable
 * item, and runs the gift, billing and gacha-tutorial callbacks for that list. ClickTab fetches
 * the server's shop event data once through "getshopevent"; onSuccess fills the bonus and event
 * tables and then calls OpenTab. OpenTab reads the bundled shopItemList.txt, and LoadTabData turns
 * the chosen tab's entries into itemList_ using those tables and FriendManager state. OpenTab then
 * lays out the slot prefabs in the grid. tabIdx_ is shared by all of these, and resetting it to -1
 * is what forces a tab to rebuild.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System.Collections;
using ICSharpCode.SharpZipLib.Zip;
using static Plugins;


public class ShopItemList : MonoBehaviour
{
    /// <summary>
    /// Server-supplied adjustments for one shop item, stored in bonusTable_ under category * 10000
    /// + goods_index. In LoadTabData, the tab number takes the place of category and the item id
    /// takes the place of goods_index.
    /// </summary>
    public class ShopItemBonusData
    {
        /// <summary>
        /// Discounted price taken from "bonus_list" or "discount_list". LoadTabData copies it into
        /// discounted_price.
        /// </summary>
        public int price;
        public int bonus_value;
        /// <summary>
        /// Bonus coins, filled only from the "bonus_coin" property of "gacha_bonus_list".
        /// </summary>
        public int bonus_coin;
    }

    public GameObject backButton;
    public GameObject prefab;
    public UICustomCheckbox[] checkBoxes;
    public UICamera giftFriendListCamera;
    public UISprite uiSpriteLastItemDim;
    public UISprite listEndObject;

    /// <summary>
    /// Stays null until the first "getshopevent" response arrives, and ClickTab uses that null to
    /// decide whether the request is still needed.
    /// </summary>
    private Dictionary<int, ShopItemBonusData> bonusTable_;
    /// <summary>
    /// Maps category * 10000 + goods_index to goods_index from "shop_event_list". EnableEventItem
    /// only checks whether a key is present.
    /// </summary>
    private Dictionary<int, int> eventTable_;
    /// <summary>
    /// 1-based tab number of the tab that is open; -1 means none. ClickTab ignores a click on the
    /// tab already open, so callers set this to -1 to force a reload.
    /// </summary>
    private int tabIdx_ = -1;
    /// <summary>
    /// Item chosen in ShowGiftFriendList, kept until SendGift runs after the confirmation popup.
    /// </summary>
    private ShopItemData giftData_;
    /// <summary>
    /// Friend id chosen in ClickGift. SendGift uses it for the request, and onSuccessBillingStart
    /// uses it to find the user data to update.
    /// </summary>
    private string giftUserId_;
    private bool showLuckbox_;
    /// <summary>
    /// Items of the current tab, rebuilt by OpenTab and LoadTabData. Entries whose slot was
    /// destroyed in OpenTab remain here.
    /// </summary>
    private List<ShopItemData> itemList_ = new List<ShopItemData>();
    
    UIPanel mUIPanel;

    UIGrid mUIGrid;

    /// <summary>
    /// Set by LoadTabData when the user's newbie pack is listed and can be bought. OnEnable watches
    /// it so it can rebuild the tab once the pack timer runs out.
    /// </summary>
    bool bEnableBuyNewbiePack_ = false;

    bool bEnableBuyEventPack_ = false;

    /// <summary>
    /// Subscribes to the shop events by method name, so renaming OpenShop, OnBuyStamina or
    /// OnOpenTab silently breaks these links.
    /// </summary>
    void Awake()
    {
        SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_OPEN_SHOP, this.gameObject, "OpenShop");
        SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_SHOP_BUY_STAMINA, this.gameObject, "OnBuyStamina");
        SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_SHOPLIST_OPEN_TAB, this.gameObject, "OnOpenTab");
    }

    // Use this for initialization
    void Start()
    {
        // Without gift cash, checkbox 1 is hidden and the later tabs close the gap at a spacing of
        // 123. For example, i=2 goes to x=123 and i=3 goes to x=246.
        if (!FriendManager.myData.enabled_gift_cash)
        {
            checkBoxes[1].gameObject.SetActive(false);
            for (int i = 2; i < checkBoxes.Length; i++)
            {
                CommonUtil.SetLocalPositionX(checkBoxes[i].gameObject, (123 * (i - 1)));
            }
        }

        // Hides tab 5 and moves tab 4 into its slot. If tab 1 was also hidden, tab 5 had already
        // moved to 123*4=492, so tab 4 lands at 492.
        if (!UnlockManager.isOpenBoss())
        {
            checkBoxes[5].gameObject.SetActive(false);
            CommonUtil.SetLocalPositionX(checkBoxes[4].gameObject, checkBoxes[5].transform.localPosition.x);
        }
        mUIPanel = NGUITools.FindInParents<UIPanel>(this.gameObject);
        mUIGrid = this.GetComponent<UIGrid>();
        listEndObject.calculatebound = false;
    }

    /// <summary>
    /// Runs each time the page is shown again. A pack slot built while its timer was still running
    /// is removed by rebuilding the current tab once its timer reaches zero.
    /// </summary>
    void OnEnable()
    {
        bool isUpdate = false;
        // 패키지 남은 시간 체크해서 패키지 삭제하기 위해서 이 페이지를 리패킹 한다.
        if ( this.bEnableBuyNewbiePack_ )
        {
            if( TimerManager.instance.UpdateNewbiePackTimer() <= 0 )
            {
                this.bEnableBuyNewbiePack_ = false;
                isUpdate = true;
            }
        }

        if ( this.bEnableBuyEventPack_ )
        {
            if ( TimerManager.instance.UpdateEventPackTimer() <= 0 )
            {
                this.bEnableBuyEventPack_ = false;
                isUpdate = true;
            }
        }

        if ( isUpdate )
        {
            this.OpenTab( this.tabIdx_ );
        }
    }

    /// <summary>
    /// Each physics step, shows the last-item dim sprite while the items extend past the panel's
    /// clip edge. For example, cellWidth 100, 6 items and the end marker active give 600 + 150 =
    /// 750; with clipRange.x 0 and z 480, 480 &lt; 750, so the dim sprite shows.
    /// </summary>
    void FixedUpdate()
    {
        // Uses itemList_.Count, which also counts slots OpenTab destroyed, not just the slots on
        // screen.
        float itemsWidth = itemList_.Count * mUIGrid.cellWidth;
        if (listEndObject.gameObject.activeInHierarchy)
            itemsWidth += (mUIGrid.cellWidth + mUIGrid.cellWidth * 0.5f);
        float listEnd = 0f;

        listEnd = mUIPanel.clipRange.x + mUIPanel.clipRange.z;

        if (listEnd < itemsWidth)
        {
            uiSpriteLastItemDim.gameObject.SetActive(true);
        }
        else
        {
            uiSpriteLastItemDim.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Tab numbers are 1-based, which is why the checkbox index is idx - 1. While a newbie or event
    /// pack timer is running, the tab is opened through ClickTab directly instead of through the
    /// checkbox.
    /// </summary>
    void OpenShop(CustomEventObj evt)
    {
        int idx = (int)evt.arguments["param"];
        if (TimerManager.instance.UpdateNewbiePackTimer() > 0 ||
            TimerManager.instance.UpdateEventPackTimer() > 0)
            ClickTab((SHOP_TAB)idx);
        else
            checkBoxes[idx - 1].isChecked = true;
    }

    /// <summary>
    /// tabIdx_ is stored before the request is sent, so onSuccess can open that tab when the reply
    /// arrives.
    /// </summary>
    void ClickTab(SHOP_TAB shopTab)
    {
        int newTabIdx = (int)shopTab;
        if (tabIdx_ == newTabIdx) return;
        tabIdx_ = newTabIdx;

        if (bonusTable_ == null)
        {
            string url = "getshopevent";

            // The reply goes to onSuccess on this object. Once bonusTable_ exists, later tab
            // switches skip the request.
            WWWUtil.instance.Get(url, this.gameObject, "onSuccess", "LoadTitle", true, true);
        }
        else
        {
            OpenTab(tabIdx_);
        }
    }

    /// <summary>
    /// Parses the "getshopevent" reply in one pass, dispatching on top-level property names, and
    /// then opens tabIdx_ and starts the tutorial check. Both bonusTable_ and firstBuyShopEventDic
    /// are rebuilt from scratch on every reply.
    /// </summary>
    void onSuccess(string text)
    {
        bonusTable_ = new Dictionary<int, ShopItemBonusData>();

        // price and bonus_value use -1 to mean "not present in this object", so only fields that
        // were actually sent overwrite an entry. goods_index and category are never reset, so an
        // object that omits them reuses the previous object's values.
        int goods_index = 0, category = 0, price = -1, bonus_value = -1;
        string item_id = null;

        FriendManager.firstBuyShopEventDic.Clear();

        Debug.Log(text);

        JsonReader reader = new JsonReader(text);
        while (reader.Read())
        {
            // Both lists write into the same bonusTable_ entries, so a discount and a bonus for
            // the same item end up merged in one ShopItemBonusData.
            if (JsonUtil.IsPropertyName(reader, "bonus_list") ||
                JsonUtil.IsPropertyName(reader, "discount_list"))
            {
                while (reader.Read())
                {
                    if (JsonUtil.IsArrayEndToken(reader))
                    {
                        break;
                    }
                    else if (JsonUtil.IsObjectStartToken(reader))
                    {
                        price = -1;
                        bonus_value = -1;
                    }
                    else if (JsonUtil.IsObjectEndToken(reader))
                    {
                        ShopItemBonusData bonusData = GetBonusData(goods_index, category, true);
                        if (price != -1)
                            bonusData.price = price;
                        if (bonus_value != -1)
                            bonusData.bonus_value = bonus_value;
                    }
                    else if (JsonUtil.IsPropertyToken(reader))
                    {
                        if (JsonUtil.IsPropertyName(reader, "goods_index"))
                            goods_index = JsonUtil.GetValueInt(reader);
                        else if (JsonUtil.IsPropertyName(reader, "category"))
                            category = JsonUtil.GetValueInt(reader);
                        else if (JsonUtil.IsPropertyName(reader, "price"))
                            price = JsonUtil.GetValueInt(reader);
                        else if (JsonUtil.IsPropertyName(reader, "bonus_value"))
                            bonus_value = JsonUtil.GetValueInt(reader);
                    }
                }
            }
            else if (JsonUtil.IsPropertyName(reader, "buy_event_list"))
            {
                // This list's contents are not used; the loop just reads up to the first array end
                // to skip it.
                while (reader.Read())
                {
                    if (JsonUtil.IsArrayEndToken(reader))
                    {
                        break;
                    }
                }
            }
            else if (JsonUtil.IsPropertyName(reader, "first_buy_event"))
            {
                FriendManager.myData.isFirstBuy = JsonUtil.GetValueBoolean(reader);

                // The first-buy popup is shown only after the reward tutorial has been cleared,
                // even when the server reports a first buy.
                if ((FriendManager.myData.isFirstBuy) && (FriendManager.CheckTutorialCleared(TUTORIAL_STEP.TUTORIAL_REWARD)))
                    ShowFirstBuy();
            }
            // lucky box
            else if (JsonUtil.IsPropertyName(reader, "luckybox"))
            {
                showLuckbox_ = JsonUtil.GetValueBoolean(reader);
            }
            else if (JsonUtil.IsPropertyName(reader, "gacha_bonus_list"))
            {
                // Reuses bonus_value as a temporary for "bonus_coin" and stores it in the same
                // bonusTable_ entry as the price and bonus from the other lists.
                while (reader.Read())
                {
                    if (JsonUtil.IsArrayEndToken(reader))
                    {
                        break;
                    }
                    else if (JsonUtil.IsObjectStartToken(reader))
                    {
                        bonus_value = -1;
                    }
                    else if (JsonUtil.IsObjectEndToken(reader))
                    {
                        ShopItemBonusData bonusData = GetBonusData(goods_index, category, true);
                        if (bonus_value != -1)
                            bonusData.bonus_coin = bonus_value;
                    }
                    else if (JsonUtil.IsPropertyToken(reader))
                    {
                        if (JsonUtil.IsPropertyName(reader, "goods_index"))
                            goods_index = JsonUtil.GetValueInt(reader);
                        else if (JsonUtil.IsPropertyName(reader, "category"))
                            category = JsonUtil.GetValueInt(reader);
                        else if (JsonUtil.IsPropertyName(reader, "bonus_coin"))
                            bonus_value = JsonUtil.GetValueInt(reader);
                    }
                }
            }
            // eventfilter
            else if (JsonUtil.IsPropertyName(reader, "shop_event_list"))
            {
                if (eventTable_ == null)
                    eventTable_ = new Dictionary<int, int>();
                else
                    eventTable_.Clear();

                while (reader.Read())
                {
                    if (JsonUtil.IsArrayEndToken(reader))
                    {
                        break;
                    }
                    else if (JsonUtil.IsObjectStartToken(reader))
                    {
                        bonus_value = -1;
                    }
                    else if (JsonUtil.IsObjectEndToken(reader))
                    {
                        // For example, category 3 and goods_index 12 give key 30012. Keys stay
                        // distinct only while goods_index is below 10000.
                        int table_key = category * 10000 + goods_index;
                        if (!eventTable_.ContainsKey(table_key))
                        {
                            eventTable_.Add(table_key, goods_index);
                        }
                        else
                        {
                            eventTable_[table_key] = goods_index;
                        }
                    }
                    else if (JsonUtil.IsPropertyToken(reader))
                    {
                        if (JsonUtil.IsPropertyName(reader, "goods_index"))
                            goods_index = JsonUtil.GetValueInt(reader);
                        else if (JsonUtil.IsPropertyName(reader, "category"))
                            category = JsonUtil.GetValueInt(reader);
                    }
                }
            }
            else if (JsonUtil.IsPropertyName(reader, "buy_bonus_event_list"))
            {
                while (reader.Read())
                {
                    if (JsonUtil.IsArrayEndToken(reader))
                    {
                        break;
                    }

                    if (JsonUtil.IsObjectEndToken(reader))
                    {
                        // item_id is reset to empty after each object, so an object without
                        // "item_id" adds nothing. Every listed id maps to 1, which LoadTabData
                        // turns into fristBuy = true.
                        if (!string.IsNullOrEmpty(item_id))
                        {
                            FriendManager.firstBuyShopEventDic.Add(item_id, 1);
                        }

                        item_id = string.Empty;
                    }
                    else if (JsonUtil.IsPropertyToken(reader))
                    {
                        if (JsonUtil.IsPropertyName(reader, "item_id"))
                        {
                            item_id = JsonUtil.GetValue(reader);
                        }
                    }
                }
            }
        }

        OpenTab(tabIdx_);
        // Started by name, so the coroutine's method name must stay "CheckTutorial".
        StartCoroutine("CheckTutorial");
    }

    /// <summary>
    /// Looks up the server adjustments for one item. With createIfEmpty false it returns null when
    /// there is no entry, which LoadTabData treats as "no bonus or discount".
    /// </summary>
    ShopItemBonusData GetBonusData(int goods_index, int category, bool createIfEmpty)
    {
        int table_key = category * 10000 + goods_index;
        if (bonusTable_.ContainsKey(table_key))
        {
            return bonusTable_[table_key];
        }
        else if (createIfEmpty)
        {
            ShopItemBonusData data = new ShopItemBonusData();
            bonusTable_.Add(table_key, data);
            return data;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Rebuilds the whole list for a 1-based tab number: it updates the checkboxes, reloads the
    /// tab's items from the bundled data, recreates the slots, and positions the list end marker.
    /// </summary>
    void OpenTab(int tabIdx)
    {
        listEndObject.gameObject.SetActive(false);
        // tab set
        for(int i = 0; i < checkBoxes.Length; i++)
        {
            checkBoxes[i].isChecked = (i + 1 == tabIdx);
        }
        itemList_.Clear();

        TextAsset asset = AssetBundleLoader.Load("text/data/shopItemList.txt", typeof(TextAsset)) as TextAsset;

        StringDictionary strDic = new StringDictionary("shopItemList.txt");

        JsonReader reader = new JsonReader(asset.text);
        while (reader.Read())
        {
            // GetValueInt is evaluated only once the property is known to be "tab", and only a
            // section whose tab value matches tabIdx is loaded.
            if (reader.Token == JsonToken.PropertyName &&
                JsonUtil.IsPropertyName(reader, "tab") &&
                tabIdx == JsonUtil.GetValueInt(reader))
            {
                // A false result means LoadTabData stopped at a non-pack App Store item. The scan
                // then continues, so a later section with the same tab number can still add items,
                // and the items already added are kept.
                if (LoadTabData(reader, strDic))
                {
                    break;
                }
            }
        }

        UIGrid grid = GetComponent<UIGrid>();
        // Each slot is positioned by hand at cellWidth * cnt. cnt is decremented whenever a slot
        // is destroyed, so the next slot moves into the gap.
        grid.ClearImmediate();
        int cnt = 0;
        for (int i = 0; i < itemList_.Count; i++)
        {
            GameObject obj = Instantiate(prefab) as GameObject;
            obj.transform.parent = transform;
            var slot = obj.GetComponent<ShopItemSlot>();
            Vector3 v = Vector3.zero;
            v.x = grid.cellWidth * cnt;
            obj.transform.localPosition = v;
            obj.transform.localScale = Vector3.one;
            // SetData runs before the checks below, so a slot may be filled with data and then
            // destroyed.
            slot.SetData(itemList_[i]);
            cnt++;
            // On the gacha tab, the slot for item id 5 is never kept.
            if (tabIdx == (int)SHOP_TAB.GACHA)
            {
                var data = itemList_[i];
                if (data.id == 5)
                {
                    NGUITools.Destroy(obj);
                    cnt--;
                }
            }

            else if (tabIdx == (int)SHOP_TAB.STAMINA)
            {

                // Stamina item id 7 takes its price from the max-life table, using the user's
                // current life-extension count. If the count has no row, the slot is removed.
                if (itemList_[i].id == 7)
                {

                    TextAsset asetBattle = AssetBundleLoader.Load( "text/data/TB_M_MAX_LIFE_PRICE.txt", typeof( TextAsset ) ) as TextAsset;

                    if ( asetBattle != null )
                    {
                        Dictionary<int, int> mapMaxLife = new Dictionary<int, int>();

                        int iCost = 0;
                        int iCount = 0;

                        reader = new JsonReader( asetBattle.text );
                        while ( reader.Read() )
                        {
                            if ( JsonUtil.IsObjectEndToken( reader ) )
                            {
                                // Every object end records the most recent count and cost pair.
                                // Dictionary.Add throws if two rows share the same count.
                                mapMaxLife.Add( iCount, iCost );
                            }

                            if ( reader.Token == JsonToken.PropertyName )
                            {

                                if ( JsonUtil.IsPropertyName( reader, "count" ) )
                                {
                                    iCount = JsonUtil.GetValueInt( reader );
                                }

                                if ( JsonUtil.IsPropertyName( reader, "cost" ) )
                                {
                                    iCost = JsonUtil.GetValueInt( reader );
                                }
                            }
                        }

                        if ( mapMaxLife.ContainsKey( FriendManager.mCountLifeExtend ) )
                        {
                            slot.priceLabel.text = mapMaxLife[ FriendManager.mCountLifeExtend ].ToString();
                        }
                        else
                        {
                            NGUITools.Destroy( obj );
                            cnt--;
                        }
                    }

                }
            }
        }

        grid.repositionNow = true;

        UIDraggablePanel panel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
        panel.ResetPosition();

        // Uses cnt, the number of slots kept. For example, 5 slots at cellWidth 120 give 600; with
        // a clip width of 480, the end marker is shown at x = 600.
        var itemsWidth = cnt * mUIGrid.cellWidth;
        if (mUIPanel.clipRange.z < itemsWidth)
        {
            listEndObject.gameObject.SetActive(true);
            var localPos = listEndObject.transform.localPosition;
            localPos.x = itemsWidth;
            listEndObject.transform.localPosition = localPos;
        }
        else
        {
            var localPos = listEndObject.transform.localPosition;
            localPos.x = 0f;
            listEndObject.transform.localPosition = localPos;
        }

        // On the cash tab, asks the IAP plugin for pending transactions each time the tab is
        // built.
        if (tabIdx == (int)SHOP_TAB.CASH)
        {
            Plugins.FenretosIAP.GetRemainTransactions(true);
        }
    }

    /// <summary>
    /// Reads the item objects of one tab array into itemList_, filtering them by pack rules,
    /// visibility and event state, and merging in server bonuses. It returns true at the end of the
    /// array and false on the first App Store item that is not a pack item, in which case the
    /// first-buy and reference-price step below is skipped.
    /// </summary>
    bool LoadTabData(JsonReader reader, StringDictionary strDic)
    {
        // A single data value is filled for every object in the array. Only the fields reset at
        // ObjectStart are cleared between objects; others such as id, price and priceType keep the
        // previous object's value if an entry leaves them out.
        ShopItemData data = new ShopItemData();
        SHOP_SLOT_TYPE slotType = SHOP_SLOT_TYPE.NONE;
        int characterId = 0;
        bool hidden = false;

        // When the alternative shop is enabled, its entry goes at the front of the cash tab.
        if (tabIdx_ == (int)SHOP_TAB.CASH && FriendManager.myData.enabled_alternative_Shop)
        {
            data.priceType = ITEM_PRICE_TYPE.CASH;
            data.icon = "img_crystal_8";
            data.name = Localization.Localize("SHOP5");
            data.desc = Localization.Localize("SHOP6");
            data.isAlternativeShop = true;
            itemList_.Add(data);
        }
        else
        {
            data.isAlternativeShop = false;
        }

        while (reader.Read())
        {
            if (reader.Token == JsonToken.ObjectStart)
            {
                slotType = SHOP_SLOT_TYPE.NONE;
                characterId = 0;
                hidden = false;
                data.eventItem = false;
                data.eventPackage = false;
                data.isAlternativeShop = false;
                data.itemid = string.Empty;
                data.name_fristbuy = string.Empty;
                data.desc_fristbuy = string.Empty;
                data.reference_price_id = 0;
            }
            else if (reader.Token == JsonToken.ObjectEnd)
            {
                // A newbie or event pack is listed only when it matches the pack type assigned to
                // the user, is not priced through the App Store, and can currently be bought. The
                // availability flag is saved so OnEnable can later detect when the pack expires.
                if ( PackageTypeHelper.IsNewbiePackShopItem( data.id ) )
                {
                    if ( data.priceType == ITEM_PRICE_TYPE.APPSTORE )
                    {
                        continue;
                    }

                    if ( data.id != (int)FriendManager.myData.newbie_pack_type )
                        continue;
                    // 구매 가능한가? 구매 가능 하지 않으면 슬롯 만들지 않는다.
                    bEnableBuyNewbiePack_ = FriendManager.IsEnableNewbiePackage();
                    if (!bEnableBuyNewbiePack_)
                    {
                        continue;
                    }
                }
                else if ( PackageTypeHelper.IsEventPackShopItem( data.id ) )
                {
                    if ( data.priceType == ITEM_PRICE_TYPE.APPSTORE )
                    {
                        continue;
                    }

                    if (data.id != (int)FriendManager.myData.event_pack_type)
                        continue;

                    bEnableBuyEventPack_ = FriendManager.IsEnableEventPakage();
                    if (!bEnableBuyEventPack_)
                    {
                        continue;
                    }
                }                
                else if (data.priceType == ITEM_PRICE_TYPE.APPSTORE)
                {
                    return false;
                }

                if (hidden)
                    continue;

                // 럭키카드 아이템 로비스킨 별로 안보이도록 수정
                if( ( FriendManager.lobbyBg == LobbyBg.None) && ( slotType == SHOP_SLOT_TYPE.CHAR_CARD ) )
                {
                    continue;
                }

                // tabIdx must be set before the checks below, because EnableEventItem and the
                // bonus lookup both build their key from it.
                data.tabIdx = tabIdx_;
                if (EnableEventItem(data) && EnableEventPackageItem(data))
                {
                    ShopItemBonusData bonusData = GetBonusData(data.id, data.tabIdx, false);
                    // Resetting discounted_price to 0 ensures an item without a server entry does
                    // not inherit the previous item's discount.
                    data.discounted_price = 0;
                    if (bonusData != null)
                    {
                        data.bonus_value = bonusData.bonus_value;
                        data.discounted_price = bonusData.price;
                        data.bonus_coin = bonusData.bonus_coin;
                    }
                    data.slotType = slotType;
                    data.characterId = characterId;
                    itemList_.Add(data);
                }
            }
            else if (reader.Token == JsonToken.ArrayEnd)
            {
                break;
            }
            else if (reader.Token == JsonToken.PropertyName)
            {
                if (JsonUtil.IsPropertyName(reader, "id"))
                {
                    data.id = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "name"))
                {
                    data.name = strDic.Get(JsonUtil.GetValue(reader));
                }
                else if (JsonUtil.IsPropertyName(reader, "desc"))
                {
                    // The localized description is used as a format string, with the maximum mob
                    // grade as {0}.
                    data.desc = string.Format(strDic.Get(JsonUtil.GetValue(reader)), UnlockManager.getMobGradeMax());
                }
                else if (JsonUtil.IsPropertyName(reader, "icon"))
                {
                    data.icon = JsonUtil.GetValue(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "price"))
                {
                    data.price = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "pricetype"))
                {
                    data.priceType = (ITEM_PRICE_TYPE)JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "itemid"))
                {
                    data.itemid = JsonUtil.GetValue(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "bonus_value"))
                {
                    data.bonus_value = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "slot_type"))
                {
                    slotType = (SHOP_SLOT_TYPE)JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "character_id"))
                {
                    characterId = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "hidden"))
                {
                    hidden = JsonUtil.GetValueBoolean(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "event"))
                {
                    data.eventItem = JsonUtil.GetValueBoolean(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "event_package"))
                {
                    data.eventPackage = JsonUtil.GetValueBoolean(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "name_fristbuy"))
                {
                    data.name_fristbuy = strDic.Get(JsonUtil.GetValue(reader));
                }
                else if (JsonUtil.IsPropertyName(reader, "desc_fristbuy"))
                {
                    data.desc_fristbuy = string.Format(strDic.Get(JsonUtil.GetValue(reader)), UnlockManager.getMobGradeMax());
                }
                else if (JsonUtil.IsPropertyName(reader, "reference_price_id"))
                {
                    data.reference_price_id = JsonUtil.GetValueInt(reader);
                }
            }
        }

        // Swap Item Information If Reference Id exists.
        for (int swapIdx = 0; swapIdx < itemList_.Count; swapIdx++)
        {
            if (!itemList_[swapIdx].Equals(null))
            {
                var assignedItemData = itemList_[swapIdx];

                // Marks items whose itemid appeared in "buy_bonus_event_list" from the server
                // reply.
                if (string.IsNullOrEmpty(assignedItemData.itemid) == false && FriendManager.firstBuyShopEventDic.ContainsKey(assignedItemData.itemid))
                {
                    assignedItemData.fristBuy = System.Convert.ToBoolean(FriendManager.firstBuyShopEventDic[assignedItemData.itemid]);
                }

                // An item with reference_price_id shows the referenced item's effective price as
                // its price, and keeps its own price as the discounted one. For example, item A
                // (price 300, no discount) referencing B (price 500, discounted 400) ends with
                // A.discounted_price 300 and A.price 400. If no listed item has the referenced id,
                // only the discounted_price step applies.
                if (assignedItemData.reference_price_id != 0)
                {
                    if (assignedItemData.discounted_price < 1)
                    {
                        assignedItemData.discounted_price = assignedItemData.price;
                    }
                    for (int refIdx = 0; refIdx < itemList_.Count; refIdx++)
                    {
                        if (assignedItemData.reference_price_id == itemList_[refIdx].id)
                        {
                            assignedItemData.price
                                = itemList_[refIdx].discounted_price > 1 ?
                                  itemList_[refIdx].discounted_price : itemList_[refIdx].price;
                            break;
                        }
                    }
                }
                itemList_[swapIdx] = assignedItemData;
            }
        }

        return true;
    }

    /// <summary>
    /// Starts the gift flow: it stores the item and shows the friend list. The friend chosen there
    /// is passed to ClickGift.
    /// </summary>
    void ShowGiftFriendList(ShopItemData data)
    {
        giftData_ = data;
        giftFriendListCamera.gameObject.SetActive(true);
    }

    void ClickGift(UserData userData)
    {
        giftUserId_ = userData.userid;
        // The popup calls SendGift by name on this object when the user confirms.
        PopupUI.instance.ShowOkCancel(
            string.Format(Localization.Localize("SHOP11"), userData.data.nickName, giftData_.name),
            gameObject, "SendGift");
    }

    void SendGift()
    {
        giftFriendListCamera.gameObject.SetActive(false);
        // Sends one buy request for each slot showing the gift item's id, with the tab as category
        // and the item id as index. Replies go to that slot's onSuccess and onFail.
        foreach (ShopItemSlot slot in GetComponentsInChildren<ShopItemSlot>())
            if (slot.data.id == giftData_.id)
                WWWUtil.instance.Get("buyitem?category=" + giftData_.tabIdx + "&index=" + giftData_.id + "&fopenid=" + giftUserId_, slot.gameObject, "onSuccess", "onFail");
    }

    /// <summary>
    /// Reads the "block-message?" flag from a billing-start reply into the gift recipient's user
    /// data, using false when the flag is absent, and then shows the progress UI.
    /// </summary>
    void onSuccessBillingStart(string text)
    {
        bool blockMessageRet = false;
        JsonReader reader = new JsonReader(text);
        while (reader.Read())
        {
            if (JsonUtil.IsPropertyToken(reader) &&
                JsonUtil.IsPropertyName(reader, "block-message?"))
            {
                blockMessageRet = JsonUtil.GetValueBoolean(reader);
            }
        }
        var userData = FriendManager.FindUserData(giftUserId_);
        if (userData != null)
            userData.message_blocked = blockMessageRet;

        Debug.Log("[ProgressUI] show onSuccessBillingStart");
        ProgressUI.instance.Show();
    }


    /// <summary>
    /// Scans the "detail" arrays of the bundled shop list for the first entry with the given itemid
    /// that is not priced through the App Store, filling data as it goes. Fields are never reset
    /// between entries, so values from earlier entries stay in data, including after a false
    /// result.
    /// </summary>
    public static bool GetItemData(string itemId, ref ShopItemData data)
    {
        TextAsset asset = AssetBundleLoader.Load("text/data/shopItemList.txt", typeof(TextAsset)) as TextAsset;
        StringDictionary strDic = new StringDictionary("shopItemList.txt");
        JsonReader reader = new JsonReader(asset.text);
        while (reader.Read())
        {
            if (JsonUtil.IsPropertyToken(reader) && JsonUtil.IsPropertyName(reader, "detail"))
            {
                while (reader.Read())
                {
                    if (JsonUtil.IsArrayEndToken(reader))
                    {
                        break;
                    }
                    else if (JsonUtil.IsObjectEndToken(reader))
                    {
                        // continue returns to the inner read loop, so scanning moves on to the
                        // next entry in the same array.
                        if (data.itemid != itemId)
                            continue;

                        if (data.priceType == ITEM_PRICE_TYPE.APPSTORE)
                        {
                            continue;
                        }

                        return true;
                    }
                    else if (JsonUtil.IsPropertyToken(reader))
                    {
                        if (JsonUtil.IsPropertyName(reader, "price"))
                            data.price = JsonUtil.GetValueInt(reader);
                        else if (JsonUtil.IsPropertyName(reader, "pricetype"))
                            data.priceType = (ITEM_PRICE_TYPE)JsonUtil.GetValueInt(reader);
                        else if (JsonUtil.IsPropertyName(reader, "itemid"))
                            data.itemid = JsonUtil.GetValue(reader);
                        else if (JsonUtil.IsPropertyName(reader, "name"))
                            data.name = strDic.Get(JsonUtil.GetValue(reader));
                    }
                }
            }
        }

        return false;
    }

    void ShowFirstBuy()
    {
        LobbyMain.instance.shopBuyEvent.ShowFirstBuy();
    }

    /// <summary>
    /// Forces the tab to reload even if it is already open, by clearing tabIdx_ before ClickTab.
    /// </summary>
    void OnBuyStamina()
    {
        tabIdx_ = -1;
        ClickTab(SHOP_TAB.BUSTERACCEL);
    }

    /// <summary>
    /// Same reset as OnBuyStamina, for the tab number carried in the event's "param".
    /// </summary>
    void OnOpenTab(CustomEventObj evt)
    {
        int idx = (int)evt.arguments["param"];
        tabIdx_ = -1;
        ClickTab((SHOP_TAB)idx);
    }

    /// <summary>
    /// Handles the tutorial gacha reply. It reads the character's fields up to the first array end,
    /// adds the character to the user's list, shows the result, and moves the tutorial on. If
    /// several characters are listed, later values overwrite earlier ones, so only one character is
    /// built.
    /// </summary>
    void onTutorialGachaResult(string text)
    {
        JsonReader reader = new JsonReader(text);

        CharacterData charData = new CharacterData();

        while (reader.Read())
        {
            if (JsonUtil.IsPropertyName(reader, "character"))
            {
                while (reader.Read())
                {
                    if (JsonUtil.IsArrayEndToken(reader))
                    {
                        break;
                    }
                    if (JsonUtil.IsPropertyName(reader, "lv"))
                    {
                        charData.level = JsonUtil.GetValueInt(reader);
                    }
                    else if (JsonUtil.IsPropertyName(reader, "exp"))
                    {
                        charData.exp = JsonUtil.GetValueInt(reader);
                    }
                    else if (JsonUtil.IsPropertyName(reader, "ctype"))
                    {
                        charData.character = JsonUtil.GetValueInt(reader);
                    }
                    else if (JsonUtil.IsPropertyName(reader, "csn"))
                    {
                        charData.csn = JsonUtil.GetValueInt(reader);
                    }
                    else if (JsonUtil.IsPropertyName(reader, "enchant_lv"))
                    {
                        charData.enchant_lv = JsonUtil.GetValueInt(reader);
                    }
                }
            }
        }
        FriendManager.AddMyCharacter(charData);

        RewardCharacterUI.ShowGachaResult(new int[] { charData.character }, null, false, true, true);

        TutorialUI.Show(2805, gameObject);
    }

    /// <summary>
    /// Non-event items always pass. An event item passes only after the server's event table has
    /// loaded, the gacha tutorial is cleared, and its tabIdx * 10000 + id key appears in
    /// "shop_event_list".
    /// </summary>
    bool EnableEventItem(ShopItemData itemData)
    {
        if (itemData.eventItem)
        {
            if (eventTable_ == null)
                return false;

            if (!FriendManager.CheckTutorialCleared(TUTORIAL_STEP.GATCHA))
                return false;

            int table_key = itemData.tabIdx * 10000 + itemData.id;
            if (eventTable_.ContainsKey(table_key))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Event packages are hidden until the gacha tutorial has been cleared; all other items pass.
    /// </summary>
    bool EnableEventPackageItem(ShopItemData itemData)
    {
        if (itemData.eventPackage)
        {
            if (!FriendManager.CheckTutorialCleared(TUTORIAL_STEP.GATCHA))
                return false;
        }
        return true;
    }

    /// <summary>
    /// Tutorial callbacks for the gacha steps. They rely on grid item 0 being the gacha slot, and
    /// on its "Default/BgSprite" child existing.
    /// </summary>
    void OnStepStart(TutorialData data)
    {
        Debug.Log("ShopItemList OnStepStart : " + data.step);
        switch ((TUTORIAL_STEP)data.step)
        {
            case TUTORIAL_STEP.GACHA_DIM:
                TutorialUI.OnDim(true);
                Vector3 pos = mUIGrid.GetItem(0).transform.FindChild("Default").FindChild("BgSprite").position;
                TutorialUI.OnCutout0(true, new Vector3(240, 340, 0), pos, "Black_16by16");
                break;
            case TUTORIAL_STEP.GACHA_CLICK:
                TutorialUI.instance.EnableCollision(true);
                // Triggers the purchase on the first slot by message, so nothing fails if that
                // slot has no BuyGacha receiver.
                mUIGrid.GetItem(0).SendMessage("BuyGacha", SendMessageOptions.DontRequireReceiver);
                break;
            case TUTORIAL_STEP.GACHA_END:
                TutorialUI.OnDim(true);
                TutorialUI.instance.arrow.transform.position = backButton.transform.position;
                Vector3 localPos = TutorialUI.instance.arrow.transform.localPosition;
                // After the arrow is placed over the back button, its local z is lowered by 2.
                localPos.z -= 2;
                TutorialUI.instance.arrow.transform.localPosition = localPos;     
                TutorialUI.OnCutout0(true, new Vector3(44, 50, 0), backButton.transform.position, "ico_back");
                break;
        }
    }

    void OnStepEnd(TutorialData data)
    {
        Debug.Log("ShopItemList OnStepEnd : " + data.step);
        switch ((TUTORIAL_STEP)data.step)
        {
            case TUTORIAL_STEP.GACHA_END:
                // Clears the open tab before leaving, so the shop rebuilds its list the next time
                // it opens.
                tabIdx_ = -1;
                LobbySceneBase.instance.SwitchToPrevScene();
                break;
        }
    }

    /// <summary>
    /// Starts the gacha tutorial only while the generic tutorial is unfinished, the shop scene is
    /// current, and the gacha step is not cleared. The 0.1 second wait comes before the step is
    /// shown.
    /// </summary>
    IEnumerator CheckTutorial()
    {
        if (!FriendManager.IsGenericTutorialCleared() && LobbySceneBase.IsCurrentScene(LobbyScene.Shop)
            && !FriendManager.CheckTutorialCleared(TUTORIAL_STEP.GATCHA))
        {
            yield return new WaitForSeconds(0.1f);
            TutorialUI.Show((int)TUTORIAL_STEP.GACHA_DIM, gameObject);
        }
    }

    /// <summary>
    /// Returns the first listed item whose reference_price_id is original's id, or original itself
    /// when no item references it.
    /// </summary>
    public ShopItemData GetReferenceData(ShopItemData original)
    {
        for (int i = 0; i < itemList_.Count; ++i)
        {
            if (itemList_[i].reference_price_id == original.id)
            return itemList_[i];
        }
        return original;
    }
}
