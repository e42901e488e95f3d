// Stand-in for NGUI 2's UIDraggablePanel, UIDragPanelContents and SpringPanel (NGUI stand-in): a clipped panel moved over its content, kept plain (no momentum).
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIDraggablePanel : MonoBehaviour
{
    public bool restrictWithinPanel = true;
    // Which axes a drag moves (x: horizontal, y: vertical).
    public Vector3 scale = new Vector3(1f, 0f, 0f);
    // Where ResetPosition puts the view (0..1 on each axis).
    public Vector2 relativePositionOnReset = Vector2.zero;

    protected Transform mTrans;
    protected UIPanel mPanel;
    protected Bounds mBounds;
    protected bool mCalculatedBounds;
    // Whether inactive widgets count in the bounds.
    protected bool includeInactive;

    private bool mPressed;

    // Whether a touch is holding the panel.
    public bool pressed { get { return mPressed; } }

    // The content's bounds, in the panel's local space.
    public virtual Bounds bounds
    {
        get
        {
            if (!mCalculatedBounds)
            {
                mCalculatedBounds = true;
                mBounds = NGUIMath.CalculateRelativeWidgetBounds(mTrans, mTrans, includeInactive);
            }
            return mBounds;
        }
    }

    protected virtual void Awake() { Init(); }

    void Init()
    {
        if (mTrans == null) mTrans = transform;
        if (mPanel == null)
        {
            mPanel = GetComponent<UIPanel>();
            if (mPanel == null) mPanel = gameObject.AddComponent<UIPanel>();
        }
    }

    // The offset that brings the content back inside the clip area.
    Vector3 CalculateConstrainOffset()
    {
        Bounds b = bounds;
        Vector4 cr = mPanel.clipRange;
        if (cr.z <= 0f || cr.w <= 0f) return Vector3.zero;
        Vector2 min = new Vector2(cr.x - cr.z * 0.5f, cr.y - cr.w * 0.5f);
        Vector2 max = new Vector2(cr.x + cr.z * 0.5f, cr.y + cr.w * 0.5f);
        return NGUIMath.ConstrainRect(b.min, b.max, min, max);
    }

    // Moves the content back inside the panel (at once, or springing there).
    public bool RestrictWithinBounds(bool instant)
    {
        Init();
        Vector3 c = CalculateConstrainOffset();
        if (scale.x == 0f) c.x = 0f;
        if (scale.y == 0f) c.y = 0f;
        if (c.sqrMagnitude <= 0.001f) return false;
        if (instant) MoveRelative(c);
        else SpringPanel.Begin(gameObject, mTrans.localPosition + c, 13f);
        return true;
    }

    // There are no scroll bars here: only the bounds are measured again when asked.
    public void UpdateScrollbars(bool recalculateBounds)
    {
        Init();
        if (recalculateBounds) mCalculatedBounds = false;
    }

    // Shows the relative place (0..1 on each axis) of the content.
    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        Init();
        SpringPanel sp = GetComponent<SpringPanel>();
        if (sp != null) sp.enabled = false;

        Bounds b = bounds;
        Vector4 cr = mPanel.clipRange;
        // Nothing to place: no content, or no clip area to show it in.
        if (b.min.x == b.max.x || b.min.y == b.max.y || cr.z <= 0f || cr.w <= 0f) return;
        float hx = cr.z * 0.5f, hy = cr.w * 0.5f;
        float left = b.min.x + hx, right = b.max.x - hx;
        float bottom = b.min.y + hy, top = b.max.y - hy;
        if (mPanel.clipping == UIPanel.Clipping.SoftClip)
        {
            left -= mPanel.clipSoftness.x; right += mPanel.clipSoftness.x;
            bottom -= mPanel.clipSoftness.y; top += mPanel.clipSoftness.y;
        }
        float ox = Mathf.Lerp(left, right, x);
        float oy = Mathf.Lerp(top, bottom, y);

        Vector3 pos = mTrans.localPosition;
        if (scale.x != 0f) pos.x += cr.x - ox; else ox = cr.x;
        if (scale.y != 0f) pos.y += cr.y - oy; else oy = cr.y;
        mTrans.localPosition = pos;
        cr.x = ox;
        cr.y = oy;
        mPanel.clipRange = cr;
        if (updateScrollbars) UpdateScrollbars(false);
    }

    // Back to the start (relativePositionOnReset).
    public void ResetPosition()
    {
        Init();
        mCalculatedBounds = false;
        SetDragAmount(relativePositionOnReset.x, relativePositionOnReset.y, false);
    }

    // Moves the content by the offset, keeping the clip area over the same place of the screen.
    public void MoveRelative(Vector3 relative)
    {
        Init();
        mTrans.localPosition += relative;
        Vector4 cr = mPanel.clipRange;
        cr.x -= relative.x;
        cr.y -= relative.y;
        mPanel.clipRange = cr;
        UpdateScrollbars(false);
    }

    // A touch holds or lets go of the panel; on release the content springs back inside.
    public void Press(bool isPressed)
    {
        Init();
        mPressed = isPressed;
        if (isPressed)
        {
            SpringPanel sp = GetComponent<SpringPanel>();
            if (sp != null) sp.enabled = false;
        }
        else if (restrictWithinPanel && mPanel.clipping != UIPanel.Clipping.None)
        {
            RestrictWithinBounds(false);
        }
    }

    // A drag by delta (in panel units), along the axes that scale allows.
    public void Drag(Vector2 delta)
    {
        Init();
        if (!enabled) return;
        MoveRelative(new Vector3(delta.x * scale.x, delta.y * scale.y, 0f));
    }
}

public class UIDragPanelContents : MonoBehaviour
{
    // The panel that touches on this object drag (the nearest one above it when not set).
    public UIDraggablePanel draggablePanel;

    private Transform mTrans;

    public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

    void Start()
    {
        if (draggablePanel == null) draggablePanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
    }

    void OnPress(bool pressed)
    {
        if (enabled && draggablePanel != null) draggablePanel.Press(pressed);
    }

    void OnDrag(Vector2 delta)
    {
        if (enabled && draggablePanel != null) draggablePanel.Drag(delta);
    }
}

public class SpringPanel : MonoBehaviour
{
    public Vector3 target = Vector3.zero;
    public float strength = 10f;

    private UIPanel mPanel;
    private UIDraggablePanel mDrag;

    // Starts moving the panel's object toward pos (a panel's clip area moves the other way, staying put on screen).
    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.enabled = true;
        return sp;
    }

    void Update()
    {
        if (mPanel == null) mPanel = GetComponent<UIPanel>();
        if (mDrag == null) mDrag = GetComponent<UIDraggablePanel>();
        Transform t = transform;
        Vector3 before = t.localPosition;
        Vector3 after = Vector3.Lerp(before, target, Mathf.Clamp01(strength * Time.deltaTime));
        if ((target - after).magnitude < 0.5f)
        {
            after = target;
            enabled = false;
        }
        t.localPosition = after;
        if (mPanel != null)
        {
            Vector3 offset = after - before;
            Vector4 cr = mPanel.clipRange;
            cr.x -= offset.x;
            cr.y -= offset.y;
            mPanel.clipRange = cr;
        }
        if (mDrag != null) mDrag.UpdateScrollbars(false);
    }
}
