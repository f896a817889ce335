// Stand-in for NGUI (outside code): UITweener, TweenAlpha and TweenPosition. A tween moves its value from
// "from" to "to" as frames run, then runs onFinished and, when its style is Once, turns itself off.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each frame after the delay, the tween moves its factor by time over duration (real or scaled),
/// wrapping it for Loop and bouncing it for PingPong, and hands the eased value to the subclass's
/// OnUpdate. A Once tween clamps the factor at either end, applies the end value, turns itself off
/// and runs onFinished with current set to it.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
    /// <summary>
    /// This stub has only these four methods, while NGUI also offers BounceIn and BounceOut, so
    /// code that names those won't compile against this stub.
    /// </summary>
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
    public enum Style { Once, Loop, PingPong }

    public static UITweener current;

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public float delay;
    public float duration = 1f;
    public bool ignoreTimeScale = true;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    bool mStarted;
    float mStartTime;
    float mFactor;
    /// <summary>Factor change a second: +1/duration playing forward, -1/duration in reverse.</summary>
    float mDirection = 1f;

    float amountPerDelta { get { return mDirection * (duration > 0f ? 1f / duration : 1000f); } }

    /// <summary>Where the tween is, 0 (from) to 1 (to).</summary>
    public float tweenFactor
    {
        get { return mFactor; }
        set { mFactor = Mathf.Clamp01(value); }
    }

    protected virtual void Start() { Update(); }

    void Update()
    {
        float delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
        float time = ignoreTimeScale ? RealTime.time : Time.time;
        if (!mStarted)
        {
            mStarted = true;
            mStartTime = time + delay;
        }
        if (time < mStartTime) return;

        mFactor += amountPerDelta * delta;
        if (style == Style.Loop)
        {
            if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f)
            {
                mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
                mDirection = -mDirection;
            }
            else if (mFactor < 0f)
            {
                mFactor = -mFactor;
                mFactor -= Mathf.Floor(mFactor);
                mDirection = -mDirection;
            }
        }

        if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            enabled = false;
            if (current != this)
            {
                UITweener before = current;
                current = this;
                EventDelegate.Execute(onFinished);
                current = before;
            }
        }
        else Sample(mFactor, false);
    }

    /// <summary>Applies the value at factor, shaped by method.</summary>
    public void Sample(float factor, bool isFinished)
    {
        float val = Mathf.Clamp01(factor);
        switch (method)
        {
            case Method.EaseIn: val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val)); break;
            case Method.EaseOut: val = Mathf.Sin(0.5f * Mathf.PI * val); break;
            case Method.EaseInOut: val = val - Mathf.Sin(2f * Mathf.PI * val) / (2f * Mathf.PI); break;
        }
        OnUpdate(val, isFinished);
    }

    /// <summary>Plays from where the tween is, toward "to" (forward) or back toward "from".</summary>
    public void Play(bool forward)
    {
        mDirection = forward ? 1f : -1f;
        enabled = true;
        Update();
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    /// <summary>The tween of type T on go (added if missing), restarted from 0 over duration.</summary>
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.mStarted = false;
        comp.duration = duration;
        comp.mFactor = 0f;
        comp.mDirection = 1f;
        comp.style = Style.Once;
        comp.enabled = true;
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}

/// <summary>Tweens the alpha of the UIWidget or UIPanel on its object (or, failing that, below it).</summary>
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    public float value
    {
        get
        {
            UIWidget w = Widget();
            if (w != null) return w.alpha;
            UIPanel p = Panel();
            return p != null ? p.alpha : 1f;
        }
        set
        {
            UIWidget w = Widget();
            if (w != null) { w.alpha = value; return; }
            UIPanel p = Panel();
            if (p != null) p.alpha = value;
        }
    }

    UIWidget Widget()
    {
        UIWidget w = GetComponent<UIWidget>();
        return w != null || GetComponent<UIPanel>() != null ? w : GetComponentInChildren<UIWidget>();
    }

    UIPanel Panel()
    {
        UIPanel p = GetComponent<UIPanel>();
        return p != null ? p : GetComponentInChildren<UIPanel>();
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = Begin<TweenAlpha>(go, duration);
        comp.from = comp.value;
        comp.to = alpha;
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}

/// <summary>Tweens transform.localPosition.</summary>
public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Vector3 value
    {
        get { return transform.localPosition; }
        set { transform.localPosition = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = Vector3.LerpUnclamped(from, to, factor); }
}
