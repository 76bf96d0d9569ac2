/*
 * Shows the end-of-race summary and counts the race's experience and coins into the saved totals.
 * Race results arrive through the static fields and the UserData race values; Start fills the
 * labels, and StartSummary runs ExperienceUpdate and ScoreUpdate side by side. Both coroutines add
 * a little each frame and check _canceled, which makes whichever reads it first jump to its end.
 * ScoreUpdate turns coins into points, keeps a new best in globalPoints and posts the score.
 */
using UnityEngine;
using System.Collections;
using System;

public class SummaryScreenMgr : SingletonBehaviour<SummaryScreenMgr>
{
    public static float RaceTime;
    public static int RaceCoinLevel;
    public static int Distance = 0;
    public static int Kills;
    public static int Passed;
    public static bool dataToSave;

    public UILabel PointsLabel;
    public UILabel CoinsLabel;
    public UILabel DistanceLabel;
    public UILabel TimeLabel;
    public UILabel KillsLabel;
    public UILabel PassedLabel;

    public UILabel ExpLabel;
    public UILabel LevelLabel;

    public UISprite ExpProgressForeground;
    public UISprite ExpProgressBackgorund;
    
    float coinsShown = 0;
    /// <summary>
    /// Replaced in Start by GameManager.PointsForCoin.
    /// </summary>
    int PointsforCoin = 1000;

    bool _canceled = false;
    bool _end = false;

    public float changingSpeed = 5f;

	void Start () {
        UserData.Load();
        Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;

        PointsforCoin = GameManager.Instance.PointsForCoin;

        PointsLabel.text = UserData.racePoints.ToString();
        coinsShown = 0;
        CoinsLabel.text = "0";

        TimeSpan ts = TimeSpan.FromSeconds(SummaryScreenMgr.RaceTime);
        // Shows minutes and seconds only, e.g. 125 s shows "2:05".
        TimeLabel.text = string.Format("{0:D1}:{1:D2}", ts.Minutes, ts.Seconds);

        DistanceLabel.text = SummaryScreenMgr.Distance.ToString();

        KillsLabel.text = Kills.ToString();
        Kills = 0;
	}

    public void DoubleCoins() {
     // Example: 40 race coins add 40 more to the total coins and show 80.
     int coins = UserData.raceCoins*2;
     UserData.coins += UserData.raceCoins;
     UserData.raceCoins = coins;
     CoinsLabel.text  = coins.ToString();
     UserData.Save();
   }

   public void FreeCoins() {
    int coins = UserData.raceCoins + 50;
    UserData.raceCoins = coins;
    CoinsLabel.text = coins.ToString();
    UserData.coins += 50;
    UserData.Save();
    }

    public void StartSummary()
    {
        StartCoroutine("ExperienceUpdate");
        StartCoroutine("ScoreUpdate");
    }

    public void OnCancel()
    {
        _canceled = true;
    }

    public void OnEnd()
    {
        // With _end set, ExperienceUpdate raises _canceled again when it finishes, so the coin
        // count also jumps to its end.
        _canceled = true;
        _end = true;
    }

    IEnumerator ExperienceUpdate()
    {
        // The back bar shows the target after adding the race experience, clamped to full; the
        // front bar shows the current amount.
        ExpProgressBackgorund.fillAmount = Mathf.Clamp01((UserData.Experience + UserData.raceExperience) / (float)UserData.NextLevelExperience);
        ExpProgressForeground.fillAmount = (float)UserData.Experience / (float)UserData.NextLevelExperience;
  
        ExpLabel.text = "+" + UserData.raceExperience + " xp";

        LevelLabel.text = "Level " + UserData.Level;

        
        yield return new WaitForSeconds(0.2f);
        int experienceToAdd = UserData.raceExperience;

        // The step base is a tenth of the total and at least 1; e.g. 500 xp at 60 fps with speed 5
        // adds about 4 per frame.
        int expDt = Mathf.Max(1,(int)(0.1f*experienceToAdd));
        int dt = 0;
        
        while (experienceToAdd > 0)
        {
            if (_canceled)
            {
                dt = experienceToAdd;
                _canceled = false;
            }
            else
            {
                dt = Mathf.Max(1, (int)(expDt * Time.deltaTime * changingSpeed));
            }

            // The cap keeps Experience from overshooting the race amount.
            if(dt > experienceToAdd)
            {
                dt = experienceToAdd;
            }
            experienceToAdd -= dt;
            UserData.Experience += dt;

            ExpProgressBackgorund.fillAmount = Mathf.Clamp01((UserData.Experience + experienceToAdd) / (float)UserData.NextLevelExperience);
            ExpProgressForeground.fillAmount = (float)UserData.Experience / (float)UserData.NextLevelExperience;

            LevelLabel.text = "Level " + UserData.Level;

            yield return 0;
        }

        UserData.Save();
        

        if (_end)
        {
            _end = false;
            _canceled = true;
        }
    }

    IEnumerator ScoreUpdate()
    {
        yield return new WaitForSeconds(0.2f);
        // Skipped entirely when the race earned no coins.
        while ((int)coinsShown < UserData.raceCoins)
        {
            if (_canceled)
            {
                coinsShown = UserData.raceCoins;
                _canceled = false;
            }
            else
            {
                // Each frame adds about a tenth of raceCoins scaled by deltaTime and speed; e.g.
                // 100 coins at 60 fps add about 0.8.
                coinsShown = Mathf.Lerp(coinsShown, coinsShown + 0.1f * UserData.raceCoins, Time.deltaTime * changingSpeed);
            }

            coinsShown = Mathf.Min(coinsShown, UserData.raceCoins);
            CoinsLabel.text = ((int)(coinsShown)).ToString();
            // Each coin is worth PointsforCoin points, e.g. 20 coins at 1000 add 20000.
            PointsLabel.text = (UserData.racePoints + (int)coinsShown * PointsforCoin).ToString();
            yield return 0;
        }

        SummaryScreenMgr.dataToSave = false;

        UserData.racePoints += (int)coinsShown * PointsforCoin;


        if(UserData.racePoints > UserData.globalPoints)
        {
            UserData.globalPoints = UserData.racePoints;
            GooglePlayServicesController.Instance.SaveLeadboard(PluginsConfiguration.Leaderboards.TotalScore, UserData.globalPoints);

            UserData.Save();
        }

        // The score is posted even when no new best was set.
        FacebookController.PostScore(UserData.globalPoints);
        yield return 0;
    }
}
