// Stand-in for the AdColony video ads SDK (AdColony, ADCVideoZoneType). No video is fetched: every
// configured zone has a video ready, and a shown video counts as played to its end, reported through
// OnVideoFinished(true) at once, inside the call.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum ADCVideoZoneType
{
}

public static class AdColony
{
    static readonly List<string> _zones = new List<string>();

    /// <summary>Called after a video, with whether it was shown.</summary>
    public static event Action<bool> OnVideoFinished;

    public static void Configure(string appVersion, string appId, params string[] zoneIds)
    {
        _zones.Clear();
        _zones.AddRange(zoneIds ?? new string[0]);
    }

    /// <summary>Whether any configured zone has a video ready.</summary>
    public static bool IsVideoAvailable()
    {
        return _zones.Count > 0;
    }

    public static bool IsVideoAvailable(string zoneId)
    {
        return _zones.Contains(zoneId);
    }

    /// <summary>"active" for a configured zone, "unknown" otherwise.</summary>
    public static string StatusForZone(string zoneId)
    {
        if (!_zones.Contains(zoneId))
        {
            return "unknown";
        }
        return "active";
    }

    public static bool ShowVideoAd(string zoneId)
    {
        bool shown = IsVideoAvailable(zoneId);
        if (shown)
        {
            Debug.Log("AdColony: video shown in zone " + zoneId);
        }
        if (OnVideoFinished != null)
        {
            OnVideoFinished(shown);
        }
        return shown;
    }
}
