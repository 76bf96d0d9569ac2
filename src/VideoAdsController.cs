/*
 * Picks among AdColony, Vungle and Supersonic for rewarded videos and reports the outcome through
 * OnVideoAdWatched and OnVideoAdFailure. Awake configures AdColony with every configured zone id,
 * initializes Vungle and hooks both networks' finish events. ShowVideoAd walks a configured order
 * string and shows the first network that has a video ready, or fires the failure event when none
 * does. Supersonic results arrive through CallVideoAddWatched and CallVideoAdFailed.
 */
using UnityEngine;

public class VideoAdsController : SingletonBehaviour<VideoAdsController> {

    public bool showDebug;
	/// <summary>
	/// Start with empty delegates so they can be invoked without a null check.
	/// </summary>
	public System.Action OnVideoAdWatched = delegate {};
	public System.Action OnVideoAdFailure = delegate {};

    public static float firstVideoLoadedTime;
	private bool adColonyFirst = true;
	/// <summary>
	/// Static; stays true until this controller's Start runs.
	/// </summary>
	static public bool waitForFirstVideo = true;

	/// <summary>
	/// Overwritten from ResourcesData on every TryToShowVideo call.
	/// </summary>
	string videoOrder = "avs";

	public static bool IsAnyVideoAvailable
	{
		get
		{
			// The AdColony check here is not tied to a zone, unlike the zone-specific check in
			// TryToShowVideo.
			return AdColony.IsVideoAvailable() || Vungle.isAdvertAvailable() || SingletonBehaviour<SupersonicController>.Instance.videoReady;
		}
	}

	void Awake()
	{
		AdColony.OnVideoFinished += OnAdColonyVideoFinished;
		System.Collections.Generic.List<string> zones_list = new System.Collections.Generic.List<string>();
		foreach ( string id in PluginsConfiguration.adColonyZones.Values )
		{
			zones_list.Add ( id ); 
		}

		AdColony.Configure( PluginsConfiguration.appVersion, PluginsConfiguration.adColonyAppId, zones_list.ToArray() );

		Vungle.onAdEndedEvent += OnVungleAdEnded;
		Vungle.init( PluginsConfiguration.vungleAndroidAppId, PluginsConfiguration.vungleiOSAppId );
	}

	void Start()
	{
		waitForFirstVideo = false;
	}

	bool TryToShowVideo( PluginsConfiguration.VideoAdsZones zone )
	{
		// With "sav", Supersonic is tried first, then AdColony for the zone, then Vungle. Other
		// characters are skipped, and an empty string returns false.
		videoOrder = ResourcesData.videoAdsOrder.value;

		char[] priorities = videoOrder.ToCharArray();
		foreach ( char priority in priorities )
		{
			switch ( priority )
			{
				case 's':
					if ( SingletonBehaviour<SupersonicController>.Instance.videoReady )
					{
						SingletonBehaviour<SupersonicController>.instance.ShowVideoAd();
						return true;
					}
					break;
				case 'a':
					if ( AdColony.IsVideoAvailable( PluginsConfiguration.adColonyZones[zone] ) )
					{
						AdColony.ShowVideoAd( PluginsConfiguration.adColonyZones[zone] );
						return true;
					}
					break;
				case 'v':
					if ( Vungle.isAdvertAvailable() )
					{
						Vungle.playAd( false, string.Empty );
						return true;
					}
					break;
			}
		}

		return false;
	}

	public void ShowVideoAd( PluginsConfiguration.VideoAdsZones zone )
	{
		if ( showDebug )
		{
			Debug.Log ( "AdColony status for zone " + zone + ": " + AdColony.StatusForZone( PluginsConfiguration.adColonyZones[zone] ) );
			Debug.Log ( "Supersonic: is ready? " + SingletonBehaviour<SupersonicController>.Instance.videoReady );
			Debug.Log ( "Vungle: is ready? " + Vungle.isAdvertAvailable() );
		}

		// Runs the debug logging first, then tries the networks in order.
		bool hasVideo = TryToShowVideo( zone );
		
		if ( !hasVideo )
		{
            if (showDebug)
            {
                Debug.Log("Video not available");
            }
			// Fired at once when no network has a video, so callers hear back even though nothing
			// was shown.
			OnVideoAdFailure();
		}
	}

	public void CallVideoAddWatched()
	{
		OnVideoAdWatched();
	}

	public void CallVideoAdFailed()
	{
		OnVideoAdFailure();
	}
	#region adcolony callbacks
	private void OnAdColonyVideoFinished( bool adWasShown )
	{
		if ( showDebug )
		{
			Debug.Log ( "AdColony ad was shown: " + adWasShown );
		}
		// A video that was not shown fires neither the watched nor the failure event.
		if ( adWasShown )
		{
			OnVideoAdWatched();
		}
	}
	#endregion

	private void OnVungleAdEnded()
	{
		if ( showDebug )
		{
			Debug.Log ( "Vungle ad ended" );
		}
		// Every Vungle ad end is reported as watched, without any check of completion.
		OnVideoAdWatched();
	}
}
