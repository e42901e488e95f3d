/*
 * Shows on/off checkbox pairs for stamina, friend and social push notifications, and reports them
 * to the server when the panel closes. On enable, the stamina choice is read from PlayerPrefs
 * (default 1, meaning on) and the other two from NotificationManager, whose values are also copied
 * into fields as a snapshot. The enable handlers write straight to PlayerPrefs and
 * NotificationManager. On disable, a request is sent only if the friend or social flag differs
 * from its snapshot.
 */
using UnityEngine;

public class PushtOptionPanel : MonoBehaviour
{
    public UICheckbox uiButtonStaminaPushOn;
    public UICheckbox uiButtonStaminaPushOff;

    public UICheckbox uiButtonFriendPushOn;
    public UICheckbox uiButtonFriendPushOff;

    public UICheckbox uiButtonFacebookPushOn;
    public UICheckbox uiButtonFacebookPushOff;

    private bool m_bFriendPush;
    private bool m_bFacebookPush;

    // Use this for initialization
	void Start () {
	}
	
    void OnEnable()
    {
        int nStaminaPushPrefs = (int)PlayerPrefs.GetInt("IS_STAMINA_PUSH", 1);

        if(nStaminaPushPrefs == 1)
        {
            uiButtonStaminaPushOn.isChecked = true;
            uiButtonStaminaPushOff.isChecked = false;
        }
        else
        {
            uiButtonStaminaPushOn.isChecked = false;
            uiButtonStaminaPushOff.isChecked = true;
        }

        // The snapshot taken here is what OnDisable compares against to decide whether anything
        // changed.
        uiButtonFriendPushOn.isChecked = m_bFriendPush = NotificationManager.m_bFriendPush;
        uiButtonFriendPushOff.isChecked = !NotificationManager.m_bFriendPush;

        uiButtonFacebookPushOn.isChecked = m_bFacebookPush = NotificationManager.m_bFacebookkPush;
        uiButtonFacebookPushOff.isChecked = !NotificationManager.m_bFacebookkPush;
    }

    void OnDisable()
    {
        // Only the friend and social flags are compared. A change to the stamina choice alone
        // sends no request.
        if (m_bFriendPush == NotificationManager.m_bFriendPush && m_bFacebookPush == NotificationManager.m_bFacebookkPush)
        {
            return;
        }

        string data = "pushsetting";
        // Stamina is read from its checkbox, and the other two from NotificationManager. For
        // example, stamina on, friend off and social on gives
        // pushsetting?push_stamina=1&push_add_friend=0&push_connect_friend=1.
        data += "?push_stamina=" + (uiButtonStaminaPushOn.isChecked ? "1" : "0");
        data += "&push_add_friend=" + (NotificationManager.m_bFriendPush ? "1" : "0");
        data += "&push_connect_friend=" + (NotificationManager.m_bFacebookkPush ? "1" : "0");

        WWWUtil.instance.Get(data.ToString(), gameObject, "", "", true, true);
    }

    void OnPushSettingOK()
    {
        Debug.Log("OnPushSettingOK Success");
    }

    void OnPushSettingFail(string text)
    {
        Debug.Log("onLoginSuccess Fail");
    }

    void OnStaminaEnable(int nEnable)
    {
        PlayerPrefs.SetInt("IS_STAMINA_PUSH", nEnable);
    }

    void OnFriendEnable(int nEnable)
    {
        // Any value other than 1 turns the flag off.
        NotificationManager.m_bFriendPush = (nEnable == 1 ? true : false);
    }

    void OnFacebookEnable(int nEnable)
    {
        NotificationManager.m_bFacebookkPush = (nEnable == 1 ? true : false);
    }
}
