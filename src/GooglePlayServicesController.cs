/*
 * Signs the player in to Google Play Games through the Prime31 plugin and submits scores and
 * achievement unlocks, using ids from PluginsConfiguration dictionaries. Awake wires the plugin
 * events and starts sign-in unless a stored flag says not to. A failed sign-in sets that flag, and
 * only a success that follows a call to Authenticate clears it. The authenticating field blocks
 * overlapping sign-in requests, and either result event clears it.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;

public class GooglePlayServicesController : SingletonBehaviour<GooglePlayServicesController> {

    public bool showDebug = false;

    private bool allowAuthentication = false;
    private bool loggedIn = false;
    private bool authenticating = false;
    private bool _dontAuthenticateOnStart = false;
    private bool userTriedToAuthenticate = false;
    private bool dontAuthenticateOnStart
    {
        get { return _dontAuthenticateOnStart; }
        set
        {
            _dontAuthenticateOnStart = value;
            PlayerPrefs.SetInt("GPGDontAuthenticate", value ? 1 : 0);
        }
    }

    void Awake()
    {
        PlayGameServices.enableDebugLog(showDebug);

        // Reads PlayerPrefs into the backing field rather than through the property, whose setter
        // would write the same value straight back.
        _dontAuthenticateOnStart = PlayerPrefs.GetInt("GPGDontAuthenticate", 0) == 0 ? false : true;

        GPGManager.authenticationFailedEvent += OnAuthenticationFailedEvent;
        GPGManager.authenticationSucceededEvent += OnAuthenticationSucceededEvent;
        GPGManager.userSignedOutEvent += OnUserSignedOut;

        GPGManager.submitScoreFailedEvent += OnSubmitScoreFailed;
        GPGManager.submitScoreSucceededEvent += OnSubmitScoreSucceeded;

        GPGManager.loadScoresSucceededEvent += OnLoadScoreSucceeded;
        GPGManager.loadScoresFailedEvent += OnLoadScoreFailed;

        // When the stored flag is 0 or absent and there is no existing session, sign-in starts as
        // soon as the object wakes.
        if (!dontAuthenticateOnStart && !PlayGameServices.isSignedIn())
        {
            authenticating = true;
            PlayGameServices.authenticate();
        }
    }



    void Start()
    {
    }

    public void Authenticate()
    {
        userTriedToAuthenticate = true;
        // userTriedToAuthenticate is set even while a request is already running. A success from
        // the automatic sign-in then still clears the stored opt-out.
        if (!authenticating)
        {
            authenticating = true;
            PlayGameServices.authenticate();
        }
    }

    public void SaveLeadboard(PluginsConfiguration.Leaderboards leaderboard, int score)
    {
        // Leaderboards with no Google id in the dictionary are ignored. Scores sent while signed
        // out are dropped, not queued.
        if (!PluginsConfiguration.googleLeaderboards.ContainsKey(leaderboard)) return;
        if (PlayGameServices.isSignedIn())
        {
            PlayGameServices.submitScore(PluginsConfiguration.googleLeaderboards[leaderboard], score, string.Empty);
        }
    }

    public void ShowLeaderboards()
    {
        if (PlayGameServices.isSignedIn())
        {
            PlayGameServices.showLeaderboards();
        }
        else
        {
            // This only starts sign-in. The leaderboard screen does not open after sign-in
            // succeeds, so the player has to ask again.
            Authenticate();
        }
    }

    public void ShowAchievements()
    {
        if (PlayGameServices.isSignedIn())
        {
            PlayGameServices.showAchievements();
        }
        else
        {
            Authenticate();
        }
    }

    public void RefrashLeaderBoardsData()
    {
    }

    public void UnlockAchievement(PluginsConfiguration.Achievements achievement)
    {
        if (!PluginsConfiguration.googleAchievements.ContainsKey(achievement)) return;
        if (PlayGameServices.isSignedIn())
        {
            PlayGameServices.unlockAchievement(PluginsConfiguration.googleAchievements[achievement], true);
        }
    }

    public void UnlockAchievement(int idx)
    {
        UnlockAchievement((PluginsConfiguration.Achievements)idx);
    }

    void OnAuthenticationFailedEvent(string error)
    {
        if (showDebug) Debug.Log("GPG Authentication Failed: " + error);
        authenticating = false;
        // The opt-out is saved, so a failed sign-in stops automatic attempts on later launches
        // until the player signs in through Authenticate.
        dontAuthenticateOnStart = true;
    }

    void OnAuthenticationSucceededEvent(string userId)
    {
        if (showDebug) Debug.Log("GPG Authentication succeeded");
        loggedIn = true;
        authenticating = false;
        if (userTriedToAuthenticate)
        {
            dontAuthenticateOnStart = false;
            userTriedToAuthenticate = false;
        }
    }

    void OnUserSignedOut()
    {
        if (showDebug) Debug.Log("GPG user signed out");
        loggedIn = false;
    }

    void OnSubmitScoreFailed(string leaderboardId, string error)
    {
        if (showDebug) Debug.Log("GPG submitScore error for leaderboard " + leaderboardId + ": " + error);
    }

    void OnSubmitScoreSucceeded(string leaderboardId, object scoreReport)
    {
        if (showDebug) Debug.Log("GPG submitScore succedded");
    }

    void OnLoadScoreFailed(string leaderboardId, string error)
    {
        if (showDebug) Debug.Log("GPG loadeScore failed for " + leaderboardId + ": " + error);
    }

    void OnLoadScoreSucceeded(List<GPGScore> score)
    {

    }
}
