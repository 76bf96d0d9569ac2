// Stand-in for the CameraFade script: a full-screen colour fade over the camera. Nothing is drawn
// here; the fader is a MonoBehaviour on its own "CameraFade" object in the scene, made on the first
// fade, that moves its colour over time on the engine clock (Time.deltaTime) and calls the completion
// callback once, when the fade ends. A fade in goes from the colour to clear, a fade out from clear to
// the colour. A new fade replaces the running one (its callback is dropped); Die removes the fader.
//
// For tests and the host (not part of the script): CameraFade.CurrentColor - the colour over the
// screen now (clear when there is no fader).
using System;
using System.Linq;
using UnityEngine;

public class CameraFade : MonoBehaviour
{
    Color _from;
    Color _to;
    Color _current = Color.clear;
    float _duration;
    float _delay;
    float _elapsed;
    bool _running;
    bool _dead;
    Action _onComplete;

    public static Color CurrentColor
    {
        get
        {
            CameraFade fader = Find();
            return fader != null ? fader._current : Color.clear;
        }
    }

    static CameraFade Find()
    {
        return FindObjectsOfType<CameraFade>().FirstOrDefault(f => !f._dead);
    }

    public static void StartAlphaFade(Color color, bool isFadeIn, float fadeDuration, float fadeDelay)
    {
        StartAlphaFade(color, isFadeIn, fadeDuration, fadeDelay, null);
    }

    public static void StartAlphaFade(Color color, bool isFadeIn, float fadeDuration, float fadeDelay, Action onFadeFinish)
    {
        CameraFade fader = Find();
        if (fader == null)
        {
            fader = new GameObject("CameraFade").AddComponent<CameraFade>();
        }
        Color opaque = new Color(color.r, color.g, color.b, 1f);
        Color clear = new Color(color.r, color.g, color.b, 0f);
        fader._from = isFadeIn ? opaque : clear;
        fader._to = isFadeIn ? clear : opaque;
        fader._current = fader._from;
        fader._duration = fadeDuration;
        fader._delay = fadeDelay;
        fader._elapsed = 0f;
        fader._onComplete = onFadeFinish;
        fader._running = true;
    }

    public static void Die()
    {
        CameraFade fader = Find();
        if (fader != null)
        {
            fader._dead = true;
            fader._running = false;
            fader._onComplete = null;
            Destroy(fader.gameObject);
        }
    }

    void Update()
    {
        if (!_running)
        {
            return;
        }
        _elapsed += Time.deltaTime;
        if (_elapsed < _delay)
        {
            return;
        }
        float t = _duration > 0f ? Mathf.Clamp01((_elapsed - _delay) / _duration) : 1f;
        _current = Color.Lerp(_from, _to, t);
        if (t >= 1f)
        {
            _running = false;
            Action done = _onComplete;
            _onComplete = null;
            if (done != null)
            {
                done();
            }
        }
    }
}
