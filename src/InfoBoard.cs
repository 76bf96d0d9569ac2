/*
 * Keeps the menu's counters, level bar, records and connection icons in step with UserData. Awake
 * puts the icons in their disconnected state, and Start loads the data, draws everything once
 * through InfoChanged and then subscribes InfoChanged to UserData.OnDataChange, so each later data
 * change redraws the board. A Facebook login, either already present at Start or reported by
 * FacebookController while the board is enabled, switches the Facebook icon to connected. The
 * context-menu methods add currency or replay the coin tweens from the editor.
 */
using Facebook.MiniJSON;
using FacebookJson;
using UnityEngine;


public class InfoBoard : SingletonBehaviour<InfoBoard> {

    public UILabel CoinsText;
    public UILabel DiamondsText;
    public UILabel RocketsText;
    public UILabel GrenadesText;

    public UILabel CharPanelCoinsText;
    public UILabel PoinstText;

    public UILabel RoboInfoText;
    public UILabel RoboInfoCost;

    public UILabel LevelLabel;

    public UILabel RecBestScore;
    public UILabel RecTotalDistance;
    public UILabel RecLongestDistance;
    public UILabel RecCollectedCoins;
    public UILabel RecTotalKills;
    public UILabel RecTotalTime;
    public UILabel RecBestKillRate;
    public UILabel RecBannerCollectedParts;
    public UILabel RecMaleSkinCollectedParts;
    public UILabel RecFemaleSkinCollectedParts;
    public UILabel RecWeaponCollectedParts;

    public UISprite LevelProgress;

    public UILabel CoinsNoAdsInfoLabel;
    public UILabel ReviveNoAdsInfoLabel;


    public GameObject FacebookMenuIcon;

    public GameObject GameCenterIcon;
    public GameObject GooglePlayIcon;

    public UISprite FacebookConnectedIcon;
    public UISprite FacebookDisconnectedIcon;
    public UISprite ServicesConnectedIcon;
    public UISprite ServicesDisconnectedIcon;

    /// <summary>
    /// UserData.ResetEvent runs here, before Start adds InfoChanged to OnDataChange, and both
    /// connection icons start in the disconnected state.
    /// </summary>
    private void Awake()
    {   UserData.ResetEvent();
        FacebookDisconnectedIcon.enabled = true;
        FacebookConnectedIcon.enabled = false;
        ServicesDisconnectedIcon.enabled = true;
        ServicesConnectedIcon.enabled = false;
        GooglePlayIcon.SetActive(true);
        GameCenterIcon.SetActive(false);
    }

    private void Start()    {
        UserData.Load();
        InfoChanged();
        // Subscribed only after the first draw; OnDestroy removes it again.
        UserData.OnDataChange += InfoChanged;
        if (FB.IsLoggedIn)
        {
            OnFacebookLogin();
        }
    }

    private void Update()
    {

    }


    public void InfoChanged() {
       
        // N0 formats whole numbers with the current culture's group separators, e.g. 12345 becomes
        // "12,345" under en-US.
        string newTxt = UserData.coins.ToString("N0");
        // Comparing the text first means the position update and pop tween run only when the coin
        // count actually changed, not on every data event.
        if (CoinsText.text != newTxt) {
            CoinsText.text = newTxt;
            CoinsText.GetComponent<LabelPositionKeeper>().UpdatePosition();

            CoinsText.GetComponent<UIPlayTween>().Play(true);
        }

        
        PoinstText.text = UserData.globalPoints.ToString("N0");

        // The banner score is updated only when a banner instance exists.
        if (BanerMesh.instance != null)
        	BanerMesh.Instance.SetScore(UserData.globalPoints);

        newTxt = UserData.upgradeLevel_diamonds.ToString("N0");

        if (DiamondsText.text != newTxt)
        {
            DiamondsText.text = newTxt;
            DiamondsText.GetComponent<LabelPositionKeeper>().UpdatePosition();

            DiamondsText.GetComponent<UIPlayTween>().Play(true);
        }

        RocketsText.text = UserData.RocketsCount.ToString();

        // The float cast avoids integer division; e.g. 250 of 1000 experience fills the bar to
        // 0.25.
        LevelProgress.fillAmount = (UserData.Experience / (float)UserData.NextLevelExperience);
        LevelLabel.text = UserData.Level.ToString();

        RecBestScore.text = UserData.globalPoints.ToString("N0");
        RecTotalDistance.text = UserData.RecTotalDistance.ToString("N0") + "m.";
        RecLongestDistance.text = UserData.RecLongestDistance.ToString("N0") + "m.";
        RecCollectedCoins.text = UserData.RecCollectedCoins.ToString("N0");
        RecTotalKills.text = UserData.RecTotalKills.ToString("N0");
        RecTotalTime.text = UserData.RecTotalTime.ToString("N0") +"s";
        RecBestKillRate.text = UserData.RecBestKillRate.ToString("N0");
        // Collected parts are shown as a count over the maximum from MenuCharacters, e.g. "3/10".
        RecBannerCollectedParts.text = "" + UserData.BannerCollectedParts + "/" + MenuCharacters.Instance.MaxBannerParts;
        RecMaleSkinCollectedParts.text = "" + UserData.MaleSkinCollectedParts + "/" + MenuCharacters.Instance.MaxMaleSkinParts;
        RecFemaleSkinCollectedParts.text = "" + UserData.FemaleSkinCollectedParts + "/" + MenuCharacters.Instance.MaxFemaleSkinParts;
        RecWeaponCollectedParts.text = "" + UserData.WeaponCollectedParts + "/" + MenuCharacters.Instance.MaxWeaponParts;
    }


    /// <summary>
    /// Editor context-menu entry that adds 200 coins through MenuManager.
    /// </summary>
    [ContextMenu("Add Coins")]
    public void UpdateCoins() {
        MenuManager.UpdateCoins(200);
    }

    /// <summary>
    /// Editor entry that adds 100 diamonds.
    /// </summary>
    [ContextMenu("Add Diamonds")]
    public void UpdateDiamonds() {
        MenuManager.UpdateDiamonds(100);
    }

    [ContextMenu("PlayTween")]
    public void PlayTweenAnim() {
        CoinsText.GetComponent<UIPlayTween>().Play(true);
    }

    [ContextMenu("PlayTweenScale")]
    public void PlayTweenCoins() {
        CoinsText.GetComponent<TweenScale>().Play(true);
    }

    void OnFacebookLogin()
    {
        FacebookDisconnectedIcon.enabled = false;
        FacebookConnectedIcon.enabled = true;
    }

    /// <summary>
    /// Login events are received only while the board is enabled.
    /// </summary>
    void OnEnable()
    {
        FacebookController.Instance.FacebookLoginEvent += OnFacebookLogin;
    }

    void OnDisable()
    {
        FacebookController.Instance.FacebookLoginEvent -= OnFacebookLogin;
    }

    void OnDestroy()
    {
        // Removing the login handler again here has no effect if OnDisable already removed it.
        UserData.OnDataChange -= InfoChanged;
        FacebookController.Instance.FacebookLoginEvent -= OnFacebookLogin;
    }
}
