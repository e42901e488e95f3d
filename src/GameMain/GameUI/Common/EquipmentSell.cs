/*
 * Modal message popup with an OK button or a manage button. The instance property finds the popup
 * in the scene, or loads it from an asset bundle prefab, and leaves it hidden. Each Show method
 * turns off input on every other UICamera and remembers which ones it turned off. onPressOk hides
 * the popup, turns those cameras back on, and then either messages the receiver or switches to the
 * Manage scene.
 */
using UnityEngine;
using System.Collections.Generic;


public class EquipmentSell : MonoBehaviour
{
	#region Fields

	private static EquipmentSell instance_;
	public UICamera rootCamera;
	public UILabel msgLabel;
	public UIButton okButton;
	public UIButton manageButton;

	private GameObject eventReceiver_;
	private string okMethodName_;
	/// <summary>
	/// Cameras whose collision this popup turned off, kept so the same ones can be restored on
	/// Hide.
	/// </summary>
	private List<UICamera> cameraList_ = new List<UICamera>();

	#endregion

	#region Public Methods

	public void ShowReady(string msg, GameObject eventReceiver = null, string okMethodName = "")
	{
		EnableCollision(false);

		gameObject.SetActive(true);
		okButton.gameObject.SetActive(true);
		manageButton.gameObject.SetActive(false);
		msgLabel.text = msg;
		eventReceiver_ = eventReceiver;
		okMethodName_ = okMethodName;
	}

	public void ShowShop(string msg, GameObject eventReceiver = null, string okMethodName = "")
	{
		EnableCollision(false);
		
		gameObject.SetActive(true);
		manageButton.gameObject.SetActive(true);
		okButton.gameObject.SetActive(false);
		msgLabel.text = msg;
		eventReceiver_ = eventReceiver;
		okMethodName_ = okMethodName;
	}
	#endregion

	#region Private Methods
	void OnDestroy() {
		// Clearing the static reference lets the next instance access find or load a new popup.
		instance_ = null;
	}

	void onPressOk()
	{
        Hide();

        if (null != eventReceiver_)
        {
            eventReceiver_.SendMessage(okMethodName_, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            // Without a receiver, only the name MoveToManage does anything.
            if ("MoveToManage" == okMethodName_)
            {
                LobbySceneBase.SwitchSceneAsync(LobbyScene.Manage, false, null);
            }
        }
	}

	private void Hide()
	{
		EnableCollision(true);
		gameObject.SetActive(false);
	}

	private void EnableCollision(bool enable)
	{
		if (false == enable)
		{
			// The list is reset only when the popup is hidden. A second Show while it is open
			// keeps the cameras recorded by the first, and it doesn't add them again because their
			// collision is already off.
			if (false == gameObject.activeSelf)
			{
				cameraList_.Clear();
			}

			UICamera[] cameraArray = FindObjectsOfType(typeof(UICamera)) as UICamera[];

            foreach (UICamera camera in cameraArray)
            {
                // The popup's own camera is skipped so it stays clickable.
                if (camera == rootCamera)
                {
                    continue;
                }

                if (true == camera.IsCollisionEnabled())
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
                // Skips cameras destroyed while the popup was open.
                if (null != camera)
                {
                    camera.EnableCollision(true);
                }
            }
		}
	}

	#endregion

	#region Properties

	public static EquipmentSell instance {
		get {
			if (null == instance_) {
				instance_ = FindObjectOfType(typeof(EquipmentSell)) as EquipmentSell;

				if (null == instance_)
				{
					// EquipmentSell Prefab을 Load한다.
					GameObject gameObject = AssetBundleLoader.Load("ui/EquipmentSell.prefab", typeof(GameObject)) as GameObject;

					// Instantiate
					GameObject newPrefab = Instantiate(gameObject, Vector3.zero, Quaternion.identity) as GameObject;

					// EquipmentSell Component를 받아온다.
					instance_ = newPrefab.GetComponent<EquipmentSell>();
				}

				instance_.gameObject.SetActive (false);
			}

			return instance_;
		}
	}

	#endregion
}
