/*
 * Modal popup singleton for the UI. Every Show variant goes through ShowPopup, which blocks input
 * on every other UICamera, turns on the popup's own camera, picks which buttons are visible and
 * stores a receiver with up to three method names. A button press hides the popup and lets
 * ProcessMethod run the stored name as a built-in navigation action. Unless ProcessMethod fully
 * handles it, the name is then sent to the receiver with SendMessage. Hide removes the input block
 * and stops any running countdown, and only one popup can be open at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopupUI : MonoBehaviour
{
    /// <summary>
    /// Root of the popup's own UI. Its active state is the popup's visibility flag, checked by
    /// ShowPopup, ShowTimer and Hide.
    /// </summary>
    public UICamera     rootCamera;
    
    public GameObject   okButton;
    public GameObject   cancelButton;
    public GameObject   characterButton;
    public GameObject   messageButton;
    public GameObject   survivorButton;
    public GameObject   pvpButton;
    public GameObject   sendButton;
    public GameObject   notSendButton;
    
    public GameObject   okTripleButton;
    public GameObject   cancelTripleButton;
    public GameObject   shopTripleButton;
    public GameObject   pvpTripleButton;
    
    public UILabel      msgLabel;
    public GameObject   TwinButton;
    public GameObject   TripleButton;

    /// <summary>
    /// Cameras whose collision this popup switched off, so restoring re-enables exactly those and
    /// leaves cameras that were already disabled as they were.
    /// </summary>
    private List<UICamera> cameraList_ = new List<UICamera>();
    
    /// <summary>
    /// Target for SendMessage when ProcessMethod does not fully handle a stored name. When it is
    /// null, nothing is sent.
    /// </summary>
    private GameObject  eventReceiver_;
    /// <summary>
    /// Method names for each button slot, overwritten by every shown popup. The character, message
    /// and pvp buttons use the cancel slot.
    /// </summary>
    private string      okMethodName_;
    private string      cancelMethodName_;
    private string      threeMethodName_;
    /// <summary>
    /// Composite format string for the countdown. Its {0} is replaced by the remaining time, or by
    /// "-" when the countdown ends.
    /// </summary>
    private string      formatText_;

    private static PopupUI instance_;
    /// <summary>
    /// Resolves the singleton lazily: an existing PopupUI in the scene is used first, otherwise the
    /// prefab is loaded from the asset bundle and instantiated.
    /// </summary>
    public static PopupUI instance
    {
        get
        {
            if (null == instance_)
            {
                instance_ = FindObjectOfType(typeof(PopupUI)) as PopupUI;
                if (null == instance_)
                {
                    GameObject asset = (GameObject)AssetBundleLoader.Load("ui/PopupUI.prefab", typeof(GameObject));
                    GameObject obj = (GameObject)Instantiate(asset, Vector3.zero, Quaternion.identity);
                    instance_ = obj.GetComponent<PopupUI>();
                }
                // Runs only when the instance is first resolved, so a popup that was just found or
                // created starts hidden.
                instance_.rootCamera.gameObject.SetActive(false);
            }
            return instance_;
        }
    }
    
    // Use this for initialization
    void Start ()
    {
    }
    
    void OnDestroy()
    {
        // Clearing the cache makes the next access find or create a new popup instead of returning
        // a destroyed object.
        instance_ = null;
    }
    
    /// <summary>
    /// okXPos moves the OK button sideways before it is shown. Callers pass either 0 or a value
    /// taken from the cancel button's x.
    /// </summary>
    void ShowPopup(string msg, float okXPos, bool showCancel, GameObject eventReceiver, string okMethodName, string cancelMethodName = "", string threeMethodName = "")
    {
        // Returning here keeps the receiver and method names of the popup already on screen from
        // being overwritten.
        if (rootCamera.gameObject.activeSelf)
            return;

		if (TutorialUI.IsPlaying())
			TutorialUI.Hide();
        
        // Collision is switched off before the root camera is turned on. EnableCollision also
        // skips rootCamera by name, so the popup's own buttons stay clickable.
        EnableCollision(false);
        rootCamera.gameObject.SetActive(true);
        TwinButton.SetActive(true);
        TripleButton.SetActive(false);

        // Every specialised button is hidden here, so each Show variant only has to turn on the
        // ones it needs afterwards.
        Vector3 pos = okButton.transform.localPosition;
        pos.x = okXPos;
        okButton.transform.localPosition = pos;
        okButton.SetActive(true);
        cancelButton.SetActive(showCancel);
        characterButton.SetActive(false);
        messageButton.SetActive(false);
        survivorButton.SetActive(false);
        pvpButton.SetActive(false);
        sendButton.SetActive(false);
        notSendButton.SetActive(false);

        eventReceiver_ = eventReceiver;
        okMethodName_ = okMethodName;
        cancelMethodName_ = cancelMethodName;
        threeMethodName_ = threeMethodName;
        
        SetLabel(msg);
    }
    
    public void ShowOk(string msg, GameObject eventReceiver = null, string okMethodName = "")
    {
        ShowPopup(msg,                                  // message
                  0,                                    // x pos
                  false,                                // show cancel
                  eventReceiver,                        // event receiver object
                  okMethodName,                         // method name for ok button
                  string.Empty,                         // method name for cancel button
                  string.Empty);                        // method name for three button
    }
    
    public void ShowOkCancel(string msg, GameObject eventReceiver = null, string okMethodName = "", string cancelMethodName = "")
    {
        // Places OK at the mirror of the cancel button so the pair is symmetric about the centre.
        // For example, cancel at x = 120 puts OK at x = -120.
        ShowPopup(msg,                                  // message
                  -cancelButton.transform.localPosition.x,      // x pos
                  true,                                 // show cancel
                  eventReceiver,                        // event receiver object
                  okMethodName,                         // method name for ok button
                  cancelMethodName,                     // method name for cancel button
                  string.Empty);                        // method name for three button
    }

    public void ShowThreeButton(string msg, GameObject eventReceiver = null, string okMethodName = "", string cancelMethodName = "", string threeMethodName = "")
    {
        ShowPopup(msg,                                  // message
                  0f,                                   // x pos
                  false,                                // show cancel
                  eventReceiver,                        // event receiver object
                  okMethodName,                         // method name for ok button
                  cancelMethodName,                     // method name for cancel button
                  threeMethodName);                     // method name for three button
        
        // Switches to the three-button layout after ShowPopup has set the twin layout. All three
        // method names are already stored by this point.
        TwinButton.SetActive(false);
        TripleButton.SetActive(true);
        okTripleButton.SetActive(true);
        cancelTripleButton.SetActive(true);
        shopTripleButton.SetActive(false);
        pvpTripleButton.SetActive(false);
    }

    public void ShowThreeButtonStaminaShop(string msg, GameObject eventReceiver = null, string okMethodName = "", string cancelMethodName = "", string threeMethodName = "")
    {
        ShowThreeButton(msg, eventReceiver, okMethodName, cancelMethodName, threeMethodName);
        // On the same three-button layout, the OK button is replaced by the shop and pvp buttons.
        okTripleButton.SetActive(false);
        shopTripleButton.SetActive(true);
        pvpTripleButton.SetActive(true);
    }

    public void ShowFriendPointSend(string msg, GameObject eventReceiver = null, string okMethodName = "", string cancelMethodName = "")
    {
        ShowPopup(msg,                                  // message
                  -cancelButton.transform.localPosition.x,      // x pos
                  false,                                // show cancel
                  eventReceiver,                        // event receiver object
                  okMethodName,                         // method name for ok button
                  cancelMethodName,                     // method name for cancel button
                  string.Empty);                        // method name for three button
        
        // Cancel was not shown, and OK is hidden here. The send and not-send buttons take their
        // place.
        okButton.SetActive(false);
        sendButton.SetActive(true);
        notSendButton.SetActive(true);
    }

    public void ShowCharacterError(GameObject eventReceiver = null, string okMethodName = "MoveToManage")
    {
        // The OK slot gets no method, and the caller's okMethodName goes into the cancel slot
        // because the character button calls onPressCancel. With the default "MoveToManage",
        // ProcessMethod switches to the manage scene and the receiver is also messaged.
        ShowPopup(Localization.Localize("ERROR14"),     // message
                  cancelButton.transform.localPosition.x,      // x pos
                  false,                                // show cancel
                  eventReceiver,                        // event receiver object
                  string.Empty,                         // method name for ok button
                  okMethodName,                         // method name for cancel button
                  string.Empty);                        // method name for three button

        characterButton.SetActive(true);
    }

    public void ShowInventoryError(GameObject eventReceiver = null, string okMethodName = "MoveToManage")
    {
        ShowPopup(Localization.Localize("ERROR22"),     // message
                  cancelButton.transform.localPosition.x,      // x pos
                  false,                                // show cancel
                  eventReceiver,                        // event receiver object
                  string.Empty,                         // method name for ok button
                  okMethodName,                         // method name for cancel button
                  string.Empty);                        // method name for three button
        
        characterButton.SetActive(true);
    }

    public void ShowPvpError(GameObject eventReceiver = null, string okMethodName = "MoveToPvp")
    {
        if (UnlockManager.isOnlyPVPNewbie())
        {
            // Newbie case: a plain OK popup with no receiver, so no scene move is offered.
            ShowOk(Localization.Localize("ERROR41"));
        }
        else
        {
            ShowPopup(Localization.Localize("ERROR41"),     // message
                      cancelButton.transform.localPosition.x,      // x pos
                      false,                                // show cancel
                      eventReceiver,                        // event receiver object
                      string.Empty,                         // method name for ok button
                      okMethodName,                         // method name for cancel button
                      string.Empty);                        // method name for three button
            
            pvpButton.SetActive(true);
        }
    }

    public void ShowMessageError()
    {
        // No receiver and only empty names, so the message button just closes the popup.
        ShowPopup(Localization.Localize("ERROR13"),     // message
                  cancelButton.transform.localPosition.x,      // x pos
                  false,                                // show cancel
                  null,                                 // event receiver object
                  string.Empty,                         // method name for ok button
                  string.Empty,                         // method name for cancel button
                  string.Empty);                        // method name for three button
        
        messageButton.SetActive(true);
    }
    
    public void ShowSurvivorEvent(GameObject eventReceiver, string okMethodName, string cancelMethodName)
    {
        // The caller's cancelMethodName is stored for OK and okMethodName for the cancel slot. So
        // onPressOk sends cancelMethodName, and onPressCancel sends okMethodName.
        ShowPopup(Localization.Localize("LOBBY30"),     // message
                  cancelButton.transform.localPosition.x,      // x pos
                  false,                                // show cancel
                  eventReceiver,                        // event receiver object
                  cancelMethodName,                     // method name for ok button
                  okMethodName,                         // method name for cancel button
                  string.Empty);                        // method name for three button

        survivorButton.SetActive(true);
    }

    public void ShowTimer (string format, int remainTime, GameObject eventReceiver = null, string methodName = "")
    {
        // This check is needed here as well as in ShowPopup. ShowPopup's early return does not
        // stop this method, so without the check a second call would replace formatText_ and start
        // another countdown on the visible popup.
        if (rootCamera.gameObject.activeSelf)
            return;

        ShowPopup(string.Empty,     // message
                  0,                // x pos
                  false,            // show cancel
                  eventReceiver,    // event receiver object
                  methodName,       // method name for ok button
                  string.Empty,     // method name for cancel button
                  string.Empty);    // method name for three button

        formatText_ = format;

        // OK stays disabled until TimerRoutine ends or Hide turns it back on.
        UIButton button = okButton.GetComponent<UIButton>();
        if (null != button)
            button.isEnabled = false;

        StartCoroutine(TimerRoutine(remainTime));
    }
    
    /// <summary>
    /// Counts down in real time, so Time.timeScale does not slow it, and the label refreshes every
    /// frame. With remainTime 5, after 2.4 s the label shows 5 - 2 = 3. It shows 0 after 5 s, and
    /// the loop ends once the value turns negative, at about 6 s.
    /// </summary>
    IEnumerator TimerRoutine (int remainTime)
    {
        float initTime = Time.realtimeSinceStartup;
        int realRemainTime = remainTime;
        while (realRemainTime >= 0)
        {
            SetLabel(string.Format(formatText_, TimerManager.GetKoreanTimeString(realRemainTime)));
            yield return null;
            realRemainTime = remainTime - (int)(Time.realtimeSinceStartup - initTime);
        }

        // When the time runs out, the label shows "-" and OK becomes clickable again.
        SetLabel(string.Format(formatText_, "-"));

        UIButton button = okButton.GetComponent<UIButton>();
        if (null != button)
            button.isEnabled = true;
    }
    
    public void Hide()
    {
        // Returns early if the popup is already hidden, so the collision restore never runs twice.
        if (false == rootCamera.gameObject.activeSelf)
            return;
        
        EnableCollision(true);
        rootCamera.gameObject.SetActive(false);

        // Stops a running TimerRoutine. The button is turned back on here because a stopped
        // countdown never reaches its own re-enable step.
        StopAllCoroutines();
        UIButton button = okButton.GetComponent<UIButton>();
        if (null != button)
            button.isEnabled = true;
    }
    
    private void SetLabel(string msg)
    {
        msgLabel.text = msg;
    }

    /// <summary>
    /// With false, every other UICamera that is enabled is recorded and disabled. With true, only
    /// the recorded cameras are turned back on. The list is not cleared on restore; the next
    /// disable clears it.
    /// </summary>
    private void EnableCollision(bool enable)
    {
        if (false == enable)
        {
            cameraList_.Clear();
            UICamera[] cameras = FindObjectsOfType(typeof(UICamera)) as UICamera[];
            foreach (UICamera camera in cameras)
            {
                // Null entries and the popup's own camera are skipped, so the popup stays usable.
                if (camera == rootCamera || camera == null)
                    continue;
                
                if (camera.IsCollisionEnabled())
                {
                    camera.EnableCollision(false);
                    cameraList_.Add(camera);
                }
            }
        }
        else
        {
            foreach (UICamera camera in cameraList_)
            {
                if (null != camera)
                {
                    camera.EnableCollision(true);
                }
            }
        }
    }
    
    private void onPressOk()
    {
        // The popup is hidden before the action runs, so a new popup shown by the action or by the
        // receiver is not refused by ShowPopup's visible check. In the league tooltip case the
        // popup stays open instead.
        if (UseToolTip(okMethodName_) == false)
        Hide();

        // A true result means the name was fully handled. Otherwise the receiver also gets it, and
        // DontRequireReceiver means a missing method causes no error.
        if (ProcessMethod(okMethodName_))
            return;
        
        if (null != eventReceiver_)
            eventReceiver_.SendMessage(okMethodName_, SendMessageOptions.DontRequireReceiver);
    }
    
    private void onPressCancel()
    {
        if (UseToolTip(cancelMethodName_) == false)
        Hide();

        if (ProcessMethod(cancelMethodName_))
            return;
        
        if (null != eventReceiver_)
            eventReceiver_.SendMessage(cancelMethodName_, SendMessageOptions.DontRequireReceiver);
    }
    
    private void onPressThreeButton()
    {
        if (UseToolTip(threeMethodName_) == false)
        Hide();

        if (ProcessMethod(threeMethodName_))
            return;
        
        if (null != eventReceiver_)
            eventReceiver_.SendMessage(threeMethodName_, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// The character, message and pvp buttons keep their action in the cancel slot, so they share
    /// onPressCancel.
    /// </summary>
    private void onPressCharacter()
    {
        onPressCancel();
    }

    private void onPressMessage()
    {
        onPressCancel();
    }
    
    private void onPressPvp()
    {
        onPressCancel();
    }

    /// <summary>
    /// Method names that ProcessMethod runs as built-in actions, either instead of or as well as
    /// sending them to the receiver.
    /// </summary>
    const string MOVE_TO_COIN_SHOP = "MoveToCoinShop";
    const string MOVE_TO_KEY_SHOP = "MoveToKeyShop";
    const string MOVE_TO_CASH_SHOP = "MoveToCashShop";
    const string MOVE_TO_MANAGE = "MoveToManage";
    const string MOVE_TO_PVP = "MoveToPvp";
    const string MOVE_TO_LEAGUE = "MoveToLeague";
    const string MOVE_TO_OPEN_MARKET = "OpenMarket";
	const string MOVE_TO_MAIN_LOBBY = "MoveToMainLobby";

	const string MOVE_TO_QUIT = "Quit";
    /// <summary>
    /// Returns true only for "LoadTitle" and the three shop names. The other names it knows run
    /// their action but still return false, so the caller also sends them to eventReceiver_.
    /// </summary>
    private bool ProcessMethod(string methodName)
    {
        if ("LoadTitle" == methodName)
        {
            LevelLoaderUtil.LoadTitleLevel();
            return true;
        }

        if (MOVE_TO_COIN_SHOP == methodName)
        {
            // The shop tab event is sent in the completion callback, after the scene switch has
            // finished.
            LobbySceneBase.SwitchSceneAsync(LobbyScene.Shop, false, 
                delegate()
                {
                    CustomEventObj eobj = new CustomEventObj(CustomEventObj.UI_OPEN_SHOP);
                    eobj.arguments.Add("param", SHOP_TAB.COIN);
                    SingletonMono<EventManager>.Instance.dispatchEvent(eobj);
                });
            return true;
        }

        if (MOVE_TO_KEY_SHOP == methodName)
        {
            LobbySceneBase.SwitchSceneAsync(LobbyScene.Shop, false, 
                delegate()
                {
                    CustomEventObj eobj = new CustomEventObj(CustomEventObj.UI_OPEN_SHOP);
                    eobj.arguments.Add("param", SHOP_TAB.STAMINA);
                    SingletonMono<EventManager>.Instance.dispatchEvent(eobj);
                });
            return true;
        }

        if (MOVE_TO_CASH_SHOP == methodName)
        {
            LobbySceneBase.SwitchSceneAsync(LobbyScene.Shop, false, 
                delegate()
                {
                    CustomEventObj eobj = new CustomEventObj(CustomEventObj.UI_OPEN_SHOP);
                    eobj.arguments.Add("param", SHOP_TAB.CASH);
                    SingletonMono<EventManager>.Instance.dispatchEvent(eobj);
                });
            return true;
        }

        if (MOVE_TO_MANAGE == methodName)
        {
            LobbySceneBase.SwitchSceneAsync(LobbyScene.Manage, false, null);
            return false;
        }

        if (MOVE_TO_PVP == methodName)
        {
            LobbySceneBase.SwitchSceneAsync(LobbyScene.Games, false,
                delegate()
                {
                    CustomEventObj eobj = new CustomEventObj(CustomEventObj.UI_GAME_MODE);
                    // Clears the newbie pvp flag before announcing the PVP game mode.
                    FriendManager.b_newbiePvp = false;
                    eobj.arguments.Add("param", GAME_MODE.PVP);
                    SingletonMono<EventManager>.Instance.dispatchEvent(eobj);
                });
            return false;
        }

        if (MOVE_TO_LEAGUE == methodName)
        {
            // Below stage 20114, a tooltip is shown near the pvp button instead of changing scene.
            // UseToolTip uses the same comparison, so the popup stays open while the tooltip
            // shows.
            if(FriendManager.myData.stage < 20114)
            {
                Vector3 pos = pvpTripleButton.transform.localPosition;
                pos.y -= 70.0f;
                // The point is moved 70 units down from the button's local position, then
                // converted with the grandparent transform's TransformPoint for the tooltip.
                pos = pvpTripleButton.transform.parent.parent.TransformPoint(pos);

                TooltipUI.Show(Localization.Localize("LANGUAGE2"), string.Empty, pos.x, pos.y, 0.0f, TextAnchor.UpperCenter, 0.0f, 0.0f, true);
            }
            else
            {
                LobbySceneBase.instance.RemoveToStopScene(LobbyScene.Main);
                
                LobbySceneBase.SwitchSceneAsync(LobbyScene.GameMode, true, null);
            }

            return false;
        }

        if (MOVE_TO_QUIT == methodName)
        {
            Plugins.common.Quit();
            return false;
        }

        if (MOVE_TO_OPEN_MARKET == methodName)
        {
            // Opens the market page and then quits the app.
            Plugins.common.OpenMarket();
            Plugins.common.Quit();
            return false;
        }

		if(MOVE_TO_MAIN_LOBBY == methodName)
		{
			LobbySceneBase.SwitchSceneAsync(LobbyScene.Main, false, null);
			return false;
		}

        return false;
    }


    /// <summary>
    /// Must match the league branch in ProcessMethod. True means a tooltip is shown and the popup
    /// stays open.
    /// </summary>
    private bool UseToolTip(string methodName)
    {

        if (MOVE_TO_LEAGUE == methodName && FriendManager.myData.stage < 20114 )
        {
            return true;
        }

        return false;
    }

    void Update()
    {
        // The back key acts as cancel: it hides the popup and runs the cancel-slot action.
        if ( CommonUtil.IsBackKeyPressed(this.gameObject) )
        {
            onPressCancel();
        }
    }
}
