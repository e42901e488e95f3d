// Stand-in for NGUI 2's UIButton and UIButtonMessage (NGUI stand-in): button state and colors, and forwarding of a click to a target's function.
using UnityEngine;

public class UIButton : MonoBehaviour
{
    // The object whose widget shows the button's colors (the button itself when not set).
    public GameObject tweenTarget;
    public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
    public Color disabledColor = Color.gray;

    private Color mColor = Color.white;
    private bool mInitDone;
    private bool mEnabled = true;

    // The widget's color when the button is enabled and idle.
    public Color defaultColor
    {
        get { Init(); return mColor; }
        set { Init(); mColor = value; }
    }

    // A disabled button's collider is off, so touches (and clicks) don't reach it.
    public bool isEnabled
    {
        get
        {
            Collider col = GetComponent<Collider>();
            return col != null ? col.enabled : mEnabled;
        }
        set
        {
            Collider col = GetComponent<Collider>();
            bool was = col != null ? col.enabled : mEnabled;
            mEnabled = value;
            if (col != null) col.enabled = value;
            if (was != value) UpdateColor(value, false);
        }
    }

    void Awake() { Init(); }

    void Init()
    {
        if (mInitDone) return;
        mInitDone = true;
        if (tweenTarget == null) tweenTarget = gameObject;
        UIWidget w = tweenTarget.GetComponent<UIWidget>();
        if (w != null) mColor = w.color;
    }

    // Shows the enabled (default) or disabled color on the target's widget.
    public void UpdateColor(bool shouldBeEnabled, bool immediate)
    {
        Init();
        if (tweenTarget == null) return;
        UIWidget w = tweenTarget.GetComponent<UIWidget>();
        if (w != null) w.color = shouldBeEnabled ? mColor : disabledColor;
    }
}

public class UIButtonMessage : MonoBehaviour
{
    public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }

    // Receiver of the message (the button itself when not set).
    public GameObject target;
    public string functionName;
    public Trigger trigger = Trigger.OnClick;
    public bool includeChildren;

    void OnClick()
    {
        if (enabled && trigger == Trigger.OnClick && ButtonEnabled()) Send();
    }

    void OnDoubleClick()
    {
        if (enabled && trigger == Trigger.OnDoubleClick && ButtonEnabled()) Send();
    }

    void OnPress(bool isPressed)
    {
        if (enabled && ButtonEnabled() && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))) Send();
    }

    bool ButtonEnabled()
    {
        UIButton b = GetComponent<UIButton>();
        return b == null || b.isEnabled;
    }

    // Sends functionName(this button's object) to the target, or to every object under it.
    void Send()
    {
        if (string.IsNullOrEmpty(functionName)) return;
        GameObject t = target != null ? target : gameObject;
        if (includeChildren)
        {
            Transform[] all = t.GetComponentsInChildren<Transform>();
            for (int i = 0; i < all.Length; ++i)
                all[i].gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            t.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
        }
    }
}
