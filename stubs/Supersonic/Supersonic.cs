// Stand-in for the Supersonic ads SDK (Supersonic and its event hub SupersonicEvents): rewarded
// videos and interstitials. No ad is fetched: a shown rewarded video counts as watched to its end and
// credits its reward; a shown interstitial is counted. Events fire at once, inside the call, in the
// SDK's order (credited, then closed).
//
// For tests (none of these is part of the SDK):
//   Supersonic.StandInInterstitialsShown  - interstitials shown.
//   Supersonic.StandInReset()             - clears the count, the init flags and SupersonicEvents' handlers.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Supersonic
{
    static bool _videoInit;
    static bool _interstitialInit;

    public static int StandInInterstitialsShown { get; private set; }

    public static void StandInReset()
    {
        _videoInit = false;
        _interstitialInit = false;
        StandInInterstitialsShown = 0;
        SupersonicEvents.StandInReset();
    }

    public static void init()
    {
    }

    public static void initRewardedVideo(string appKey, string userId)
    {
        _videoInit = true;
        SupersonicEvents.RaiseRVInitSuccess(new Dictionary<string, object>
        {
            { "numOfAdUnits", 1L }
        });
    }

    public static void initInterstitial(string appKey, string userId)
    {
        _interstitialInit = true;
        SupersonicEvents.RaiseISInitSuccess();
    }

    public static bool isInterstitialAvailable
    {
        get { return _interstitialInit; }
    }

    public static void showRewardedVideo()
    {
        if (!_videoInit)
        {
            SupersonicEvents.RaiseRVShowFail("No video available");
            return;
        }
        Debug.Log("Supersonic: rewarded video shown");
        SupersonicEvents.RaiseRVAdCredited(1);
        SupersonicEvents.RaiseRVDidClose();
    }

    public static void showInterstitial()
    {
        if (!isInterstitialAvailable)
        {
            return;
        }
        StandInInterstitialsShown++;
        Debug.Log("Supersonic: interstitial shown");
    }
}

/// <summary>The SDK's events, raised by Supersonic.</summary>
public static class SupersonicEvents
{
    public static event Action<Dictionary<string, object>> onRVInitSuccessEvent;
    public static event Action<string> onRVInitFailEvent;
    public static event Action<int> onRVAdCreditedEvent;
    public static event Action onRVNoMoreOffersEvent;
    public static event Action onRVDidCloseEvent;
    public static event Action<string> onRVShowFailEvent;
    public static event Action onISInitSuccessEvent;
    public static event Action<string> onISInitFailEvent;

    internal static void RaiseRVInitSuccess(Dictionary<string, object> info)
    {
        if (onRVInitSuccessEvent != null)
        {
            onRVInitSuccessEvent(info);
        }
    }

    internal static void RaiseRVAdCredited(int amount)
    {
        if (onRVAdCreditedEvent != null)
        {
            onRVAdCreditedEvent(amount);
        }
    }

    internal static void RaiseRVDidClose()
    {
        if (onRVDidCloseEvent != null)
        {
            onRVDidCloseEvent();
        }
    }

    internal static void RaiseRVShowFail(string error)
    {
        if (onRVShowFailEvent != null)
        {
            onRVShowFailEvent(error);
        }
    }

    internal static void RaiseISInitSuccess()
    {
        if (onISInitSuccessEvent != null)
        {
            onISInitSuccessEvent();
        }
    }

    internal static void StandInReset()
    {
        onRVInitSuccessEvent = null;
        onRVInitFailEvent = null;
        onRVAdCreditedEvent = null;
        onRVNoMoreOffersEvent = null;
        onRVDidCloseEvent = null;
        onRVShowFailEvent = null;
        onISInitSuccessEvent = null;
        onISInitFailEvent = null;
    }
}
