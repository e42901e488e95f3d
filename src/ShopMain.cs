/*
 * Keeps the shop header's cash, coin and friendship labels current, refreshing when the scene is
 * enabled and whenever a UI_UPDATE event is dispatched, as ShopItemSlot does after purchases.
 */
using UnityEngine;
using AssetBundles;

[SceneMain(LobbyScene.Shop)]
public class ShopMain : SceneMain<ShopMain>
{
    public UILabel cashLabel;
    public UILabel coinLabel;
    public UILabel friendPointLabel;

    void Start()
    {
        EventManager.Instance.addEventListener(CustomEventObj.UI_UPDATE, this.gameObject, "UpdateUI");
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        UpdateUI();
    }

    void UpdateUI()
    {
        MyData myData = FriendManager.myData;
        // A negative cash balance is shown as "-" instead of a number.
        if (myData.cash >= 0)
        {
            cashLabel.text = CommonUtil.GetNumFromLanguage(myData.cash);
        }
        else
        {
            cashLabel.text = "-";
        }
        coinLabel.text = CommonUtil.GetNumFromLanguage(myData.coin);
        friendPointLabel.text = myData.friendship + "/" + myData.max_friendship_point;
    }
}
