/*
 * Full-screen progress overlay kept as a singleton that survives scene loads. Show disables
 * collision on every other UICamera and turns on the overlay's camera; Hide turns back on the
 * cameras it disabled and hides the overlay. The root camera is static and is set only when the
 * instance is first resolved, so the instance property must be read before Show or Hide.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProgressUI : MonoBehaviour
{
    private List<UICamera> cameraList_ = new List<UICamera>();
    
    private static ProgressUI instance_;
    public static ProgressUI instance
    {
        get
        {
            if (null == instance_)
            {
                instance_ = FindObjectOfType(typeof(ProgressUI)) as ProgressUI;
                if (null == instance_)
                {
                    GameObject asset = (GameObject)AssetBundleLoader.Load("ui/ProgressUI.prefab", typeof(GameObject));
                    GameObject obj = (GameObject)Instantiate(asset, Vector3.zero, Quaternion.identity);
                    // When the scene has no ProgressUI, the prefab is instantiated and a
                    // ProgressUI component is added to it.
                    instance_ = obj.AddComponent<ProgressUI>();
                }

                // The first UICamera under the instance becomes the root camera. It is turned off
                // so the overlay starts hidden.
                rootCamera_ = instance_.gameObject.GetComponentInChildren<UICamera>();
                rootCamera_.gameObject.SetActive(false);

                // Keeps the overlay alive across scene loads.
                DontDestroyOnLoad(instance_.gameObject);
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
        instance_ = null;
        rootCamera_ = null;
    }
    
    static UICamera rootCamera_;
    /// <summary>
    /// Returns false without creating the instance when none exists yet.
    /// </summary>
    public static bool IsVisible()
    {
        if (null == instance_)
            return false;
        
        return rootCamera_.gameObject.activeSelf;
    }
    
    public void Show()
    {
        if (rootCamera_.gameObject.activeSelf)
            return;
        
        EnableCollision(false);
        rootCamera_.gameObject.SetActive(true);
    }
    
    public void Hide()
    {
        if (false == rootCamera_.gameObject.activeSelf)
            return;
        
        EnableCollision(true);
        rootCamera_.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Same record-and-restore as the popup: only cameras that were enabled are disabled and later
    /// turned back on.
    /// </summary>
    private void EnableCollision(bool enable)
    {
        if (false == enable)
        {
            cameraList_.Clear();
            UICamera[] cameras = FindObjectsOfType(typeof(UICamera)) as UICamera[];
            foreach (UICamera camera in cameras)
            {
                if (camera == rootCamera_)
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
}
