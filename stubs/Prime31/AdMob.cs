// Stand-in for Prime31's AdMob plugin (the cross-platform AdMob class and the Android event manager
// AdMobAndroidManager). No ad is fetched: a request is filled at once and an interstitial "shown" is
// counted; the events fire at once, inside the call, in the plugin's order (received; presenting,
// then dismissing).
//
// For tests (none of these is part of the plugin):
//   AdMob.StandInRequests            - interstitial requests made.
//   AdMob.StandInReset()             - clears the count, the ready ad and every event's handlers.
using System;
using UnityEngine;

namespace Prime31
{
    public static class AdMob
    {
        static bool _ready;

        public static int StandInRequests { get; private set; }

        public static event Action interstitialReceivedAdEvent;
        public static event Action<string> interstitialFailedToReceiveAdEvent;

        public static void StandInReset()
        {
            _ready = false;
            StandInRequests = 0;
            interstitialReceivedAdEvent = null;
            interstitialFailedToReceiveAdEvent = null;
            AdMobAndroidManager.StandInReset();
        }

        public static void requestInterstital(string androidAdUnitId, string iOSAdUnitId)
        {
            StandInRequests++;
            _ready = true;
            if (interstitialReceivedAdEvent != null)
            {
                interstitialReceivedAdEvent();
            }
        }

        public static bool isInterstitalReady()
        {
            return _ready;
        }

        public static void displayInterstital()
        {
            if (!_ready)
            {
                return;
            }
            _ready = false;
            Debug.Log("AdMob: interstitial shown");
            AdMobAndroidManager.RaisePresenting();
            AdMobAndroidManager.RaiseDismissing();
        }
    }

    /// <summary>The Android plugin's screen events, raised by AdMob.</summary>
    public static class AdMobAndroidManager
    {
        public static event Action interstitialPresentingScreenEvent;
        public static event Action dismissingScreenEvent;

        internal static void RaisePresenting()
        {
            if (interstitialPresentingScreenEvent != null)
            {
                interstitialPresentingScreenEvent();
            }
        }

        internal static void RaiseDismissing()
        {
            if (dismissingScreenEvent != null)
            {
                dismissingScreenEvent();
            }
        }

        internal static void StandInReset()
        {
            interstitialPresentingScreenEvent = null;
            dismissingScreenEvent = null;
        }
    }
}
