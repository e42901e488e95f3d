/*
 * Runs the game info panel. It shows the bundle version, copies the blog label to the clipboard,
 * and opens the policy page and the coupon view. Logout is a chain of popups: confirm, then delete
 * the saved login platform, then load the title level.
 */
using UnityEngine;
using static Plugins;

public class GameInfoPanel : MonoBehaviour
{
    public UILabel versionLabel;

    public UILabel blogLabel;

    public UICamera guidePanel;
    public UIButton couponButton;

    // Use this for initialization
    void Start()
    {
        versionLabel.text = common.bundleVersion;
        // The coupon button is shown only when the player's friend data has coupons enabled.
        couponButton.gameObject.SetActive(FriendManager.myData.enabled_coupon);
    }

    void ClickCopy()
    {
        common.CopyToClipboard(blogLabel.text);
        PopupUI.instance.ShowOk(Localization.Localize("CONFIG9"), null, "");
    }

    void ClickPolicy()
    {
        common.OpenWeb("http://www.game.example/web2014/agreement.htm");
    }

    void ClickCoupon()
    {
        FenretoS.ShowCouponView();
    }

    void ClickLogout()
    {
        PopupUI.instance.ShowOkCancel(Localization.Localize("CONFIG1"), gameObject, "SendLogout", "");
    }

    void SendLogout()
    {
        // The key is removed before the OK popup appears, so the title level loaded afterwards
        // finds no saved login platform.
        PlayerPrefs.DeleteKey("LOGIN_PLATFORM");
        PopupUI.instance.ShowOk(Localization.Localize("CONFIG2"), gameObject, "GotoTitleScene");
    }

    void GotoTitleScene()
    {
        LevelLoaderUtil.LoadTitleLevel();
    }
}
