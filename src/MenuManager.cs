/*
 * Drives the main menu: it loads and saves user data, keeps a one-step panel history and shows
 * popups, info text and the daily prize window. Awake restores lightmaps cached by the previous
 * menu instance, creates the audio object once per run and, after a finished game, opens the
 * summary or mystery card panel. Buttons call the On...Panel wrappers, which all pass through
 * ChangePanel; it shares _activePanel, _previousPanel and _activePanelType to decide what to hide,
 * what to remember for Back and whether the static menu and background show. Static helpers reach
 * the live instance through SingletonBehaviour to change coins or diamonds and show info text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Menu/Manager & m m")]
public class MenuManager : SingletonBehaviour<MenuManager>
{
	public GameObject DynamiTexts;
	public bool Debug_ResetPlayerData;
	
	//panels				
	public GameObject ShopCoinsPanel;				//castlepoints
	public GameObject ShopDiamondsPanel;			//gold
	public GameObject ShopItemsPanel;				//items
	public GameObject ShopUpgradesPanel;			//upgrades	
	public GameObject ShopTabsPanel;	
	public GameObject StaticMenuPanel;				
	public GameObject DailyPanel;					
	public GameObject HeroPanel;					
	public GameObject HowToPlayPanel;				
	public GameObject MissionsPanel;				
	public GameObject CollectableSettingsPanel;		
	public GameObject SettingsPanel;				
	public GameObject SummaryPanel;				
	public GameObject MysteryBoxPanel;				
	public GameObject BackgroundPanel;				
	public GameObject LeaderBoardsPanel;			
	public GameObject MorePanel;					
	public GameObject MapPanel;						
	public GameObject FreeCoinsPanel;				
	public GameObject RecordsPanel;					
	public GameObject FBDebugPanel;					
	
	List<GameObject> PanelList;

	//menu Buttons
	public GameObject ShopButton;
	public GameObject DailyButton;
	public GameObject HeroButton;
	public GameObject MissionsButton;
	public GameObject SettingsButton;
	public GameObject MysteryBoxButton;
	public GameObject LeaderBoardsButton;
	public GameObject FBDebugButton;
	
	//other
	public GameObject PopupBackground;
	public GameObject PopupMoreDiamonds;
	public UILabel PopupMoreDiamondsLabel;
	public GameObject PopupMoreCoins;
	public UILabel PopupMoreCoinsLabel;
	
	//summary panel
	public GameObject SummaryScrMoreGamesButton;
	
	/// <summary>
	/// Static, so it keeps counting across reloads of the menu scene; Awake adds one each time the
	/// menu opens with ShowSummary set.
	/// </summary>
	static int _gameOverCounter = 0;
	
	public GameObject TextObject;
	public UILabel InfoLabel;
	
	List<GameObject> Medals;						//medale panel
	public Transform MedalRoot;
								
	List<GameObject> SummaryMedals;				//medale summary
	public Transform SummaryMedalRoot;
	
	/// <summary>
	/// Starts as Close. ChangePanel stores the requested type here only when a panel ends up shown,
	/// and resets it to Close otherwise.
	/// </summary>
	EPanelType _activePanelType = EPanelType.Close;
  	
	/// <summary>
	/// Holds one step of Back history. The four shop panels are never stored here, so Back from a
	/// shop returns to the panel opened before it.
	/// </summary>
	GameObject _previousPanel;	
	GameObject _activePanel;			
	GameObject _activeButton;									
	//summary screen variables
	public static bool ShowSummary = false;
	public static bool OpenMysteryCardPanel;
	public GameObject AudioPrefab;
	
	//chage amount label
	public UILabel ChargeAmount;
	
	public static bool IsAudioInit = false;
	
	
	//chargem panel
	public ModalYesNo ModalWindow;
	
	/// <summary>
	/// Static backing fields let the video button states outlive a reload of the menu scene, while
	/// the properties give inspector and instance access.
	/// </summary>
	static bool _dailyVideoButtonEnabled = true;
	static bool _sponsoredVideoButtonEnabled = true;
	static bool _moreGamesVideoButtonEnabled = true;
	public bool DailyVideoButtonEnabled 	{ get { return _dailyVideoButtonEnabled; }
											  set { _dailyVideoButtonEnabled = value; }
											}
	public bool SponsoredVideoButtonEnabled { get { return _sponsoredVideoButtonEnabled; }
											  set { _sponsoredVideoButtonEnabled = value; }
											}
	public bool MoreGamesVideoButtonEnabled { get { return _moreGamesVideoButtonEnabled; }
											  set { _moreGamesVideoButtonEnabled = value; }
											}
	
	public GameObject DailyPrizeWindow;
	public UILabel DailyPrizeLabel;
	public TweenPosition DailyPrizeTween;
	public TweenAlpha DailyPrizeTweenAlpha;
	
	//daily prize icons
	public UISprite DailyVideoButton;
	public UISprite SponsoredVideoButton;
	public UISprite MoreGamesVideoButton;
	
	public GameObject InventoryCuntObject;
	public UILabel InventoryCountLabel;
	
	/// <summary>
	/// Static cache of the scene's lightmaps: OnDestroy fills it and the next Awake assigns it back
	/// to LightmapSettings.
	/// </summary>
	public static LightmapData[] _lightmapsData;
	
	static GameObject points;
	
	bool _lockBack;
	//-----------------------------------------------------------------------
	void Awake() 
	{
		// User data must be loaded before SFXVolume and the other UserData values below are read.
		UserData.Load();
		AudioListener.volume = UserData.SFXVolume;
		//load lightmaps when gamescene is loaded
		if (_lightmapsData != null) LightmapSettings.lightmaps = _lightmapsData;
		// The audio object is created only once per run, because IsAudioInit is static. Resetting
		// its name drops the "(Clone)" suffix that Instantiate adds.
		if (!IsAudioInit)
		{
			GameObject prefab = Instantiate(AudioPrefab) as GameObject;
			prefab.name = AudioPrefab.name;
			IsAudioInit = true;
		}
			
		// ShowSummary is set before the menu scene is reloaded after a game. It is consumed here
		// and cleared below, so a later plain menu load opens no panel.
		if (ShowSummary == true)
		{
			_gameOverCounter++;
			
			MoreGamesVideoButtonEnabled = _moreGamesVideoButtonEnabled;
			SponsoredVideoButtonEnabled = _sponsoredVideoButtonEnabled;
			DailyVideoButtonEnabled = _dailyVideoButtonEnabled;
			
			if (OpenMysteryCardPanel)
			{
				OnMysteryCardsPanel();
			}
			else
			{
				OnSummaryPanel();
			}
			
		}
		
		ShowSummary = false;
		
		TextObject.SetActive(false);
	}
	//-----------------------------------------------------------------------
	void Start()
	{
		Application.targetFrameRate = 60;
		
		Util.CheckIfUniqueObject(typeof(MenuManager));
		
		UserData.firstTime = false;
		
		//init medals
		Medals = new List<GameObject>();
		// Medals sit two levels deep: each child of MedalRoot is a group and each grandchild a
		// medal, all collected in order and hidden. For example, with two groups of three medals
		// and coinLevel 4, the second medal of the second group is shown. coinLevel must be below
		// the total medal count.
		foreach (Transform parent in MedalRoot)
		{
			foreach (Transform child in parent)
			{
				Medals.Add(child.gameObject);
				child.gameObject.SetActive(false);
			}
		}
		Medals[UserData.coinLevel].SetActive(true);
		
		SummaryMedals = new List<GameObject>();
		
		ChargeAmount.text = UserData.GetItemLevel(EItemType.EIT_IMMORTAL).ToString();
		
		// Only the day of the month is stored and compared, so any change of that number, such as
		// 31 to 1, counts as a new day and opens the prize window.
		if (UserData.DailyPrizeDay != DateTime.Now.Day)
		{
			UserData.DailyPrizeDay = DateTime.Now.Day;
			OnDailyPrizeWindow("New Day Has Come, Collect Your Reward!");
		}
		
		Audio.Instance.MuteSFX(false);
		Audio.Instance.MuteBGS(false);
		
		
		// Persists firstTime and any new DailyPrizeDay set above.
		UserData.Save();
		
		
		
		// First post so that the user is on the facebook leader boards even if they dont play and just browse the casual collector leader board;
		if (FB.IsLoggedIn == false)
		{
   			FacebookController.PostScore(UserData.globalPoints);
		}
		//---------------------------------------------------------
		SingletonBehaviour<FacebookController>.Instance.FBInit(false);
		
		
	}
	
	//-----------------------------------------------------------------------
	void Update()
	{
		
	}
	
	//-----------------------------------------------------------------------
	void OnDestroy()
	{
		// The cache is reallocated only when it is null or shorter than the current lightmap list.
		// Otherwise it is reused and only its first Length entries are overwritten.
		if (_lightmapsData == null || _lightmapsData.Length<LightmapSettings.lightmaps.Length)
			_lightmapsData = new LightmapData[LightmapSettings.lightmaps.Length];
		
		for (int i = 0; i < LightmapSettings.lightmaps.Length; i++)
		{
			_lightmapsData[i] = LightmapSettings.lightmaps[i];
		}
	}

	
	/// <summary>
	/// Cancelling the pending hide first keeps an older timer from hiding the new text early. The
	/// text is then hidden after one second by calling HideInfoText by name, so that method name
	/// must not change.
	/// </summary>
	public static void SetText(string text)
	{
		SingletonBehaviour<MenuManager>.Instance.CancelInvoke("HideInfoText");
		SingletonBehaviour<MenuManager>.Instance.InfoLabel.text = text;
		SingletonBehaviour<MenuManager>.Instance.TextObject.SetActive(true);
		SingletonBehaviour<MenuManager>.Instance.Invoke("HideInfoText", 1f);
	}
	/// <summary>
	/// Same as SetText but with no timer: the text stays until HideInfoText or SetText hides it.
	/// </summary>
	public static void ShowInfoText(string text)
	{
		SingletonBehaviour<MenuManager>.Instance.CancelInvoke("HideInfoText");
		SingletonBehaviour<MenuManager>.Instance.InfoLabel.text = text;
		SingletonBehaviour<MenuManager>.Instance.TextObject.SetActive(true);
		
	}
	
	public void HideInfoText()
	{
		TextObject.SetActive(false);
	}
	
	#region points
	/// <summary>
	/// Clones the DynamiTexts template at a world position under the template's parent. It then
	/// copies the template's local z onto the clone, so the clone keeps the template's depth while
	/// x and y follow the given position.
	/// </summary>
	public static GameObject GetPointsObject(Vector3 position)
	{
		GameObject go = Instantiate(SingletonBehaviour<MenuManager>.Instance.DynamiTexts, position, SingletonBehaviour<MenuManager>.Instance.DynamiTexts.transform.rotation) as GameObject;
		go.transform.parent = SingletonBehaviour<MenuManager>.Instance.DynamiTexts.transform.parent;
		Vector3 position1 = go.transform.localPosition;
		position1.z = SingletonBehaviour<MenuManager>.Instance.DynamiTexts.transform.localPosition.z;
		go.transform.localPosition = position1;
		return go;
	} 
	#endregion
	//-------------------------
	public void StartRun()
	{
		// Lives are 2 plus the energy upgrade level, and rage is that number times 100. For
		// example, level 3 gives 5 lives, full life and rage 500.
		SingletonBehaviour<CharacterManager>.Instance.MaxLife = 2 + UserData.upgradeLevel_energy;
		SingletonBehaviour<CharacterManager>.Instance.Life = SingletonBehaviour<CharacterManager>.Instance.MaxLife;
		SingletonBehaviour<CharacterManager>.Instance.SetRage((2 + UserData.upgradeLevel_energy)*100);
		
		SingletonBehaviour<CharacterManager>.Instance.MultiplierTime = SingletonBehaviour<CharacterManager>.Instance.BaseMultiplierTime + SingletonBehaviour<CharacterManager>.Instance.BaseMultiplierPerLevel * UserData.upgradeLevel_multiplier;
		
		// The hearts are set after Life, so the HUD shows the value just set.
		SingletonBehaviour<NGuiHud>.Instance.SetHearts(
		SingletonBehaviour<CharacterManager>.Instance.Life);
		
	    // The game run starts only after all character stats above are in place.
	    SingletonBehaviour<GameManager>.Instance.StartRun();
		
		
	}
	
	#region Panels
	//----------------------------------------------------------------
	public void OnShopCoinsPanel()
	{
		ChangePanel(EPanelType.ShopCoins);
	}
			
	//----------------------------------------------------------------
	public void OnShopDiamondsPanel()
	{
		ChangePanel(EPanelType.ShopDiamonds);
	}
	
	//----------------------------------------------------------------
	public void OnShopItemsPanel()
	{
		ChangePanel(EPanelType.ShopItems);
	}
		
	//----------------------------------------------------------------
	public void OnShopUpgradesPanel()
	{
		ChangePanel(EPanelType.ShopUpgrades);
	}
	
	//----------------------------------------------------------------
	public void OnDailyPanel()
	{
		ChangePanel(EPanelType.DailyChallange);
	}
	
	//----------------------------------------------------------------
	public void OnMissionsPanel()
	{
		ChangePanel(EPanelType.Missions);
	}
	
	//----------------------------------------------------------------
	public void OnHowToPlayPanel()
	{
		
	}
	
	//----------------------------------------------------------------
	public void OnSettingsPanel()
	{
		ChangePanel(EPanelType.Settings);
	}
	
	//----------------------------------------------------------------
	public void OnSummaryPanel()
	{
		ChangePanel(EPanelType.Summary);
		SingletonBehaviour<SummaryScreenMgr>.Instance.StartSummary();
	}
	
	//----------------------------------------------------------------
	public void OnHeroPanel()
	{
		ChangePanel(EPanelType.Hero);
		
	}
	//----------------------------------------------------------------
	public void OnMapPanel()
	{
		ChangePanel(EPanelType.Map);
	}
	
	//----------------------------------------------------------------
	public void OnMysteryBoxPanel()
	{
		ChangePanel(EPanelType.MysteryBox);
	}
	
	//----------------------------------------------------------------
	public void OnLeaderBoardsPanel()
	{
		ChangePanel(EPanelType.LeaderBoards);
		FacebookController.RepositionPanel();
		
	}
	//----------------------------------------------------------------
	public void OnCollectableSettings()
	{
		ChangePanel(EPanelType.CollectableSettings);
	}
	//----------------------------------------------------------------
	public void OnFBDebugPanel()
	{
	}
	//----------------------------------------------------------------
	public void OnFreeCoinsPanel()
	{
		ChangePanel(EPanelType.FreeCoins);
	}
	
	//----------------------------------------------------------------
	public void OnRecordsPanel()
	{
		ChangePanel(EPanelType.Records);
	}
	//----------------------------------------------------------------
	public void OnMorePanel()
	{
		ChangePanel(EPanelType.More);
	}
	
	//----------------------------------------------------------------
	void ChangePanel(EPanelType panelType)
	{
		//---------------
		if (_activePanelType != EPanelType.Close && _activePanelType == panelType && panelType != EPanelType.Previous)
		{
			return;
		}
		
		if (_activePanel != null)
		{
			_activePanel.SetActive(false);
		
			// The panel being left becomes the Back target unless this call is Back itself or the
			// panel is a shop tab.
			if (panelType != EPanelType.Previous 
				&& _activePanel != ShopCoinsPanel
				&& _activePanel != ShopDiamondsPanel
				&& _activePanel != ShopItemsPanel
				&& _activePanel != ShopUpgradesPanel
			)
			{
				_previousPanel = _activePanel;
			}
			// Leaving collectable settings or the hero panel turns off the close hero camera. The
			// Hero and Previous cases turn it back on when needed.
			if (_activePanel == CollectableSettingsPanel && panelType != EPanelType.CollectableSettings)
			{
				SingletonBehaviour<MenuCharacters>.Instance.EnableCloseHeroCamera(false);
			}
			if (_activePanel == HeroPanel)
			{
				SingletonBehaviour<MenuCharacters>.Instance.EnableCloseHeroCamera(false);
			}
			
		}
		
		switch (panelType)
		{
			case EPanelType.More:
				// This branch runs only when More is shown but was reached some other way than a
				// direct More request, for example through Previous, which records the type as
				// Previous. It then closes More and keeps it as the Back target. Otherwise More
				// opens with the background hidden and no Back target.
				if (MorePanel == _activePanel)
				{
					MorePanel.SetActive(false);
					_activePanel = null;
					_previousPanel = MorePanel;
				}
				else
				{
					BackgroundPanel.SetActive(false);
					_activePanel = MorePanel;
					_previousPanel = null;
				}
				break;
			case EPanelType.Hero:
				
				BackgroundPanel.SetActive(false);
				
				// Like More, the hero panel shows without the background, and its camera is
				// enabled only when the panel is being opened.
				if (HeroPanel == _activePanel)
				{
					_activePanel = null;
				}
				else
				{
					SingletonBehaviour<MenuCharacters>.Instance.EnableCloseHeroCamera(true);
					_activePanel = HeroPanel;
				}
				
				break;
			// Each shop tab turns on the background and the shared tab strip. The strip is hidden
			// again below for any other panel.
			case EPanelType.ShopCoins :
				if (BackgroundPanel.activeSelf == false) BackgroundPanel.SetActive(true);
				ShopTabsPanel.SetActive(true);
				_activePanel = ShopCoinsPanel;
				break;
			case EPanelType.ShopDiamonds:
				if (BackgroundPanel.activeSelf == false) BackgroundPanel.SetActive(true);
				ShopTabsPanel.SetActive(true);
				_activePanel = ShopDiamondsPanel;
				break;
			case EPanelType.ShopItems:
				if (BackgroundPanel.activeSelf == false) BackgroundPanel.SetActive(true);
				ShopTabsPanel.SetActive(true);
				_activePanel = ShopItemsPanel;
				break;
			case EPanelType.ShopUpgrades:
				if (BackgroundPanel.activeSelf == false) BackgroundPanel.SetActive(true);
				ShopTabsPanel.SetActive(true);
				_activePanel = ShopUpgradesPanel;
				break;
			case EPanelType.CollectableSettings:
				SingletonBehaviour<SmoothFollow>.Instance.SetCameraTarget(SmoothFollow.ECameraTarget.MenuBanner);
				_activePanel = CollectableSettingsPanel;
				break;
			case EPanelType.Missions:
				if (BackgroundPanel.activeSelf == false) BackgroundPanel.SetActive(true);
				_activePanel = MissionsPanel;
				break;
			case EPanelType.DailyChallange:
				_activePanel = DailyPanel;
				break;
			case EPanelType.MysteryBox:
				
				_activePanel = MysteryBoxPanel;
				break;
			case EPanelType.LeaderBoards:
				if (BackgroundPanel.activeSelf == false) BackgroundPanel.SetActive(true);
				_activePanel = LeaderBoardsPanel;
				break;
			case EPanelType.Map:
				if (BackgroundPanel.activeSelf == false) BackgroundPanel.SetActive(true);
				_activePanel = MapPanel;
				break;
			case EPanelType.Settings:
				if (BackgroundPanel.activeSelf == false) BackgroundPanel.SetActive(true);
				_activePanel = SettingsPanel;
				break;
			case EPanelType.Summary:
				_activePanel = SummaryPanel;
				// The summary always turns the background on, even when it is already active.
				BackgroundPanel.SetActive(true);
				break;
			case EPanelType.Records:
				if (BackgroundPanel.activeSelf == false) BackgroundPanel.SetActive(true);
				_activePanel = RecordsPanel;
				break;	
			case EPanelType.FreeCoins:
				if (BackgroundPanel.activeSelf == false) BackgroundPanel.SetActive(true);
				_activePanel = FreeCoinsPanel;
				break;
				
			case EPanelType.Previous:	
				// With no Back target, Back closes everything.
				if (_previousPanel == null)
				{	
					BackgroundPanel.SetActive(false);
					_activePanel = null;
				}
				else
				{
					Debug.Log("Back: " + _previousPanel.name);
					
					if (_previousPanel == HeroPanel)
					{
						SingletonBehaviour<MenuCharacters>.Instance.EnableCloseHeroCamera(true);
						
					}
					// Hero and More show without the background. Going back from the hero panel to
					// any other panel turns the background on again.
					if (_previousPanel == HeroPanel || _previousPanel == MorePanel)
					{
						BackgroundPanel.SetActive(false);
					}
					else if (_activePanel == HeroPanel)
					{
						BackgroundPanel.SetActive(true);
					}
				
					_activePanel = _previousPanel;
					// History is only one step deep: after going back, the target is cleared, so a
					// second Back closes all panels.
					_previousPanel = null;
				}
				
				
						
				break;
			case EPanelType.Close:
				// Before closing, previewed hero weapon and skin, or the previewed banner, are
				// reset to their saved state.
				if (_activePanel == HeroPanel)
				{
					SingletonBehaviour<MenuCharacters>.Instance.ResetWeapon();
					SingletonBehaviour<MenuCharacters>.Instance.ResetSkin();
				}
				else if (_activePanel == CollectableSettingsPanel)
				{
					SingletonBehaviour<MenuCharacters>.Instance.ResetBanner();
				}
				
				BackgroundPanel.SetActive(false);
				_activePanel = null;
				_previousPanel = null;
				if (!StaticMenuPanel.activeSelf) StaticMenuPanel.SetActive(true);
				break;
		}
		//tabs
		if (_activePanel != ShopCoinsPanel 
			&& _activePanel != ShopDiamondsPanel
			&& _activePanel != ShopItemsPanel
			&& _activePanel != ShopUpgradesPanel)
		{
			ShopTabsPanel.SetActive(false);
		}
		
		// The static menu hides behind every panel except More, which shows alongside it.
		if (_activePanel != null)
		{
			if (StaticMenuPanel.activeSelf && _activePanel != MorePanel)
			{
				StaticMenuPanel.SetActive(false);
			}
			else if (_activePanel == MorePanel) 
			{
				StaticMenuPanel.SetActive(true);
			}
			_activePanel.SetActive(true);
			// The requested type is stored, not the type of the panel shown, so after Previous the
			// recorded type is Previous.
			_activePanelType = panelType;
		}
		else
		{
			_activePanelType = EPanelType.Close;
			if (!StaticMenuPanel.activeSelf || _activePanel == MorePanel) 
			{
			 	StaticMenuPanel.SetActive(true);
			}
		}
		
			 
	}
	//---
	public void OnPreviousPanel()
	{
		ChangePanel(EPanelType.Previous);
		
	}
	//-----------------------------------------------------------------
	public void OnClosePanel()
	{
		ChangePanel(EPanelType.Close);
	
	}
	
	//-----------------------------------------------------------------
	public void OnMysteryCardsPanel()
	{
		
		ChangePanel(EPanelType.MysteryBox);
		SingletonBehaviour<MysteryCardsManager>.Instance.OnOpenPanel();
	}
	
	//-----------------------------------------------------------------
	public void OnCloseMysteryCardsPanel()
	{
		if (OpenMysteryCardPanel)
		{
			OpenMysteryCardPanel = false;
			OnSummaryPanel();	
		}
	}
	
	//-----------------------------------------------------------------
	public void OnNoPanel()
	{
		// Hides panels directly without touching _activePanelType or _previousPanel, so the next
		// ChangePanel still sees the old type and Back target.
		ShopCoinsPanel.SetActive(false);
		ShopDiamondsPanel.SetActive(false);
		ShopItemsPanel.SetActive(false);
		ShopUpgradesPanel.SetActive(false);
		MissionsPanel.SetActive(false);
		DailyPanel.SetActive(false);
		SettingsPanel.SetActive(false);
		HowToPlayPanel.SetActive(false);
		HeroPanel.SetActive(false);
		SummaryPanel.SetActive(false);
		BackgroundPanel.SetActive(false);
		MysteryBoxPanel.SetActive(false);
		LeaderBoardsPanel.SetActive(false);
		FBDebugPanel.SetActive(false);
		MapPanel.SetActive(false);
		ShopTabsPanel.SetActive(false);
		_activePanel = null;
	}
	#endregion
	
	#region additional buttons
	//-----------------------------------------------------------------
	public void OnMoreGames()
	{
		AdsController.ShowMoreApps();
	}
	//-----------------------------------------------------------------
	public void OnAdCoinsVungle()
	{
		AdsController.VungleShowVideo();
	}
	//-----------------------------------------------------------------
	public void OnAdCoinsADColony()
	{
		AdsController.PlayButtonVideo();
	}
	//-----------------------------------------------------------------
	public void OnAdCoinsChartBoost()
	{
		AdsController.ShowMoreAppsForCoins();
	}
	#endregion

	/*------------------------------------------------------------------------------/
	/ OPEN DAILY MODAL WINDOW FOR PRIZEGIVING
	/------------------------------------------------------------------------------*/
	public void OnDailyPrizeWindow(string prizeText)
	{
		// Both tweens are rewound to factor 0 and sampled, so the window starts from the tweens'
		// start state each time it opens. The alpha tween is sampled with the position tween's
		// factor, and both are 0 here.
		DailyPrizeTween.tweenFactor = 0f;
		DailyPrizeTween.Sample(DailyPrizeTween.tweenFactor, true);
		
		DailyPrizeTweenAlpha.tweenFactor = 0f;
		DailyPrizeTweenAlpha.Sample(DailyPrizeTween.tweenFactor, true);
		
		DailyPrizeLabel.text = prizeText;
		DailyPrizeWindow.SetActive(true);
	}
	
	/*------------------------------------------------------------------------------/
	/ DAILY COLLECT BUTTON PRESS
	/------------------------------------------------------------------------------*/
	public void OnDailyPrizeCollect()
	{
		// The prize handed to ChestManager is identified by the name of the tween's GameObject.
		ChestManager.AddItem(DailyPrizeTween.gameObject.name);
		DailyPrizeWindow.SetActive(false);
	}
	
	/*------------------------------------------------------------------------------/
	/ SHOW FREE COINS PANEL POPUP
	/------------------------------------------------------------------------------*/
	public void ShowPopupMoreCoins(int coinsNeed)
	{
		PopupBackground.SetActive(true);
		PopupMoreCoins.SetActive(true);
		PopupMoreCoinsLabel.text = "You need " + coinsNeed + " gold\nto buy this item";
	}
	public void HidePopupMoreCoins()
	{
		PopupBackground.SetActive(false);
		PopupMoreCoins.SetActive(false);	
	}
	
	/*------------------------------------------------------------------------------/
	/ SHOW POPUP FOR MORE DIAMONDS
	/------------------------------------------------------------------------------*/
	public void ShowPopupMoreDiamonds(int diamonds)
	{
		PopupBackground.SetActive(true);
		PopupMoreDiamonds.SetActive(true);
		PopupMoreDiamondsLabel.text = "You need " + diamonds + "\ndiamonds to buy\nthis item";
	}
	public void HidePopupMoreDiamonds()
	{
		PopupBackground.SetActive(false);
		PopupMoreDiamonds.SetActive(false);	
	}
	
	/*------------------------------------------------------------------------------/
	/ UPDATE DIAMONDS
	/------------------------------------------------------------------------------*/
	public static bool  UpdateDiamonds(int diamonds)
	{
		// diamonds is a signed change, and a negative value spends. For example, with 30 owned and
		// -50 passed, newD is -20: nothing is saved, the popup asks for 20 more and the method
		// returns false. The balance is kept in upgradeLevel_diamonds.
		int upgradesDiamonds = UserData.upgradeLevel_diamonds;
		int newD = upgradesDiamonds + diamonds;
		
		if (newD >= 0)
		{
			UserData.upgradeLevel_diamonds = newD;
			UserData.Save();
			return true;
		}	
		else
		{
			SingletonBehaviour<MenuManager>.Instance.ShowPopupMoreDiamonds(-newD);
			return false;
		}
	}
	
	/*------------------------------------------------------------------------------/
	/ UPDATE GOLD
	/------------------------------------------------------------------------------*/
	public static bool UpdateCoins(int coins)
	{
		// Same rule as UpdateDiamonds for gold. For example, 100 owned and -40 passed leaves 60
		// and saves, while -150 shows "You need 50 gold" and returns false.
		int Mycoins = UserData.coins;
		int newD = Mycoins + coins;
		
		if (newD >= 0)
		{
			UserData.coins = newD;
			UserData.Save();
			return true;
		}	
		else
		{
			SingletonBehaviour<MenuManager>.Instance.ShowPopupMoreCoins(-newD);
			return false;
		}
	}
	
#region FB INIT 
	public void OnFacebookConnect() //called when click on fb button
	{
		SingletonBehaviour<FacebookController>.Instance.FBInit(true);
	}
#endregion
	//----------------------------------------------------------------
	void InitPanelList()
	{
	}
	
	[ContextMenu("SeparatePanels")]
	public void SeparatePanels()
	{
	}
	
	
	/*------------------------------------------------------------------------------/
	/ UPDATE INVENTORY COUNT
	/------------------------------------------------------------------------------*/
	public void UpdateInventoryCount(int count)
	{
		// A count of zero or less hides the inventory badge instead of showing "0".
		if (count > 0)
		{
			InventoryCuntObject.SetActive(true);
			InventoryCountLabel.text = count.ToString(); 
		}
		else
		{
			InventoryCuntObject.SetActive(false);
		}
	}
	
	/*------------------------------------------------------------------------------/
	/ OnQuit / OnPause / 
	/------------------------------------------------------------------------------*/
	
	public void OnApplicationQuit()
	{
		UserData.Save();
		ChestManager.OnSave();
	}
	
	public void OnApplicationPause(bool pause)
	{
		// Progress is saved on pause as well as on quit, because a paused mobile app can be closed
		// without a quit call.
		if (pause)
		{
			Debug.Log("OnApplicationPause");
			UserData.Save();
			ChestManager.OnSave();
		}
		else
		{
			Debug.Log("OnApplicationResume");
		}
	}
	
	public void OnModalQuit()
	{
		// The modal calls OnQuitChoice with the player's answer, and only a yes quits.
		ModalWindow.ShowWindow("Are you scared?", OnQuitChoice);
	}
	
	void OnQuitChoice(bool yes)
	{
		if (yes)
		{
			Application.Quit();
		}
	}

	// end of class
}
