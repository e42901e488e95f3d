// Stand-in for NGUI 2's tweens UITweener, TweenPosition, TweenScale, TweenAlpha, TweenRotation and ActiveAnimation (NGUI stand-in): values move from 'from' to 'to' over 'duration' seconds of frame time, then the finished callbacks run.
using System;
using AnimationOrTween;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
    public enum Style { Once, Loop, PingPong }

    public delegate void OnFinished(UITweener tween);

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public float delay;
    public float duration = 1f;
    // NGUI tweens run on real time, so a paused game (timeScale 0) still animates its UI.
    public bool ignoreTimeScale = true;
    // Receives callWhenFinished(this tween) when a Once tween ends.
    public GameObject eventReceiver;
    public string callWhenFinished;
    public OnFinished onFinished;

    private bool mStarted;
    private float mWaited;
    private float mDuration = -1f;
    private float mAmountPerDelta = 1f;
    private float mFactor;
    private float mLastReal;
    private bool mHasLast;

    // Change of the factor per second: +1/duration playing forward, negative playing back.
    public float amountPerDelta
    {
        get
        {
            if (mDuration != duration)
            {
                mDuration = duration;
                float sign = mAmountPerDelta < 0f ? -1f : 1f;
                mAmountPerDelta = (duration > 0f ? 1f / duration : 1000f) * sign;
            }
            return mAmountPerDelta;
        }
    }

    public float tweenFactor { get { return mFactor; } set { mFactor = Mathf.Clamp01(value); } }

    void OnEnable() { mHasLast = false; }

    protected virtual void Update()
    {
        float now = Time.realtimeSinceStartup;
        float delta = (ignoreTimeScale && mHasLast) ? now - mLastReal : Time.deltaTime;
        mLastReal = now;
        mHasLast = true;
        if (!mStarted)
        {
            mStarted = true;
            mWaited = 0f;
        }
        if (mWaited < delay)
        {
            mWaited += delta;
            if (mWaited < delay) return;
            delta = mWaited - delay;
        }

        float step = amountPerDelta;
        mFactor += step * delta;

        if (style == Style.Loop)
        {
            if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
            else if (mFactor < 0f) mFactor -= Mathf.Floor(mFactor);
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f)
            {
                mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
                mAmountPerDelta = -mAmountPerDelta;
            }
            else if (mFactor < 0f)
            {
                mFactor = -mFactor;
                mFactor -= Mathf.Floor(mFactor);
                mAmountPerDelta = -mAmountPerDelta;
            }
        }

        if (style == Style.Once && (mFactor >= 1f && step > 0f || mFactor <= 0f && step < 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            if (onFinished != null) onFinished(this);
            if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
                eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
            // Stops unless a callback started it again.
            if ((mFactor == 1f && mAmountPerDelta > 0f) || (mFactor == 0f && mAmountPerDelta < 0f)) enabled = false;
        }
        else
        {
            Sample(mFactor, false);
        }
    }

    // Applies the value at that point (0..1) of the tween, shaped by the method.
    public void Sample(float factor, bool isFinished)
    {
        float val = Mathf.Clamp01(factor);
        const float halfPi = MathF.PI * 0.5f;
        switch (method)
        {
            case Method.EaseIn: val = 1f - MathF.Sin(halfPi * (1f - val)); break;
            case Method.EaseOut: val = MathF.Sin(halfPi * val); break;
            case Method.EaseInOut: val = val * val * (3f - 2f * val); break;
        }
        OnUpdate(val, isFinished);
    }

    // Plays from the current point forward (toward 'to') or back (toward 'from').
    public void Play(bool forward)
    {
        float a = Mathf.Abs(amountPerDelta);
        mAmountPerDelta = forward ? a : -a;
        enabled = true;
    }

    // Back to the start of the current direction, with that value applied.
    public void Reset()
    {
        mStarted = false;
        mFactor = (mAmountPerDelta < 0f) ? 1f : 0f;
        Sample(mFactor, false);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    // The object's tween of type T (added when missing), set to play once from the start over duration seconds.
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.mStarted = false;
        comp.duration = duration;
        comp.mFactor = 0f;
        comp.mAmountPerDelta = Mathf.Abs(comp.amountPerDelta);
        comp.style = Style.Once;
        comp.eventReceiver = null;
        comp.callWhenFinished = null;
        comp.onFinished = null;
        comp.enabled = true;
        return comp;
    }

    // A tween begun with no duration jumps to its end at once.
    protected void EndIfInstant()
    {
        if (duration <= 0f)
        {
            Sample(1f, true);
            enabled = false;
        }
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Vector3 position { get { return transform.localPosition; } set { transform.localPosition = value; } }

    protected override void OnUpdate(float factor, bool isFinished) { position = from * (1f - factor) + to * factor; }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition comp = Begin<TweenPosition>(go, duration);
        comp.from = comp.position;
        comp.to = pos;
        comp.EndIfInstant();
        return comp;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 scale { get { return transform.localScale; } set { transform.localScale = value; } }

    protected override void OnUpdate(float factor, bool isFinished) { scale = from * (1f - factor) + to * factor; }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale comp = Begin<TweenScale>(go, duration);
        comp.from = comp.scale;
        comp.to = scale;
        comp.EndIfInstant();
        return comp;
    }
}

// Fades the object's panel, or else its first widget (its own or a child's).
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    private UIWidget mWidget;
    private UIPanel mPanel;

    void Find()
    {
        if (mPanel != null || mWidget != null) return;
        mPanel = GetComponent<UIPanel>();
        if (mPanel == null) mWidget = GetComponentInChildren<UIWidget>();
    }

    public float alpha
    {
        get
        {
            Find();
            if (mWidget != null) return mWidget.alpha;
            if (mPanel != null) return mPanel.alpha;
            return 0f;
        }
        set
        {
            Find();
            if (mWidget != null) mWidget.alpha = value;
            else if (mPanel != null) mPanel.alpha = value;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished) { alpha = Mathf.Lerp(from, to, factor); }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = Begin<TweenAlpha>(go, duration);
        comp.from = comp.alpha;
        comp.to = alpha;
        comp.EndIfInstant();
        return comp;
    }
}

public class TweenRotation : UITweener
{
    // Euler angles.
    public Vector3 from;
    public Vector3 to;

    public Quaternion rotation { get { return transform.localRotation; } set { transform.localRotation = value; } }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        rotation = Quaternion.Slerp(Quaternion.Euler(from), Quaternion.Euler(to), factor);
    }
}

// Plays an Animation's clip and stays enabled while it plays (the engine's animations play forward only, so the
// direction is not applied).
public class ActiveAnimation : MonoBehaviour
{
    private Animation mAnim;

    public static ActiveAnimation Play(Animation anim, Direction playDirection)
    {
        if (anim == null) return null;
        ActiveAnimation aa = anim.GetComponent<ActiveAnimation>();
        if (aa == null) aa = anim.gameObject.AddComponent<ActiveAnimation>();
        aa.mAnim = anim;
        if (anim.clip != null) anim.Play();
        aa.enabled = true;
        return aa;
    }

    void Update()
    {
        if (mAnim == null || !mAnim.isPlaying) enabled = false;
    }
}
