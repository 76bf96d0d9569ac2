// Stand-in for the PlayerPrefsX script (extra PlayerPrefs types): a bool kept as the int 1 or 0 in
// PlayerPrefs under its own key.
using UnityEngine;

public static class PlayerPrefsX
{
    public static void SetBool(string name, bool value)
    {
        PlayerPrefs.SetInt(name, value ? 1 : 0);
    }

    /// <summary>The bool kept under the key, or the default when none is kept.</summary>
    public static bool GetBool(string name, bool defaultValue)
    {
        if (!PlayerPrefs.HasKey(name))
        {
            return defaultValue;
        }
        return PlayerPrefs.GetInt(name) == 1;
    }
}
