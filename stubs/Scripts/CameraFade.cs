// Stand-in for the CameraFade script: a full-screen colour fade over the camera. Nothing is drawn
// here; the fader is a MonoBehaviour on its own "CameraFade" object in the scene, made on the first
// fade, that runs the fade's delay and duration on the engine clock (Time.deltaTime) and calls the
// completion callback once, when the fade ends. A new fade replaces the running one (its callback is
// dropped); Die removes the fader.
using System;
using System.Linq;
using UnityEngine;

public class CameraFade : MonoBehaviour
{
    float _duration;
    float _delay;
    float _elapsed;
    bool _running;
    bool _dead;
    Action _onComplete;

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
