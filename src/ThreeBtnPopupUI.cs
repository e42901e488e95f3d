/*
 * A single three-button modal popup. ShowPopup turns on its own UI camera, switches off collision
 * on the other UI cameras and remembers them, then sets the texts and handler names. Each button
 * press hides the popup, restores those cameras and sends its method name to the receiver, and the
 * back key counts as the third button. Whether the popup is showing is tracked only by whether the
 * root camera's game object is active.
 */
using UnityEngine;
using System.Collections.Generic;

public class ThreeBtnPopupUI : MonoBehaviour {

    static ThreeBtnPopupUI instance_;

	public	UICamera		 rootCamera;
	
	public GameObject		FirstButton;
	public GameObject		SecondButton;
	public GameObject		ThirdButton;

	public UILabel			titleLabel;
	public UILabel			msgLabel;
	public UILabel			FirstButtonLabel;
	public UILabel			SecondButtonLabel;
	public UILabel			ThirdButtonLabel;
	
	private GameObject		eventReceiver_ = null;
	private string			FirstMethodName_;
	private string			SecondMethodName_;
	private string			ThirdMethodName_;

    private List<UICamera>  		cameraList_ = new List<UICamera>();
	
    /// <summary>
    /// Reuses a popup already in the scene or instantiates the prefab, then switches its root
    /// camera off so it starts hidden.
    /// </summary>
    public  static ThreeBtnPopupUI	instance {
        get {
			if ( null == instance_ )
			{
				//create popup
				instance_ = (ThreeBtnPopupUI)FindObjectOfType(typeof(ThreeBtnPopupUI));
				if(null == instance_)
				{
					GameObject   obj = AssetBundleLoader.Load("ui/ThreeBtnPopupUI.prefab", typeof( GameObject )) as GameObject;
					GameObject ui = Instantiate( obj, Vector3.zero, Quaternion.identity ) as GameObject;
				
					instance_ = ui.GetComponent<ThreeBtnPopupUI>();
				}
				// active false to make uicamera send inputevent in awake.
				instance_.rootCamera.gameObject.SetActive(false);
			}
			
			return instance_;
		}
	}

	void Start() {

	}

	void OnDestroy()
	{
		instance_ = null;
	}
	
	public void ShowPopup(string title, string msg, string firstBtnLabel,string secondBtnLabel, string thirdBtnLabel, GameObject eventReceiver,string firstMethodName,string secondMethodName, string thirdMethodName)
	{
		// A call made while the popup is already showing is ignored, so the first set of handlers
		// stays.
		if( rootCamera.gameObject.activeSelf)
		{
			return;
		}

		// A running tutorial is hidden before the popup appears.
		if(TutorialUI.IsPlaying())
		{
			TutorialUI.Hide();
		}

		// Blocks input to the rest of the UI while the popup is up.
		EnableCollision(false);
		
		rootCamera.gameObject.SetActive(true);
		
		FirstButton.SetActive(true);
        SecondButton.SetActive(true);
        ThirdButton.SetActive(true);
		
		FirstMethodName_  = firstMethodName;
		SecondMethodName_ = secondMethodName;
        ThirdMethodName_  = thirdMethodName;
		eventReceiver_    = eventReceiver;
		
		SetLabel(title,msg, firstBtnLabel, secondBtnLabel, thirdBtnLabel);
	}
	
	public	void Hide()
	{
		// Does nothing when already hidden, so the saved cameras are not restored twice.
		if( !rootCamera.gameObject.activeSelf)
		{
			return;
		}

		EnableCollision(true);

		rootCamera.gameObject.SetActive(false);
	}
	
	private void SetLabel(string title, string msg, string firstBtnLabel, string secondBtnLabel, string thirdBtnLabel)
	{
		titleLabel.text			 = title;
		msgLabel.text			 = msg;
		FirstButtonLabel.text	 = firstBtnLabel;
        SecondButtonLabel.text   = secondBtnLabel;
        ThirdButtonLabel.text    = thirdBtnLabel;
    }
	
	/// <summary>
	/// Disabling records exactly the cameras it switched off, and enabling turns on only those
	/// again. Cameras that already had collision off stay off.
	/// </summary>
	private void EnableCollision(bool enable)
	{
		// camera off
		if (false == enable)
		{
            // disable camera
            cameraList_.Clear();
            UICamera[] cameras = FindObjectsOfType(typeof(UICamera)) as UICamera[];
            foreach (UICamera cam in cameras)
            {
                // rootCamera is left alone so the popup's own buttons still get input.
                if (cam == rootCamera || cam == null) continue;

                if (cam.IsCollisionEnabled())
                {
                    cam.EnableCollision(false);
                    cameraList_.Add(cam);
                }
            }
        }
        else // camera on
        {
            foreach (UICamera cam in cameraList_)
            {
                cam.EnableCollision(true);
            }
        }
    }
    
    private void onPressFirstBtn()
    {
        // Hides first so the rest of the UI is usable again before the handler runs. A receiver
        // without that method is ignored.
        Hide();

        if (null != eventReceiver_)
        {
            eventReceiver_.SendMessage(FirstMethodName_, SendMessageOptions.DontRequireReceiver);
        }
    }

    private void onPressSecondBtn()
    {
        Hide();

        if (null != eventReceiver_)
        {
            eventReceiver_.SendMessage(SecondMethodName_, SendMessageOptions.DontRequireReceiver);
        }
    }

    private void onPressThirdBtn()
    {
        Hide();

        if (null != eventReceiver_)
        {
            eventReceiver_.SendMessage(ThirdMethodName_, SendMessageOptions.DontRequireReceiver);
        }
    }
	
	void Update()
	{
		// The back key behaves like pressing the third button.
		if( CommonUtil.IsBackKeyPressed( gameObject ) )
		{
			onPressThirdBtn();
		}
	}
}
