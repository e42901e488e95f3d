/*
 * Shows the once-a-day attendance popup over the lobby and then runs a follow-up lobby action.
 * Show either skips straight to OnClose or activates the popup and turns off input on the other UI
 * cameras. Closing with the back key sends the confirm request, and its HideOK reply restores
 * input, hides the popup and runs OnClose. The popup is reached only through the lazy instance
 * property.
 */
using UnityEngine;
using System.Collections.Generic;

public class AttendancePopupUI : MonoBehaviour {
	/// <summary>
	/// Cleared in OnDestroy, so the next access to instance finds or loads a fresh popup.
	/// </summary>
	private static	AttendancePopupUI 	instance_;

    public UICamera rootCamera = null;

    /// <summary>
    /// Holds a LobbyMain.ActionOnLobbyScene value as an int; OnClose uses it to pick what opens
    /// after the popup.
    /// </summary>
    private int onHideAction_ = 0;
    /// <summary>
    /// Holds only the cameras that EnableCollision(false) switched off, so that re-enabling leaves
    /// cameras that were already disabled untouched.
    /// </summary>
    private List< UICamera > cameraList_ = new List<UICamera>();

	void Start( ) {
	}
	
	void OnDestroy( ) {
		instance_ = null;
	}

    /// <summary>
    /// Marks attendance_confirm locally as soon as the popup opens, so a later Show call in the
    /// same session goes straight to OnClose.
    /// </summary>
    public void Show( int onHideAction ) {
        onHideAction_ = onHideAction;

        //로비씬으로 가면서 대문짝만하게 오늘의 출석! 할 필요 없이 우선은 다는 주지 않는다.
        if( FriendManager.myData.attendance_confirm || ((SharedData.unlockedStageTheme != StageTheme.Unknown) && (SharedData.unlockedStageTheme != StageTheme.Nature))) {
            OnClose();
            return;
        }

        EnableCollision( false );

		gameObject.SetActive ( true );

        FriendManager.myData.attendance_confirm = true;
    }

    private void Hide() {
        SendTodayAttendanceShow();
    }

    /// <summary>
    /// HideOK is passed by name, together with this gameObject, to WWWUtil.Get as the reply
    /// handler, so renaming it would break the close path.
    /// </summary>
    private void SendTodayAttendanceShow() {
        string url = "attendance/confirm";

        // 패킷을 전송합니다.
        WWWUtil.instance.Get(url, gameObject, "HideOK", "LoadTitle", true, true);
    }

    private void HideOK() {
        EnableCollision( true );

        gameObject.SetActive( false );
        OnClose();
    }

    /// <summary>
    /// Reward and ProfileMessageReplySend both open the reward panel; every other action value goes
    /// to TutorialUI.Show.
    /// </summary>
    private void OnClose() {
        switch (onHideAction_) {
            case (int)LobbyMain.ActionOnLobbyScene.Reward:
                LobbyMain.instance.ShowRewardPanel(onHideAction_);
                break;
            case (int)LobbyMain.ActionOnLobbyScene.ProfileMessageReplySend:
                LobbyMain.instance.ShowRewardPanel( onHideAction_ );
                break;
            default:
                TutorialUI.Show(onHideAction_, LobbyMain.instance.gameObject);
                break;
        }
    }

    void Update( ) {
        if( CommonUtil.IsBackKeyPressed( gameObject ) == true ) {
            Hide();
        }
    }

    /// <summary>
    /// Calls must come in pairs: a second disable clears cameraList_ before recording, so cameras
    /// stored by an earlier disable would never be re-enabled. When re-enabling, the null check
    /// skips cameras destroyed in the meantime.
    /// </summary>
    void EnableCollision( bool enable ) {
        if( enable == false ) {
            cameraList_.Clear();

            UICamera[] uiCameras = GameObject.FindObjectsOfType(typeof(UICamera)) as UICamera[];

            foreach( UICamera ui in uiCameras ) {
                if( ui == rootCamera ) { // 루트카메라는 예외
                    continue;
                }
                if( ui.IsCollisionEnabled() ) {
                    ui.EnableCollision( false );
                    cameraList_.Add( ui );
                }
            }
        }
        else {
            foreach( UICamera ui in cameraList_ ) {
                if( null != ui ) {
                    ui.EnableCollision( true );
                }
            }
        }
    }



	/// <summary>
	/// Uses an existing popup in the scene if there is one; otherwise it loads the prefab from the
	/// asset bundle and instantiates it. Either way, the popup starts inactive until Show activates
	/// it.
	/// </summary>
	public static AttendancePopupUI instance {
		get {
			if(null == instance_) {
				instance_ = GameObject.FindObjectOfType(typeof (AttendancePopupUI)) as AttendancePopupUI;

				if(null == instance_) {
					GameObject obj 		= AssetBundleLoader.Load( "ui/AttendancePopupUI.prefab" , typeof ( GameObject ) ) as GameObject;
					GameObject gameObj 	= Instantiate(obj, Vector3.zero, Quaternion.identity ) as GameObject;

					instance_ 			= gameObj.GetComponent<AttendancePopupUI>();
				}

				instance_.gameObject.SetActive ( false );
			}

			return instance_;
		}
	}
}
