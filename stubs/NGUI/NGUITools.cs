// Stand-in for NGUI's NGUITools: the helpers the game calls (the UI sound volume).
using UnityEngine;

public static class NGUITools
{
    static float mVolume = 1f;

    /// <summary>The volume of NGUI's UI sounds, 0 to 1.</summary>
    public static float soundVolume { get { return mVolume; } set { mVolume = Mathf.Clamp01(value); } }
}
