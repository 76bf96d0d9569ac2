// Stand-in for NGUI's UITweener: the base of the tweens. A tween runs in Update over its duration on
// the engine clock (unscaled time when ignoreTimeScale, the default), after an optional delay, eased
// by its method and curve; a one-way tween that reaches its end applies the end value, turns itself
// off and fires onFinished (and eventReceiver.callWhenFinished). Loop and PingPong never end.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
    public enum Style { Once, Loop, PingPong }

    /// <summary>The tween whose onFinished is running.</summary>
    public static UITweener current;

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
    public bool ignoreTimeScale = true;
    public float delay;
    public float duration = 1f;
    /// <summary>Used by UIPlayTween and the game to pick which tweens play together.</summary>
    public int tweenGroup;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    /// <summary>Older NGUI way of being told: callWhenFinished is sent to this object at the end.</summary>
    public GameObject eventReceiver;
    public string callWhenFinished;

    const float Epsilon = 0.0001f;

    bool mStarted;
    float mStartTime;
    float mDuration;
    float mAmountPerDelta = 1000f;
    float mFactor;

    /// <summary>How far the factor moves per second, signed by the direction.</summary>
    public float amountPerDelta
    {
        get
        {
            if (mDuration != duration)
            {
                mDuration = duration;
                mAmountPerDelta = Mathf.Abs(duration > 0f ? 1f / duration : 1000f) * Mathf.Sign(mAmountPerDelta);
            }
            return mAmountPerDelta;
        }
    }

    /// <summary>Where the tween stands, 0 (from) to 1 (to).</summary>
    public float tweenFactor { get { return mFactor; } set { mFactor = Mathf.Clamp01(value); } }

    /// <summary>The first frame applies the tween where it stands (unless it is still waiting on its delay).</summary>
    protected virtual void Start() { Advance(0f); }

    void Update() { Advance(ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime); }

    void Advance(float delta)
    {
        float time = ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;
        if (!mStarted)
        {
            // The frame that starts the tween does not move it; the delay counts from here.
            mStarted = true;
            mStartTime = time + delay;
            delta = 0f;
        }
        if (time < mStartTime) return;
        // The frame the delay runs out in moves the tween only by the time past the delay.
        delta = Mathf.Min(delta, time - mStartTime);

        mFactor += amountPerDelta * delta;
        if (style == Style.Loop)
        {
            if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
            else if (mFactor < 0f) mFactor -= Mathf.Floor(mFactor);
        }
        else if (style == Style.PingPong)
        {
            while (mFactor > 1f || mFactor < 0f)
            {
                mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
                mAmountPerDelta = -mAmountPerDelta;
            }
        }

        // Within a hair of the end counts as the end, so float steps that add up to the duration finish on time.
        bool ended = style == Style.Once && (duration <= 0f
            || (mFactor >= 1f - Epsilon && amountPerDelta > 0f) || (mFactor <= Epsilon && amountPerDelta < 0f));
        if (!ended)
        {
            Sample(mFactor, false);
            return;
        }
        mFactor = amountPerDelta > 0f ? 1f : 0f;
        Sample(mFactor, true);
        enabled = false;
        Finish();
    }

    void Finish()
    {
        UITweener before = current;
        current = this;
        EventDelegate.Execute(onFinished);
        if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
            eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
        current = before;
    }

    protected virtual void OnDisable() { mStarted = false; }

    /// <summary>Applies the tween at the given factor (0..1), through the easing method and the curve.</summary>
    public void Sample(float factor, bool isFinished)
    {
        float v = Mathf.Clamp01(factor);
        switch (method)
        {
            case Method.EaseIn:
                v = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - v));
                break;
            case Method.EaseOut:
                v = Mathf.Sin(0.5f * Mathf.PI * v);
                break;
            case Method.EaseInOut:
                v = v - Mathf.Sin(2f * Mathf.PI * v) / (2f * Mathf.PI);
                break;
            case Method.BounceIn:
                v = 1f - Bounce(1f - v);
                break;
            case Method.BounceOut:
                v = Bounce(v);
                break;
        }
        if (animationCurve != null && animationCurve.length > 0) v = animationCurve.Evaluate(v);
        OnUpdate(v, isFinished);
    }

    /// <summary>Rises to 1 with three shrinking bounces at the end.</summary>
    static float Bounce(float v)
    {
        if (v < 0.363636f) return 7.5625f * v * v;
        if (v < 0.727272f) { v -= 0.545454f; return 7.5625f * v * v + 0.75f; }
        if (v < 0.90909f) { v -= 0.818181f; return 7.5625f * v * v + 0.9375f; }
        v -= 0.9545454f;
        return 7.5625f * v * v + 0.984375f;
    }

    /// <summary>Sets the tween's value for the eased factor.</summary>
    protected abstract void OnUpdate(float factor, bool isFinished);

    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }

    /// <summary>Runs the tween from where it stands towards its end (forward) or its start.</summary>
    public void Play(bool forward)
    {
        mAmountPerDelta = Mathf.Abs(amountPerDelta);
        if (!forward) mAmountPerDelta = -mAmountPerDelta;
        enabled = true;
        if (isActiveAndEnabled) Advance(0f);
    }

    /// <summary>Back to the start of the current direction; the delay counts again.</summary>
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = amountPerDelta < 0f ? 1f : 0f;
        Sample(mFactor, false);
    }

    /// <summary>Plays the other way from where it stands.</summary>
    public void Toggle()
    {
        if (mFactor > 0f) mAmountPerDelta = -Mathf.Abs(amountPerDelta);
        else mAmountPerDelta = Mathf.Abs(amountPerDelta);
        enabled = true;
    }

    public void AddOnFinished(EventDelegate.Callback del) { EventDelegate.Add(onFinished, del); }
}
