// Stand-in for the Vungle video ads SDK. No video is fetched: after init a video is ready, and a shown
// video counts as played to its end, reported through onAdEndedEvent at once, inside the call.
using System;
using UnityEngine;

public static class Vungle
{
    static bool _init;

    /// <summary>Raised when a video has ended.</summary>
    public static event Action onAdEndedEvent;

    public static void init(string androidAppId, string iosAppId)
    {
        _init = true;
    }

    public static bool isAdvertAvailable()
    {
        return _init;
    }

    public static void playAd(bool incentivized, string user)
    {
        if (!isAdvertAvailable())
        {
            return;
        }
        Debug.Log("Vungle: video shown");
        if (onAdEndedEvent != null)
        {
            onAdEndedEvent();
        }
    }
}
