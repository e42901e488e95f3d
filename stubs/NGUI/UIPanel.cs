// Stand-in for NGUI 2's UIPanel, UIRoot and UICamera (NGUI stand-in): panel clipping and root scaling as plain state; there is no renderer or touch input.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public enum Clipping { None, HardClip, AlphaClip, SoftClip }

    public bool widgetsAreStatic;

    private Clipping mClipping = Clipping.None;
    private Vector4 mClipRange = Vector4.zero;
    private Vector2 mClipSoftness = new Vector2(40f, 40f);
    private float mAlpha = 1f;
    private Transform mTrans;

    public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

    public Clipping clipping { get { return mClipping; } set { mClipping = value; } }

    // Center (x, y) and size (z, w) of the visible area, in the panel's local space.
    public Vector4 clipRange { get { return mClipRange; } set { mClipRange = value; } }

    public Vector2 clipSoftness { get { return mClipSoftness; } set { mClipSoftness = value; } }

    public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
}

public class UIRoot : MonoBehaviour
{
    public enum Scaling { PixelPerfect, FixedSize }

    public static List<UIRoot> list = new List<UIRoot>();

    public Scaling scalingStyle = Scaling.PixelPerfect;
    public int manualHeight = 720;
    public int minimumHeight = 320;
    public int maximumHeight = 1536;

    // The height of the virtual screen, in UI pixels.
    public int activeHeight
    {
        get
        {
            if (scalingStyle == Scaling.FixedSize) return Mathf.Max(2, manualHeight);
            int h = Mathf.Max(2, Screen.height);
            return Mathf.Clamp(h, minimumHeight, maximumHeight);
        }
    }

    void Awake() { if (!list.Contains(this)) list.Add(this); }

    void OnDestroy() { list.Remove(this); }

    // As NGUI does: one UI pixel is 2 / activeHeight world units.
    void Update()
    {
        float size = 2f / activeHeight;
        Vector3 s = transform.localScale;
        if (s.x != size || s.y != size || s.z != size) transform.localScale = new Vector3(size, size, size);
    }
}

public class UICamera : MonoBehaviour
{
    // The touch or mouse being handled.
    public class MouseOrTouch
    {
        public GameObject current;
    }

    // The camera and touch of the event being handled (set by whoever delivers the event).
    public static Camera currentCamera;
    public static MouseOrTouch currentTouch;

    // The object under the mouse (none: there is no pointer here).
    public static GameObject hoveredObject;

    // This game's NGUI edit: set while a pinch gesture owns the touches.
    public static bool ignoreTouches;

    private bool mCollision = true;
    private Camera mCam;

    public Camera cachedCamera { get { if (mCam == null) mCam = GetComponent<Camera>(); return mCam; } }

    // This game's NGUI edit: whether touches through this camera reach its objects (popups switch the others off).
    public void EnableCollision(bool enable) { mCollision = enable; }

    public bool IsCollisionEnabled() { return mCollision; }

    void Awake() { if (currentCamera == null) currentCamera = cachedCamera; }
}
