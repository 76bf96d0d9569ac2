// Stand-in for the Vungle video ads SDK. No video is fetched: after init a video is ready, and a shown
// video counts as played to its end, reported through onAdEndedEvent at once, inside the call.
//
// For tests (none of these is part of the SDK):
//   Vungle.StandInHasVideo     - false: no video is ready (isAdvertAvailable is false).
//   Vungle.StandInVideosShown  - videos shown.
//   Vungle.StandInReset()      - forgets init, the count and onAdEndedEvent's handlers.
using System;
using UnityEngine;

public static class Vungle
{
    static bool _init;

    public static bool StandInHasVideo = true;
    public static int StandInVideosShown { get; private set; }

    public static void StandInReset()
    {
        _init = false;
        StandInHasVideo = true;
        StandInVideosShown = 0;
        onAdEndedEvent = null;
    }

    /// <summary>Raised when a video has ended.</summary>
    public static event Action onAdEndedEvent;

    public static void init(string androidAppId, string iosAppId)
    {
        _init = true;
    }

    public static bool isAdvertAvailable()
    {
        return _init && StandInHasVideo;
    }

    public static void playAd(bool incentivized, string user)
    {
        if (!isAdvertAvailable())
        {
            return;
        }
        StandInVideosShown++;
        Debug.Log("Vungle: video shown");
        if (onAdEndedEvent != null)
        {
            onAdEndedEvent();
        }
    }
}
