// Stand-in for NGUI 2's UIInput, UICheckbox and UISlider (NGUI stand-in): input text with submit, check state with radio groups, slider value with steps, each with its callbacks.
using AnimationOrTween;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public delegate void OnSubmit(string inputString);

    // Label that shows the text (found among the children when not set).
    public UILabel label;
    public int maxChars;
    public string caratChar = "|";
    public GameObject eventReceiver;
    public string functionName = "OnSubmit";
    public OnSubmit onSubmit;

    private string mText = "";
    private string mDefaultText = "";
    private bool mSelected;
    private bool mInitDone;

    // Shown while the text is empty (the label's first text unless set).
    public string defaultText
    {
        get { Init(); return mDefaultText; }
        set { Init(); mDefaultText = value ?? ""; UpdateLabel(); }
    }

    public string text
    {
        get { Init(); return mText; }
        set
        {
            Init();
            mText = value ?? "";
            if (maxChars > 0 && mText.Length > maxChars) mText = mText.Substring(0, maxChars);
            UpdateLabel();
        }
    }

    // Whether the input has the keyboard focus.
    public bool selected
    {
        get { return mSelected; }
        set { if (mSelected != value) { mSelected = value; UpdateLabel(); } }
    }

    void Awake() { Init(); }

    void Init()
    {
        if (mInitDone) return;
        mInitDone = true;
        if (label == null) label = GetComponentInChildren<UILabel>();
        if (label != null)
        {
            mDefaultText = label.text;
            label.supportEncoding = false;
        }
    }

    void UpdateLabel()
    {
        if (label == null) return;
        string s = string.IsNullOrEmpty(mText) && !mSelected ? mDefaultText : mText;
        label.text = mSelected ? s + caratChar : s;
    }

    // The Enter key: hands the text to onSubmit and sends functionName(text) to the receiver (this object when not set).
    public void Submit()
    {
        Init();
        if (onSubmit != null) onSubmit(mText);
        GameObject receiver = eventReceiver != null ? eventReceiver : gameObject;
        if (!string.IsNullOrEmpty(functionName))
            receiver.SendMessage(functionName, mText, SendMessageOptions.DontRequireReceiver);
    }
}

public class UICheckbox : MonoBehaviour
{
    public delegate void OnStateChange(bool state);

    // Sprite shown when checked.
    public UISprite checkSprite;
    public Animation checkAnimation;
    public bool startsChecked = true;
    // Radio group: checking one checkbox unchecks the others under this transform.
    public Transform radioButtonRoot;
    public bool optionCanBeNone;
    public GameObject eventReceiver;
    public string functionName = "OnActivate";
    public OnStateChange onStateChange;

    // Makes the parent the radio group root when set.
    public bool option;

    private bool mChecked = true;
    private bool mStarted;
    private Transform mTrans;

    public bool isChecked
    {
        get { return mChecked; }
        set { if (radioButtonRoot == null || value || optionCanBeNone || !mStarted) Set(value); }
    }

    void Awake()
    {
        mTrans = transform;
        if (checkSprite != null) checkSprite.alpha = startsChecked ? 1f : 0f;
        if (option)
        {
            option = false;
            if (radioButtonRoot == null) radioButtonRoot = mTrans.parent;
        }
    }

    void Start()
    {
        if (eventReceiver == null) eventReceiver = gameObject;
        mChecked = !startsChecked;
        mStarted = true;
        Set(startsChecked);
    }

    void OnClick()
    {
        if (enabled) isChecked = !isChecked;
    }

    void Set(bool state)
    {
        if (!mStarted)
        {
            mChecked = state;
            startsChecked = state;
            if (checkSprite != null) checkSprite.alpha = state ? 1f : 0f;
            return;
        }
        if (mChecked == state) return;

        if (radioButtonRoot != null && state)
        {
            UICheckbox[] cbs = radioButtonRoot.GetComponentsInChildren<UICheckbox>(true);
            for (int i = 0; i < cbs.Length; ++i)
            {
                UICheckbox cb = cbs[i];
                if (cb != this && cb.radioButtonRoot == radioButtonRoot) cb.Set(false);
            }
        }

        mChecked = state;
        if (checkSprite != null) checkSprite.alpha = state ? 1f : 0f;

        if (onStateChange != null) onStateChange(mChecked);
        if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
            eventReceiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);

        if (checkAnimation != null) ActiveAnimation.Play(checkAnimation, state ? Direction.Forward : Direction.Reverse);
    }
}

public class UISlider : MonoBehaviour
{
    public enum Direction { Horizontal, Vertical }

    public delegate void OnValueChange(float val);

    // Foreground (scaled to the value) and thumb (moved to the value's end).
    public Transform foreground;
    public Transform thumb;
    public Direction direction = Direction.Horizontal;
    public GameObject eventReceiver;
    public string functionName = "OnSliderChange";
    public OnValueChange onValueChange;
    public int numberOfSteps;
    public float rawValue = 1f;

    // This game's NGUI edit: when on, the foreground widget is hidden while the value is zero.
    public bool autoActive = true;

    private float mStepValue = 1f;
    private Transform mFGTrans;
    private Vector3 mFullSize = Vector3.one;

    public float sliderValue
    {
        get { return mStepValue; }
        set { Set(value, false); }
    }

    void Awake() { Init(); }

    void Start() { Set(rawValue, true); }

    // The foreground's scale when first seen is its full size.
    void Init()
    {
        if (foreground != null && foreground != mFGTrans)
        {
            mFGTrans = foreground;
            mFullSize = foreground.localScale;
        }
    }

    float StepOf(float raw)
    {
        if (numberOfSteps > 1) return Mathf.Round(raw * (numberOfSteps - 1)) / (numberOfSteps - 1);
        return raw;
    }

    void Set(float input, bool force)
    {
        Init();
        float val = Mathf.Clamp01(input);
        if (val < 0.001f) val = 0f;
        float prev = mStepValue;
        rawValue = val;
        float next = StepOf(val);
        if (!force && prev == next) return;
        mStepValue = next;

        if (foreground != null)
        {
            Vector3 s = mFullSize;
            if (direction == Direction.Horizontal) s.x *= next; else s.y *= next;
            foreground.localScale = s;
            if (thumb != null)
            {
                Vector3 p = foreground.localPosition;
                if (direction == Direction.Horizontal) p.x += s.x; else p.y += s.y;
                thumb.localPosition = p;
            }
            UIWidget w = foreground.GetComponent<UIWidget>();
            if (w != null && autoActive) w.enabled = next > 0.001f;
        }

        if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
            eventReceiver.SendMessage(functionName, next, SendMessageOptions.DontRequireReceiver);
        if (onValueChange != null) onValueChange(next);
    }
}
