/*
 * Provides one party-buff popup, found in the scene or else loaded from an asset bundle on first
 * access, and kept inactive until shown. While it is shown, collision is turned off on every other
 * UICamera that had it enabled, and those cameras are remembered. Hide, triggered by the back key,
 * turns collision back on for only those cameras.
 */
using UnityEngine;
using System.Collections.Generic;

public class PartyBuffInfo : MonoBehaviour
{
    private static PartyBuffInfo instance_;
    public static PartyBuffInfo instance
    {
        get
        {
            if(null == instance_)
            {
                instance_ = FindObjectOfType(typeof(PartyBuffInfo)) as PartyBuffInfo;
                if (null == instance_)
                {
                    GameObject prefab = AssetBundleLoader.Load("ui/PartyBuffInfo.prefab", typeof(GameObject)) as GameObject;
                    GameObject obj = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
                    instance_ = obj.GetComponent<PartyBuffInfo>();
                }
                // Whether the popup was found or created, it starts inactive until showPartyBuff.
                instance_.gameObject.SetActive(false);
            }
            return instance_;
        }
    }
    public UICamera rootCamera;

    private List<UICamera> cameraList_ = new List<UICamera>();

    void OnDestroy()
    {
        // Clears the cache so the next access finds or loads the popup again.
        instance_ = null;
    }

    public void showPartyBuff()
    {
        EnableCollision(false);
        gameObject.SetActive(true);
    }

    void Hide()
    {
        EnableCollision(true);
        gameObject.SetActive(false);
    }

    private void EnableCollision(bool enable)
    {
        if (!enable)
        {
            cameraList_.Clear();
            UICamera[] array = FindObjectsOfType(typeof(UICamera)) as UICamera[];
            foreach(UICamera cam in array)
            {
                // Skips the popup's own camera so the popup stays clickable.
                if (cam == rootCamera) continue;
                if(cam.IsCollisionEnabled())
                {
                    cam.EnableCollision(false);
                    cameraList_.Add(cam);
                }
            }
        }
        else
        {
            foreach (UICamera cam in cameraList_)
            {
                // Skips cameras destroyed while the popup was open; the expression reads as cam
                // not being null.
                if (null == cam == false) cam.EnableCollision(true);
            }
        }
    }

    private void Update()
    {
        if (CommonUtil.IsBackKeyPressed(gameObject)) Hide();
    }
}
