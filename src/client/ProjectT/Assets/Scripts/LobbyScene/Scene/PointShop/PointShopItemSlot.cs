/*
 * One purchasable row of a point shop. SetData fills the labels, loads the icon and its alpha
 * texture from the asset bundle, picks the currency sprite by shop type, and shows a league emblem
 * when the item needs a grade. Buy asks for confirmation, and its OK calls SendBuy. A successful
 * exchange overwrites the player's three point balances from the response, raises the unread
 * message count, shows a purchase popup and broadcasts a point-shop refresh event. Failure reasons
 * are mapped to localized popups.
 */
using UnityEngine;
using LitJson;

public class PointShopItemSlot : MonoBehaviour
{
    [SerializeField]
    UILabel nameLabel_;
    [SerializeField]
    UILabel descLabel_;
    [SerializeField]
    UILabel priceLabel_;
    [SerializeField]
    UITexture iconTexture_;
    [SerializeField]
    UISprite priceTypeSpr_;
    [SerializeField]
    UISprite priceGrade_;

    private PointShopData data_;
    private PointShopType shoptype_;

    public void SetData(PointShopData data,PointShopType shoptype,PointShopTabType tabType)
    {
        data_ = data;
        shoptype_ = shoptype;
        nameLabel_.text = data_.name;
        descLabel_.text = data_.desc;
        // The format adds thousands separators, e.g. 12345 becomes 12,345, and 0 still prints as
        // 0.
        priceLabel_.text = string.Format("{0:#,###0}", data_.point);        

        string path = "downloadUI/shopItem/" + data_.icon;

        Texture tex = AssetBundleLoader.Load(path + ".png", typeof(Texture)) as Texture;
        iconTexture_.mainTexture = tex;

        iconTexture_.alphaTexture = AssetBundleLoader.Load(path+"_alpha.png", typeof(Texture)) as Texture;
        // The icon takes the texture's pixel size, which needs the main texture to have loaded.
        iconTexture_.transform.localScale = new Vector3(tex.width, tex.height,1f);

        if (shoptype == PointShopType.Conquer)
        {
            priceTypeSpr_.spriteName = "icon_honor_UP03";
        }
        else if(shoptype == PointShopType.Winner)
        {
            priceTypeSpr_.spriteName = "icon_honor_UP02";
        }
        else if( shoptype == PointShopType.Honor)
        {
            priceTypeSpr_.spriteName = "icon_honor_UP";
        }

        priceTypeSpr_.MakePixelPerfect();

        // Only items with a grade above None turn the emblem on. The grade value divided by 10
        // picks the sprite, e.g. 30 gives emb_3.
        if(data_.grade > LeagueGrade.None)
        {
            int grade = (int)data_.grade/10;

            priceGrade_.gameObject.SetActive(true);

            priceGrade_.spriteName = string.Format("emb_{0}", grade);
        }
    }

    public void Buy()
    {
        PopupUI.instance.ShowOkCancel(string.Format(Localization.Localize("SHOP7"), data_.name), gameObject, "SendBuy");
    }

    public void SendBuy()
    {
        string url = "exchangehonorpnt";
        // The category is the shop type as an int, and goods_index is the item id.
        url += "?category=" + (int)shoptype_;
        url += "&goods_index=" + data_.id;

        WWWUtil.instance.Get(url.ToString(), gameObject, "onSuccess", "onFaile");
    }

    private void onSuccess(string data)
    {

        JsonReader reader = new JsonReader(data);
        //서버에서 포인트 차감된 값으로 받기 때문에. 조건체크 할필요 없다.
        while (reader.Read())
        {
            if (JsonUtil.IsPropertyToken(reader))
            {
                if (JsonUtil.IsPropertyName(reader, "pvp_honor_pnt"))
                {
                    FriendManager.myData.victory_pnt = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "survival_honor_pnt"))
                {
                    FriendManager.myData.conquest_pnt = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "honor_pnt"))
                {
                    FriendManager.myData.honor_pnt = JsonUtil.GetValueInt(reader);
                }
            }
        }
        // Raises the unread message count by one locally, without asking the server.
        FriendManager.SetUnreadMessage(FriendManager.GetUnreadMessage() + 1);

        RewardItemUI.Show(Localization.Localize("SHOP8"), iconTexture_.mainTexture, iconTexture_.alphaTexture, data_.name, null, "", "");                    
        AudioManager.PlaySFX("item_buy");

        // PointShopMain listens for this event with UpdateUI, which redraws the title and balance.
        SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_UPDATE_POINTSHOP));
    }

    private void onFaile(string reason)
    {
        // Every parameter-related reason shares one message, and any reason not listed is shown as
        // raw text.
        if (reason == "missed-index"
            || reason == "invalid-parameter-shopid"
            || reason == "missed-category"
            || reason == "invalid-parameter-category"
            || reason == "missing-goods_index"
            || reason == "invalid-goods_index")
        {
            PopupUI.instance.ShowOk(Localization.Localize("ERROR103"));
        }
        else if (reason == "low_league")
        {
            PopupUI.instance.ShowOk(Localization.Localize("ERROR104"));
        }
        else if (reason == "low_pnt")
        {
            PopupUI.instance.ShowOk(Localization.Localize("ERROR105"));
        }
        else if (reason == "battle-calculate-time")
        {
            // 전투 정산시간
            PopupUI.instance.ShowOk(Localization.Localize("ERROR108"), gameObject, "MoveToGameMode");
            // After the settlement-time popup, whose OK calls MoveToGameMode, the league shop flag
            // is cleared.
            SharedData.leagueShopOpen = false;
        }
        else if (reason == "battle-calculate-time")
        {
            PopupUI.instance.ShowOkCancel(Localization.Localize("SHOP3"), gameObject, "MoveToCashShop");
        }
        else
        {
            PopupUI.instance.ShowOk(reason);
        }
    }
}
