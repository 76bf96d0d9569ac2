/*
 * Holds the player's whole profile as static fields and copies it to and from Unity PlayerPrefs.
 * Save writes every field under its key, flushes PlayerPrefs and raises OnDataChange. Load reads
 * the same keys back, with a fallback for keys that are missing, and raises LoadEvent. Reset
 * assigns starting values, then runs Save and Load in turn. Weapons, skins and banners are owned
 * through bit-flag integers, and collected parts are counted in EQParts, which is saved as one
 * delimited string. Experience rolls over into Level through a cached per-level threshold.
 */
using UnityEngine;
using System.Collections.Generic;

public class UserData : MonoBehaviour
{
    /// <summary>
    /// Identifies collectable parts. Each member except Coins has a string key in PartsName, and
    /// that key is what EQParts stores.
    /// </summary>
    public enum EPartsType
    {
        MaleSkin1,
        MaleSkin2,
        MaleSkin3,
        MaleSkin4,

        FemaleSkin1,
        FemaleSkin2,
        FemaleSkin3,
        FemaleSkin4,

        Weapon1,
        Weapon2,
        Weapon3,
        Weapon4,

        Banner1,
        Banner2,
        Banner3,

        Coins,
    }

    /// <summary>
    /// Maps each part type to the string key used inside Parts. Coins has no entry, so any lookup
    /// of EPartsType.Coins through this dictionary throws KeyNotFoundException.
    /// </summary>
    static public Dictionary<EPartsType, string> PartsName = new Dictionary<EPartsType, string>
    {
        {EPartsType.MaleSkin1, "Item_male_skin_01"},
        {EPartsType.MaleSkin2, "Item_male_skin_02"},
        {EPartsType.MaleSkin3, "Item_male_skin_03"},
        {EPartsType.MaleSkin4, "Item_male_skin_04"},

        {EPartsType.FemaleSkin1, "Item_female_skin_01"},
        {EPartsType.FemaleSkin2, "Item_female_skin_02"},
        {EPartsType.FemaleSkin3, "Item_female_skin_03"},
        {EPartsType.FemaleSkin4, "Item_female_skin_04"},

        {EPartsType.Weapon1, "Item_weapon_01"},
        {EPartsType.Weapon2, "Item_weapon_02"},
        {EPartsType.Weapon3, "Item_weapon_03"},
        {EPartsType.Weapon4, "Item_weapon_04"},

        {EPartsType.Banner1, "Item_banner_type_01"},
        {EPartsType.Banner2, "Item_banner_type_02"},
        {EPartsType.Banner3, "Item_banner_type_03"},
    };

    //======= Data to Save ===========
    public static EQParts Parts = new EQParts();

    /// <summary>
    /// Raw backing field for the Coins property. Load, Reset and UseItem assign it directly, so the
    /// cap in the Coins setter applies only to writes made through the property.
    /// </summary>
    public static int coins = 0;
    /// <summary>
    /// Experience counted within the current level. Load and Reset assign it directly, which skips
    /// the level-up loop in the Experience setter.
    /// </summary>
    static int _experience = 0;
    /// <summary>
    /// Cache for NextLevelExperience. _updateLevel holds the Level that the cached value was
    /// computed for. It starts at 0 while Level starts at 1, so the first read always computes.
    /// </summary>
    static int _nextLevelExperience = 0;
    static int _updateLevel = 0;

    public static int raceCoins = 0;
    public static int Level = 1;
    public static int globalPoints = 0;
    public static int chosenCharacterIndex = 0;
    public static bool raceVictory;
    public static int racePoints;
    public static float raceTime;
    public static int raceExperience;

    public static float SFXVolume = 1f;
    public static float BGSVolume = 1f;
    public static bool IsBlood = true;
    public static string playerName;

    //Left menu points
    public static int upgradeLevel_energy = 0;
    public static int upgradeLevel_bonusLevel = 0;
    public static int upgradeLevel_multiplier = 0;
    public static int upgradeLevel_immortal = 0;
    public static int upgradeLevel_diamonds = 0;

    //Records
    public static int RecTotalTime = 0;
    public static int RecTotalDistance = 0;
    public static int RecLongestDistance = 0;
    public static int RecCollectedCoins = 0;
    public static int RecTotalKills = 0;
    public static int RecBestKillRate = 0;

    //Items purchased (by the user)
    public static int GrenadesCount = 0;
    public static int RocketsCount = 0;
    public static int upgradeLevel_rockets = 0;
    public static int upgradeLevel_grenades = 0;
    public static int MysteryBoxes = 0;
    public static int DailyPrizeDay = 0;
    public static int HunTreasure = 0;

    //Coin Level
    public static int coinLevel = 0;

    //Character weapon, skin and banner
    public static int ChosenWeapon = 0;
    public static int MaleChosenSkin = 0;
    public static int FemaleChosenSkin = 0;
    public static int ChosenBanner = 0;

    public static int difficultyLevel = 1;
    public static bool fbShared = false;
    public static bool blogOpened = false;
    public static bool removeAds = false;
    public static int doubleCoins = 0;
    public static int chosenSkill = 1;

    //Character state
    public static bool girlRobo = false;
    public static bool fattyRobo = false;
    public static bool militaryRobo = false;
    public static bool ninjaRobo = false;
    public static bool nflRobo = false;

    public static bool firstTime = true;
    public static int showHTP = 0;

    //Level state
    public static int Level1unLocked = 1;
    public static int Level2unLocked = 0; //Aqua gear
    public static int Level3unLocked = 0; //Jetpack

    //New player
    public static int UfoTutorialDone = 0;
    public static int BalanceTutorialDone = 0;
    public static int ShootingTutorialDone = 0;
    public static int BannerCollectedParts = 0;
    public static int MaleSkinCollectedParts = 0;
    public static int FemaleSkinCollectedParts = 0;
    public static int WeaponCollectedParts = 0;
    public static string BannerCollors = "1,1,0,1,1,1,0,0.75";

    public static EDeviceMode deviceMode = EDeviceMode.EDM_HUD;

    /// <summary>
    /// Each array has exactly three slots. Save and Load walk them with a loop fixed at 3, so
    /// changing an array's length needs the same change in both loops.
    /// </summary>
    public static bool[] owned_hat = new bool[3];
    public static bool[] owned_assCovers = new bool[3];
    public static bool[] owned_cover = new bool[3];
    public static bool[] owned_roller = new bool[3];

    //================================

    private static event DataChangeHandler onDataChange;

    /// <summary>
    /// Removing the handler before adding it means a handler is subscribed at most once. Removing a
    /// delegate that is not subscribed does nothing in C#, so the first add still works.
    /// </summary>
    public static event DataChangeHandler OnDataChange
    {
        add
        {
            onDataChange -= value; //remove if already added
            onDataChange += value;
        }

        remove
        {
            onDataChange -= value;
        }
    }

    private static event DataChangeHandler loadEvent;

    /// <summary>
    /// Uses the same remove-then-add guard as OnDataChange. Only Load raises this event. ResetEvent
    /// does not clear it.
    /// </summary>
    public static event DataChangeHandler LoadEvent
    {
        add
        {
            loadEvent -= value; //remove if already added
            loadEvent += value;
        }

        remove
        {
            loadEvent -= value;
        }
    }

    public delegate void DataChangeHandler();

    //Items purchased (by the user)
    static int OwnedWeapons = 1; //bit flags
    /// <summary>
    /// Each of these four integers is a bit set: bit i set means item index i is owned. The
    /// starting value 1 sets only bit 0, so index 0 counts as owned from the start. Load and Reset
    /// use the same value.
    /// </summary>
    static int OwnedSkins = 1; //bit flags
    static int OwnedFemaleSkins = 1; //bit flags
    static int OwnedBanners = 1; //bit flags

    /// <summary>
    /// Stores a count for each part key. Keys that are absent read as 0. ToString and FromString
    /// give the text form that Save and Load put under the "parts" key.
    /// </summary>
    public class EQParts
    {
        Dictionary<string, int> Sets = new Dictionary<string, int>();

        /// <summary>
        /// Writes each pair as key;value; with a trailing separator. For example, two entries
        /// become "Item_weapon_01;3;Item_banner_type_02;1;". A key that contains ';' would not
        /// split back correctly.
        /// </summary>
        public override string ToString()
        {
            string str = string.Empty;
            foreach (var item in Sets)
            {
                str += item.Key + ";" + item.Value + ";";
            }

            return str;
        }

        /// <summary>
        /// Merges the pairs into the existing dictionary and does not clear it first, so keys
        /// missing from the string keep their current counts. int.Parse throws if a count is not a
        /// whole number.
        /// </summary>
        public void FromString(string name)
        {
            string[] array = name.Split(';');

            // Stepping by two and requiring i + 1 inside the array skips the empty element left by
            // the trailing separator. For example, "a;3;" splits into ["a","3",""], one pair is
            // read, and at i=2 the test 3 < 3 stops the loop. An empty string splits into [""] and
            // reads nothing.
            for (int i = 0; i + 1 < array.Length; i = i + 2)
            {
                Sets[array[i]] = int.Parse(array[i + 1]);
            }
        }

        /// <summary>
        /// TryGetValue leaves num at 0 when the key is missing, so unknown parts report a count of
        /// 0 and never throw.
        /// </summary>
        public int Get(string name)
        {
            int num = 0;
            Sets.TryGetValue(name, out num);
            return num;
        }

        /// <summary>
        /// Translates the enum value through PartsName. This is where EPartsType.Coins would throw.
        /// </summary>
        public int Get(EPartsType type)
        {
            return this.Get(PartsName[type]);
        }

        public void Set(string name, int value)
        {
            Sets[name] = value;
        }

        /// <summary>
        /// A missing key starts from 0, so the first Add sets the count to the value given. A
        /// negative value lowers the count, and nothing stops it going below zero.
        /// </summary>
        public void Add(string name, int value)
        {
            int num = 0;
            Sets.TryGetValue(name, out num);

            Sets[name] = num + value;
        }

        internal void Clean()
        {
            Sets.Clear();
        }
    }


    /// <summary>
    /// The setter caps the value at 9,999,999. There is no lower bound, so negative values are
    /// stored as given.
    /// </summary>
    public static int Coins
    {
        get { return coins; }
        set { coins = Mathf.Min(value, 9999999); }
    }
    
    /// <summary>
    /// The threshold is recomputed only when Level differs from the level it was cached for. Level
    /// changes made elsewhere, such as in Load or Reset, are picked up on the next read.
    /// </summary>
    public static int NextLevelExperience
    {
        get
        {
            if (_updateLevel != Level)
            {
                // Level^1.3 × 1000, truncated to an int. For example, Level 1 needs 1000, Level 2
                // needs 2462 (2^1.3 ≈ 2.462) and Level 3 needs 4171.
                _nextLevelExperience = (int)(Mathf.Pow(Level, 1.3f) * 1000);
                _updateLevel = Level;
            }

            return _nextLevelExperience;
        }
    }
    
    /// <summary>
    /// Setting a value can raise Level several times in one assignment. The value should be the new
    /// total within the current level, not an amount to add.
    /// </summary>
    public static int Experience
    {
        get { return _experience; }
        set
        {
            _experience = value;

            // Each pass subtracts the threshold for the current Level before Level is raised, so
            // the next pass uses the new level's threshold. For example, setting 3500 at Level 1
            // gives 3500−1000=2500 at Level 2, then 2500−2462=38 at Level 3; 38 is below 4171, so
            // the loop stops.
            while (_experience >= NextLevelExperience)
            {
                _experience -= NextLevelExperience;
                
                // Runs once for every level gained, so a large experience gain opens the reward
                // window several times. It needs a MenuManager singleton to exist whenever
                // experience is set.
                SingletonBehaviour<MenuManager>.Instance.OnDailyPrizeWindow("You Level Up, Collect Your Reward!");
                
                Level++;
            }
        }
    }
    
    /// <summary>
    /// save values (the static fields) in the profile memory
    /// </summary>
    
    public static void Save()
    {
        // Keys mostly match the field names, but showHTP is stored as "htp", RecTotalTime as
        // "RecTotalTimeTicks" and Parts as "parts". Load and the get…ByName helpers must use the
        // same strings. Booleans are stored as 1 or 0.
        PlayerPrefs.SetInt("htp", showHTP);
        PlayerPrefs.SetInt("coins", coins);
        PlayerPrefs.SetInt("raceCoins", raceCoins);
        PlayerPrefs.SetInt("chosenCharacterIndex", chosenCharacterIndex);
        PlayerPrefs.SetInt("globalPoints", globalPoints);
        PlayerPrefs.SetFloat("SFXVolume", SFXVolume);
        PlayerPrefs.SetFloat("BGSVolume", BGSVolume);
        PlayerPrefs.SetInt("IsBlood", (IsBlood) ? 1 : 0);
        PlayerPrefs.SetString("playerName", playerName);

        //Left menu data!
        PlayerPrefs.SetInt("upgradeLevel_energy", upgradeLevel_energy);
        PlayerPrefs.SetInt("upgradeLevel_bonusLevel", upgradeLevel_bonusLevel);
        PlayerPrefs.SetInt("upgradeLevel_multiplier", upgradeLevel_multiplier);
        PlayerPrefs.SetInt("upgradeLevel_immortal", upgradeLevel_immortal);
        PlayerPrefs.SetInt("upgradeLevel_diamonds", upgradeLevel_diamonds);

        //Items purchased (by the user)
        PlayerPrefs.SetInt("GrenadesCount", GrenadesCount);
        PlayerPrefs.SetInt("RocketsCount", RocketsCount);
        PlayerPrefs.SetInt("upgradeLevel_rockets", upgradeLevel_rockets);
        PlayerPrefs.SetInt("upgradeLevel_grenades", upgradeLevel_grenades);
        PlayerPrefs.SetInt("MysteryBoxes", MysteryBoxes);
        PlayerPrefs.SetInt("DailyPrizeDay", DailyPrizeDay);
        PlayerPrefs.SetInt("HunTreasure", HunTreasure);
        PlayerPrefs.SetInt("OwnedWeapons", OwnedWeapons);
        PlayerPrefs.SetInt("OwnedSkins", OwnedSkins);
        PlayerPrefs.SetInt("OwnedFemaleSkins", OwnedFemaleSkins);
        PlayerPrefs.SetInt("OwnedBanners", OwnedBanners);
        PlayerPrefs.SetInt("BannerCollectedParts", BannerCollectedParts);
        PlayerPrefs.SetInt("MaleSkinCollectedParts", MaleSkinCollectedParts);
        PlayerPrefs.SetInt("FemaleSkinCollectedParts", FemaleSkinCollectedParts);
        PlayerPrefs.SetInt("WeaponCollectedParts", WeaponCollectedParts);

        //Records data!
        PlayerPrefs.SetInt("RecTotalTimeTicks", RecTotalTime);
        PlayerPrefs.SetInt("RecTotalDistance", RecTotalDistance);
        PlayerPrefs.SetInt("RecLongestDistance", RecLongestDistance);
        PlayerPrefs.SetInt("RecCollectedCoins", RecCollectedCoins);
        PlayerPrefs.SetInt("RecTotalKills", RecTotalKills);
        PlayerPrefs.SetInt("RecBestKillRate", RecBestKillRate);

        //Miscellaneous
        PlayerPrefs.SetInt("removeAds", (removeAds) ? 1 : 0);
        PlayerPrefs.SetInt("fbShared", (fbShared) ? 1 : 0);
        PlayerPrefs.SetInt("blogOpened", (blogOpened) ? 1 : 0);
        PlayerPrefs.SetInt("ChosenWeapon", ChosenWeapon);
        PlayerPrefs.SetInt("MaleChosenSkin", MaleChosenSkin);
        PlayerPrefs.SetInt("FemaleChosenSkin", FemaleChosenSkin);
        PlayerPrefs.SetInt("ChosenBanner", ChosenBanner);
        PlayerPrefs.SetString("BannerCollors", BannerCollors);
        PlayerPrefs.SetInt("doubleCoins", doubleCoins);
        PlayerPrefs.SetInt("chosenSkill", chosenSkill);
        PlayerPrefs.SetInt("coinLevel", coinLevel);
        PlayerPrefs.SetInt("_experience", _experience);
        PlayerPrefs.SetInt("Level", Level);

        //Character state
        PlayerPrefs.SetInt("girlRobo", (girlRobo) ? 1 : 0);
        PlayerPrefs.SetInt("fattyRobo", (fattyRobo) ? 1 : 0);
        PlayerPrefs.SetInt("militaryRobo", (militaryRobo) ? 1 : 0);
        PlayerPrefs.SetInt("ninjaRobo", (ninjaRobo) ? 1 : 0);
        PlayerPrefs.SetInt("nflRobo", (nflRobo) ? 1 : 0);

        PlayerPrefs.SetInt("firstTime", (firstTime) ? 1 : 0);
        PlayerPrefs.SetInt("difficultyLevel", difficultyLevel);
        PlayerPrefs.SetInt("Level1unLocked", Level1unLocked);
        PlayerPrefs.SetInt("Level2unLocked", Level2unLocked);
        PlayerPrefs.SetInt("Level3unLocked", Level3unLocked);

        PlayerPrefs.SetInt("UfoTutorialDone", UfoTutorialDone);
        PlayerPrefs.SetInt("BalanceTutorialDone", BalanceTutorialDone);
        PlayerPrefs.SetInt("ShootingTutorialDone", ShootingTutorialDone);

        PlayerPrefs.SetInt("deviceMode", (int)deviceMode);

        // The parts counts go out as one string in the key;value; format from EQParts.ToString,
        // and Load reads them back with FromString.
        PlayerPrefs.SetString("parts", Parts.ToString());

        // Writes one key per slot by adding the slot number to the name, for example "owned_hat0"
        // to "owned_hat2".
        for (int i = 0; i < 3; i++)
        {
            PlayerPrefs.SetInt("owned_hat" + i, (owned_hat[i]) ? 1 : 0);
            PlayerPrefs.SetInt("owned_assCovers" + i, (owned_assCovers[i]) ? 1 : 0);
            PlayerPrefs.SetInt("owned_cover" + i, (owned_cover[i]) ? 1 : 0);
            PlayerPrefs.SetInt("owned_roller" + i, (owned_roller[i]) ? 1 : 0);
        }

        // Runs before PlayerPrefs.Save, so achievement data is saved in the same step as the
        // profile.
        AchievementLibrary.Save();

        PlayerPrefs.Save();

        // Subscribers run only after PlayerPrefs has been flushed. Because Reset and UseItem both
        // call Save, they also raise this event.
        if (onDataChange != null)
        {
            onDataChange();
        }
    }


    /// <summary>
    /// Any key that is missing falls back to its default, so a fresh install loads Grenades and
    /// Rockets as 5 and DailyPrizeDay as -1. Load does not raise OnDataChange; it raises LoadEvent
    /// at the end.
    /// </summary>
    public static void Load()
    {
        //load current values from the profile memory
        coins = PlayerPrefs.GetInt("coins");
        // A GetInt call with no fallback returns 0 when the key is missing, and GetString returns
        // an empty string. Only the values given an explicit fallback get something else on a
        // fresh install.
        raceCoins = PlayerPrefs.GetInt("raceCoins");
        chosenCharacterIndex = PlayerPrefs.GetInt("chosenCharacterIndex");
        globalPoints = PlayerPrefs.GetInt("globalPoints");
        SFXVolume = PlayerPrefs.GetFloat("SFXVolume", 1);
        BGSVolume = PlayerPrefs.GetFloat("BGSVolume", 1);
        IsBlood = (PlayerPrefs.GetInt("IsBlood", 1) == 1) ? true : false;
        playerName = PlayerPrefs.GetString("playerName");

        //Left menu data!
        upgradeLevel_energy = PlayerPrefs.GetInt("upgradeLevel_energy");
        upgradeLevel_bonusLevel = PlayerPrefs.GetInt("upgradeLevel_bonusLevel");
        upgradeLevel_multiplier = PlayerPrefs.GetInt("upgradeLevel_multiplier");
        upgradeLevel_immortal = PlayerPrefs.GetInt("upgradeLevel_immortal");
        upgradeLevel_diamonds = PlayerPrefs.GetInt("upgradeLevel_diamonds");

        //Items purchased (by the user)
        GrenadesCount = PlayerPrefs.GetInt("GrenadesCount", 5);
        RocketsCount = PlayerPrefs.GetInt("RocketsCount", 5);

        upgradeLevel_rockets = PlayerPrefs.GetInt("upgradeLevel_rockets");
        upgradeLevel_grenades = PlayerPrefs.GetInt("upgradeLevel_grenades");
        MysteryBoxes = PlayerPrefs.GetInt("MysteryBoxes");
        DailyPrizeDay = PlayerPrefs.GetInt("DailyPrizeDay", -1);
        HunTreasure = PlayerPrefs.GetInt("HunTreasure");
        OwnedWeapons = PlayerPrefs.GetInt("OwnedWeapons", 1); //bit flags
        OwnedSkins = PlayerPrefs.GetInt("OwnedSkins", 1); //bit flags
        OwnedFemaleSkins = PlayerPrefs.GetInt("OwnedFemaleSkins", 1); //bit flags
        OwnedBanners = PlayerPrefs.GetInt("OwnedBanners", 1); //bit flags
        BannerCollectedParts = PlayerPrefs.GetInt("BannerCollectedParts");
        MaleSkinCollectedParts = PlayerPrefs.GetInt("MaleSkinCollectedParts");
        FemaleSkinCollectedParts = PlayerPrefs.GetInt("FemaleSkinCollectedParts");
        WeaponCollectedParts = PlayerPrefs.GetInt("WeaponCollectedParts");

        //Records data!
        RecTotalTime = PlayerPrefs.GetInt("RecTotalTimeTicks");
        RecTotalDistance = PlayerPrefs.GetInt("RecTotalDistance");
        RecLongestDistance = PlayerPrefs.GetInt("RecLongestDistance");
        RecCollectedCoins = PlayerPrefs.GetInt("RecCollectedCoins");
        RecTotalKills = PlayerPrefs.GetInt("RecTotalKills");
        RecBestKillRate = PlayerPrefs.GetInt("RecBestKillRate");

        coinLevel = PlayerPrefs.GetInt("coinLevel");

        // Both values are assigned to the fields directly, which bypasses the Experience setter.
        // Loading therefore never triggers level-ups or the reward window, and NextLevelExperience
        // recomputes on its next read because Level changed.
        Level = PlayerPrefs.GetInt("Level", 1);
        _experience = PlayerPrefs.GetInt("_experience", 0);

        //Miscellaneous
        removeAds = PlayerPrefs.GetInt("removeAds", 0) == 1 ? true : false;
        fbShared = PlayerPrefs.GetInt("fbShared", 0) == 1 ? true : false;
        blogOpened = PlayerPrefs.GetInt("blogOpened", 0) == 1 ? true : false;
        ChosenWeapon = PlayerPrefs.GetInt("ChosenWeapon", 0);
        MaleChosenSkin = PlayerPrefs.GetInt("MaleChosenSkin", 0);
        FemaleChosenSkin = PlayerPrefs.GetInt("FemaleChosenSkin", 0);
        ChosenBanner = PlayerPrefs.GetInt("ChosenBanner", 0);
        BannerCollors = PlayerPrefs.GetString("BannerCollors", "1,1,0,1,1,1,0,0.75");
        doubleCoins = PlayerPrefs.GetInt("doubleCoins");
        chosenSkill = PlayerPrefs.GetInt("chosenSkill");
        showHTP = PlayerPrefs.GetInt("htp");

        //Character state
        girlRobo = (PlayerPrefs.GetInt("girlRobo") == 1) ? true : false;
        fattyRobo = (PlayerPrefs.GetInt("fattyRobo") == 1) ? true : false;
        militaryRobo = (PlayerPrefs.GetInt("militaryRobo") == 1) ? true : false;
        ninjaRobo = (PlayerPrefs.GetInt("ninjaRobo") == 1) ? true : false;
        nflRobo = (PlayerPrefs.GetInt("nflRobo") == 1) ? true : false;

        firstTime = (PlayerPrefs.GetInt("firstTime", 1) == 1) ? true : false;
        difficultyLevel = PlayerPrefs.GetInt("difficultyLevel", 1);
        Level1unLocked = PlayerPrefs.GetInt("Level1unLocked");
        Level2unLocked = PlayerPrefs.GetInt("Level2unLocked");
        Level3unLocked = PlayerPrefs.GetInt("Level3unLocked");

        UfoTutorialDone = PlayerPrefs.GetInt("UfoTutorialDone");
        BalanceTutorialDone = PlayerPrefs.GetInt("BalanceTutorialDone");
        ShootingTutorialDone = PlayerPrefs.GetInt("ShootingTutorialDone");

        // A missing key reads as 0, so deviceMode becomes whichever EDeviceMode member has the
        // value 0.
        deviceMode = (EDeviceMode)PlayerPrefs.GetInt("deviceMode");

        // FromString merges into the current counts. Reset clears Parts before saving, so its
        // reload starts from an empty set.
        Parts.FromString(PlayerPrefs.GetString("parts"));

        for (int i = 0; i < 3; i++)
        {
            owned_hat[i] = (PlayerPrefs.GetInt("owned_hat" + i) != 0) ? true : false;
            owned_assCovers[i] = (PlayerPrefs.GetInt("owned_assCovers" + i) != 0) ? true : false;
            owned_cover[i] = (PlayerPrefs.GetInt("owned_cover" + i) != 0) ? true : false;
            owned_roller[i] = (PlayerPrefs.GetInt("owned_roller" + i) != 0) ? true : false;
        }

        // Runs before LoadEvent fires, so LoadEvent subscribers see achievement data that has
        // already been loaded.
        AchievementLibrary.Load();

        if (loadEvent != null)
        {
            loadEvent();
        }
    }

    /// <summary>
    /// These read a raw PlayerPrefs key with no fallback, so they return 0 or an empty string when
    /// the key is missing. The name must match the key Save used, for example "htp" rather than
    /// "showHTP".
    /// </summary>
    public static float getFloatByName(string paramName)
    {
        return PlayerPrefs.GetFloat(paramName);
    }

    public static int getIntByName(string paramName)
    {
        return PlayerPrefs.GetInt(paramName);
    }

    public static string getStrByName(string paramName)
    {
        return PlayerPrefs.GetString(paramName);
    }

    /// <summary>
    /// removes the profile
    /// </summary>
    public static void Reset()
    {
        // The later assignments in this block overwrite the earlier volume values. Fields not
        // assigned here, including showHTP, deviceMode and the owned_ arrays, keep their current
        // values and are saved as they are.
        SFXVolume = 0.5f;
        BGSVolume = 0.5f;
        playerName = string.Empty;

        SFXVolume = 1;
        BGSVolume = 1;
        IsBlood = false;

        //Left menu data!
        upgradeLevel_energy = 0;
        upgradeLevel_bonusLevel = 0;
        upgradeLevel_multiplier = 0;
        upgradeLevel_immortal = 0;
        upgradeLevel_diamonds = 0;

        //Items purchased (by the user)
        GrenadesCount = 0;
        RocketsCount = 0;
        upgradeLevel_rockets = 0;
        upgradeLevel_grenades = 0;
        HunTreasure = 0;
        OwnedWeapons = 1; //bit flags
        OwnedSkins = 1; //bit flags
        OwnedFemaleSkins = 1; //bit flags
        OwnedBanners = 1; //bit flags
        BannerCollectedParts = 0;
        MaleSkinCollectedParts = 0;
        FemaleSkinCollectedParts = 0;
        WeaponCollectedParts = 0;
        MysteryBoxes = 0;
        DailyPrizeDay = -1;

        removeAds = false;
        fbShared = false;
        blogOpened = false;
        doubleCoins = 0;
        chosenSkill = 0;
        coinLevel = 0;
        difficultyLevel = 1;

        //Character state
        girlRobo = false;
        fattyRobo = false;
        militaryRobo = false;
        ninjaRobo = false;
        nflRobo = false;

        Level1unLocked = 1;
        Level2unLocked = 0;
        Level3unLocked = 0;

        coins = 0;
        raceCoins = 0;
        _experience = 0;
        Level = 1;
        globalPoints = 0;

        UfoTutorialDone = 0;
        BalanceTutorialDone = 0;
        ShootingTutorialDone = 0;

        chosenCharacterIndex = 0;
        ChosenWeapon = 0;
        MaleChosenSkin = 0;
        FemaleChosenSkin = 0;
        ChosenBanner = 0;
        BannerCollors = "1,1,0,1,1,1,0,0.75";

        //Records data!
        RecTotalTime = 0;
        RecTotalDistance = 0;
        RecLongestDistance = 0;
        RecCollectedCoins = 0;
        RecTotalKills = 0;
        RecBestKillRate = 0;
        Parts.Clean();

        // Writes the reset values and raises OnDataChange.
        Save(); //store changes in the profile memory

        // Reads every key back, so the fields and PlayerPrefs agree. It also raises LoadEvent, and
        // that happens before the achievement and chest resets below.
        Load(); //if the value that I set wasn't saved in the Save() function

        Debug.Log("PlayerPrefs Reset: " + SFXVolume);

        // These run after the profile has been saved and reloaded, so anything they save or read
        // already sees the reset profile.
        AchievementLibrary.Reset();
        ChestManager.OnReset();

        // This is set after Save and Load, so true stays in memory only until the next Save. Until
        // then the stored firstTime keeps its value from before the reset.
        firstTime = true;
    }


    //Returns true if character is owned

    public static bool IsCharacterOwned()
    {
        // Index 0 is always owned. Indexes 1 to 5 return the matching character flag, and any
        // other index returns false.
        bool flag = false;
        switch (chosenCharacterIndex)
        {
            case 0:
                flag = true;
                break;
            case 1:
                flag = girlRobo;
                break;
            case 2:
                flag = fattyRobo;
                break;
            case 3:
                flag = militaryRobo;
                break;
            case 4:
                flag = ninjaRobo;
                break;
            case 5:
                flag = nflRobo;
                break;
        }

        return flag;
    }

    //Own character if player purchased it successfully
    public static void OwnCharacter()
    {
        // Index 0 and out-of-range indexes change nothing. This method does not save, so the
        // caller must call Save for the purchase to persist.
        switch (chosenCharacterIndex)
        {
            case 1:
                girlRobo = true;
                break;
            case 2:
                fattyRobo = true;
                break;
            case 3:
                militaryRobo = true;
                break;
            case 4:
                ninjaRobo = true;
                break;
            case 5:
                nflRobo = true;
                break;
        }
    }

    public static bool IsItemUsed(EItemType itemType, int itemLevel)
    {
        bool flag = false;
        return flag;
    }

    //Remove event
    public static void ResetEvent()
    {
        // Drops every OnDataChange subscriber at once. LoadEvent subscribers are left in place.
        onDataChange = null;
    }

    //Change data of item (for instance change upgrade level to use!)
    public static void UseItem(EItemType itemType, int itemLevel)
    {
        // Upgrade types store itemLevel directly. Aqua gear and jetpack set their unlock flag to 1
        // whatever the level, and coin packs add a fixed amount.
        switch (itemType)
        {
            case EItemType.EIT_ENERGY:
                upgradeLevel_energy = itemLevel;
                break;
            case EItemType.EIT_BONUSLEVEL:
                upgradeLevel_bonusLevel = itemLevel;
                break;
            case EItemType.EIT_MULTIPLIER:
                upgradeLevel_multiplier = itemLevel;
                break;
            case EItemType.EIT_GRENADES_UPGRADE:
                upgradeLevel_grenades = itemLevel;
                break;
            case EItemType.EIT_ROCKETS_UPGRADE:
                upgradeLevel_rockets = itemLevel;
                break;
            case EItemType.EIT_IMMORTAL:
                upgradeLevel_immortal = itemLevel;
                break;
            case EItemType.EIT_DIAMONDS:
                upgradeLevel_diamonds = itemLevel;
                break;
            case EItemType.EIT_AQUAGEAR:
                Level2unLocked = 1;
                break;
            case EItemType.EIT_JETPACK:
                Level3unLocked = 1;
                break;
            //Own coin pack here
            case EItemType.EIT_COIN_PACK_1:
                // These add to the raw field, so the 9,999,999 cap in the Coins setter is not
                // applied here. For example, pack 2 adds 11000.
                coins += 5000;
                break;
            case EItemType.EIT_COIN_PACK_2:
                coins += 11000;
                break;
            case EItemType.EIT_COIN_PACK_3:
                coins += 30000;
                break;
            case EItemType.EIT_COIN_PACK_4:
                coins += 65000;
                break;
            case EItemType.EIT_COIN_PACK_5:
                coins += 100000;
                break;
        }

        // Saves even when the type matched no case, and through Save raises OnDataChange.
        Save();
    }

    //Return item level
    public static int GetItemLevel(EItemType itemType)
    {
        // Types that match no case, such as the coin packs, return 0. For aqua gear and jetpack
        // the result is the unlock flag, 0 or 1.
        int level = 0;

        switch (itemType)
        {
            case EItemType.EIT_ENERGY:
                level = upgradeLevel_energy;
                break;
            case EItemType.EIT_BONUSLEVEL:
                level = upgradeLevel_bonusLevel;
                break;
            case EItemType.EIT_MULTIPLIER:
                level = upgradeLevel_multiplier;
                break;
            case EItemType.EIT_GRENADES_UPGRADE:
                level = upgradeLevel_grenades;
                break;
            case EItemType.EIT_ROCKETS_UPGRADE:
                level = upgradeLevel_rockets;
                break;
            case EItemType.EIT_IMMORTAL:
                level = upgradeLevel_immortal;
                break;
            case EItemType.EIT_DIAMONDS:
                level = upgradeLevel_diamonds;
                break;
            case EItemType.EIT_AQUAGEAR:
                level = Level2unLocked;
                break;
            case EItemType.EIT_JETPACK:
                level = Level3unLocked;
                break;
        }

        return level;
    }

    public static bool IsItemOwned(EItemType itemType, int itemLevel)
    {
        bool flag = false;
        return flag;
    }

    public static void OwnItem(EItemType itemType, int itemLevel)
    {
    }

    /// <summary>
    /// Tests one bit of OwnedWeapons. Index 0 is unlocked by default because the starting value is
    /// 1.
    /// </summary>
    public static bool IsWeaponUnlocked(int index)
    {
        return IsItemUnlocked(OwnedWeapons, index);
    }

    public static void UnlockWeapon(int index)
    {
        UnlockItem(ref OwnedWeapons, index);
    }

    /// <summary>
    /// Male and female skins use separate bit sets, so the same index can be owned for one and not
    /// the other.
    /// </summary>
    public static bool IsSkinUnlocked(int index, bool female)
    {
        if (female)
            return IsItemUnlocked(OwnedFemaleSkins, index);

        return IsItemUnlocked(OwnedSkins, index);
    }

    public static void UnlockSkin(int index, bool female)
    {
        if (female)
            UnlockItem(ref OwnedFemaleSkins, index);
        else
            UnlockItem(ref OwnedSkins, index);
    }

    public static bool IsBannerUnlocked(int index)
    {
        return IsItemUnlocked(OwnedBanners, index);
    }

    public static void UnlockBanner(int index)
    {
        UnlockItem(ref OwnedBanners, index);
    }

    /// <summary>
    /// Returns the highest banner index that is owned.
    /// </summary>
    public static int GetBestBannerIndex()
    {
        return GetBestItem(ref OwnedBanners);
    }

    static bool IsItemUnlocked(int container, int index)
    {
        // Isolates bit index and shifts it back down to bit 0. For example, with container 5
        // (binary 101) index 2 gives 4 & 5 = 4, and 4 >> 2 = 1, so true. Index 1 gives 2 & 5 = 0,
        // so false.
        int flag = 1 << index;
        int item = flag & container;
        return item >> index == 1;
    }

    static void UnlockItem(ref int container, int index)
    {
        // ORs in the bit, so unlocking an index that is already owned changes nothing. This method
        // does not save.
        int flag = 1 << index;
        container |= flag;
    }

    static int GetBestItem(ref int container)
    {
        // Works on a copy and shifts it right, recording the position of each set bit, so the last
        // one recorded is the highest. For example, 11 (binary 1011) returns 3. A container of 0
        // or a negative one skips the loop and returns 0, which is the same result as when only
        // bit 0 is set.
        int container2 = container;
        int index = 0;
        int i = 0;
        for (; container2 > 0; container2 >>= 1)
        {
            if ((container2 & 1) == 1)
                index = i;
            i++;
        }

        return index;
    }
}
