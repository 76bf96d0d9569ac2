/*
 * Runs the in-game HUD: it draws score, coins, rage, ammo, power-up and skill timers, hearts, info
 * text and achievement popups, and it handles pause, resume, revive and combo scoring. Score,
 * Coins, AccumulateValue, CoinLevel and AchievementsMultiplier are static, so the static scoring
 * methods reach the labels through the singleton Instance. Awake subscribes InfoChanged to
 * UserData.OnDataChange and OnDestroy removes it. Timed hides go through Invoke and CancelInvoke
 * by method name. Coroutines are started by string name so that StopCoroutine with the same string
 * can stop them.
 */
using UnityEngine;
using System.Collections;

public class NGuiHud : SingletonBehaviour<NGuiHud>
{
	public UILabel CoinCounter;
	public UILabel PointsCounter;
	public UILabel AddPointsLabel;
	public UILabel ComboPointsLabel;
	public UILabel InfoPointsLabel;
	public UILabel DynamicPointsLabel;

	public UISprite CoinProgress;
	public UISprite HealthBar;
	public UISprite PointsProgress;
	public UISprite Powerup_MagnetProgress;
	public UISprite Powerup_MultiplierProgress;
	public UISprite Powerup_ShieldProgress;
	public UISprite Ammo_Progress;
	public UISprite MvZ_MarinesProgress;
	public UISprite MvZ_ZombiesProgress;
	public UISprite MvZ_ProgressMark;

	public TweenScale _pointsScaleTweener;
	public TweenAlpha _pointsAlphaTweener;

	public Animator _bloodAnimator;

	public UISprite _rageBar;
	public UISprite _rageSecondBar;

	public AGUIPlayTween _perfectTween;

	public UITweener _dangerTween;

	public GameObject TutorialTapObject;
	public GameObject TutorialSwipeRightObject;
	public GameObject TutorialSwipeLeftObject;
	public GameObject TutorialSwipeUpObject;
	public GameObject TutorialSwipeDownObject;
	public GameObject BottomRightSkills;

	public Color _rageAddColor;
	public Color _rageSubColor;

	

	public int ReviveCount = 0;

	public GameObject TextObject;
	public GameObject SideTextObject;

	public UITweener AchievementObjectTweener;
	public GameObject[] AchievementStars;
	public UILabel AchievementLabel;

	public GameObject RocketsDisplay;
	public GameObject AirStrikeInfo;
	public GameObject ReloadingInfo;

	public UILabel InfoLabel;
	public UILabel SideInfoLabel;
	public UILabel MultiplierLabel;
	public UILabel AxeCountLabel;
	public UILabel AxeForceLabel;
	public UILabel RocketsCountLabel;
	public UILabel GrenadesCountLabel;

	public UITexture ProfilePicture;

	private System.Collections.Generic.List<GameObject> Medals;
	public Transform MedalRoot;

	public GameObject[] Hearts;
	public UISpriteAnimation[] HeartsGlow;
	public UISpriteAnimation CoinGlow;
	public UISpriteAnimation SkillGlow;

	public GameObject SBulletTime;
	public GameObject SDoubleJump;
	public GameObject SImmortal;
	public GameObject SJetPack;
	public GameObject SCoinBurst;
	public GameObject SkillOn;

	public UILabel Timer;
	public UILabel SkillChargeNumber;

	public UILabel SpeedLabel;

	public DeathCounter _deathCounter;

	private int comboPoints = 0;

	public static int CoinLevel = 0;
	public static int AchievementsMultiplier = 1;
	public static int Score = 0;
	public static int AccumulateValue = 0;
	public static int Coins = 0;

	public int StaticMultiplier = 1;

	public bool ButtonPressed = false;
	public bool IsPaused = false;
	
	private float powerUpTime;

	private bool _comboZone = false;

	public GameObject PauseGroup;
	public GameObject PauseMenuGroup;

	private Vector3 _standartCameraPos = Vector3.zero;
	private Quaternion _standartCameraRot = Quaternion.identity;

	private string buyReviveId = string.Empty;

	private int comboMultiplier = 1;

	/// <summary>
	/// Draws the rage change in two layers. On a rise, the second bar jumps to the new ratio in the
	/// add colour and the main bar climbs after it. On a fall, the main bar drops at once and the
	/// second bar, in the sub colour, trails down. Example: the main bar is at 0.4 and ratio is
	/// 0.6; the main bar rises 0.25 per second, so it reaches 0.6 in 0.8 s.
	/// </summary>
	public void UpdateRage(float ratio)
	{
		if (ratio > _rageBar.fillAmount) 
		{
			_rageSecondBar.color = _rageAddColor;
			_rageSecondBar.fillAmount = ratio;

			// Both routines are stopped before one starts, so only one animation moves the bars at
			// a time.
			StopCoroutine("UpdateRageRoutine");
			StopCoroutine("UpdateRageSecondRoutine");
			StartCoroutine("UpdateRageRoutine");
		}
		else 
		{
			_rageBar.fillAmount = ratio; 

			_rageSecondBar.color = _rageSubColor;

			StopCoroutine("UpdateRageSecondRoutine");
			StopCoroutine("UpdateRageRoutine");
			StartCoroutine("UpdateRageSecondRoutine");
		}
	}

	IEnumerator UpdateRageSecondRoutine()
	{
		while (_rageBar.fillAmount < _rageSecondBar.fillAmount) 
		{
			// The clamp below stops the bar overshooting, so the loop condition turns false and
			// the routine ends.
			_rageSecondBar.fillAmount -= 0.25f * Time.deltaTime;

			if (_rageSecondBar.fillAmount < _rageBar.fillAmount) _rageSecondBar.fillAmount = _rageBar.fillAmount;

			// Yielding 0 waits one frame; Time.deltaTime keeps the speed frame-rate independent.
			yield return 0;
		}
	}

	IEnumerator UpdateRageRoutine()
	{
		while (_rageBar.fillAmount < _rageSecondBar.fillAmount) 
		{
			// Lowered to the second bar's value if it passes it, so the loop exits exactly at the
			// target.
			_rageBar.fillAmount += 0.25f * Time.deltaTime;

			if (_rageSecondBar.fillAmount < _rageBar.fillAmount) _rageBar.fillAmount = _rageSecondBar.fillAmount;

			yield return 0;
		}
	}

	public float MvZ_Ratio
	{
		set
		{
		}
	}

	public bool RocketsDisplayEnabled
	{
		set{
			RocketsDisplay.SetActive(value);
		}
	}

	public void ShowAirStrikeInfo()
	{
	}

	void HideAirStrikeInfo()
	{
		AirStrikeInfo.SetActive(false);
	}

	public void ShowReloadingInfo(float time)
	{
		ReloadingInfo.SetActive(true);
		// Hides the notice after the given seconds. Invoke counts scaled time, so a pause delays
		// the hide.
		Invoke("HideReloadingInfo", time);
	}

	void HideReloadingInfo()
	{
		ReloadingInfo.SetActive(false);
	}

	public int RocketsCount
	{
		set
		{
			RocketsCountLabel.text = value.ToString();
		}
	}

	public int GrenadesCount
	{
		set
		{
			GrenadesCountLabel.text = value.ToString();
		}
	}

	void Awake()
	{
		// Score is static and outlives the scene, so it is reset each time the HUD is created.
		Score = 0;

		MvZ_Ratio = 0.5f;

		UserData.OnDataChange += InfoChanged;

		// Medals are gathered two levels deep (groups under MedalRoot, then their children), as in
		// the menu.
		Medals = new System.Collections.Generic.List<GameObject>();
		// Medals are gathered two levels deep (groups under MedalRoot, then their children), as in
		// the menu.
		foreach (Transform parent in MedalRoot)
			foreach (Transform child in parent)
				Medals.Add(child.gameObject);

		AddPointsLabel.text = string.Empty;
		ComboPointsLabel.text = string.Empty;

		//Hide combo object
		ComboPointsLabel.gameObject.SetActive(false);

		// Stores the standard camera's local pose so OnCameraChange can switch back to it;
		// CharacterManager.Instance must already exist here.
		_standartCameraPos = CharacterManager.Instance.Cameras.StandardCamera.transform.localPosition;
		_standartCameraRot = CharacterManager.Instance.Cameras.StandardCamera.transform.localRotation;

	}

	// Use this for initialization
	void Start() 
	{
		// Skill and pause buttons stay hidden until the tutorial is done.
		if (!TutorialController.IsDone)
		{
			BottomRightSkills.SetActive(false);
			PauseGroup.SetActive(false);
		}

		HideInfoText();

		PauseMenuGroup.SetActive(false);

		//Hide death counter
		_deathCounter.gameObject.SetActive(false);

		RocketsCount = UserData.RocketsCount;
	}

	void OnDestroy()
	{
		// Removes the handler from the static event so it is not called on a destroyed HUD.
		UserData.OnDataChange -= InfoChanged;
	}

	public void SetProfilePicture(Texture2D texture)
	{
		ProfilePicture.mainTexture = texture;
	}

	public void InfoChanged()
	{
		GrenadesCount = UserData.GrenadesCount;
		RocketsCount = UserData.RocketsCount;
	}

	public void ShowAmmoRecover(float time)
	{
		StartCoroutine("RecoverAmmoRoutine", time);
	}

	IEnumerator RecoverAmmoRoutine(float time)
	{
		// Fill goes from 0 to 1 over the given time. Example: with 2 s, after 0.5 s the fill is
		// 0.25. The last frame sets exactly 1 instead of a value past it.
		float baseTime = time;

		while (time > 0)
		{
			time -= Time.deltaTime;

			if (time > 0) SetAmmoRatio(1 - time / baseTime);
			else SetAmmoRatio(1);

			yield return 0.0f;
		}
	}

	public void SetAmmoRatio(float ratio)
	{
		Ammo_Progress.fillAmount = ratio;
	}

	public void SetCoinProgress(float ratio)
	{
	}

	public void SetCoinLevel(int level)
	{
		// Only moves upward: it hides the current medal and shows the one at level, which must be
		// a valid index into Medals.
		if (CoinLevel < level)
		{
			Medals[CoinLevel].SetActive(false);

			Medals[level].SetActive(true);
			CoinLevel = level;

			CoinGlow.Reset();
		}
	}

	public void WriteInfo(string text)
	{
		InfoLabel.text = text;
		TextObject.SetActive(true);
		// resetOnPlay makes the animation restart from its start even if a message is already
		// showing.
		TextObject.GetComponent<UIPlayAnimation>().resetOnPlay = true;
		TextObject.GetComponent<UIPlayAnimation>().Play(true);

		// A pending hide of an earlier message is dropped, so each message shows for 2 seconds.
		CancelInvoke("HideInfoText");
		// A pending hide of an earlier message is dropped, so each message shows for 2 seconds.
		Invoke("HideInfoText", 2);
	}

	public void ShowInfo(string text)
	{
		// Stays until hidden, so a hide still pending from WriteInfo is dropped.
		CancelInvoke("HideInfoText");
		InfoLabel.text = text;
		TextObject.SetActive(true);
		TextObject.GetComponent<UIPlayAnimation>().Play(true);
	}

	public void HideInfoText()
	{
		TextObject.GetComponent<UIPlayAnimation>().Play(false);
	}

	public void ShowSideInfo(string text)
	{
		SideInfoLabel.text = text;

		TweenPosition perkTween = SideTextObject.GetComponent<TweenPosition>();
		// Snapping the tween to factor 0 before playing makes every call slide the panel in from
		// its start pose.
		perkTween.tweenFactor = 0;
		perkTween.Sample(perkTween.tweenFactor, true);
		perkTween.Play(true);
	}

	public void ShowAchievementInfo(int level, string title)
	{
		AchievementObjectTweener.tweenFactor = 0;
		AchievementObjectTweener.Sample(AchievementObjectTweener.tweenFactor, true);
		AchievementObjectTweener.PlayForward();


		// Stars below level are snapped to their end pose, the star at index level animates in,
		// and later stars are reset. Example: level 1 gives star 0 full, star 1 playing and star 2
		// hidden; level 3 or more shows all three full with none playing. AchievementStars needs
		// at least three entries.
		for(int i = 0; i < 3; i++)
		{
			if (i < level)
			{
				UITweener[] tweens = AchievementStars[i].GetComponents<UITweener>();
				foreach(UITweener t in tweens)
				{
					t.tweenFactor = 1;
					t.Sample(t.tweenFactor, true);
				}
			}
			else if (i == level)
			{
				UITweener[] tweens = AchievementStars[i].GetComponents<UITweener>();
				foreach(UITweener t in tweens)
				{
					t.tweenFactor = 0;
					t.Sample(t.tweenFactor, true);
					t.PlayForward();
				}
			}
			else
			{
				UITweener[] tweens = AchievementStars[i].GetComponents<UITweener>();
				foreach(UITweener t in tweens)
				{
					t.tweenFactor = 0;
					t.Sample(t.tweenFactor, true);
				}
			}
		}

		AchievementLabel.text = title;
	}

	public void SetPowerUpTimer(CollectableManager.PowerUpType type, float time)
	{
		// PowerUpTimer reads powerUpTime before its first yield, and StartCoroutine runs it up to
		// that yield at once, so each bar keeps the duration given in its own call.
		powerUpTime = time;
		// Only Magnet and DoublePoints have bars; other types only set powerUpTime.
		switch(type)
		{
		case CollectableManager.PowerUpType.Magnet:
			StartCoroutine("PowerUpTimer", Powerup_MagnetProgress);
			break;
		case CollectableManager.PowerUpType.DoublePoints:
			StartCoroutine("PowerUpTimer", Powerup_MultiplierProgress);
			break;
		}

	}

	IEnumerator PowerUpTimer(UISprite sprite)
	{
		// Fill runs from 1 down to 0. Example: with 10 s, after 2.5 s the fill is 0.75.
		float maxTime = powerUpTime;
		float timer = maxTime;

		while(timer > 0)
		{
			timer -= Time.deltaTime;
			if (timer < 0) timer = 0;
			sprite.fillAmount = timer / maxTime;

			yield return 0;
		}
	}

	public void OnPause()
	{
		SingletonBehaviour<SmoothFollow>.Instance.StopShake();

		PauseGroup.SetActive(false);
		PauseMenuGroup.SetActive(true);

		Audio.Instance.StopAllSfx();

		ButtonPressed = true;
		// A time scale of 0 also freezes the deltaTime-driven coroutines and pending Invoke calls
		// in this class until OnResume.
		Time.timeScale = 0.0f;
		IsPaused = true;
	}

	public void OnResume()
	{
		PauseGroup.SetActive(true);
		PauseMenuGroup.SetActive(false);

		Time.timeScale = 1.0f;
		IsPaused = false;
	}

	public void OnRestart()
	{
		// Time.timeScale is global and is not reset by loading a scene, so it is restored before
		// the menu loads.
		Time.timeScale = 1.0f;
		IsPaused = false;
		GameManager.LoadMenu();
	}

	public void OnQuit()
	{
		Time.timeScale = 1.0f;
		IsPaused = false;
		// Unlike OnRestart, this asks the menu to show the run summary.
		MenuManager.ShowSummary = true;
		GameManager.LoadMenu();
	}

	public void SetHearts(int n)
	{
		// The first n hearts are shown and the rest hidden. A heart that turns on also shows its
		// glow. Example: with 3 hearts, n = 2 and heart 1 hidden, heart 1 appears with a glow and
		// heart 2 is hidden. HeartsGlow needs an entry for each heart.
		for(int i = 0; i < Hearts.Length; i++)
		{
			if (i < n)
			{
				if(!Hearts[i].activeSelf)
				{
					Hearts[i].SetActive(true);					
					HeartsGlow[i].gameObject.SetActive(true);
					// Each newly shown heart schedules a call, and any such call turns off every
					// active glow.
					Invoke("DisableGlow", 1);
				}

			}

			else
			{
				Hearts[i].SetActive(false);
			}

		}

	}

	void DisableGlow()
	{


		foreach (UISpriteAnimation u in HeartsGlow)
		{
			if (u.gameObject.activeSelf)
			{
				u.gameObject.SetActive(false);
			}
		}
	}

	public void ShowDeathCOunter()
	{
		_deathCounter.gameObject.SetActive(true);

		// The revive price doubles with each revive: ReviveCount 0 costs 1, 1 costs 2, 3 costs 8.
		int price = Mathf.RoundToInt(Mathf.Pow(2, ReviveCount));

		// The first argument is true when the player's diamonds are below the price.
		_deathCounter.OnShow(UserData.upgradeLevel_diamonds < price, price);

        Audio.Instance.PlayReviveMusic();

        PauseGroup.SetActive(false);
	}

	public void HideDeathCounter()
	{
		_deathCounter.gameObject.SetActive(false);

		_deathCounter.OnHide();

		PauseGroup.SetActive(true);
	}

	public void OnRevive()
	{
		ButtonPressed = true;

		int price = Mathf.RoundToInt(Mathf.Pow(2, ReviveCount));

		if (UserData.upgradeLevel_diamonds >= price)
		{
			CharacterManager.Instance.Revive();

			// Raising ReviveCount makes the next revive cost twice as much.
			ReviveCount++;

			UserData.upgradeLevel_diamonds -= price;
			UserData.Save();

			HideDeathCounter();
		}
		else
		{
			HideDeathCounter();
			ShowInfo("WAIT...");

			// The smallest coin pack tier that covers the shortfall is bought. Example: price 8
			// with 3 diamonds gives a shortfall of 5 and picks coinPack1; a shortfall of 300 picks
			// coinPack3.
			int needDiamonds = price - UserData.upgradeLevel_diamonds;

			if (needDiamonds <= 50)
			{
				// buyReviveId is kept so OnPurchase can consume the same product.
				buyReviveId = ShopController.Instance.GetProductId(ShopController.ShopProductsEnum.coinPack1);
				IAP.purchaseConsumableProduct(buyReviveId, OnPurchase);
			}
			else if (needDiamonds <= 200)
			{
				buyReviveId = ShopController.Instance.GetProductId(ShopController.ShopProductsEnum.coinPack2);
				IAP.purchaseConsumableProduct(buyReviveId, OnPurchase);
			}
			else if (needDiamonds <= 500)
			{
				buyReviveId = ShopController.Instance.GetProductId(ShopController.ShopProductsEnum.coinPack3);
				IAP.purchaseConsumableProduct(buyReviveId, OnPurchase);
			}
			else if (needDiamonds <= 1000)
			{
				buyReviveId = ShopController.Instance.GetProductId(ShopController.ShopProductsEnum.coinPack4);
				IAP.purchaseConsumableProduct(buyReviveId, OnPurchase);
			}
			else
			{
				buyReviveId = ShopController.Instance.GetProductId(ShopController.ShopProductsEnum.coinPack5);
				IAP.purchaseConsumableProduct(buyReviveId, OnPurchase);
			}
		}
	}

	public void OnCancelRevive()
	{
		HideDeathCounter();

		LoadMenu();
	}

	void OnPurchase(bool purchased, string error)
	{
		if (purchased)
		{
			ShopController.Instance.ConsumeProduct(buyReviveId);

			HideInfoText();

			// Calls OnRevive again, which checks the new balance; if it still falls short, another
			// purchase starts.
			OnRevive();
		}
		else
		{
			LoadMenu();
			
            if (ShopController.Instance.showDebug)
                Debug.Log("IAP - purchase failed: " + error);
		}
	}

	public void InGamePurchaseComplete(bool succeded)
	{
		if (succeded)
		{
			// Revives without charging diamonds or changing ReviveCount.
			CharacterManager.Instance.Revive();
		}
		else
		{
			LoadMenu();
		}
	}

	public void StartEndAnimation()
	{
		if (_deathCounter.isShown) HideDeathCounter();

		LoadMenu();
	}

	public void LoadMenu()
	{
		// The loading text is shown for 0.25 s of scaled time before the scene load starts.
		WriteInfo("LOADING...");
		Invoke("StartLoad", 0.25f);
	}

	private void StartLoad()
	{
		GameManager.LoadMenu();
	}

	public void SetSkillTime(float time)
	{
		Timer.gameObject.SetActive(true);
		StartCoroutine("SkillTimer", time);
	}

	public void ClearSkillTime()
	{
		StopCoroutine("SkillTimer");
		// Stopping by name works because SkillTimer is started by name in SetSkillTime.
		Timer.text = "0";

		Timer.gameObject.SetActive(false);
		SkillOn.SetActive(false);
	}

	IEnumerator SkillTimer(float time)
	{
		SkillOn.SetActive(true);
		
		while(time > 0)
		{
			time -= Time.deltaTime;

			if (time < 0) time = 0;

			// The "0" format rounds to whole seconds, so 2.6 s shows as 3.
			Timer.text = time.ToString("0");

			yield return 0;

		}

		SkillOn.SetActive(false);
		Timer.gameObject.SetActive(false);
	}

	public void UseSkillButton()
	{
		// A press is ignored while the player is resetting, dead, without control, or with skills
		// disabled.
		if (PlayerMove.Instance.IsReseting || CharacterManager.Instance.IsDead
			|| !PlayerMove.Instance.ControllEnabled
			|| !CharacterController.Instance.SkillEnabled)
			return;

		CharacterManager.Instance.UseSpecialWeapon();
		ButtonPressed = true;
	}

	public void UseRocketsButton()
	{
		if (PlayerMove.Instance.IsReseting || CharacterManager.Instance.IsDead
			|| !PlayerMove.Instance.ControllEnabled
			|| !CharacterController.Instance.SkillEnabled)
			return;

		CharacterManager.Instance.UseRockets();
		ButtonPressed = true;
	}

	public void SetAxeAmmo(int count)
	{
		AxeCountLabel.text = count.ToString();
	}

	public void SetAxeForce(int force)
	{
	}

	public static void Accumulate(int count)
	{
		// Coins are summed here and granted all at once by EndAccumulate with a single message.
		AccumulateValue += count;
	}

	public static void EndAccumulate()
	{
		AddCoin(AccumulateValue);
		// The message shows the count before AddCoin applies the double-coins bonus.
		SingletonBehaviour<NGuiHud>.Instance.WriteInfo("+" + AccumulateValue + " Coins");
		AccumulateValue = 0;
	}

	public static void AddCoin(int n = 1)
	{
		// doubleCoins adds n once per unit. Example: n = 5 gives 5 when doubleCoins is 0 and 10
		// when it is 1.
		int count = n + n * UserData.doubleCoins;

		Coins += count;
		SingletonBehaviour<ScoreScript>.Instance.OnAchivment(Achievement.EAchivmentType.Coins, true, count);

		SingletonBehaviour<NGuiHud>.Instance.CoinCounter.text = Coins + "$";
	}

	public static void AddPoints()
	{
		UpdateScore(1);
	}

	public static void UpdateScore(int points)
	{
		// Example: 1 point with PointMultiplier 1, AchievementsMultiplier 1 and StaticMultiplier 1
		// gives 1 × 2 × 1 = 2.
		int doubleMultiplier = (GameManager.Instance.PointMultiplier + AchievementsMultiplier);

		points = points * doubleMultiplier * NGuiHud.Instance.StaticMultiplier;

		Score += points;
		// Score is capped at 9,999,999.
		Score = Mathf.Min(Score, 9999999);

		SingletonBehaviour<ScoreScript>.Instance.OnAchivment(Achievement.EAchivmentType.Points, true, points);

		// Shows the gap to the top score, or a "+" lead once it is passed. Example: TopScore 1000
		// and Score 900 shows "100"; Score 1200 shows "+200".
		var diff = FacebookController.Instance.TopScore - Score;

        NGuiHud.Instance.InfoPointsLabel.text = (diff < 0 ? "+" + Mathf.Abs(diff).ToString("N0") : diff.ToString("N0"));
		
		NGuiHud.Instance.PointsCounter.text = Score.ToString("N0");
	}

	public void AddBonusPoints(int points, Vector3 position)
	{
		// Each hit in a combo adds points times the current multiplier, and the multiplier then
		// grows by one. Example with 10 points per hit: 10 at x1, then 30 in total at x2, then 60
		// at x3.
		comboPoints += points * comboMultiplier;
		comboPoints = Mathf.Min(comboPoints, 9999999);

		NGuiHud.Instance.AddScorePopup(comboPoints, comboMultiplier, string.Empty);

		Vector3 wordPos = Camera.main.WorldToScreenPoint(position);
		

		// Each hit re-arms both timers. The popup fades 1 s after the last hit, and at 1.5 s
		// ComboTimeEnd banks the total.
		CancelInvoke("ComboTimeEnd");
		CancelInvoke("HideCombo");
		_comboZone = true;
		comboMultiplier += 1;

		Invoke("ComboTimeEnd", 1.50f);
		Invoke("HideCombo", 1.00f);
	}

	IEnumerator WorldPoints()
	{
		// Moves the label up 300 units per second for 0.3 s, then clears its text.
		float time = 0.30f;

		while (time > 0)
		{
			time -= Time.deltaTime;

			DynamicPointsLabel.transform.localPosition += Vector3.up * 300f * Time.deltaTime;

			yield return 0;
		}

		DynamicPointsLabel.text = string.Empty;
	}

	void ComboTimeEnd()
  	{
		// The multiplier is already advanced past the last hit, so the hit count is one lower.
		SingletonBehaviour<ScoreScript>.Instance.OnAchivment(Achievement.EAchivmentType.Combo, true, comboMultiplier - 1, true);

        // Combo points go straight into Score, without the multipliers that UpdateScore applies.
        Score += comboPoints;
		Score = Mathf.Min(Score, 9999999);

		SingletonBehaviour<ScoreScript>.Instance.OnAchivment(Achievement.EAchivmentType.Points, true, comboPoints);

		NGuiHud.Instance.PointsCounter.text = Score.ToString("N0");

		var diff = FacebookController.Instance.TopScore - Score;
        NGuiHud.Instance.InfoPointsLabel.text = (diff < 0 ? "+" + Mathf.Abs(diff).ToString("N0") : diff.ToString("N0"));

		UITweener[] tweens = PointsCounter.GetComponents<UITweener>();

		foreach(UITweener u in tweens) u.PlayForward();

		PointsCounter.GetComponent<UIPlayTween>().Play(true);

		// Resetting the total, the flag and the multiplier starts the next hit as a fresh combo at
		// x1.
		comboPoints = 0;

		_comboZone = false;
		comboMultiplier = 1;

		ComboPointsLabel.text = string.Empty;

		//Hide combo object
		ComboPointsLabel.gameObject.SetActive(false);
  	}

	void HideCombo()
	{
		// Restarts the fade from its first frame so the popup fades from full.
		_pointsAlphaTweener.tweenFactor = 0;
		_pointsAlphaTweener.Sample(_pointsAlphaTweener.tweenFactor, true);
		_pointsAlphaTweener.PlayForward();
	}

	public void PerfectHit()
	{
		_perfectTween.PlayTweens(true);
	}

	//====================
	//======BLOOD=========
	//========================
	public void OnHit()
	{
		// The blood effect only plays when the user setting allows it.
		if(UserData.IsBlood)
		{
			_bloodAnimator.Play("Fade");
		}
	}
	//========================

	public void OnDebugAddScore()
	{
		AddScorePopup(200, 0, string.Empty);
	}

	public void AddScorePopup(int score, int multiplier, string info)
	{
		// The combo label is only shown for a multiplier above 1; otherwise its text is cleared.
		if (multiplier > 1)
		{
			ComboPointsLabel.text = "x" + multiplier;

			//Show combo object
			ComboPointsLabel.gameObject.SetActive(true);
		}
		else
		{
			ComboPointsLabel.text = string.Empty;
		}

		AddPointsLabel.text = "+" + score.ToString("N0");

		_pointsScaleTweener.tweenFactor = 0;
		_pointsScaleTweener.Sample(_pointsScaleTweener.tweenFactor, true);
		_pointsScaleTweener.PlayForward();

		// The fade tween is turned off and snapped to its start, so an earlier fade stops and the
		// popup stays until HideCombo plays it.
		_pointsAlphaTweener.enabled = false;
		_pointsAlphaTweener.tweenFactor = 0;
		_pointsAlphaTweener.Sample(_pointsAlphaTweener.tweenFactor, true);
	}

	IEnumerator PointsAnimation()
	{
		AddPointsLabel.alpha = 1.0f;
		ComboPointsLabel.alpha = 1.0f;

		// Fades both labels from 1 to 0 over one second.
		float animTime = 1.0f;

		while (animTime > 0)
		{
			animTime -= Time.deltaTime;

			float ratio = animTime / 1.0f;

			AddPointsLabel.alpha = ratio;
			ComboPointsLabel.alpha = ratio;

			yield return 0;
		}
	}

	public void OnBulletTime()
	{
		PauseGroup.SetActive(true);
		PauseMenuGroup.SetActive(false);

		IsPaused = false;

		// Slows time through TimeController and brings back the pause button group.
		TimeController.Instance.TimeScale = 0.1f;
	}

	public void OnCameraChange()
	{
		// Toggles between the pose stored in Awake and the lower camera's pose. Vector3 equality
		// allows a small tolerance.
		if (CharacterManager.Instance.Cameras.StandardCamera.transform.localPosition == _standartCameraPos)
		{
			CharacterManager.Instance.Cameras.StandardCamera.transform.localPosition = CharacterManager.Instance.Cameras.LowerCamera.transform.localPosition;
			CharacterManager.Instance.Cameras.StandardCamera.transform.localRotation = CharacterManager.Instance.Cameras.LowerCamera.transform.localRotation;
		}
		else
		{
			CharacterManager.Instance.Cameras.StandardCamera.transform.localPosition = _standartCameraPos;
			CharacterManager.Instance.Cameras.StandardCamera.transform.localRotation = _standartCameraRot;
		}

		OnResume();
	}

	#region (danger UI weels arrows)
	public void SetDangerUI(bool enable)
	{
		// isDangerPlaying tracks the state, so repeated calls with the same value do nothing.
		// Turning it off resets the tween to its start pose and disables it.
		if (enable && !isDangerPlaying)
		{
			_dangerTween.PlayForward();
		}
		else if (!enable && isDangerPlaying)
		{
			_dangerTween.ResetToBeginning();
			_dangerTween.tweenFactor = 0;
			_dangerTween.Sample(_dangerTween.tweenFactor, true);
			_dangerTween.enabled = false;
		}

		isDangerPlaying = enable;
	}

	private bool isDangerPlaying = false;
	#endregion
}
