/*
 * Shows AdMob interstitials through the Prime31 plugin and does nothing at Awake, Start or ShowAd
 * when GameSettings.REMOVE_ADS is set. Awake hooks the plugin events: a received or failed ad
 * clears the preloading flag, and the Android presenting-screen event starts loading the next ad
 * while the current one shows. The first character of ResourcesData.intersitialsOrder picks the
 * policy. With 'a', Start preloads an ad, and ShowAd falls back to SupersonicController when no ad
 * is ready. Otherwise ShowAd requests an ad and sets showAfterLoad, so the received handler
 * displays it.
 */
using UnityEngine;
using Prime31;

public class AdMobController : SingletonBehaviour<AdMobController> {

    public bool showDebug = false;
	private bool preloading = false;
	private bool showAfterLoad = false;
	
	void Awake() {
        if (GameSettings.REMOVE_ADS)
            return;

		AdMob.interstitialFailedToReceiveAdEvent += AdMob_interstitialFailedToReceiveAdEvent;
		AdMob.interstitialReceivedAdEvent += AdMob_interstitialReceivedAdEvent;

		AdMobAndroidManager.dismissingScreenEvent += () => {
			if(showDebug) Debug.Log("AdMob: Screen dissmissed");
		};

			AdMobAndroidManager.interstitialPresentingScreenEvent += () =>
			{
				if (showDebug) Debug.Log("AdMob: presenting screen.");
				PreloadInterstitial();
			};
	}
	
	void Start(){
        if (GameSettings.REMOVE_ADS)
            return;

		if(ResourcesData.intersitialsOrder.value.ToCharArray()[0] == 'a')
			PreloadInterstitial();
	}
	
	void AdMob_interstitialFailedToReceiveAdEvent(string error) {
		preloading = false;
        if (showDebug) Debug.Log("AdMob: failed to receive ad: " + error);
	}
	
	void AdMob_interstitialReceivedAdEvent() {
		preloading = false;
        if (showDebug) Debug.Log("AdMob: intersitital received");
		if(showAfterLoad){
            showAfterLoad = false;
			AdMob.displayInterstital();
		}
	}
	
	public void PreloadInterstitial(){	
        if (showDebug) Debug.Log("Admob: requesting interstitial");	
		// The preloading flag stops a second request while one is in flight. Only the received or
		// failed handler clears it.
		if(!AdMob.isInterstitalReady()){
			if(!preloading){
				preloading = true;
				AdMob.requestInterstital(PluginsConfiguration.adMobAndroidOBNETECInterstitialId, PluginsConfiguration.adMobIOSAINDInterstitialId);
			}
		}
	}
	
	public void ShowAd(){
        if (GameSettings.REMOVE_ADS)
            return;

        if (showDebug)
            Debug.Log("AdMob: try to show interstitial");
			
		if(AdMob.isInterstitalReady()){
			AdMob.displayInterstital();	
			showAfterLoad = false;
		}else{
			if(ResourcesData.intersitialsOrder.value.ToCharArray()[0] == 'a')
				SingletonBehaviour<SupersonicController>.instance.ShowAd();
			else{
				showAfterLoad = true;		
				AdMob.requestInterstital(PluginsConfiguration.adMobAndroidOBNETECInterstitialId, PluginsConfiguration.adMobIOSAINDInterstitialId);	
			}
		}
	}
}
