/*
 * Static entry points that are kept callable but have empty bodies, so they do nothing.
 */
using UnityEngine;

public class AdsController : MonoBehaviour {
	
	public static void ShowMoreApps(){}
	
	public static void ShowMoreAppsForCoins(){}
	
    public static void PlayButtonVideo()
    {
    }

    public static void VungleShowVideo() { }
}
