// Stand-in for the AdColony video ads SDK (AdColony, ADCVideoZoneType). No video is fetched: every
// configured zone has a video ready, and a shown video counts as played to its end, reported through
// OnVideoFinished(true) at once, inside the call.
//
// For tests (none of these is part of the SDK):
//   AdColony.StandInHasVideo     - false: no zone has a video (IsVideoAvailable is false).
//   AdColony.StandInVideosShown  - the zone ids of the videos shown, in order.
//   AdColony.StandInZones        - the zone ids Configure was given.
//   AdColony.StandInReset()      - forgets the configuration, the shows and OnVideoFinished's handlers.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum ADCVideoZoneType
{
    None,
    Interstitial,
    V4VC
}

public static class AdColony
{
    static readonly List<string> _zones = new List<string>();
    static readonly List<string> _shown = new List<string>();

    public static bool StandInHasVideo = true;

    public static IReadOnlyList<string> StandInZones
    {
        get { return _zones.AsReadOnly(); }
    }

    public static IReadOnlyList<string> StandInVideosShown
    {
        get { return _shown.AsReadOnly(); }
    }

    public static void StandInReset()
    {
        _zones.Clear();
        _shown.Clear();
        StandInHasVideo = true;
        OnVideoFinished = null;
    }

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
        return StandInHasVideo && _zones.Count > 0;
    }

    public static bool IsVideoAvailable(string zoneId)
    {
        return StandInHasVideo && _zones.Contains(zoneId);
    }

    /// <summary>"active" for a configured zone with a video, "off" for one without, "unknown" otherwise.</summary>
    public static string StatusForZone(string zoneId)
    {
        if (!_zones.Contains(zoneId))
        {
            return "unknown";
        }
        return StandInHasVideo ? "active" : "off";
    }

    public static bool ShowVideoAd(string zoneId)
    {
        bool shown = IsVideoAvailable(zoneId);
        if (shown)
        {
            _shown.Add(zoneId);
            Debug.Log("AdColony: video shown in zone " + zoneId);
        }
        if (OnVideoFinished != null)
        {
            OnVideoFinished(shown);
        }
        return shown;
    }
}
