/*
 * Point shop scene. It waits for an open event carrying the shop type, loads that shop's tab
 * groups, sets up the tab buttons and shows the first tab's items. A purchase broadcast redraws
 * the title and balance. Tab changes arrive through OnActivate from the checkbox group and rebuild
 * the grid only when the tab differs. shopType_, tabItemList_ and curTabtype_ are shared by these
 * paths and are only filled once OpenShop runs.
 */
using UnityEngine;
using System.Collections.Generic;

[SceneMainAttribute(LobbyScene.PointShop)]
public class PointShopMain : SceneMain<PointShopMain>
{
    [SerializeField]
    GameObject itemPrefab_;
    [SerializeField]
    UIGrid itemGrid_;
    [SerializeField]
    UISprite title_;
    [SerializeField]
    UISprite pointIcon_;
    [SerializeField]
    UILabel point_;
    /// <summary>
    /// At most this many tabs show. Extra tab groups in the data are ignored.
    /// </summary>
    [SerializeField]
    PointShopTab[] tabList_ = new PointShopTab[3];
    [SerializeField]
    UILabel label_Title_;
    [SerializeField]
    UILabel label_Title_shadow_;

    private PointShopType shopType_;
    /// <summary>
    /// Each pair holds a tab type as an int and that tab's items, in the order the data manager
    /// returns them.
    /// </summary>
    private List<KeyValuePair<int,List<PointShopData>>> tabItemList_;
    private PointShopTabType curTabtype_;


    protected override void Awake()
    {
        base.Awake();

        SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_OPEN_POINTSHOP, gameObject, "OpenShop");
        SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_UPDATE_POINTSHOP, gameObject, "UpdateUI");
    }

    void OpenShop(CustomEventObj evt)
    {
        // The open event must carry the shop type under the key param.
        shopType_ = (PointShopType)evt.arguments["param"];
        tabItemList_ = PointShopDataManager.GetTabData(shopType_);

        InitTabType(shopType_);

        UpdateUI();
    }
    void UpdateUI()
    {
        // Each shop type has its own title key, icon sprite and balance field. Any other type
        // leaves the labels as they were.
        if( shopType_ == PointShopType.Conquer)
        {
            label_Title_.text = Localization.LocalizeStaticCDN("POINT_SHOP_NAME2");
            label_Title_shadow_.text = Localization.LocalizeStaticCDN("POINT_SHOP_NAME2");
            title_.spriteName = "icon_honor_UP03";
            pointIcon_.spriteName = "icon_honor_UP03";
            point_.text = string.Format("{0:#,###0}", FriendManager.myData.conquest_pnt);
        }
        else if(shopType_ == PointShopType.Winner)
        {
            label_Title_.text = Localization.LocalizeStaticCDN("POINT_SHOP_NAME1");
            label_Title_shadow_.text = Localization.LocalizeStaticCDN("POINT_SHOP_NAME1");
            title_.spriteName = "icon_honor_UP02";
            pointIcon_.spriteName = "icon_honor_UP02";
            point_.text = string.Format("{0:#,###0}", FriendManager.myData.victory_pnt);
        }
        else if(shopType_ == PointShopType.Honor)
        {
            label_Title_.text = Localization.LocalizeStaticCDN("POINT_SHOP_NAME3");
            label_Title_shadow_.text = Localization.LocalizeStaticCDN("POINT_SHOP_NAME3");
            title_.spriteName = "icon_honor_UP";
            pointIcon_.spriteName = "icon_honor_UP";
            point_.text = string.Format("{0:#,###0}", FriendManager.myData.honor_pnt);
        }
    }


    void InitTabType(PointShopType shopType)
	{
        // The active tab starts as the first group's type. The loop stops at whichever is smaller,
        // the group count or the button count, and leftover buttons are hidden. E.g. 2 groups and
        // 3 buttons set buttons 0 and 1 and hide button 2.
        curTabtype_ = PointShopTabType.None;

        int i = 0;

        for (i = 0; i < tabItemList_.Count; ++i)
        {
            if ( i >= tabList_.Length)
                break;

            PointShopTabType tabType = (PointShopTabType)tabItemList_[i].Key;

            tabList_[i].Init(tabType);

            if (curTabtype_ == PointShopTabType.None)
                curTabtype_ = tabType;

        }

        //사용하지 않는 버튼들 숨겨줌
        for(; i < tabList_.Length; ++i )
        {
            tabList_[i].gameObject.SetActive(false);
        }

        // The first button is checked and the starting tab's items are loaded directly.
        tabList_[0].GetComponent<UICustomCheckbox>().isChecked = true;        
        InitItemList(curTabtype_);
    }

    void InitItemList(PointShopTabType tabType)
    {
		// The grid is emptied, then filled with one prefab per item. A null list leaves it empty.
		itemGrid_.Clear();

        List<PointShopData> itemList = PointShopDataManager.GetItemList(shopType_, (int)tabType);
        
        if(itemList != null)
        {
            for (int i = 0; i < itemList.Count; ++i)
            {
                GameObject Element = itemGrid_.Add(itemPrefab_);
                Element.GetComponent<PointShopItemSlot>().SetData(itemList[i], shopType_, tabType);        
            }
        }

        // Asks the grid to lay out again and scrolls the enclosing panel back to its start.
        itemGrid_.repositionNow = true;
        
        UIDraggablePanel panel = NGUITools.FindInParents<UIDraggablePanel>(itemGrid_.gameObject);
        panel.ResetPosition();

        curTabtype_ = tabType;
    }

    private void OnActivate(bool isActive)
    {
        if(isActive)
        {
            // Each tab stored its tab type as radioButtonID in PointShopTab.Init, so the id
            // converts straight back.
            PointShopTabType tabType = (PointShopTabType)UICustomCheckbox.current.radioButtonID;
            if(curTabtype_ != tabType)
            {
                InitItemList(tabType);
            }

        }
    }
}
