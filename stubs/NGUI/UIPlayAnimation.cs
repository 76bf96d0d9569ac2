// Stand-in for NGUI's UIPlayAnimation: plays a legacy Animation clip (or an Animator state) of a
// target on Play(forward) or on the trigger message (OnClick by default). Reverse play keeps the
// clip's speed negative; the engine's Animation is inert, so only its state is kept.
using AnimationOrTween;
using UnityEngine;

public class UIPlayAnimation : MonoBehaviour
{
    public Animation target;
    public Animator animator;
    public string clipName;
    public Trigger trigger = Trigger.OnClick;
    public Direction playDirection = Direction.Forward;
    public bool resetOnPlay;
    public EnableCondition ifDisabledOnPlay = EnableCondition.DoNothing;
    /// <summary>The target's object is switched off once a play in that direction ends (the clips are inert: at once).</summary>
    public DisableCondition disableWhenFinished = DisableCondition.DoNotDisable;

    public void Play(bool forward)
    {
        bool fwd = playDirection == Direction.Toggle || (forward ? playDirection == Direction.Forward : playDirection == Direction.Reverse);
        GameObject go = target != null ? target.gameObject : gameObject;
        if (!go.activeSelf && ifDisabledOnPlay == EnableCondition.EnableThenPlay) go.SetActive(true);
        if ((int)disableWhenFinished == (fwd ? 1 : -1)) go.SetActive(false);
        Animation anim = target != null ? target : GetComponentInChildren<Animation>();
        if (anim != null)
        {
            string clip = !string.IsNullOrEmpty(clipName) ? clipName : anim.clip != null ? anim.clip.name : null;
            if (clip == null) return;
            AnimationState state = anim[clip];
            bool wasPlaying = anim.IsPlaying(clip);
            float time = state != null ? state.time : 0f;
            anim.Play(clip);
            if (state == null) return;
            state.speed = Mathf.Abs(state.speed) * (fwd ? 1f : -1f);
            if (resetOnPlay || !wasPlaying) state.time = fwd ? 0f : state.length;
            else state.time = time;
            return;
        }
        Animator an = animator != null ? animator : GetComponentInChildren<Animator>();
        if (an != null && !string.IsNullOrEmpty(clipName)) an.Play(clipName, -1, fwd ? 0f : 1f);
    }

    void OnClick() { if (trigger == Trigger.OnClick) Play(true); }
    void OnPress(bool isPressed)
    {
        if (trigger == Trigger.OnPress) Play(isPressed);
        else if (trigger == Trigger.OnPressTrue && isPressed) Play(true);
        else if (trigger == Trigger.OnPressFalse && !isPressed) Play(true);
    }
}
