/*
 * Handles a click by switching the lobby to the configured scene, or back to the previous scene
 * when the scene is Unknown, and ignores clicks while a scene switch is already pending.
 */
using UnityEngine;

public class ClickToSwitchScene : MonoBehaviour {
	public LobbyScene scene = LobbyScene.Unknown;
	public bool isBack = false;
    public bool lockOnGuestMode = true;

	void OnClick() {
		if (LobbySceneBase.instance.isWaitForSwitchScene) {
			return;
		}

		if (scene == LobbyScene.Unknown) {
			LobbySceneBase.instance.SwitchToPrevScene();
		} else {
            Debug.Log(scene);
			LobbySceneBase.SwitchSceneAsync(scene, isBack, LeaveBreadcrumb);
		}
	}

    void LeaveBreadcrumb()
    {
    }
}
