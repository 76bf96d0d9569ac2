/*
 * Holds the app's fixed identifiers in static readonly fields that the static constructor assigns
 * once. It maps the Leaderboards, Achievements and VideoAdsZones enums to the string IDs each
 * service expects. Nothing here needs an instance: callers read the static fields or look up an
 * enum member in the matching dictionary. An enum member added without a matching dictionary entry
 * makes an indexer lookup for it throw KeyNotFoundException.
 */
using UnityEngine;
using System.Collections.Generic;

public class PluginsConfiguration : MonoBehaviour {
	
	/// <summary>
	/// TotalScore is the only member, with underlying value 0; it keys both googleLeaderboards and
	/// gameCenterLeaderboards.
	/// </summary>
	public enum Leaderboards {
		TotalScore
	}
	
	/// <summary>
	/// Readonly statics can be assigned only in the static constructor below, so these values stay
	/// fixed for the life of the process.
	/// </summary>
	public static readonly string appVersion;
	public static readonly string bundleIdentifier;
	public static readonly string gcmProjectNumber;
	public static readonly string googlePublicKey;
	public static readonly string FacebookAppId;
	/// <summary>
	/// The Android and iOS variants are separate fields, so each platform's value is changed
	/// independently of the other.
	/// </summary>
	public static readonly string SupersonicOBNETECAndroidAppId;
	public static readonly string SupersonicAINDIOSAppID;
	public static readonly string adMobAndroidOBNETECInterstitialId;
	public static readonly string adMobIOSAINDInterstitialId;
	public static readonly string flurryAndroidId;
	public static readonly string flurryiOSId;
	public static readonly string vungleAndroidAppId;
	public static readonly string vungleiOSAppId;
	public static readonly string adColonyAppId;
	/// <summary>
	/// defaultZone is the only member; it keys adColonyZones.
	/// </summary>
	public enum VideoAdsZones {
		defaultZone
	}
	
	/// <summary>
	/// Readonly fixes only the reference: this dictionary and the ones below still accept Add and
	/// indexer writes at runtime.
	/// </summary>
	public static readonly Dictionary<VideoAdsZones, string> adColonyZones;
	
	public static readonly Dictionary<Leaderboards, string> googleLeaderboards;
	
	/// <summary>
	/// Declared in groups of three with tier 3 first, so underlying values run TreasureOfAsgard3 =
	/// 0, TreasureOfAsgard2 = 1, TreasureOfAsgard1 = 2, on to ShareTheGoodWithOthers1 = 47.
	/// Inserting a member mid-list shifts the number of every member after it.
	/// </summary>
	public enum Achievements {
		TreasureOfAsgard3,
		TreasureOfAsgard2,
		TreasureOfAsgard1,
		TheBestScoreOfMidgard3,
		TheBestScoreOfMidgard2,
		TheBestScoreOfMidgard1,
		SkeletonsButcher3,
		SkeletonsButcher2,
		SkeletonsButcher1,
		SvartalfheimEnthusiast3,
		SvartalfheimEnthusiast2,
		SvartalfheimEnthusiast1,
		Interregnum3,
		Interregnum2,
		Interregnum1,
		LethalVortex3,
		LethalVortex2,
		LethalVortex1,
		PrepareToDie3,
		PrepareToDie2,
		PrepareToDie1,
		Bullseye3,
		Bullseye2,
		Bullseye1,
		MyOwnWay3,
		MyOwnWay2,
		MyOwnWay1,
		NewLookNewPossibilities3,
		NewLookNewPossibilities2,
		NewLookNewPossibilities1,
		GoodGearForBadTimes3,
		GoodGearForBadTimes2,
		GoodGearForBadTimes1,
		RunVikingRun3,
		RunVikingRun2,
		RunVikingRun1,
		SearchAndDestroy3,
		SearchAndDestroy2,
		SearchAndDestroy1,
		LokisPrivilegedOne3,
		LokisPrivilegedOne2,
		LokisPrivilegedOne1,
		GreatPowerGreatResponsibility3,
		GreatPowerGreatResponsibility2,
		GreatPowerGreatResponsibility1,
		ShareTheGoodWithOthers3,
		ShareTheGoodWithOthers2,
		ShareTheGoodWithOthers1
	}
	
	/// <summary>
	/// The googleAchievements and gameCenterAchievements dictionaries each list all 48 members in
	/// enum order, so a lookup by any member succeeds in both.
	/// </summary>
	public static readonly Dictionary<Achievements, string> googleAchievements;
	public static readonly Dictionary<Leaderboards, string> gameCenterLeaderboards;
	public static readonly Dictionary<Achievements, string> gameCenterAchievements;
	
	/// <summary>
	/// Runs once, before the first access to any static member of the class, so every field is
	/// filled before a caller can read it.
	/// </summary>
	static PluginsConfiguration () {
		appVersion = "1.4.3";
		// The gameCenter IDs below repeat this text as literals rather than building on this
		// field, so changing it does not change them.
		bundleIdentifier = "com.ai.vikinglegends";
		gcmProjectNumber = "YOUR_GCM_PROJECT_NUMBER";
		googlePublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
		FacebookAppId = "YOUR_FACEBOOK_APP_ID";
		SupersonicOBNETECAndroidAppId = "YOUR_SUPERSONIC_ANDROID_APP_ID";
		SupersonicAINDIOSAppID = "YOUR_SUPERSONIC_IOS_APP_ID";
		adMobAndroidOBNETECInterstitialId = "YOUR_ADMOB_ANDROID_INTERSTITIAL_ID";
		adMobIOSAINDInterstitialId = "YOUR_ADMOB_IOS_INTERSTITIAL_ID";
		flurryAndroidId = "YOUR_FLURRY_ANDROID_ID";
		flurryiOSId = "YOUR_FLURRY_IOS_ID";
		vungleAndroidAppId = "YOUR_VUNGLE_ANDROID_APP_ID";
		vungleiOSAppId = "YOUR_VUNGLE_IOS_APP_ID";
		adColonyAppId = "YOUR_ADCOLONY_APP_ID";
		
		// The collection initializer calls Add for each entry, so a duplicate key throws
		// ArgumentException while this constructor runs. Callers then get
		// TypeInitializationException on first access to the class.
		adColonyZones = new Dictionary<VideoAdsZones, string> {
			{VideoAdsZones.defaultZone, "YOUR_ADCOLONY_ZONE_ID"}
		};
		
		// These IDs are opaque literals that must match the service character for character;
		// nothing here checks them.
		googleLeaderboards = new Dictionary<Leaderboards, string> {
			{Leaderboards.TotalScore, "CgkI2aeuxZkFEAIQEQ"}
		};
		
		// Entries follow the enum's order line for line, so a missing or doubled member shows up
		// when the list is compared against the enum.
		googleAchievements = new Dictionary<Achievements, string> {
			{Achievements.TreasureOfAsgard3, "CgkI2aeuxZkFEAIQAQ"},
			{Achievements.TreasureOfAsgard2, "CgkI2aeuxZkFEAIQEg"},
			{Achievements.TreasureOfAsgard1, "CgkI2aeuxZkFEAIQEw"},
			{Achievements.TheBestScoreOfMidgard3, "CgkI2aeuxZkFEAIQAg"},
			{Achievements.TheBestScoreOfMidgard2, "CgkI2aeuxZkFEAIQFA"},
			{Achievements.TheBestScoreOfMidgard1, "CgkI2aeuxZkFEAIQFQ"},
			{Achievements.SkeletonsButcher3, "CgkI2aeuxZkFEAIQAw"},
			{Achievements.SkeletonsButcher2, "CgkI2aeuxZkFEAIQFg"},
			{Achievements.SkeletonsButcher1, "CgkI2aeuxZkFEAIQFw"},
			{Achievements.SvartalfheimEnthusiast3, "CgkI2aeuxZkFEAIQBA"},
			{Achievements.SvartalfheimEnthusiast2, "CgkI2aeuxZkFEAIQGA"},
			{Achievements.SvartalfheimEnthusiast1, "CgkI2aeuxZkFEAIQGQ"},
			{Achievements.Interregnum3, "CgkI2aeuxZkFEAIQBQ"},
			{Achievements.Interregnum2, "CgkI2aeuxZkFEAIQGg"},
			{Achievements.Interregnum1, "CgkI2aeuxZkFEAIQGw"},
			{Achievements.LethalVortex3, "CgkI2aeuxZkFEAIQBg"},
			{Achievements.LethalVortex2, "CgkI2aeuxZkFEAIQHA"},
			{Achievements.LethalVortex1, "CgkI2aeuxZkFEAIQHQ"},
			{Achievements.PrepareToDie3, "CgkI2aeuxZkFEAIQBw"},
			{Achievements.PrepareToDie2, "CgkI2aeuxZkFEAIQHg"},
			{Achievements.PrepareToDie1, "CgkI2aeuxZkFEAIQHw"},
			{Achievements.Bullseye3, "CgkI2aeuxZkFEAIQCA"},
			{Achievements.Bullseye2, "CgkI2aeuxZkFEAIQIA"},
			{Achievements.Bullseye1, "CgkI2aeuxZkFEAIQIQ"},
			{Achievements.MyOwnWay3, "CgkI2aeuxZkFEAIQCQ"},
			{Achievements.MyOwnWay2, "CgkI2aeuxZkFEAIQIg"},
			{Achievements.MyOwnWay1, "CgkI2aeuxZkFEAIQIw"},
			{Achievements.NewLookNewPossibilities3, "CgkI2aeuxZkFEAIQCg"},
			{Achievements.NewLookNewPossibilities2, "CgkI2aeuxZkFEAIQJA"},
			{Achievements.NewLookNewPossibilities1, "CgkI2aeuxZkFEAIQJQ"},
			{Achievements.GoodGearForBadTimes3, "CgkI2aeuxZkFEAIQCw"},
			{Achievements.GoodGearForBadTimes2, "CgkI2aeuxZkFEAIQJg"},
			{Achievements.GoodGearForBadTimes1, "CgkI2aeuxZkFEAIQJw"},
			{Achievements.RunVikingRun3, "CgkI2aeuxZkFEAIQDA"},
			{Achievements.RunVikingRun2, "CgkI2aeuxZkFEAIQKA"},
			{Achievements.RunVikingRun1, "CgkI2aeuxZkFEAIQKQ"},
			{Achievements.SearchAndDestroy3, "CgkI2aeuxZkFEAIQDQ"},
			{Achievements.SearchAndDestroy2, "CgkI2aeuxZkFEAIQKg"},
			{Achievements.SearchAndDestroy1, "CgkI2aeuxZkFEAIQKw"},
			{Achievements.LokisPrivilegedOne3, "CgkI2aeuxZkFEAIQDg"},
			{Achievements.LokisPrivilegedOne2, "CgkI2aeuxZkFEAIQLA"},
			{Achievements.LokisPrivilegedOne1, "CgkI2aeuxZkFEAIQLQ"},
			{Achievements.GreatPowerGreatResponsibility3, "CgkI2aeuxZkFEAIQDw"},
			{Achievements.GreatPowerGreatResponsibility2, "CgkI2aeuxZkFEAIQLg"},
			{Achievements.GreatPowerGreatResponsibility1, "CgkI2aeuxZkFEAIQLw"},
			{Achievements.ShareTheGoodWithOthers3, "CgkI2aeuxZkFEAIQEA"},
			{Achievements.ShareTheGoodWithOthers2, "CgkI2aeuxZkFEAIQMA"},
			{Achievements.ShareTheGoodWithOthers1, "CgkI2aeuxZkFEAIQMQ"}
		};
		// This ID ends in a lower-case suffix rather than the member name, so it cannot be derived
		// from Leaderboards.TotalScore by formatting.
		gameCenterLeaderboards = new Dictionary<Leaderboards, string> {
			{Leaderboards.TotalScore, "com.ai.vikinglegends.total_score"}
		};
		
		// Each ID is the bundle identifier text, a dot and the member name; for example,
		// Achievements.Bullseye2 maps to that prefix followed by ".Bullseye2". Renaming a member
		// leaves its ID string unchanged unless the literal is edited too.
		gameCenterAchievements = new Dictionary<Achievements, string> {
			{Achievements.TreasureOfAsgard3, "com.ai.vikinglegends.TreasureOfAsgard3"},
			{Achievements.TreasureOfAsgard2, "com.ai.vikinglegends.TreasureOfAsgard2"},
			{Achievements.TreasureOfAsgard1, "com.ai.vikinglegends.TreasureOfAsgard1"},
			{Achievements.TheBestScoreOfMidgard3, "com.ai.vikinglegends.TheBestScoreOfMidgard3"},
			{Achievements.TheBestScoreOfMidgard2, "com.ai.vikinglegends.TheBestScoreOfMidgard2"},
			{Achievements.TheBestScoreOfMidgard1, "com.ai.vikinglegends.TheBestScoreOfMidgard1"},
			{Achievements.SkeletonsButcher3, "com.ai.vikinglegends.SkeletonsButcher3"},
			{Achievements.SkeletonsButcher2, "com.ai.vikinglegends.SkeletonsButcher2"},
			{Achievements.SkeletonsButcher1, "com.ai.vikinglegends.SkeletonsButcher1"},
			{Achievements.SvartalfheimEnthusiast3, "com.ai.vikinglegends.SvartalfheimEnthusiast3"},
			{Achievements.SvartalfheimEnthusiast2, "com.ai.vikinglegends.SvartalfheimEnthusiast2"},
			{Achievements.SvartalfheimEnthusiast1, "com.ai.vikinglegends.SvartalfheimEnthusiast1"},
			{Achievements.Interregnum3, "com.ai.vikinglegends.Interregnum3"},
			{Achievements.Interregnum2, "com.ai.vikinglegends.Interregnum2"},
			{Achievements.Interregnum1, "com.ai.vikinglegends.Interregnum1"},
			{Achievements.LethalVortex3, "com.ai.vikinglegends.LethalVortex3"},
			{Achievements.LethalVortex2, "com.ai.vikinglegends.LethalVortex2"},
			{Achievements.LethalVortex1, "com.ai.vikinglegends.LethalVortex1"},
			{Achievements.PrepareToDie3, "com.ai.vikinglegends.PrepareToDie3"},
			{Achievements.PrepareToDie2, "com.ai.vikinglegends.PrepareToDie2"},
			{Achievements.PrepareToDie1, "com.ai.vikinglegends.PrepareToDie1"},
			{Achievements.Bullseye3, "com.ai.vikinglegends.Bullseye3"},
			{Achievements.Bullseye2, "com.ai.vikinglegends.Bullseye2"},
			{Achievements.Bullseye1, "com.ai.vikinglegends.Bullseye1"},
			{Achievements.MyOwnWay3, "com.ai.vikinglegends.MyOwnWay3"},
			{Achievements.MyOwnWay2, "com.ai.vikinglegends.MyOwnWay2"},
			{Achievements.MyOwnWay1, "com.ai.vikinglegends.MyOwnWay1"},
			{Achievements.NewLookNewPossibilities3, "com.ai.vikinglegends.NewLookNewPossibilities3"},
			{Achievements.NewLookNewPossibilities2, "com.ai.vikinglegends.NewLookNewPossibilities2"},
			{Achievements.NewLookNewPossibilities1, "com.ai.vikinglegends.NewLookNewPossibilities1"},
			{Achievements.GoodGearForBadTimes3, "com.ai.vikinglegends.GoodGearForBadTimes3"},
			{Achievements.GoodGearForBadTimes2, "com.ai.vikinglegends.GoodGearForBadTimes2"},
			{Achievements.GoodGearForBadTimes1, "com.ai.vikinglegends.GoodGearForBadTimes1"},
			{Achievements.RunVikingRun3, "com.ai.vikinglegends.RunVikingRun3"},
			{Achievements.RunVikingRun2, "com.ai.vikinglegends.RunVikingRun2"},
			{Achievements.RunVikingRun1, "com.ai.vikinglegends.RunVikingRun1"},
			{Achievements.SearchAndDestroy3, "com.ai.vikinglegends.SearchAndDestroy3"},
			{Achievements.SearchAndDestroy2, "com.ai.vikinglegends.SearchAndDestroy2"},
			{Achievements.SearchAndDestroy1, "com.ai.vikinglegends.SearchAndDestroy1"},
			{Achievements.LokisPrivilegedOne3, "com.ai.vikinglegends.LokisPrivilegedOne3"},
			{Achievements.LokisPrivilegedOne2, "com.ai.vikinglegends.LokisPrivilegedOne2"},
			{Achievements.LokisPrivilegedOne1, "com.ai.vikinglegends.LokisPrivilegedOne1"},
			{Achievements.GreatPowerGreatResponsibility3, "com.ai.vikinglegends.GreatPowerGreatResponsibility3"},
			{Achievements.GreatPowerGreatResponsibility2, "com.ai.vikinglegends.GreatPowerGreatResponsibility2"},
			{Achievements.GreatPowerGreatResponsibility1, "com.ai.vikinglegends.GreatPowerGreatResponsibility1"},
			{Achievements.ShareTheGoodWithOthers3, "com.ai.vikinglegends.ShareTheGoodWithOthers3"},
			{Achievements.ShareTheGoodWithOthers2, "com.ai.vikinglegends.ShareTheGoodWithOthers2"},
			{Achievements.ShareTheGoodWithOthers1, "com.ai.vikinglegends.ShareTheGoodWithOthers1"}
		};
	}
}
