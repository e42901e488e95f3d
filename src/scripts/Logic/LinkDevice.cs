/*
 * Runs a multi-step popup that links a device using a temporary key. Each step is a GameObject
 * kept on a stack: the top is the visible step, forward actions hide the top and push the next
 * step, and Prev pops back one step. The send path requests a key from the server and counts down
 * its remaining lifetime in a coroutine. The get path sends a key the user typed, plus the player
 * id, for certification. Awake builds the arrays and stack that Init, called from OnEnable,
 * depends on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using static Plugins;

public class LinkDevicePopup : MonoBehaviour
{
    public GameObject parent;

    public UILabel uiLabelTempKey;
    public UILabel uiLabelTempKeyLimitTime;
    public UILabel uiLabelSycPlatformDescription;
    public UILabel uiLabelCurrentPlatform;
    public UILabel uiLabelOtherPlatform;
    public UIInput uiInputTempkey;
    public UILabel uiLabelGameCenterLoginInduce;
    public GameObject gameCenterLoginInduce;

    public GameObject startStep;
    public GameObject linkDeviceSync;

    public GameObject sendStep1;
    public GameObject sendStep2;

    public GameObject getStep1;
    public GameObject getStep2;

    public UIButton uiButtonPrev;
    public UIButton uiButtonClose;

    private GameObject[] mSendStepObjects;
    private GameObject[] mGetStepObjects;

    /// <summary>
    /// When Game Center is authenticated, startStep sits at the bottom. Prev stays disabled while
    /// one step or fewer is stacked.
    /// </summary>
    private Stack<GameObject> mStepStack = null;

    /// <summary>
    /// The last key received. It is kept so a return to the send screen can show it again without a
    /// new request.
    /// </summary>
    private string mTempKey = string.Empty;
    private bool mTempKeyLimitTimeStart = false;

    /// <summary>
    /// The key's remaining seconds. It is decremented by the coroutine and reduced by time spent
    /// away from the send screen.
    /// </summary>
    public int limitTimeSecond = 120;
    /// <summary>
    /// Time.time at the moment the user left sendStep2 while a key was still valid. Zero means no
    /// key is pending.
    /// </summary>
    private float mStartCountTime = 0f;


    void Awake()
    {
        mSendStepObjects = new GameObject[2];
        mSendStepObjects[0] = sendStep1;
        mSendStepObjects[1] = sendStep2;

        mGetStepObjects = new GameObject[2];
        mGetStepObjects[0] = getStep1;
        mGetStepObjects[1] = getStep2;

        mStepStack = new Stack<GameObject>();
    }

    void Init()
    {
        // Init hides every step and rebuilds the stack. If Game Center is not authenticated,
        // nothing is pushed: the stack stays empty and only the login prompt shows. Only Android
        // and iPhone get prompt text.
        mStepStack.Clear();

        uiButtonPrev.isEnabled = false;
        uiButtonClose.isEnabled = true;

        startStep.SetActive(false);
        linkDeviceSync.SetActive(false);

        for (int i = 0; i < mSendStepObjects.Length; i++)
        {
            mSendStepObjects[i].SetActive(false);
        }

        for (int i = 0; i < mGetStepObjects.Length; i++)
        {
            mGetStepObjects[i].SetActive(false);
        }

        if (GameCenter.IsAuthenticated())
        {
            gameCenterLoginInduce.SetActive(false);
            mStepStack.Push(startStep);
            startStep.SetActive(true);
        }
        else
        {
            gameCenterLoginInduce.SetActive(true);
            if (Application.platform == RuntimePlatform.Android)
            {
                uiLabelGameCenterLoginInduce.text = Localization.LocalizeStaticCDN("ACCOUNT6");
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                uiLabelGameCenterLoginInduce.text = Localization.LocalizeStaticCDN("ACCOUNT5");
            }
        }
    }

    void OnEnable()
    {
        Init();
    }

    void OnDisable()
    {

    }

    // 1. 임시키 생성하기 
    void OnClickSendStepStart()
    {
        // Forward steps push the new step before showing it, so Prev can later pop it and reveal
        // the one below.
        mStepStack.Push(sendStep1);
        startStep.SetActive(false);
        sendStep1.SetActive(true);

        if (Application.platform == RuntimePlatform.Android)
        {
            uiLabelCurrentPlatform.text = Localization.LocalizeStaticCDN("ACCOUNT9");
            uiLabelOtherPlatform.text = Localization.LocalizeStaticCDN("ACCOUNT8");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            uiLabelCurrentPlatform.text = Localization.LocalizeStaticCDN("ACCOUNT7");
            uiLabelOtherPlatform.text = Localization.LocalizeStaticCDN("ACCOUNT10");
        }

        uiButtonPrev.isEnabled = true;
    }

    // 2. 다른 플랫폼에 로그인하기
    void OnClickGetStep()
    {
        mStepStack.Push(getStep1);
        startStep.SetActive(false);
        getStep1.SetActive(true);
        uiButtonPrev.isEnabled = true;
    }


    void OnSendOtherPlatform()
    {
        mStepStack.Peek().SetActive(false);
        mStepStack.Push(sendStep2);
        sendStep2.SetActive(true);

        // A positive mStartCountTime means a key was fetched earlier and the screen was left. The
        // elapsed seconds are subtracted. For example, with 120 left, leaving at t=10 and
        // returning at t=50 leaves 80, so the cached key is shown and the countdown resumes. At
        // zero or below, the count is reset to 120 and a new key is requested.
        if(mStartCountTime>0)
        {
            // 유효시간을 넘어 갔는지.
            limitTimeSecond -= (int)(Time.time - mStartCountTime);
            if (limitTimeSecond > 0)
            {
                uiLabelTempKey.text = mTempKey;
                mTempKeyLimitTimeStart = true;
                StartCoroutine("UpdateTempKeyLimitTime");
            }
            else 
            {
                limitTimeSecond = 120;
                LinkDeviceByTempKeyChange();
                uiLabelTempKeyLimitTime.text = TimerManager.GetTimeString(limitTimeSecond);
            }
        }

        else
        {
            // On the first visit a key is requested. The label shows the full time until the reply
            // starts the countdown.
            LinkDeviceByTempKeyChange();
            uiLabelTempKeyLimitTime.text = TimerManager.GetTimeString(limitTimeSecond);
        }
    }

    void OnSendCurrentPlatform()
    {
        mStepStack.Peek().SetActive(false);
        mStepStack.Push(linkDeviceSync);
        linkDeviceSync.SetActive(true);

        if (Application.platform == RuntimePlatform.Android)
        {
            uiLabelSycPlatformDescription.text = Localization.LocalizeStaticCDN("ACCOUNT23");
        }
        else
        {
            uiLabelSycPlatformDescription.text = Localization.LocalizeStaticCDN("ACCOUNT16");
        }
    }

    /// <summary>
    /// Started and stopped by its string name so StopCoroutine can find it. Each pass shows the
    /// count, waits one second, then decrements. On reaching 0 it clears the pending state, shows 0
    /// once more and exits with the count at -1.
    /// </summary>
    IEnumerator UpdateTempKeyLimitTime()
    {
        while (mTempKeyLimitTimeStart == true)
        {
            if (limitTimeSecond <= 0)
            {
                mStartCountTime = 0f;
                mTempKeyLimitTimeStart = false;
            }

            uiLabelTempKeyLimitTime.text = TimerManager.GetTimeString(limitTimeSecond);
            yield return new WaitForSeconds(1.0f);
            limitTimeSecond--;
        }
    }

    void OnClickPrev()
    {

        if (mStepStack.Peek() == sendStep2)
        {
            // Recording when the user left lets the next OnSendOtherPlatform subtract the time
            // spent away.
            mStartCountTime = Time.time;
            mTempKeyLimitTimeStart = false;
            StopCoroutine("UpdateTempKeyLimitTime");
        }

        // This assumes at least two steps are stacked, which Prev's enabled state tracks.
        mStepStack.Pop().SetActive(false);
        mStepStack.Peek().SetActive(true);

        if (mStepStack.Count <= 1)
        {
            uiButtonPrev.isEnabled = false;
        }
    }

    void OnClickCancel()
    {
        // The count check matters because the stack is empty when Game Center was not
        // authenticated.
        if (mStepStack.Count > 0 && mStepStack.Peek() == sendStep2)
        {
            mStartCountTime = Time.time;
            mTempKeyLimitTimeStart = false;
            StopCoroutine("UpdateTempKeyLimitTime");
        }

        parent.SetActive(false);
    }

    void OnClickGetLinkDevice()
    {
        LinkDeviceByTempKeyCertification(uiInputTempkey.text);
    }

    #region Http Method
    public void LinkDeviceByTempKeyChange()
    {
        StringBuilder sb = new StringBuilder();
        // cmd_type=1 asks the server for a new temporary key. The reply arrives in
        // OnLinkDeviceByTempKeyChange, or in the Failed handler.
        sb.Append("linkdevicebytempkey?cmd_type=1");

        WWWUtil.instance.Get(sb.ToString(), gameObject, "OnLinkDeviceByTempKeyChange", "OnLinkDeviceByTempKeyChangeFailed", true, false);
    }

    void OnLinkDeviceByTempKeyChange(string text)
    {
        LinkDeviceByTempKeyData data = new LinkDeviceByTempKeyData(new JSONObject(text));
        // An error of 0 means success. The key is then shown and the countdown coroutine starts.
        if (data.error == 0)
        {
            Debug.Log("OnLinkDeviceByTempKey success");
            mTempKey = data.temp_key;
            uiLabelTempKey.text = mTempKey;

            mTempKeyLimitTimeStart = true;

            StartCoroutine("UpdateTempKeyLimitTime");
        }
        else
        {
            Debug.Log("OnLinkDeviceByTempKey error = " + data.reason);
            PopupUI.instance.ShowOk(Localization.Localize("ERROR21"), null, "");
        }
    }

    void OnLinkDeviceByTempKeyChangeFailed(string error)
    {
        PopupUI.instance.ShowOk(Localization.Localize("ERROR21"), null, "");
    }

    public void LinkDeviceByTempKeyCertification(string tempKey)
    {
        StringBuilder sb = new StringBuilder();
        // cmd_type=2 certifies the key the user typed, sent together with the player id as cn.
        sb.Append("linkdevicebytempkey?cmd_type=2");
        sb.Append("&temp_key=");
        sb.Append(tempKey);

        sb.Append("&cn=");
        sb.Append(FenretoS.playerId);

        WWWUtil.instance.Get(sb.ToString(), gameObject, "OnLinkDeviceByTempKeyCertification", "OnLinkDeviceByTempKeyCertificationFail", true, false);
    }

    void OnLinkDeviceByTempKeyCertificationFail(string error)
    {
        Debug.Log("OnLinkDeviceByTempKeyCertificationFail  = " + error);

        // These two failure strings get specific messages. Any other failure shows the generic
        // ERROR21.
        if (error == "temp-key-not-found") //---인증번호 일치하지 않을 경우
        {
            PopupUI.instance.ShowOk(Localization.LocalizeStaticCDN("ACCOUNT27"), gameObject, "");
        }
        else if (error == "temp-key-is-empty") //--인증번호 번호가 틀리게 입력됬을경우
        {
            PopupUI.instance.ShowOk(Localization.LocalizeStaticCDN("ACCOUNT38"), gameObject, "");
        }
        else
        {
            PopupUI.instance.ShowOk(Localization.Localize("ERROR21"), null, "");
        }
    }

    void OnLinkDeviceByTempKeyCertification(string text)
    {
        LinkDeviceByTempKeyData data = new LinkDeviceByTempKeyData(new JSONObject(text));
        // Only error 0 advances to getStep2. Prev and Close are then both disabled, so neither
        // button can leave that step.
        if (data.error == 0)
        {
            // success
            Debug.Log("OnLinkDeviceByTempKeyCertification success = " + data.openid);

            mStepStack.Peek().SetActive(false);
            mStepStack.Push(getStep2);
            getStep2.SetActive(true);

            uiButtonPrev.isEnabled = false;
            uiButtonClose.isEnabled = false;
        }
    }

    void OnLinkDeviceSuccess()
    {
        // Loads the title level, the same call that logout uses.
        LevelLoaderUtil.LoadTitleLevel();
    }
    #endregion

    void Update()
    {
        if (CommonUtil.IsBackKeyPressed(gameObject))
        {
            // The back key acts as Prev when Prev is enabled, and otherwise as cancel, which
            // closes the parent.
            if(uiButtonPrev.isEnabled)
            {
                OnClickPrev();
            }
            else
            {
                OnClickCancel();
            }
            
        }
    }
}
