/*
 * Wraps the Supersonic ad SDK. Awake initializes it, Start sets up rewarded video and
 * interstitials with a configured app id and the device id, and OnEnable and OnDisable attach and
 * detach the SDK event handlers. videoReady is set on init success and cleared when no offers are
 * left. rewardVideoWatched ties the credit event to the close event, so a close without credit
 * reports a failure to VideoAdsController. ShowAd shows a Supersonic interstitial when one is
 * available; otherwise it may fall back to AdMob, depending on the configured interstitial order.
 */
using UnityEngine;
using System.Collections.Generic;

public class SupersonicController : SingletonBehaviour<SupersonicController> {
	/// <summary>
	/// Read by VideoAdsController for availability checks and for its network order.
	/// </summary>
	public bool videoReady = false;
	/// <summary>
	/// Set when interstitial init fails and never cleared here, so Supersonic interstitials stay
	/// skipped from then on.
	/// </summary>
	private bool interstitialsNotAvailable = false;

	private bool interstitialReady = false;
	/// <summary>
	/// Set by the credit event and read and reset by the close event.
	/// </summary>
	private bool rewardVideoWatched = false;
    public bool showDebug = true;
	
	// Use this for initialization
	void Awake ()
	{
		Supersonic.init ();
	}

	private void Start ()
	{
        // Both ad types use the same configured app id, with the device's unique identifier as the
        // user id.
        Supersonic.initRewardedVideo(PluginsConfiguration.SupersonicOBNETECAndroidAppId, SystemInfo.deviceUniqueIdentifier);
        Supersonic.initInterstitial(PluginsConfiguration.SupersonicOBNETECAndroidAppId, SystemInfo.deviceUniqueIdentifier);
	}

	public void ShowVideoAd ()
	{
		// Does nothing when no video is ready; VideoAdsController checks videoReady before
		// calling.
		if ( videoReady )
		{
			Supersonic.showRewardedVideo();
		}
	}

	public void ShowAd ()
	{
		// Once the remove-ads purchase sets this flag, no interstitial is shown, the AdMob
		// fallback included.
		if ( GameSettings.REMOVE_ADS )
		{
			return;
		}

		// Falls back when the SDK reports nothing available or interstitial init failed.
		if ( !Supersonic.isInterstitialAvailable || interstitialsNotAvailable )
		{
			// Only the first character counts: "sa" shows AdMob, "as" shows nothing, and an empty
			// order string makes the index throw.
			if ( ResourcesData.intersitialsOrder.value.ToCharArray()[0] == 's' )
			{
				SingletonBehaviour<AdMobController>.Instance.ShowAd ();
			}
			return;
		}
		
		if ( Supersonic.isInterstitialAvailable )
		{
		 	Supersonic.showInterstitial ();
		}
	}

    /// <summary>
    /// Handlers are attached only while enabled and removed in OnDisable, so a disabled controller
    /// receives no SDK callbacks.
    /// </summary>
    void OnEnable()
    {
        //Rewarded Video
        SupersonicEvents.onRVInitSuccessEvent += OnRewardVideoInitSuccess;
        SupersonicEvents.onRVInitFailEvent += OnRewardVideoInitFailed;
        SupersonicEvents.onRVAdCreditedEvent += OnRewardVideoWatched;
        SupersonicEvents.onRVNoMoreOffersEvent += OnRewardVideoNoMoreOffers;
        SupersonicEvents.onRVDidCloseEvent += OnRewardVideoClose;
        SupersonicEvents.onRVShowFailEvent += OnRewardVideoShowFailed;

        //Interstitial
        SupersonicEvents.onISInitSuccessEvent += OnInterstitialInitSuccess;
        SupersonicEvents.onISInitFailEvent += OnInterstitialInitFailed;
    }

    void OnDisable()
    {
        //Rewarded Video
        SupersonicEvents.onRVInitSuccessEvent -= OnRewardVideoInitSuccess;
        SupersonicEvents.onRVInitFailEvent -= OnRewardVideoInitFailed;
        SupersonicEvents.onRVAdCreditedEvent -= OnRewardVideoWatched;
        SupersonicEvents.onRVNoMoreOffersEvent -= OnRewardVideoNoMoreOffers;
        SupersonicEvents.onRVDidCloseEvent -= OnRewardVideoClose;
        SupersonicEvents.onRVShowFailEvent -= OnRewardVideoShowFailed;

        //Interstitial
        SupersonicEvents.onISInitSuccessEvent -= OnInterstitialInitSuccess;
        SupersonicEvents.onISInitFailEvent -= OnInterstitialInitFailed;
    }

    void OnRewardVideoInitSuccess(Dictionary<string, object> dict)
    {
        if (showDebug)
        {
            Debug.Log("Supersonic: reward video init succeeded. Available videos: " + dict["numOfAdUnits"]);
        }

        // Stays true until the no-more-offers event clears it.
        videoReady = true;
    }

    void OnRewardVideoInitFailed(string error)
    {
        if (showDebug)
        {
            Debug.Log("Supersonic: reward video init failed. " + error);
        }
    }

    /// <summary>
    /// The reward amount is ignored. The flag is set so the close handler knows this video was
    /// credited.
    /// </summary>
    void OnRewardVideoWatched(int reward)
    {
        if (showDebug)
        {
            Debug.Log("Supersonic: reward video watched");
        }

        rewardVideoWatched = true;
        
        SingletonBehaviour<VideoAdsController>.Instance.CallVideoAddWatched();
    }

    void OnRewardVideoNoMoreOffers()
    {
        if (showDebug)
        {
            Debug.Log("Supersonic: no more reward video offers.");
        }

        // Makes ShowVideoAd a no-op and removes Supersonic from VideoAdsController's choices.
        videoReady = false;
    }

    void OnRewardVideoClose()
    {
        if (showDebug)
        {
            Debug.Log("Supersonic: video closed");
        }

        // A credited video only resets the flag for the next one; a close without credit is
        // reported as a failure, so each video yields either a watched or a failed callback.
        if ( rewardVideoWatched )
        {
            rewardVideoWatched = false;
        }
        else
        {
            SingletonBehaviour<VideoAdsController>.Instance.CallVideoAdFailed();
        }
    }

    void OnRewardVideoShowFailed(string error)
    {
        if (showDebug)
        {
            Debug.Log("Supersonic: video show failed. " + error);
        }
        // Clears any stale credit before reporting the failure.
        rewardVideoWatched = false;
        SingletonBehaviour<VideoAdsController>.Instance.CallVideoAdFailed();
    }

    void OnInterstitialInitSuccess()
    {
        if (showDebug)
        {
            Debug.Log("Supersonic: Interstitial init success.");
        }
    }

    void OnInterstitialInitFailed(string error)
    {
        if (showDebug)
        {
            Debug.Log("Supersonic: Interstitial init failed. " + error);
        }
        // Marks Supersonic interstitials unavailable and preloads an AdMob interstitial for
        // ShowAd's fallback.
        interstitialsNotAvailable = true;
        SingletonBehaviour<AdMobController>.Instance.PreloadInterstitial();
    }

    void OnInterstitialLoaded()
    {
        if (showDebug)
        {
            Debug.Log("Supersonic: Interstitial loaded.");
        }
        interstitialReady = true;
    }

    void OnInterstitialFaileToLoad(string error)
    {
        if (showDebug)
        {
            Debug.Log("Supersonic: Interstitial failed to load. " + error);
        }
        SingletonBehaviour<AdMobController>.Instance.PreloadInterstitial();
        interstitialReady = false;
    }

    void OnInterstitialClose()
    {
        if (showDebug)
        {
            Debug.Log("Supersonic: Interstitial closed.");
        }
        interstitialReady = false;
    }
}
