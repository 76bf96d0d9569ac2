/*
 * Drives the summary-screen reward and its ads. Each time the screen is enabled, it picks whether
 * the reward slot shows a gem, free coins or doubled coins. The earn button appears only when a
 * video is available. A running count of summary screens decides when a video or interstitial ad
 * plays. Tapping earn subscribes to the video controller's watched and failed events and starts a
 * video; whichever event fires first removes both handlers, and a watched video grants the reward
 * that is visible.
 */
using UnityEngine;

public class SummaryAds : MonoBehaviour
{
    [Header("Summary buttons")]
    public GameObject earnBtn;
    public GameObject playAgainBtn;
    public GameObject backBtn;

    public GameObject coins;
    public GameObject freeCoins;
    public GameObject gem;

    private bool shouldShowGem;

    /// <summary>
    /// Static, so the count of summary screens is shared by all instances and kept for as long as
    /// the app runs.
    /// </summary>
    private static int counter = 0;

    private void Awake()
    {
        UIEventListener.Get(earnBtn).onClick += delegate
        {
            // Removed first, so a second tap before the video ends does not subscribe them twice.
            SingletonBehaviour<VideoAdsController>.Instance.OnVideoAdWatched -= OnVideoWatched;
            SingletonBehaviour<VideoAdsController>.Instance.OnVideoAdFailure -= OnVideoFailed;
            SingletonBehaviour<VideoAdsController>.Instance.OnVideoAdWatched += OnVideoWatched;
            SingletonBehaviour<VideoAdsController>.Instance.OnVideoAdFailure += OnVideoFailed;
            SingletonBehaviour<VideoAdsController>.Instance.ShowVideoAd(PluginsConfiguration.VideoAdsZones.defaultZone);
        };
    }

    private void OnVideoFailed()
    {
        // A failed video only removes both handlers; no reward is given and the earn button stays
        // active.
        SingletonBehaviour<VideoAdsController>.Instance.OnVideoAdFailure -= OnVideoFailed;
        SingletonBehaviour<VideoAdsController>.Instance.OnVideoAdWatched -= OnVideoWatched;
    }

    private void OnVideoWatched()
    {
        SingletonBehaviour<VideoAdsController>.Instance.OnVideoAdWatched -= OnVideoWatched;
        SingletonBehaviour<VideoAdsController>.Instance.OnVideoAdFailure -= OnVideoFailed;

        // Hiding the button prevents the reward from being claimed twice on the same screen.
        earnBtn.SetActive(false);

        // OnEnable makes coins and freeCoins mutually exclusive, so at most one coin reward
        // applies, and the gem is checked on its own.
        if (coins.activeSelf)
        {
            SingletonBehaviour<SummaryScreenMgr>.Instance.DoubleCoins();
        }
        else if (freeCoins.activeSelf)
        {
            SingletonBehaviour<SummaryScreenMgr>.Instance.FreeCoins();
        }

        if (gem.activeSelf)
        {
            UserData.upgradeLevel_diamonds++;
            UserData.Save();
        }
    }

    private void OnEnable()
    {
        // For a free user on exactly the second game, the gem flag is stored in preferences; the
        // read below keeps it true on later screens too.
        if (SingletonBehaviour<ShopController>.Instance.gamesPlayed == 2 && GameSettings.IS_PAID_USER == false)
        {
            shouldShowGem = true;
            PlayerPrefsX.SetBool("should_show_gem_on_summary", true);
        }

        shouldShowGem = PlayerPrefsX.GetBool("should_show_gem_on_summary", false);

        // A uniform roll at or below the threshold shows the gem in place of either coin reward.
        if (shouldShowGem && Random.Range(0.0f, 1.0f) <= 0.23521231228524f)
        {
            coins.SetActive(false);
            freeCoins.SetActive(false);
            gem.SetActive(true);
        }
        else
        {

            // Players holding fewer than 50 coins are offered free coins instead of doubling.
            if (UserData.raceCoins < 50)
            {
                coins.SetActive(false);
                freeCoins.SetActive(true);
            }
            else
            {
                freeCoins.SetActive(false);
                coins.SetActive(true);
            }
            gem.SetActive(false);
        }


        if (VideoAdsController.IsAnyVideoAvailable)
        {
            earnBtn.SetActive(true);
        }
        else
        {
            earnBtn.SetActive(false);
        }

        if (!GameSettings.REMOVE_ADS)
        {
            counter++;

                // Example with start 3, video interval 4 and interstitial interval 2: counter 3
                // gives an interstitial, since (3-3)%2 is 0; counter 4 gives a video if one is
                // available; counter 5 gives an interstitial. The video check always comes first.
                if (counter >= ResourcesData.summaryInterestitialStart.value)
                {
                    if (counter % ResourcesData.summaryVideoAdsInterval.value == 0 && VideoAdsController.IsAnyVideoAvailable)
                    {
                        SingletonBehaviour<VideoAdsController>.Instance.ShowVideoAd(PluginsConfiguration.VideoAdsZones.defaultZone);
                    }
                    else if ((counter - ResourcesData.summaryInterestitialStart.value) % ResourcesData.summaryInterestitialInverval.value == 0)
                    {
                        // The summary buttons are disabled for one second while the interstitial
                        // opens, and Invoke re-enables them by method name.
                        DisableButtons();
                        Invoke("DelayedEnableButtons", 1f);
                        SingletonBehaviour<SupersonicController>.Instance.ShowAd();
                    }
                }
            
        }

    }

    private void DisableButtons()
    {
        backBtn.GetComponent<UIButton>().enabled = false;
        playAgainBtn.GetComponent<UIButton>().enabled = false;
        earnBtn.GetComponent<UIButton>().enabled = false;
    }

    private void DelayedEnableButtons()
    {
        backBtn.GetComponent<UIButton>().enabled = true;
        playAgainBtn.GetComponent<UIButton>().enabled = true;
        earnBtn.GetComponent<UIButton>().enabled = true;
    }
}
