/*
 * Toggles all game audio on or off through AudioListener.volume and saves the choice as SFXVolume
 * 1 or 0.
 */
using UnityEngine;

public class MuteSound : MonoBehaviour
{

    private bool isMuted;
    public GameObject SoundOnInfo;
    public GameObject SoundOffInfo;

    void Awake()
    {
        // Awake reapplies the saved state: a volume above 0.5 is restored as 1, anything else as
        // 0.
        isMuted = UserData.SFXVolume > 0.5f ? true : false;
        Mute();
	}

    public void Mute()
    {
        if (isMuted)
        {
            AudioListener.volume = 1f;
            UserData.SFXVolume = 1f;
            SoundOnInfo.SetActive(true);
            SoundOffInfo.SetActive(false);
        }
        else
        {
            AudioListener.volume = 0f;
            UserData.SFXVolume = 0f;
            SoundOnInfo.SetActive(false);
            SoundOffInfo.SetActive(true);
        }

        isMuted = !isMuted;
        UserData.Save();
    }
}
