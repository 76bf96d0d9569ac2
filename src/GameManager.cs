/*
 * Drives a single run from Update while State is Run and the character is alive: it ramps the
 * player's speed, raises the odds of higher monster levels with race time, drains rage, flags
 * danger and times the bonus level. OnBonusLevelEnter, OnBonusLevelExit and Respawn share one
 * sequence. They fade the screen out, WaitForPrepare then calls PrepareLevel to swap world and
 * camera state and fade back in, and WaitForRun finally calls RunLevel to turn collisions back on.
 * When the object is destroyed, the race totals are added to UserData and handed to
 * SummaryScreenMgr, and the HUD's static counters are cleared.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class SpeedUp
{
    public float CurrentSpeed;
    /// <summary>
    /// Indexed by UserData.difficultyLevel in UpdateSpeed, so that level must stay within the
    /// array, 0 to 2 with these defaults.
    /// </summary>
    public float[] BoostFactor = { 0.1f, 0.2f, 0.5f };
}
public class GameManager : SingletonBehaviour<GameManager>
{
    public enum EGameState
    {
        MainMenu,
        Run
    }

    //Player
    private PlayerMove _playerMovment;
    private CharacterManager _playerManager;

    //Boss
    public GameObject BossCharacter;

    //Reference to the world manager
    private WorldManager _world;
    public int PointMultiplier = 1;
    public static bool IsBonusLevel = false;
    public int PointsForCoin = 100;
    public GameObject ShineParticlePrefab;


    //Game state
    public EGameState State = EGameState.MainMenu;

    //SpeedUp mechanism
    public int MaxSpeed = 23;
    public SpeedUp PlayerSpeedUp;
    public bool IsMaxSpeed;

    //BonusLevel settings
    public float BonusLevelTimePerLevel = 1.5f;
    public float BonusLevelBaseTime = 6.0f;
    public float BonusLevelTime = 10f;
    private float _bonusLevelTimer;

    //Run time
    public float TotalRaceTime;

    //Rage mechanism
    public float ragePerSecond = 1.0f;
    public float rageUpdateTime = 0.3f;
    public int RageStandardPoints = 8;
    public int RageHugePoints = 15;
    public int RageSmallPoints = 6;
    public int RageUpdateWarning = 5;


    //Monster probability
    public float[] MonsterLevelProbability = { 1, 0, 0, 0, 0 };
    public float[] MonsterNormalizedProbability = { 1, 0, 0, 0, 0 };
    public int[] MonsterCountTimes = { 10, 25, 30, 40 };

    private float NormalFarClipPlane;
    private float prevNormalSpeed;

    private Camera MenuCamera;
    private Camera HudCamera;

    public bool Tutorial;
    public bool DebugSpawn;
    public int DebugSpawnCache;

    //kills and enemies
    private int _totalEnemies;
    private int _totalKills;


    void Awake()
    {
        IsBonusLevel = false;
        // Example: with bonus-level upgrade level 2, the bonus level lasts 6 + 1.5 × 2 = 9
        // seconds.
        BonusLevelTime = BonusLevelBaseTime + BonusLevelTimePerLevel * UserData.upgradeLevel_bonusLevel;
        MenuCamera = GameObject.FindGameObjectWithTag("MenuCamera").GetComponent<Camera>();
        HudCamera = GameObject.FindGameObjectWithTag("HudCamera").GetComponent<Camera>();
        EnableMenu(true);

        // Replaces whatever the inspector held, so every run starts with all spawn weight on the
        // first monster level.
        MonsterLevelProbability = new float[5];
        MonsterNormalizedProbability = new[] { 1f, 0f, 0f, 0f, 0f };
    }

    private float rageUpdateTimer;

    // Use this for initialization
    void Start()
    {
        _playerMovment = PlayerMove.Instance;
        _playerManager = CharacterManager.Instance;
        _world = WorldManager.Instance;
        NormalFarClipPlane = Camera.main.farClipPlane;
        prevNormalSpeed = PlayerMove.Instance.speed;
    }

    // Update is called once per frame
    void Update()
    {
        // The distance notice shows on every frame whose truncated distance is a non-zero multiple
        // of 250, so it can repeat over several frames at one mark.
        if (State == EGameState.Run &&
            !CharacterManager.Instance.IsDead)
        {
            if ((int)_playerMovment.TotalDistance % 250 == 0 &&
                (int)_playerMovment.TotalDistance != 0)
            {
                NGuiHud.Instance.ShowSideInfo(((int)_playerMovment.TotalDistance).ToString("N0") + "m");
            }

            UpdateDifficulty();
            UpdateSpeed();

            // The bonus level lasts BonusLevelTime, set when it is prepared.
            if (IsBonusLevel && _bonusLevelTimer > 0)
            {
                _bonusLevelTimer -= Time.deltaTime;
                if (_bonusLevelTimer <= 0) OnBonusLevelExit();
            }

            // MonsterCount becomes one more than the index of the first threshold the race time is
            // still under: at 27 seconds with the defaults, 27 < 30 at index 2, giving 3. Past the
            // last threshold no branch runs and the value stays at 4. It is set after
            // UpdateDifficulty, which reads it for the danger check, so that check uses the
            // previous frame's count.
            for (int i = 0; i < MonsterCountTimes.Length; i++)
            {
                if (TotalRaceTime < MonsterCountTimes[i])
                {
                    MonsterCount = i+1;
                    break;
                }
            }           
        }
    }

    void OnDestroy()
    {
        //SAVE ALL DATA
        UserData.Coins += NGuiHud.Coins;
        UserData.raceCoins = NGuiHud.Coins;
        UserData.racePoints = NGuiHud.Score;
        UserData.coinLevel = Mathf.Max(UserData.coinLevel, NGuiHud.CoinLevel);
        // Experience is distance plus ten per kill: 1200 m and 5 kills give 1250.
        UserData.raceExperience = (int)_playerMovment.TotalDistance + _totalKills * 10;

        SummaryScreenMgr.RaceCoinLevel = NGuiHud.CoinLevel;

        // These HUD counters are static, so they are zeroed here to keep them from carrying into
        // the next race.
        NGuiHud.Score = 0;
        NGuiHud.Coins = 0;
        NGuiHud.CoinLevel = 0;

        UserData.RecTotalKills += _totalKills;
        if (_totalKills > UserData.RecBestKillRate)
        {
            UserData.RecBestKillRate = _totalKills;
        }

        UserData.RecTotalTime += (int)TotalRaceTime;
        UserData.RecTotalDistance += (int)_playerMovment.TotalDistance;
        if ((int)_playerMovment.TotalDistance > UserData.RecLongestDistance)
        {
            UserData.RecLongestDistance = (int)_playerMovment.TotalDistance;
        }

        UserData.RecCollectedCoins += UserData.raceCoins;
        UserData.Save();

        SummaryScreenMgr.Distance = (int)_playerMovment.TotalDistance;
        SummaryScreenMgr.RaceTime = TotalRaceTime;
        SummaryScreenMgr.dataToSave = true;

        SummaryScreenMgr.Kills = _totalKills;
        SummaryScreenMgr.Passed = _totalEnemies - _totalKills;
    }

    private void UpdateSpeed()
    {
        // Once the speed reaches MaxSpeed the flag stays set, and this class does no further
        // ramping or animation speed-up.
        if (!IsMaxSpeed)
        {
            // Below 17 the speed grows by the full factor per second, and above it by half: at
            // difficulty 1 that is 0.2, then 0.1 units per second.
            if (_playerMovment.speed < 17)
            {
                _playerMovment.speed += PlayerSpeedUp.BoostFactor[UserData.difficultyLevel] * Time.deltaTime;
            }
            else
            {
                _playerMovment.speed += PlayerSpeedUp.BoostFactor[UserData.difficultyLevel] * Time.deltaTime * 0.5f;
            }

            if (_playerMovment.speed > MaxSpeed)
            {
                _playerMovment.speed = MaxSpeed;
                IsMaxSpeed = true;
            }

            _playerMovment._animation.SpeedUp();
        }
    }

    private void UpdateDifficulty()
    {
        // Race time is advanced first, so mod is above zero and the first weight and totalProb are
        // positive before the division below.
        TotalRaceTime += Time.deltaTime;
        mod = TotalRaceTime / 20.0f;

        // Weights grow with mod, which is the race time divided by 20. Level 0 grows from the
        // start and level 1 is a twentieth of level 0. Level 2 starts after 20 seconds, level 3
        // after 60 and level 4 after 100, and each is capped at 1.
        MonsterLevelProbability[0] = Mathf.Min(mod * 0.1f, 1.0f);
        MonsterLevelProbability[1] = Mathf.Min(MonsterLevelProbability[0] * 0.05f, 1.0f);
        MonsterLevelProbability[2] = Mathf.Min((mod > 1 ? mod - 1 : 0) * 0.05f, 1.0f);
        MonsterLevelProbability[3] = Mathf.Min((mod > 3 ? mod - 3 : 0) * 0.025f, 1.0f);
        MonsterLevelProbability[4] = Mathf.Min((mod > 5 ? mod - 5 : 0) * 0.015f, 1.0f);

        totalProb = 0;
        foreach (var i in MonsterLevelProbability)
        {
            totalProb += i;
        }

        // Builds a running total of the normalized weights, so the last entry is 1. At 40 seconds
        // (mod 2) the weights 0.2, 0.01, 0.05, 0, 0 sum to 0.26 and become 0.769, 0.808, 1, 1, 1.
        float prev = 0;
        for (int i = 0; i < MonsterNormalizedProbability.Length; i++)
        {
            MonsterNormalizedProbability[i] = prev + MonsterLevelProbability[i] / totalProb;
            prev = MonsterNormalizedProbability[i];
        }

        if (WorldManager.Instance.GenerationDepth > 6 &&
            !_playerManager.AttackSystem.EnergyField &&
            TutorialController.IsDone)
        {
            // The timer is refilled on the frame after it reaches zero, so drains come about
            // rageUpdateTime plus one frame apart. Each drain removes half the speed times
            // rageUpdateTime: speed 20 and 0.3 give 3 rage.
            if (rageUpdateTimer <= 0)
            {
                rageUpdateTimer = rageUpdateTime;
            }
            else
            {
                rageUpdateTimer -= Time.deltaTime;

                if (rageUpdateTimer <= 0)
                {
                    _playerManager.UpdateRage(-(_playerMovment.speed * 0.5f) * rageUpdateTime, false);
                }
            }
        }

        if (!_playerManager.IsDead)
        {
            // The danger mark scales with the monster count: with the defaults and MonsterCount 2
            // it is 5 × (1 + 2) × 0.3 = 4.5.
            if (_playerManager._rageValue <
                RageUpdateWarning * (ragePerSecond + MonsterCount) * rageUpdateTime)
            {
                NGuiHud.Instance.SetDangerUI(true);
            }
            else
            {
                NGuiHud.Instance.SetDangerUI(false);
            }
        }
    }

    public void OnBonusLevelEnter()
    {
        // A dead character cannot enter the bonus level.
        if (_playerManager.IsDead)
        {
            return;
        }

        _playerMovment.ControllEnabled = false;
        PlayerMove.Instance.enabled = false;
        PlayerMove.Instance.SetColliders(false);
        CharacterManager.Instance.MovePlayerUp();

        // The 0.6-second wait below lasts as long as this 0.5-second fade plus the 0.1 passed with
        // it, so the level is rebuilt while the screen is black.
        CameraFade.StartAlphaFade(Color.black, false, 0.5f, 0.1f);
        StartCoroutine(WaitForPrepare(0.6f, true, 1, Color.black));
    }

    /// <summary>
    /// Exactly one of the menu and HUD cameras is active at a time.
    /// </summary>
    public void EnableMenu(bool enable)
    {
        MenuCamera.gameObject.SetActive(enable);
        HudCamera.gameObject.SetActive(!enable);
    }

    /// <summary>
    /// Called by Update when the bonus timer runs out. Camera follow is turned off here and back on
    /// in PrepareLevel.
    /// </summary>
    public void OnBonusLevelExit()
    {
        _playerMovment.ControllEnabled = false;
        Camera.main.GetComponent<SmoothFollow>().enabled = false;

        CameraFade.StartAlphaFade(Color.black, false, 0.5f, 0.1f);
        StartCoroutine(WaitForPrepare(0.6f, false, 1, Color.black));
    }

    public void Respawn()
    {
        // Uses a shorter white fade than the bonus transitions and always rebuilds a normal level.
        PlayerMove.Instance.enabled = false;

        CameraFade.StartAlphaFade(Color.white, false, 0.25f, 0.1f);
        StartCoroutine(WaitForPrepare(0.35f, false, 0.25f, Color.white));
    }

    private void PrepareLevel(bool bonusLevel, float fadeTime, Color color)
    {
        CharacterManager.Instance.StopPlayerUp();

        // Kept before IsBonusLevel is overwritten, so the world is told whether it is leaving a
        // bonus level and the immortality particles below are only stopped when it is not.
        var prevBonus = IsBonusLevel;

        IsBonusLevel = bonusLevel;

        //Prepare camera to continue follow
        Camera.main.GetComponent<SmoothFollow>().enabled = true;

        if (IsBonusLevel)
        {
            _bonusLevelTimer = BonusLevelTime;

            Camera.main.farClipPlane = 140;
            WorldManager.Instance.OnBonusLevel();

            //Set special
            CharacterManager.Instance.AddPowerUp(CollectableManager.PowerUpType.BonusLevel);
            CharacterManager.Instance.HideTool();
        }
        else
        {
            Camera.main.farClipPlane = NormalFarClipPlane;
            WorldManager.Instance.OnNormalLevel(prevBonus);
            _playerMovment.Stop();
            CharacterManager.Instance.ShowTool();
        }



        // A dead character is revived here, and its model and the HUD score and coin counters are
        // reset.
        if (CharacterManager.Instance.IsDead)
        {
            CharacterManager.Instance.IsDead = false;
            CharacterManager.Instance.ResetModel();

            NGuiHud.Score = -10;
            NGuiHud.AddPoints();

            NGuiHud.Coins = -1;
            NGuiHud.AddCoin(1);
        }

        // Collisions stay off until RunLevel, which runs after the fade-in plus 0.1 seconds.
        CharacterCollision.Instance.IsCollisionEnabled = false;
        PlayerMove.Instance.collisions.CleanCollisions();
        PlayerMove.Instance.enabled = true;
        _playerMovment.ControllEnabled = true;

        if (!prevBonus)
        {
        	_playerManager.ImmportalParticles.Stop();
        	_playerManager.ImmportalParticles.gameObject.SetActive(false);
        }

        CameraFade.StartAlphaFade(color, true, fadeTime, 0.1f);
        StartCoroutine(WaitForRun(fadeTime + 0.1f));
    }

    private void RunLevel()
    {
        CharacterCollision.Instance.IsCollisionEnabled = true;

        // Player colliders only come back for a normal level; in the bonus level they stay off as
        // OnBonusLevelEnter left them.
        if (!IsBonusLevel)
        {
            _playerMovment.SetColliders(true);
        }

        CameraFade.Die();
    }

    private IEnumerator WaitForPrepare(float seconds, bool bonusLevel, float fadeTime, Color color)
    {
        yield return new WaitForSeconds(seconds);
        PrepareLevel(bonusLevel, fadeTime, color);
    }

    private IEnumerator WaitForRun(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        RunLevel();
    }

    public static void LoadMenu()
    {
        MenuManager.ShowSummary = true;
        // Loads scene index 1 with the summary flag already set for the menu.
        Application.LoadLevel(1);
        Audio.Instance.PlayMenuMusic();
    }

    public void StartRun()
    {
        State = EGameState.Run;

        Camera.main.GetComponent<SmoothFollow>().SetStartCamera();
        EnableMenu(false);

        PlayerMove.Instance.PlayRunAnimation();

        Audio.Instance.PlayGameMusic();

        CurvatureManager.Instance.SetGameCurve();
    }

    public void StartBossBattle()
    {
        // Places the boss 50 units along the forward axis of the current node's related node, then
        // turns it 180 degrees about world up from that node's rotation.
        BossCharacter.transform.position = WorldManager.Instance.currentNode.RelatedNode.transform.position +
                                           WorldManager.Instance.currentNode.RelatedNode.transform.forward * 50;
        BossCharacter.transform.rotation = WorldManager.Instance.currentNode.RelatedNode.transform.rotation;
        BossCharacter.transform.Rotate(Vector3.up, 180, Space.World);
        BossCharacter.SetActive(true);
        IsBossBattle = true;
    }

    public void EndBossBattle()
    {
        BossCharacter.SetActive(false);
        WorldManager.Instance.EndlessWorld = false;
        IsBossBattle = false;
    }

    /// <summary>
    /// A true argument counts a kill, and every call counts an enemy. The ratio maps kills minus
    /// passed enemies onto 0 to 1: 30 kills and 10 passed give 20 / 40 = 0.5, which stays 0.5 after
    /// the clamp, plus 0.5 gives 1. Equal counts give 0.5.
    /// </summary>
    public void AddPoint(bool marines)
    {
        if (marines) _totalKills++;
        _totalEnemies++;

        int notKilled = _totalEnemies - _totalKills;
        int diff = _totalKills - notKilled;
        float diffInPerc = Mathf.Clamp(diff / 40.0f, -0.5f, 0.5f) + 0.5f;

        NGuiHud.Instance.MvZ_Ratio = diffInPerc;
    }



    private void UnlockDamageZone()
    {
        _damageZone = false;
    }



    private bool _damageZone;
    public bool IsBossBattle;

    // INTERNAL PARAMETERS
    public float mod;
    /// <summary>
    /// MonsterCount and totalProb are recomputed on every running frame, so inspector edits to them
    /// are overwritten.
    /// </summary>
    public int MonsterCount;
    public float totalProb;
}
