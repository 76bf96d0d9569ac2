/*
 * Offers the same public calls as GooglePlayServicesController, but their bodies are empty, so
 * they do nothing. The index overload of UnlockAchievement forwards to the enum overload. The
 * dontAuthenticateOnStart setter saves its value under GameCenterDontAuthenticate.
 */
using UnityEngine;

public class GameCenterController : SingletonBehaviour<GameCenterController> {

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
            PlayerPrefs.SetInt("GameCenterDontAuthenticate", value ? 1 : 0);
        }
    }

    void Awake()
    {

    }



    void Start()
    {
    }

    public void Authenticate()
    {
        
    }

    public void SaveLeadboard(PluginsConfiguration.Leaderboards leaderboard, int score)
    {
    }

    public void ShowLeaderboards()
    {
    }

    public void UnlockAchievement(PluginsConfiguration.Achievements achievement)
    {
    }

    public void UnlockAchievement(int idx)
    {
        // The int is cast straight to the enum, so an index must match the Achievements member
        // values.
        UnlockAchievement((PluginsConfiguration.Achievements)idx);
    }
    public void ShowAchievements()
    {

    }

    public void RefrashLeaderBoardsData()
    {
    }
}
