/*
 * Drives the hero menu. It lets the player cycle through character prefabs, male and female skins,
 * weapons and banner themes, shows their names, prices and lock state, and buys them with coins,
 * parts or diamonds. What is being browsed lives in characterIndex, _maleSkin, _femaleSkin,
 * CharacterManager.ChosenWeapon and BanerMesh.ThemeId. The saved UserData choice is overwritten
 * only when the browsed item is unlocked, so looking at a locked item leaves the saved choice as
 * it was. Awake copies the saved choices into that state, and Start then builds the character,
 * skin, weapon and banner views. Most handlers end in SetSkin, SetWeapon or UpdateBannerStats, and
 * every male/female branch depends on the spawned character being named "Male".
 */
using UnityEngine;
using System;
using System.Globalization;

/// <summary>
/// A singleton reached through SingletonBehaviour&lt;MenuCharacters&gt;.Instance; Buy and
/// OnBuyBanner read their own prices back through that instance rather than through this.
/// </summary>
public class MenuCharacters : SingletonBehaviour<MenuCharacters>
{
	public GameObject[] Characters;
	/// <summary>
	/// Indexed by UserData.chosenCharacterIndex in Buy, so it needs at least as many entries as
	/// Characters; a negative entry marks a character that cannot be bought with coins.
	/// </summary>
	public int[] CharactersPrice;


	public UILabel RoboNameText;
	public GameObject jetPack;
	public GameObject motor;
	public MeshRenderer[] Dots;

	public string[] CharacterNames = new string[] {"Robo Pop","Girl Robo", "Fatty Robo", "Military Robo", "Ninja Robo", "Football Robo" };
	
	public float characterSize = 1.0f;
	public string idleAnimationName = "run";
	public float animationSpeed = 1.5f;
	
	/// <summary>
	/// Kept in the range 0 to Characters.Length - 1 by the wrap-around in Next and Previous.
	/// </summary>
	public int characterIndex;
	
	public Transform MenuCharacterParent;
	public ParticleSystem PuffEffect;
	public GameObject chosenCharater;

	public Material MaleMaterial;
	public Texture[] MaleSkins;
	/// <summary>
	/// Indexes both the MaleSkins textures and the MaleSkin shop entries; the browse handlers clamp
	/// it against MaleSkins.Length, so MaleSkin needs at least as many entries as MaleSkins.
	/// </summary>
	private int _maleSkin;

	public Material FemaleMaterial;
	public Texture[] FemaleSkins;
	/// <summary>
	/// Same rule as _maleSkin, applied to FemaleSkins and FemaleSkin.
	/// </summary>
	private int _femaleSkin;

	public UILabel SkinNameLabel;
	public UILabel SkinLockLabel;

	
	public UILabel WeaponNameLabel;
	public UILabel WeaponLockLabel;
	public UISprite WeaponDamageProgress;
	public UISprite WeaponAttackSpeedProgress;

	public UISprite WeaponReloadSpeedProgress;
	public UISprite WeaponMagazineProgress;

	public UIScrollBar WeaponScroll;
	public UIScrollBar SkinScroll;
	public GameObject BannerIcon;

	/// <summary>
	/// Set by ChooseCharacter from the spawned character's name; it picks which skin index, price
	/// and unlock flag the buy and price code use.
	/// </summary>
	private bool IsFemaleChosen = true;
	
	/// <summary>
	/// Checks the skin currently being browsed for the active gender, not the saved one.
	/// </summary>
	public bool IsSkinUnlocked
	{
		get
		{
			return IsFemaleChosen ? UserData.IsSkinUnlocked(_femaleSkin, true) : UserData.IsSkinUnlocked(_maleSkin, false);
		}
	}
	
	public bool IsWeaponUnlocked
	{
		// Refers to the weapon CharacterManager is currently showing, which may be locked while
		// the player browses.
		get { return UserData.IsWeaponUnlocked(SingletonBehaviour<CharacterManager>.Instance.ChosenWeapon); }
	}
	
	/// <summary>
	/// One shop entry. When PartType is Coins, Price is a coin cost; for any other type, Price is
	/// the number of parts of that type needed, and any shortfall can be covered with diamonds.
	/// </summary>
	[Serializable]
	public class CharacterItem
	{
		public string Name;
		public UserData.EPartsType PartType;
		public int Price;
	}
	
	public CharacterItem[] MaleSkin;
	public CharacterItem[] FemaleSkin;
	public CharacterItem[] Weapon;
	
	private string currentAnimation = string.Empty;

	private Animator chosenCharacterItemAnimator;
	/// <summary>
	/// Static so it can be read without an instance; ChooseCharacter sets it just before calling
	/// CharacterManager.SetCharacter.
	/// </summary>
	public static GameObject chosenPrefab;
	/// <summary>
	/// Runs before Start, so ChooseCharacter and SetSkin in Start already see the saved indices;
	/// CharacterManager.Instance must be reachable at this point.
	/// </summary>
	private void Awake()
	{
		characterIndex = UserData.chosenCharacterIndex;
		_maleSkin = UserData.MaleChosenSkin;
		_femaleSkin = UserData.FemaleChosenSkin;
		SingletonBehaviour<CharacterManager>.Instance.ChosenWeapon = UserData.ChosenWeapon;
	}

    public int MaxWeaponParts = 32;
    public int MaxMaleSkinParts = 32;
    public int MaxFemaleSkinParts = 32;
    /// <summary>
    /// Parts needed to unlock the next banner; UpdateBannerStats and OnBuyBanner price each missing
    /// part at 100 coins.
    /// </summary>
    public int MaxBannerParts = 20;
	public AGUIPlayTween MaleTween;
	public AGUIPlayTween FemaleTween;
	private int boostCounter;



	// Use this for initialization
	void Start ()
	{	
		// ChooseCharacter has to come first, because it spawns the character whose name SetSkin
		// and EnableCloseHeroCamera test.
		ChooseCharacter();
		SetSkin();
		SetWeapon();
		chosenCharater = SingletonBehaviour<CharacterManager>.Instance.chosenCharacter;
		// Paired with the unsubscribe in OnDestroy, so the static event never keeps calling this
		// component after it is destroyed.
		UserData.OnDataChange += InfoChanged;
		InfoChanged();
		currentAnimation = idleAnimationName;
		// Builds the skin preview grids only when the male grid is still empty.
		CharacterItemInit();

		ConnectBannerCollorPickEvents();
		// ResetBanner restores the saved theme id, and SetDefaultBannerColor then restores the
		// saved colours onto BanerMesh.
		ResetBanner();
		SetDefaultBannerColor();
	}

	/// <summary>
	/// Parses UserData.BannerCollors as eight floats. For example, "1,0,0,1,0,0,1,1" gives an
	/// opaque red main colour and an opaque blue theme colour. With fewer than eight fields it logs
	/// an error and leaves BanerMesh as it was; fields after the eighth are ignored, and a field
	/// that is not a number makes float.Parse throw.
	/// </summary>
	private void SetDefaultBannerColor()
	{
		var cc = UserData.BannerCollors.Split(',');
		if (cc.Length < 8)
		{
			Debug.LogError("Bad Collor Split");
			return;
		}
		
		SingletonBehaviour<BanerMesh>.Instance.mainColor = new Color(float.Parse(cc[0], CultureInfo.InvariantCulture),float.Parse(cc[1], CultureInfo.InvariantCulture),float.Parse(cc[2], CultureInfo.InvariantCulture),float.Parse(cc[3], CultureInfo.InvariantCulture));
		SingletonBehaviour<BanerMesh>.Instance.themeColor = new Color(float.Parse(cc[4], CultureInfo.InvariantCulture),float.Parse(cc[5], CultureInfo.InvariantCulture),float.Parse(cc[6], CultureInfo.InvariantCulture),float.Parse(cc[7], CultureInfo.InvariantCulture));
		// Called only after both colours are set, so the banner is rebuilt once with the pair.
		SingletonBehaviour<BanerMesh>.Instance.SetBaner();
	}

	private void SaveDefaultBannerColor(Color main, Color theme)
	{
		// Example: main (1, 0.5, 0, 1) and theme (0, 0, 0, 1) are saved as "1,0.5,0,1,0,0,0,1".
		string data = string.Empty;
		// Stored as eight comma-separated floats, main RGBA then theme RGBA; SetDefaultBannerColor
		// reads them back by position, so the order and count must match on both sides. The
		// invariant culture keeps a decimal comma out of the list.
		data += string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3},", main.r, main.g, main.b, main.a);
		data += string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", theme.r, theme.g, theme.b, theme.a);
		
		UserData.BannerCollors = data;
	}

	void OnDisable()
	{
		// Stops any pending Invoke of JumpAnimation, so it cannot fire while this component is
		// disabled.
		CancelInvoke("JumpAnimation");
	}

	public void Next()
	{
		// Puts the outgoing character's browsed skin back to its saved skin before that character
		// is removed.
		ResetSkin();
		
		Destroy(chosenCharater);
		// Wraps around: with six prefabs, index 5 goes to 0.
		characterIndex = (characterIndex < Characters.Length - 1) ? characterIndex + 1 : 0;
		this.ChooseCharacter();
	}
	
	public void Previous()
	{
		Destroy(chosenCharater);
		// Wraps the other way: index 0 goes to Characters.Length - 1.
		characterIndex = (characterIndex > 0) ? characterIndex - 1 : Characters.Length - 1;
		this.ChooseCharacter();
	}

	public void ChooseCharacter()
	{
		chosenPrefab = Characters[characterIndex];
		// Saves the index whether or not the character is owned; Buy reads this saved index to
		// decide which character to price.
		UserData.chosenCharacterIndex = characterIndex;
		SingletonBehaviour<CharacterManager>.Instance.SetCharacter();
		chosenCharater = SingletonBehaviour<CharacterManager>.Instance.chosenCharacter;
		// Any name other than "Male" takes the female branch. Each branch shows the matching skin
		// grid, swaps the group numbers of the two tweens and replays both from their reset
		// positions.
		if(chosenCharater.name == "Male")
		{
			IsFemaleChosen = false;
			CharacterGrid.gameObject.SetActive(true);
			CharacterGridFemale.gameObject.SetActive(false);

			MaleTween.ResetPosition();
			MaleTween.group = 1;
			MaleTween.PlayTweens(true);

			FemaleTween.ResetPosition();
			FemaleTween.group = 0;
			FemaleTween.PlayTweens(true);
		}

		else
		{
			IsFemaleChosen = true;
			CharacterGrid.gameObject.SetActive(false);
			CharacterGridFemale.gameObject.SetActive(true);

			MaleTween.ResetPosition();
			MaleTween.group = 0;
			MaleTween.PlayTweens(true);

			FemaleTween.ResetPosition();
			FemaleTween.group = 1;
			FemaleTween.PlayTweens(true);
		}
        // Camera targets differ by gender, so the target is chosen again with the remembered
        // close-up setting.
        EnableCloseHeroCamera(closeCameraEnabled);
		SetSkin();
	}

	void OnDestroy()
	{
		UserData.OnDataChange -= InfoChanged;
	}
	
	public void InfoChanged()
	{
	}
	
	/// <summary>
	/// Goes through the cases in order. A negative price shows "Complete Missions". A price above
	/// the coin balance on an unowned character shows "Not Enough Coins". An owned character
	/// returns without a message. For example, with 500 coins and a price of 800 nothing is
	/// charged. A price of 0 always passes.
	/// </summary>
	public void Buy()
	{
		bool isOwned = UserData.IsCharacterOwned();
		int price = SingletonBehaviour<MenuCharacters>.Instance.CharactersPrice[UserData.chosenCharacterIndex];
		
		if (price > UserData.coins || price < 0 || isOwned)
		{
			if (price < 0)
			{
				MenuManager.SetText("Complete Missions");
			}
			else if (price > UserData.coins && !isOwned)
			{
				MenuManager.SetText("Not Enough Coins");
			}
			return;
		}
		
		// Coins are deducted before the character is marked owned, and both are persisted by the
		// single Save that follows.
		UserData.coins -= price;
		UserData.OwnCharacter();
		UserData.Save();
		
		SingletonBehaviour<MenuAchivments>.Instance.setAchivments();
	}
	
	/// <summary>
	/// Has three outcomes for an unowned skin. Coin items are paid from coins. Part items unlock
	/// when enough parts are held. Otherwise the player is asked to cover the shortfall, with
	/// OnCompleteSkin as the answer callback.
	/// </summary>
	public void OnBuySkin()
	{
		bool owned = IsSkinUnlocked;
		// Price and currency come from the skin being browsed for the active gender, as chosen by
		// IsFemaleChosen.
		int price = IsFemaleChosen ? FemaleSkin[_femaleSkin].Price : MaleSkin[_maleSkin].Price;
		UserData.EPartsType currency = IsFemaleChosen ? FemaleSkin[_femaleSkin].PartType : MaleSkin[_maleSkin].PartType;

		if (!owned)
		{
			if (currency == UserData.EPartsType.Coins)
			{
				if (price > UserData.coins)
				{
					MenuManager.SetText("Not Enough Coins");
					return;
				}
				UserData.coins -= price;

				UserData.UnlockSkin(IsFemaleChosen ? _femaleSkin : _maleSkin, IsFemaleChosen);
				UserData.Save();

				if (IsFemaleChosen)
				{
					UserData.FemaleChosenSkin = _femaleSkin;
				}
				else
				{
					UserData.MaleChosenSkin = _maleSkin;
				}
				
				UpdatePriceInfo();
                SingletonBehaviour<ScoreScript>.Instance.OnAchivment(Achievement.EAchivmentType.Item, true);
			}
            else
            {
                if (UserData.Parts.Get(currency) >= price)
                {
                    UserData.UnlockSkin(IsFemaleChosen ? _femaleSkin : _maleSkin, IsFemaleChosen);
                    UserData.Save();

                    if (IsFemaleChosen)
                    {
                        UserData.FemaleChosenSkin = _femaleSkin;
                    }
                    else
                    {
                        UserData.MaleChosenSkin = _maleSkin;
                    }

                    UpdatePriceInfo();

                    SingletonBehaviour<ScoreScript>.Instance.OnAchivment(Achievement.EAchivmentType.Item, true);
                }
                else
                {
                    // Example: with 7 parts held and a price of 10, the modal asks to use 3.
                    var completeParts = price - UserData.Parts.Get(currency);
                    SingletonBehaviour<MenuManager>.Instance.ModalWindow.ShowWindow("Use " + completeParts + "# to complete this Item?", OnCompleteSkin);
                    // The hero panel stays hidden while the modal is open; OnCompleteSkin shows it
                    // again.
                    SingletonBehaviour<MenuManager>.Instance.HeroPanel.SetActive(false);
                }
            }

		}
		else
		{
			MenuManager.SetText("Already Owned");
		}
	}

	/// <summary>
	/// Works like OnBuySkin but for the weapon CharacterManager is showing; on success it also
	/// saves that weapon as the chosen one and refreshes every achievement.
	/// </summary>
	public void OnBuyWeapon()
	{
		bool owned =  UserData.IsWeaponUnlocked(SingletonBehaviour<CharacterManager>.Instance.ChosenWeapon);
		int price = Weapon[SingletonBehaviour<CharacterManager>.Instance.ChosenWeapon].Price;
		UserData.EPartsType currency = Weapon[SingletonBehaviour<CharacterManager>.Instance.ChosenWeapon].PartType;
		
		if (!owned)
		{
			if (currency == UserData.EPartsType.Coins)
			{
				if (price > UserData.coins)
				{
					MenuManager.SetText("Not Enough Coins");
					return;
				}
				UserData.coins -= price;
				UserData.UnlockWeapon(SingletonBehaviour<CharacterManager>.Instance.ChosenWeapon);
				UserData.ChosenWeapon = SingletonBehaviour<CharacterManager>.Instance.ChosenWeapon;
				UserData.Save();
				SingletonBehaviour<MenuAchivments>.Instance.SetAllAchievements();

				UpdatePriceInfo();
                SingletonBehaviour<ScoreScript>.Instance.OnAchivment(Achievement.EAchivmentType.Item, true);
			}
            else
            {
                if (UserData.Parts.Get(currency) >= price)
                {
                    UserData.UnlockWeapon(SingletonBehaviour<CharacterManager>.Instance.ChosenWeapon);
                    UserData.ChosenWeapon = SingletonBehaviour<CharacterManager>.Instance.ChosenWeapon;
                    UserData.Save();
                    SingletonBehaviour<MenuAchivments>.Instance.SetAllAchievements();

                    UpdatePriceInfo();

                    SingletonBehaviour<ScoreScript>.Instance.OnAchivment(Achievement.EAchivmentType.Item, true);
                }
                else
                {
                    var completeParts = price - UserData.Parts.Get(currency);
                    // OnCompleteWeapon receives the player's answer to this modal.
                    SingletonBehaviour<MenuManager>.Instance.ModalWindow.ShowWindow("Use " + completeParts + "# to complete this Item?", OnCompleteWeapon);
                    SingletonBehaviour<MenuManager>.Instance.HeroPanel.SetActive(false);
                }
            }
		}
		else
		{
			MenuManager.SetText("Already Owned");
		}
	}

    /// <summary>
    /// Modal callback. The hero panel comes back whatever the answer. On confirm the shortfall is
    /// worked out again at that moment and paid from UserData.upgradeLevel_diamonds. For example, a
    /// shortfall of 3 with 1 diamond held calls ShowPopupMoreDiamonds(2).
    /// </summary>
    public void OnCompleteWeapon(bool complete)
    {
        SingletonBehaviour<MenuManager>.Instance.HeroPanel.SetActive(true);
		if (complete)
		{
			var price = Weapon[SingletonBehaviour<CharacterManager>.Instance.ChosenWeapon].Price;
			var  currency = Weapon[SingletonBehaviour<CharacterManager>.Instance.ChosenWeapon].PartType;
			
			var completeParts = price - UserData.Parts.Get(currency);

			if (completeParts <= UserData.upgradeLevel_diamonds)
			{
				UserData.UnlockWeapon(SingletonBehaviour<CharacterManager>.Instance.ChosenWeapon);
				UserData.ChosenWeapon = SingletonBehaviour<CharacterManager>.Instance.ChosenWeapon;
				UserData.Save();
				SingletonBehaviour<MenuAchivments>.Instance.SetAllAchievements();
				
				UpdatePriceInfo();

                // Diamonds are deducted after the unlock and saved by a second Save.
                UserData.upgradeLevel_diamonds -= completeParts;
                UserData.Save();
				
				SingletonBehaviour<ScoreScript>.Instance.OnAchivment(Achievement.EAchivmentType.Item, true);
			}
			else
			{
                SingletonBehaviour<MenuManager>.Instance.ShowPopupMoreDiamonds(completeParts - UserData.upgradeLevel_diamonds);
			}
		}
    }

    /// <summary>
    /// Same flow as OnCompleteWeapon, applied to the browsed skin of the active gender.
    /// </summary>
    public void OnCompleteSkin(bool complete)
    {
        SingletonBehaviour<MenuManager>.Instance.HeroPanel.SetActive(true);
		if (complete)
		{
            var price = IsFemaleChosen ? FemaleSkin[_femaleSkin].Price : MaleSkin[_maleSkin].Price;
            var currency = IsFemaleChosen ? FemaleSkin[_femaleSkin].PartType : MaleSkin[_maleSkin].PartType;

			var completeParts = price - UserData.Parts.Get(currency);
			if (completeParts <= UserData.upgradeLevel_diamonds)
			{
                UserData.UnlockSkin(IsFemaleChosen ? _femaleSkin : _maleSkin, IsFemaleChosen);
                UserData.Save();

                if (IsFemaleChosen)
                {
                    UserData.FemaleChosenSkin = _femaleSkin;
                }
                else
                {
                    UserData.MaleChosenSkin = _maleSkin;
                }

                UpdatePriceInfo();

                UserData.upgradeLevel_diamonds -= completeParts;
                UserData.Save();
				
				SingletonBehaviour<ScoreScript>.Instance.OnAchivment(Achievement.EAchivmentType.Item, true);
			}
			else
			{
                SingletonBehaviour<MenuManager>.Instance.ShowPopupMoreDiamonds(completeParts - UserData.upgradeLevel_diamonds);
			}
		}
    }
	
	/// <summary>
	/// CharacterManager moves the weapon index; the choice is saved only if the new weapon is
	/// unlocked.
	/// </summary>
	public void OnNextWeapon()
	{
		SingletonBehaviour<CharacterManager>.Instance.OnNextWeapon();
		if (UserData.IsWeaponUnlocked(SingletonBehaviour<CharacterManager>.Instance.ChosenWeapon))
		{
			UserData.ChosenWeapon = SingletonBehaviour<CharacterManager>.Instance.ChosenWeapon;
		}
		SetWeapon();
	}
	
	/// <summary>
	/// Discards weapon browsing by switching CharacterManager back to the saved weapon.
	/// </summary>
	public void ResetWeapon()
	{
		SingletonBehaviour<CharacterManager>.Instance.SwitchWeapon(UserData.ChosenWeapon);
		SingletonBehaviour<CharacterManager>.Instance.ChosenWeapon = UserData.ChosenWeapon;
		SetWeapon();
	}
	/// <summary>
	/// Scroll position and bar fills are computed from the weapon index itself. For index 3, the
	/// scroll is 3/11 ≈ 0.27, damage is (3+5)/14 ≈ 0.57 and attack speed is (1.5+4)/8.5 ≈ 0.65.
	/// </summary>
	private void SetWeapon()
	{
		WeaponScroll.value = SingletonBehaviour<CharacterManager>.Instance.ChosenWeapon / 11f;
		
		WeaponDamageProgress.fillAmount = (SingletonBehaviour<CharacterManager>.Instance.ChosenWeapon + 5) / 14f;
		WeaponAttackSpeedProgress.fillAmount = (SingletonBehaviour<CharacterManager>.Instance.ChosenWeapon * 0.5f + 4) / (float)(6 + 2.5f);
		
		string name = Weapon[SingletonBehaviour<CharacterManager>.Instance.ChosenWeapon].Name;
		WeaponNameLabel.text = name;
		
		UpdatePriceInfo();
	}
	
	/// <summary>
	/// Refreshes the weapon and skin lock labels together, so any change to either item can call
	/// this one method. A coin item shows, for example, "250 $". A part item shows held parts,
	/// required parts and the enum name, such as "7/10 " followed by the type. An unlocked item
	/// shows "Owned".
	/// </summary>
	private void UpdatePriceInfo()
	{
		var price = Weapon[SingletonBehaviour<CharacterManager>.Instance.ChosenWeapon].Price;
		var type = Weapon[SingletonBehaviour<CharacterManager>.Instance.ChosenWeapon].PartType;
		
		var text = string.Empty;
		
		if (type == UserData.EPartsType.Coins)
		{
			text = Weapon[SingletonBehaviour<CharacterManager>.Instance.ChosenWeapon].Price.ToString() + " $";
		}
		else
		{
			text = UserData.Parts.Get(type) + "/" + price + " " + type;
		}
		
		WeaponLockLabel.text = UserData.IsWeaponUnlocked(SingletonBehaviour<CharacterManager>.Instance.ChosenWeapon) ? "Owned" : text;
		
		// The variables are reused for the skin of the active gender.
		price = IsFemaleChosen ? FemaleSkin[_femaleSkin].Price : MaleSkin[_maleSkin].Price;
		type = IsFemaleChosen ? FemaleSkin[_femaleSkin].PartType : MaleSkin[_maleSkin].PartType;
		
		text = string.Empty;
		
		if (type == UserData.EPartsType.Coins)
		{
			text = price.ToString() + " $";
		}
		else
		{
			text = UserData.Parts.Get(type) + "/" + price + " " + type;
		}
		SkinLockLabel.text = IsSkinUnlocked ? "Owned" : text;
	}
	
	public void OnNextWeaponFocus()
	{
		SetWeapon();
	}

    public void OnPrevWeapon()
	{
		SingletonBehaviour<CharacterManager>.Instance.OnPrevWeapon();
		if (UserData.IsWeaponUnlocked(SingletonBehaviour<CharacterManager>.Instance.ChosenWeapon))
		{
			UserData.ChosenWeapon = SingletonBehaviour<CharacterManager>.Instance.ChosenWeapon;
		}
		SetWeapon();
	}
	
	/// <summary>
	/// Clamped, not wrapped: at skin 0 it stays at 0. The gender test uses the character's name,
	/// which ChooseCharacter also uses to set IsFemaleChosen.
	/// </summary>
	public void OnPrevSkin()
	{
		if (chosenCharater.name == "Male")
		{
			_maleSkin = Mathf.Clamp(_maleSkin - 1, 0, MaleSkins.Length - 1);
			
			if (UserData.IsSkinUnlocked(_maleSkin, false))
			{
				UserData.MaleChosenSkin = _maleSkin;
			}
		}
		else
		{
			_femaleSkin = Mathf.Clamp(_femaleSkin - 1, 0, FemaleSkins.Length - 1);

			if (UserData.IsSkinUnlocked(_femaleSkin, true))
			{
				UserData.FemaleChosenSkin = _femaleSkin;
			}
		}
		
		SetSkin();
	}

	/// <summary>
	/// Clamped at MaleSkins.Length - 1 or FemaleSkins.Length - 1, whichever applies; the saved
	/// choice changes only for unlocked skins.
	/// </summary>
	public void OnNextSkin()
	{
		if (chosenCharater.name == "Male")
		{
			_maleSkin = Mathf.Clamp(_maleSkin + 1, 0, MaleSkins.Length - 1);
			
			if (UserData.IsSkinUnlocked(_maleSkin, false))
			{
				UserData.MaleChosenSkin = _maleSkin;
			}
		}
		else
		{
			_femaleSkin = Mathf.Clamp(_femaleSkin + 1, 0, FemaleSkins.Length - 1);

			if (UserData.IsSkinUnlocked(_femaleSkin, true))
			{
				UserData.FemaleChosenSkin = _femaleSkin;
			}
		}
		
		SetSkin();
	}
	
	/// <summary>
	/// Throws away skin browsing for the active gender by reloading the saved index.
	/// </summary>
	public void ResetSkin()
	{
		if (chosenCharater.name == "Male")
		{
			this._maleSkin = UserData.MaleChosenSkin;
		}
		else
		{
			this._femaleSkin = UserData.FemaleChosenSkin;
		}
		SetSkin();
	}
	
	/// <summary>
	/// Assigns the texture on the shared Material object, so every renderer using that material
	/// changes with it.
	/// </summary>
	private void SetSkin()
	{
		if (chosenCharater.name == "Male")
		{
			MaleMaterial.mainTexture = MaleSkins[_maleSkin];
			SkinNameLabel.text = MaleSkin[_maleSkin].Name;
		}
		else
		{
			FemaleMaterial.mainTexture = FemaleSkins[_femaleSkin];
			SkinNameLabel.text = FemaleSkin[_femaleSkin].Name;
		}
		
		UpdatePriceInfo();
	}
	
	/// <summary>
	/// Remembered so ChooseCharacter can give a newly chosen gender the same close-up or wide
	/// camera.
	/// </summary>
	private bool closeCameraEnabled = false;
	public void EnableCloseHeroCamera(bool enable)
	{
        closeCameraEnabled = enable;

		if(chosenCharater.name == "Male")
		{
			if(enable)
			{
				SingletonBehaviour<SmoothFollow>.Instance.SetCameraTarget(SmoothFollow.ECameraTarget.MenuMaleHero);
			}
			else
			{
				SingletonBehaviour<SmoothFollow>.Instance.SetCameraTarget(SmoothFollow.ECameraTarget.MenuMale);
			}
		}
		else
		{
			if(enable)
			{
				SingletonBehaviour<SmoothFollow>.Instance.SetCameraTarget(SmoothFollow.ECameraTarget.MenuFemaleHero);
			}
			else
			{
				SingletonBehaviour<SmoothFollow>.Instance.SetCameraTarget(SmoothFollow.ECameraTarget.MenuFemale);
			}
		}
	}
	
	public UIGrid CharacterGrid;
	public UIGrid CharacterGridFemale;
	public GameObject ItemSkin; 
	public GameObject ItemSkinFemale; 
	
	/// <summary>
	/// Builds the grids only when the male grid has no children, so grids already filled in the
	/// editor through UpdateCharacters are kept.
	/// </summary>
	private void CharacterItemInit()
	{
		CharacterGridInit();
		if (CharacterGrid.transform.childCount == 0)
		{
			UpdateCharacters();
		}
	}
	
	private void CharacterGridInit()
	{
	}

	[ContextMenu("UpdateCharacters")]
	public void UpdateCharacters()
	{
		CharacterGridInit();
		int i = 0;

		ItemSkin.SetActive(true);

		foreach (Texture tex in MaleSkins)
		{
			GameObject g = Instantiate(ItemSkin) as GameObject;
			g.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture = MaleSkins[i];
			g.name = i.ToString();
			
			// Setting parent keeps the world position, so the local scale, rotation and position
			// are reset straight afterwards to sit the clone in the grid.
			g.transform.parent = CharacterGrid.transform;
			g.transform.localScale = ItemSkin.transform.localScale;
			g.transform.localRotation = Quaternion.identity;
			g.transform.localPosition = Vector3.zero;
			
			UIEventListener.Get(g).onClick += OnItemSelect;
			
			++i;
		}

		ItemSkin.SetActive(false);

		i = 0;

		ItemSkinFemale.SetActive(true);
		
		foreach (Texture tex in FemaleSkins)
		{
			GameObject g = Instantiate(ItemSkinFemale) as GameObject;
			foreach (SkinnedMeshRenderer skin in g.GetComponentsInChildren<SkinnedMeshRenderer>())
			{
				skin.material.mainTexture = FemaleSkins[i];;
			}

			g.name = i.ToString();
			
			g.transform.parent = CharacterGridFemale.transform;
			// Female clones take their scale from the male template ItemSkin.
			g.transform.localScale = ItemSkin.transform.localScale;
			g.transform.localRotation = Quaternion.identity;
			g.transform.localPosition = Vector3.zero;
			
			UIEventListener.Get(g).onClick += OnItemSelect;
			
			++i;
		}
		
		ItemSkinFemale.SetActive(false);
	}
	
	/// <summary>
	/// Lays out the male grid and slows every preview animation to 0.1. The preview matching
	/// _maleSkin runs at full speed, plays its tween and is centred after a 0.1 second delay, so
	/// the centring happens after Reposition. Every child name must parse as an integer.
	/// </summary>
	public void ConnectMenuMaleSkinEvents()
	{
		CharacterGrid.Reposition();

		foreach(Transform skin in CharacterGrid.transform)
		{
			Animator item =	skin.GetComponentInChildren<Animator>();
			item.speed = 0.1f;
			UIEventListener.Get(skin.gameObject).onClick += OnItemSelect;

			if (chosenCharater != null && this._maleSkin == int.Parse(skin.name))
			{
				chosenCharacterItemAnimator = item;
				chosenCharacterItemAnimator.speed = 1;

				// Expects a UITweener on the parent of the preview's Animator, as OnItemSelect
				// does too.
				chosenCharacterItemAnimator.transform.parent.GetComponent<UITweener>().Play(true);
				chosenMaleMenuSkin = skin;
				Invoke("CenterOnMaleSkin", 0.1f);
			}
		}

	}
	
	/// <summary>
	/// The same as ConnectMenuMaleSkinEvents, for the female grid and _femaleSkin.
	/// </summary>
	public void ConnectMenuFemaleSkinEvents()
	{
		CharacterGridFemale.Reposition();
		
		foreach(Transform skin in CharacterGridFemale.transform)
		{
			Animator item =	skin.GetComponentInChildren<Animator>();
			item.speed = 0.1f;
			UIEventListener.Get(skin.gameObject).onClick += OnItemSelect;

			if (chosenCharater != null && this._femaleSkin == int.Parse(skin.name))
			{
				chosenCharacterItemAnimator = item;
				chosenCharacterItemAnimator.speed = 1;

				chosenCharacterItemAnimator.transform.parent.GetComponent<UITweener>().Play(true);
				chosenFemaleMenuSkin = skin;
				Invoke("CenterOnFemaleSkin", 0.1f);
			}
		}
	}

	private Transform chosenMaleMenuSkin;
	private Transform chosenFemaleMenuSkin;

	private void CenterOnMaleSkin()
	{
		CharacterGrid.GetComponent<UICenterOnChild>().CenterOn(chosenMaleMenuSkin);
	}

	private void CenterOnFemaleSkin()
	{
		CharacterGridFemale.GetComponent<UICenterOnChild>().CenterOn(chosenFemaleMenuSkin);
	}
	
	/// <summary>
	/// Moves the highlight. The previous preview is slowed and its tween reversed, the clicked
	/// preview's name becomes the browsed skin index, the saved choice changes only if that skin is
	/// unlocked, and the clicked preview is sped up and tweened forward.
	/// </summary>
	public void OnItemSelect(GameObject sender)
	{
		if (chosenCharacterItemAnimator != null)
		{
			chosenCharacterItemAnimator.speed = 0.1f;
			chosenCharacterItemAnimator.transform.parent.GetComponent<UITweener>().PlayReverse();
		}

		if (chosenCharater.name == "Male")
		{
			this._maleSkin = int.Parse(sender.name);
			if (UserData.IsSkinUnlocked(_maleSkin, false))
			{
				UserData.MaleChosenSkin = _maleSkin;
			}
		}
		else
		{
			this._femaleSkin = int.Parse(sender.name);
			if (UserData.IsSkinUnlocked(_femaleSkin, true))
			{
				UserData.FemaleChosenSkin = _femaleSkin;
			}
		}

		chosenCharacterItemAnimator = sender.GetComponentInChildren<Animator>();

		chosenCharacterItemAnimator.speed = 1;

		chosenCharacterItemAnimator.transform.parent.GetComponent<UITweener>().PlayForward();
		
		SetSkin();
    }
	
	
		
	[ContextMenu("CleanCharacters")]
	public void CleanPanel()
	{
		CharacterGridInit();
		Transform panel = CharacterGrid.transform;
		while (panel.childCount > 0)
		{
			DestroyImmediate(panel.GetChild(0).gameObject);
		}
	}
	
	//Weapons grid
	public UIGrid WeaponGrid;
	
	/// <summary>
	/// Lays out the weapon grid, hooks up clicks, and after a short delay centres on the child
	/// whose name matches the saved weapon index.
	/// </summary>
	public void ConnectMenuWeaponEvents()
	{
		WeaponGrid.Reposition();
		
		foreach(Transform weapon in WeaponGrid.transform)
		{
			UIEventListener.Get(weapon.gameObject).onClick += OnWeaponSelect;
			
			if (UserData.ChosenWeapon == int.Parse(weapon.name))
			{
				ChosenWeapon = weapon;
				Invoke("CenterOnChosenWeapon", 0.1f);
			}
		}
	}
	

	private Transform ChosenWeapon;
	private void CenterOnChosenWeapon()
	{
		WeaponGrid.GetComponent<UICenterOnChild>().CenterOn(ChosenWeapon);
	}

	/// <summary>
	/// The clicked item's name is taken as the weapon index; as with the other browse handlers, the
	/// choice is saved only if that weapon is unlocked.
	/// </summary>
	public void OnWeaponSelect(GameObject sender)
	{
		SingletonBehaviour<CharacterManager>.Instance.SwitchWeapon(int.Parse(sender.name));
		if (UserData.IsWeaponUnlocked(SingletonBehaviour<CharacterManager>.Instance.ChosenWeapon))
		{
			UserData.ChosenWeapon = SingletonBehaviour<CharacterManager>.Instance.ChosenWeapon;
		}
		SetWeapon();
	}
	
	
	//Colorpicker
	public Transform MainColorPickContainer;
	public Transform SecondaryColorPickContainer;

	/// <summary>
	/// Puts BanerMesh back on the saved banner theme and refreshes its labels.
	/// </summary>
	public void ResetBanner()
	{
		SingletonBehaviour<BanerMesh>.Instance.ThemeId = UserData.ChosenBanner;

		UpdateBannerStats();
	}
	/// <summary>
	/// Steps the theme id; only an unlocked theme becomes the saved banner.
	/// </summary>
	public void OnNextBanner()
	{		
		SingletonBehaviour<BanerMesh>.Instance.ThemeId++;

		if (UserData.IsBannerUnlocked(SingletonBehaviour<BanerMesh>.Instance.ThemeId))
		{
			UserData.ChosenBanner = SingletonBehaviour<BanerMesh>.Instance.ThemeId;
		}

		UpdateBannerStats();
	}
	
	public void OnPrevBanner()
	{
		SingletonBehaviour<BanerMesh>.Instance.ThemeId--;
		if (UserData.IsBannerUnlocked(SingletonBehaviour<BanerMesh>.Instance.ThemeId))
		{
			UserData.ChosenBanner = SingletonBehaviour<BanerMesh>.Instance.ThemeId;
		}
		

		UpdateBannerStats();
	}
	
	public UILabel BannerIdLabel;
	public UILabel BannerPriceLabel;
	public UILabel BannerLockLabel;
	
	/// <summary>
	/// Has three states. A theme at or below the best unlocked index shows "Collected". The next
	/// theme shows parts progress. Any later theme shows "Locked". The id label counts from one, so
	/// ThemeId 0 reads "1/" followed by ThemesCount.
	/// </summary>
	private void UpdateBannerStats()
	{
		var bestBannerIndex = UserData.GetBestBannerIndex();
		BannerIdLabel.text = string.Empty + (SingletonBehaviour<BanerMesh>.Instance.ThemeId + 1) + "/" + SingletonBehaviour<BanerMesh>.Instance.ThemesCount;

		if (bestBannerIndex >= SingletonBehaviour<BanerMesh>.Instance.ThemeId)
		{
			BannerPriceLabel.text = string.Empty;
			BannerLockLabel.text = "Collected";

			BannerIcon.SetActive(false);
		}
		else if(bestBannerIndex + 1 == SingletonBehaviour<BanerMesh>.Instance.ThemeId)
		{
            BannerPriceLabel.text = UserData.BannerCollectedParts + "/" + MaxBannerParts + "\nSails parts";
            BannerIcon.SetActive(true);

            // Example: with MaxBannerParts 20 and 14 parts collected, diff is 6 and the label
            // reads "Complete for 600 $". At 20 or more parts it reads "Unlock".
            var diff = MaxBannerParts - UserData.BannerCollectedParts;
            if (diff <= 0)
            {
                BannerLockLabel.text = "Unlock";
            }
            else
            {
                BannerLockLabel.text = "Complete for\n " + (diff * 100).ToString() + " $"; 
            }
		}
		else
		{
			BannerIcon.SetActive(true);
			BannerPriceLabel.text = "You Need Previous Sails";
			BannerLockLabel.text = "Locked";
		}		
	}
	
	/// <summary>
	/// Only the theme right after the best unlocked one, or an earlier one, can be bought. The
	/// price is the number of missing parts times 100 coins, so 14 of 20 parts costs 600.
	/// </summary>
	public void OnBuyBanner()
	{
		if (UserData.GetBestBannerIndex() < SingletonBehaviour<BanerMesh>.Instance.ThemeId-1)
		{
			MenuManager.SetText("You Need Previous Banners");
			return;
		}
		
		var owned = UserData.IsBannerUnlocked(SingletonBehaviour<BanerMesh>.Instance.ThemeId);
		int price = (SingletonBehaviour<MenuCharacters>.Instance.MaxBannerParts - UserData.BannerCollectedParts) * 100;
		
		if (!owned)
		{
			if (price > 0)
			{
				if (price > UserData.coins)
				{
					MenuManager.SetText("Not Enough Coins");
					return;
				}
				UserData.coins -= price;
				// Buying with coins uses up all collected parts.
				UserData.BannerCollectedParts = 0;

				UserData.UnlockBanner(SingletonBehaviour<BanerMesh>.Instance.ThemeId);
				UserData.Save();
				
				UpdateBannerStats();
				UserData.ChosenBanner = SingletonBehaviour<BanerMesh>.Instance.ThemeId;
				
				SingletonBehaviour<ScoreScript>.Instance.OnAchivment(Achievement.EAchivmentType.Banner, true);
			}
			else
			{
				// With enough parts the price is 0 or less, and only MaxBannerParts are spent, so
				// any surplus carries over: 23 parts leave 3.
				UserData.BannerCollectedParts -= SingletonBehaviour<MenuCharacters>.Instance.MaxBannerParts;
				
				UserData.UnlockBanner(SingletonBehaviour<BanerMesh>.Instance.ThemeId);
				UserData.Save();
				
				UpdateBannerStats();
				UserData.ChosenBanner = SingletonBehaviour<BanerMesh>.Instance.ThemeId;
				
				SingletonBehaviour<ScoreScript>.Instance.OnAchivment(Achievement.EAchivmentType.Banner, true);
			}
		}
		else
		{
			MenuManager.SetText("Already Owned");
		}
	}
	
	/// <summary>
	/// Takes the colour from the clicked sprite and saves it together with the current theme
	/// colour, so both stay in one stored string.
	/// </summary>
	public void SelectMainCollor(GameObject sender)
	{
		SingletonBehaviour<BanerMesh>.Instance.mainColor = sender.GetComponent<UISprite>().color;
		SaveDefaultBannerColor(SingletonBehaviour<BanerMesh>.Instance.mainColor, SingletonBehaviour<BanerMesh>.Instance.themeColor);
	}
	
	public void SelectSecondaryCollor(GameObject sender)
	{
		SingletonBehaviour<BanerMesh>.Instance.themeColor = sender.GetComponent<UISprite>().color;
		SaveDefaultBannerColor(SingletonBehaviour<BanerMesh>.Instance.mainColor, SingletonBehaviour<BanerMesh>.Instance.themeColor);
	}
	
	/// <summary>
	/// Every child of the two containers becomes a colour button and must carry a UISprite for the
	/// Select handlers to read.
	/// </summary>
	public void ConnectBannerCollorPickEvents()
	{
		foreach(Transform color in MainColorPickContainer)
		{
			UIEventListener.Get(color.gameObject).onClick += SelectMainCollor;
		}
		foreach(Transform color in SecondaryColorPickContainer)
		{
			UIEventListener.Get(color.gameObject).onClick += SelectSecondaryCollor;
		}
	}

}
