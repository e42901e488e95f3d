using UnityEngine;
using System.Collections.Generic;
using static Plugins;
using System.Text;

public class ConfigUI : MonoBehaviour
{
    public static ConfigUI instance_;

    public UICamera rootCamera;
    public GameObject gameOptionPanel;

    public static ConfigUI instance
    {
        get
        {
            if (instance_ == null)
            {
                instance_ = FindObjectOfType(typeof(ConfigUI)) as ConfigUI;

                if (instance_ == null)
                {
                    GameObject prefab = AssetBundleLoader.Load("ui/ConfigUI.prefab", typeof(GameObject)) as GameObject;
                    GameObject go = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
                    instance_ = go.GetComponent<ConfigUI>();
                }
            }

            return instance_;
        }
    }

    void OnDestroy()
    {
        instance_ = null;
    }

    public void Show()
    {
        gameObject.SetActive(true);
        EnableCollision(false);
    }

    void OnDisable()
    {
        EnableCollision(true);
    }

    void OnBack()
    {
    }


    void EnableCollision(bool enable)
    {
        if (enable == false)
        {
            cameraList_.Clear();

            UICamera[] cameras = FindObjectsOfType(typeof(UICamera)) as UICamera[];

            foreach (UICamera c in cameras)
            {
                if (c == rootCamera)
                    continue;

                if (c.IsCollisionEnabled())
                {
                    c.EnableCollision(false);
                    cameraList_.Add(c);
                }
            }
        }
        else
        {
            foreach (UICamera c in cameraList_)
            {
                if (null != c)
                    c.EnableCollision(true);
            }
        }

    }

    protected virtual void OnSelectTab(int tabIdx)
    {
        gameOptionPanel.SetActive(tabIdx == 1);
    }

    string GetNetworkID()
    {
        StringBuilder sb = new StringBuilder();

        if (FenretoS.isFacebookConnected)
        {
            sb.Append("0");
        }

        if (GameCenter.IsAuthenticated())
        {
            if (sb.Length > 0)
                sb.Append(",");

            sb.Append("3");
        }

        if (sb.Length > 0)
            sb.Append(",");
        sb.Append("4");

        return sb.ToString();
    }

    string GetNetworkName()
    {
        StringBuilder sb = new StringBuilder();

        if (FenretoS.isFacebookConnected)
        {
            sb.Append("facebook");
        }

        if (GameCenter.IsAuthenticated())
        {
            if (sb.Length > 0)
                sb.Append(",");

            sb.Append("google");
        }

        if (sb.Length > 0)
            sb.Append(",");
        sb.Append("android");

        return sb.ToString();
    }

    #region static methods


    public static void initGraphicSetting()
    {
        if (PlayerPrefs.HasKey("Init Graphic Setting")) return;

        PlayerPrefs.SetInt("Init Graphic Setting", 1);
    }

    public static int frame
    {
        get
        {
            return Mathf.Clamp(PlayerPrefs.GetInt("frame2", 1), 0, 2);
        }
        set
        {
            PlayerPrefs.SetInt("frame2", value);
            ResetOptions();
        }
    }

    public static class QUALITY { public const int LOW = 1; }	// quality 값 (1: 낮음)

    public static int quality
    {
        get
        {
            return Mathf.Clamp(PlayerPrefs.GetInt("quality", 0), 0, 1);
        }

        set
        {
            PlayerPrefs.SetInt("quality", value);
            ResetOptions();
        }
    }

    public static int vibration
    {
        get
        {
            return Mathf.Clamp(PlayerPrefs.GetInt("vibration", 0), 0, 1);
        }
        set
        {
            PlayerPrefs.SetInt("vibration", value);
            ResetOptions();
        }
    }

    // 0 - Receive, 1 - Blocked
    public static int kakaoMsg
    {
        get
        {
            return FriendManager.myData.isMessageBlocked ? 1 : 0;
        }
        set
        {
            if (FriendManager.myData.message_blocked == (value == 1) ? false : true)
            {
                string suburl = "blockmessage?block=" + value;

                WWWUtil.instance.Get(suburl, instance.gameObject, "", "", true, true);

                FriendManager.myData.message_blocked = (value != 0) ? true : false;
            }
        }
    }

    public static int autoScreenOff
    {
        get
        {
            return Mathf.Clamp(PlayerPrefs.GetInt("autoScreenOff", 0), 0, 1);
        }
        set
        {
            PlayerPrefs.SetInt("autoScreenOff", value);
            ResetOptions();
        }
    }


    //0 - ON , 1 - OFF
    public static int showPicture
    {
        get
        {
            return FriendManager.myData.block_info ? 1 : 0;
        }
        set
        {
            if (FriendManager.myData.block_info == (value == 1) ? false : true)
            {
                string suburl = "blockmyinfo?block=" + value;

                WWWUtil.instance.Get(suburl, instance.gameObject, "", "", true, true);

                FriendManager.myData.block_info = (value != 0) ? true : false;

            }
        }
    }

    //0 - OFF , 1 - ON
    public static int autoCounterAttack
    {
        get
        {
            return Mathf.Clamp(PlayerPrefs.GetInt("auto", 0), 0, 1);
        }
        set
        {
            PlayerPrefs.SetInt("auto", value);
            ResetOptions();
        }
    }


    //0 - ON , 1 - OFF
    public static int bgm
    {
        get
        {
            return Mathf.Clamp(PlayerPrefs.GetInt("bgm", 0), 0, 1);
        }
        set
        {
            PlayerPrefs.SetInt("bgm", value);
            ResetOptions();
        }
    }

    //0 - ON , 1 - OFF
    public static int sfx
    {
        get
        {
            return Mathf.Clamp(PlayerPrefs.GetInt("sfx", 0), 0, 1);
        }
        set
        {
            PlayerPrefs.SetInt("sfx", value);
            ResetOptions();
        }
    }

    private static int GetQualityLevelIndex(string name)
    {
        for (int i = 0; i < QualitySettings.names.Length; ++i)
        {
            if (QualitySettings.names[i] == name)
                return i;
        }

        return 0;
    }

    private static void ResetPVPFrameRate()
    {
        switch (frame)
        {
            case 0:
                Application.targetFrameRate = 60;
                break;
            case 1:
                Application.targetFrameRate = 30;
                break;

            case 2:
                Application.targetFrameRate = 20;
                break;
        }
    }


    private static void ResetGameFrameRate()
    {
        switch (frame)
        {
            case 0:
                Application.targetFrameRate = 60;
                break;
            case 1:
                Application.targetFrameRate = 30;
                break;

            case 2:
                Application.targetFrameRate = 20;
                break;
        }
    }

    private static void ResetLobbyFrameRate()
    {
        switch (frame)
        {
            case 0:
                Application.targetFrameRate = 60;
                break;
            case 1:
                Application.targetFrameRate = 45;
                break;

            case 2:
                Application.targetFrameRate = 30;
                break;
        }
    }

    public static void ResetFrameRate()
    {
        if (LevelBase.instance != null)
            ResetGameFrameRate();
        else if (LevelBase_pvp.instance != null)
            ResetPVPFrameRate();
        else
            ResetLobbyFrameRate();


    }

    private static void SetResolution(int width, int height)
    {
        if (width < 400)
        {
            height = 400 * height / width;
            width = 400;
        }

        Resolution cur = Screen.currentResolution;

        if (cur.width == width && cur.height == height)
        {
            return;
        }

#if UNITY_IPHONE && !UNITY_EDITOR
			Screen.SetResolution( width, height, true );
#endif

#if UNITY_ANDROID && !UNITY_EDITOR
			Screen.SetResolution( width, height, true );
#endif

#if UNITY_WEBPLAYER || UNITY_EDITOR
        Screen.SetResolution(width, height, true);
#endif
    }

    static Resolution defaultResolution_;

    public static int GetScreenWidth()
    {
        if (defaultResolution_.width == 0)
        {
            defaultResolution_ = Screen.currentResolution;
        }

        return defaultResolution_.width;
    }

    public static int GetScreenHeight()
    {
        if (defaultResolution_.width == 0)
        {
            defaultResolution_ = Screen.currentResolution;
        }

        return defaultResolution_.height;
    }
    #endregion

    #region graphic and sound options

    // After changing options need to apply settings as follow
    public static void ResetOptions()
    {
        ResetFrameRate();
        if (defaultResolution_.width == 0)
        {
            defaultResolution_ = Screen.currentResolution;
        }

        switch (quality)
        {
            case 0:
                RenderSettings.fog = true;
                break;
            case 1:
                RenderSettings.fog = false;
                break;
            case 2:
                RenderSettings.fog = false;
                break;
            default:
                break;
        }

        switch (autoScreenOff)
        {
            case 0:
                common.KeepScreenOn(true);
                break;
            case 1:
                common.KeepScreenOn(false);
                break;
            default:
                break;
        }

        switch (bgm)
        {
            case 0:
                AudioManager.bgmVolume = 1.0f;
                break;
            case 1:
                AudioManager.bgmVolume = 0.0f;
                break;
            default:
                break;
        }

        switch (sfx)
        {
            case 0:
                AudioManager.sfxVolume = 1.0f;
                break;
            case 1:
                AudioManager.sfxVolume = 0.0f;
                break;
            default:
                break;
        }
    }

    #endregion

    void Update()
    {
        if (CommonUtil.IsBackKeyPressed(gameObject))
        {
            if (CommonUtil.IsInGame())
            {
                gameObject.SetActive(false);
            }
        }

    }


    public static bool IsVisible()
    {
        if (null == instance_)
            return false;

        return instance.gameObject.activeSelf;
    }

    private List<UICamera> cameraList_ = new List<UICamera>();
}
