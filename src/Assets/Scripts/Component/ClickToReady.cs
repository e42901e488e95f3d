/*
 * On click, switches asynchronously to the Ready lobby scene when SharedData.leagueShopOpen is
 * set. Otherwise it shows the ERROR108 popup, naming MoveToGameMode on this GameObject as the OK
 * callback.
 */
using UnityEngine;

public class ClickToReady : MonoBehaviour
{
    private void OnClick()
    {
        if (!SharedData.leagueShopOpen)
        {
            PopupUI.instance.ShowOk(Localization.Localize("ERROR108"), gameObject, "MoveToGameMode");
            return;
        }
        LobbySceneBase.SwitchSceneAsync(LobbyScene.Ready, false, null);
    }
}
