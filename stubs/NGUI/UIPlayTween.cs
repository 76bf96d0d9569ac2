// Stand-in for NGUI's UIPlayTween: plays the tweens of a target object (optionally its children too)
// of one tween group, on Play(forward) or on the trigger message (OnClick by default); onFinished runs
// once all of them have finished.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

public class UIPlayTween : MonoBehaviour
{
    public GameObject tweenTarget;
    public int tweenGroup;
    public Trigger trigger = Trigger.OnClick;
    public Direction playDirection = Direction.Forward;
    public bool resetOnPlay;
    public bool resetIfDisabled;
    public bool includeChildren;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    int mActive;

    /// <summary>Plays the group's tweens: forward means playDirection, false the opposite.</summary>
    public void Play(bool forward)
    {
        GameObject go = tweenTarget != null ? tweenTarget : gameObject;
        UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>(true) : go.GetComponents<UITweener>();
        mActive = 0;
        foreach (UITweener tw in tweens)
        {
            if (tw.tweenGroup != tweenGroup) continue;
            if (playDirection == Direction.Toggle)
            {
                tw.Toggle();
            }
            else
            {
                bool fwd = forward ? playDirection == Direction.Forward : playDirection == Direction.Reverse;
                bool reset = resetOnPlay || (resetIfDisabled && !tw.enabled);
                tw.Play(fwd);
                if (reset) tw.ResetToBeginning();
            }
            if (onFinished.Count > 0)
            {
                mActive++;
                EventDelegate.Add(tw.onFinished, OnTweenFinished, true);
            }
        }
    }

    void OnTweenFinished()
    {
        if (--mActive > 0) return;
        mActive = 0;
        EventDelegate.Execute(onFinished);
    }

    void OnClick() { if (trigger == Trigger.OnClick) Play(true); }
    void OnPress(bool isPressed)
    {
        if (trigger == Trigger.OnPress) Play(isPressed);
        else if (trigger == Trigger.OnPressTrue && isPressed) Play(true);
        else if (trigger == Trigger.OnPressFalse && !isPressed) Play(true);
    }
}
