/*
 * Keeps each tunable setting in a typed wrapper that lazily loads its value from PlayerPrefs and
 * falls back to the constructor default when nothing is stored. Every assignment writes the new
 * value straight back to PlayerPrefs. Each wrapper type keeps a static registry of its instances,
 * so one ReadAll call can overwrite every registered setting from a flat string dictionary. The
 * static setting fields stay null until InitializeStuff runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

public class ResourcesData : SingletonBehaviour<ResourcesData> {
	/// <summary>
	/// Prepended to every storage name, so "videoAdsOrder" is stored as
	/// "ResourcesData_videoAdsOrder"; changing it leaves previously saved values unread.
	/// </summary>
	protected static readonly string prefix = "ResourcesData_";
	/// <summary>
	/// preffsName names the local storage entry while key names the entry looked up in the remote
	/// dictionary; the two need not match.
	/// </summary>
	public class Resource_Bool
	{
		private bool _value;
		public string preffsName;
		public string key;
		/// <summary>
		/// Set by the first get or set; after that the in-memory copy is used and PlayerPrefs is
		/// not read again.
		/// </summary>
		private bool inicialized = false;
		
		/// <summary>
		/// Constructors append and nothing removes, so building the same setting twice leaves both
		/// instances registered and both updated by ReadAll.
		/// </summary>
		public static List<Resource_Bool> allResources = new List<Resource_Bool>();
		public bool value {
			get {
				if (!inicialized)
				{
					_value = PlayerPrefsX.GetBool(ResourcesData.prefix+preffsName, _value);
					inicialized = true;
				}
				return _value;
			}
			set {
				_value = value;
				// Written through immediately, so a value received once is what the next launch
				// loads even if that launch's download fails.
				PlayerPrefsX.SetBool(ResourcesData.prefix+preffsName, value);
				inicialized = true;
			}
		}
		
		public Resource_Bool(bool defaultValue, string preffsName, string key)
		{
			this._value = defaultValue;
			this.key = key;
			this.preffsName = preffsName;
			allResources.Add (this);
		}
		
		private void ReadFromString(Dictionary<string, string> json)
		{
			if (json.ContainsKey(key)) {
				// Accepts "true" or "false" in any letter case; "1" throws FormatException, which
				// leaves ReadAll and skips the settings after this one.
				value = Convert.ToBoolean(json[key]);	
			}
		}
		public static void ReadAll(Dictionary<string, string> json)
		{
			foreach(Resource_Bool resource in allResources)
			{
				resource.ReadFromString(json);
			}	
		}
	}
	public class Resource_Int
	{
		/// <summary>
		/// The bounds apply only in ReadFromString; values given to the setter directly are not
		/// clamped.
		/// </summary>
		private int max_value;
		private int min_value;
		private int _value;
		public string preffsName;
		public string key;
		private bool inicialized = false;
		public static List<Resource_Int> allResources = new List<Resource_Int>();
		
		public int value {
			get {
				if (!inicialized)
				{
					_value = PlayerPrefs.GetInt(ResourcesData.prefix+preffsName, _value);
					inicialized = true;
				}
				return _value;
			}
			set {
				_value = value;
				PlayerPrefs.SetInt(ResourcesData.prefix+preffsName, value);
				inicialized = true;
			}
		}
		
		
		public Resource_Int(int defaultValue, string preffsName, string key, int min = -100000, int max= 200000)
		{
			this._value = defaultValue;
			this.key = key;
			this.preffsName = preffsName;
			max_value = max;
			min_value = min;
			allResources.Add (this);
		}
		
		private void ReadFromString(Dictionary<string, string> json)
		{
			if (json.ContainsKey(key)) {
				// Parsed with the current culture; non-integer text throws FormatException, and
				// text beyond Int32 range throws OverflowException.
				int rawValue = Convert.ToInt32(json[key]);	
				// With the default bounds, a remote "250000" becomes 200000 and "-200000" becomes
				// -100000.
				value = Mathf.Clamp(rawValue, min_value, max_value);
			}
		}
		public static void ReadAll(Dictionary<string, string> json)
		{
			foreach(Resource_Int resource in allResources)
			{
				resource.ReadFromString(json);
			}	
		}
	}
	public class Resource_Float
	{
		private float max_value;
		private float min_value;
		private float _value;
		public string preffsName;
		public string key;
		private bool inicialized = false;
		
		public static List<Resource_Float> allResources = new List<Resource_Float>();
		public float value {
			get {
				if (!inicialized) {
					_value = PlayerPrefs.GetFloat (ResourcesData.prefix + preffsName, _value);
					inicialized = true;
				}
				return _value;
			}
			// Only code inside this class or a derived one can assign, so outside callers can only
			// read.
			protected set {
				_value = value;
				PlayerPrefs.SetFloat (ResourcesData.prefix + preffsName, value);
				inicialized = true;
			}
		}

		public Resource_Float (float defaultValue, string preffsName,string key, float min = -1000, float max = 1000) {
			this._value = defaultValue;
			this.key = key;
			this.preffsName = preffsName;
			min_value = min;
			max_value = max;
			allResources.Add (this);
		}
		
		private void ReadFromString(Dictionary<string, string> json)
		{
			if (json.ContainsKey(key)) {
				// Invariant culture makes "0.5" parse the same on devices whose locale uses a
				// comma as decimal separator.
				float rawValue = Convert.ToSingle(json[key], CultureInfo.InvariantCulture);	
				value = Mathf.Clamp(rawValue, min_value, max_value);
			}
		}
		public static void ReadAll(Dictionary<string, string> json)
		{
			foreach(Resource_Float resource in allResources)
			{
				resource.ReadFromString(json);
			}	
		}

	}
	public class Resource_String
	{
		private string _value;
		public string preffsName;
		public string key;
		private bool inicialized = false;
		public static List<Resource_String> allResources = new List<Resource_String>();
		
		public string value {
			get {
				if (!inicialized)
				{
					_value = PlayerPrefs.GetString(ResourcesData.prefix+preffsName, _value);
					inicialized = true;
				}
				return _value;
			}
			set {
				_value = value;
				PlayerPrefs.SetString(ResourcesData.prefix+preffsName, value);
				inicialized = true;
			}
		}



		public Resource_String(string defaultValue, string preffsName, string key)
		{
			this._value = defaultValue;
			this.key = key;
			this.preffsName = preffsName;
			allResources.Add(this);
		}
		
		private void ReadFromString(Dictionary<string, string> json)
		{
			if (json.ContainsKey(key)) {
				// Stored verbatim with no bounds, so an empty remote string replaces the default
				// too.
				value = json[key];	
			}
		}
		public static void ReadAll(Dictionary<string, string> json)
		{
			foreach(Resource_String resource in allResources)
			{
				resource.ReadFromString(json);
			}	
		}
		
	}
	public static Resource_Int summaryInterestitialInverval;
	public static Resource_Int summaryInterestitialStart;
	public static Resource_Int summaryVideoAdsInterval;
	public static Resource_String intersitialsOrder;
	public static Resource_String videoAdsOrder;
	
	/// <summary>
	/// Calling this again registers new instances alongside the old ones rather than replacing
	/// them.
	/// </summary>
	protected void InitializeStuff()
	{
		summaryInterestitialInverval = new ResourcesData.Resource_Int(3, "summaryInterestitialInverval","summary_interestitial_inverval", -100000, 200000);
		summaryInterestitialStart = new ResourcesData.Resource_Int(2, "summaryInterestitialStart","summary_interestitial_start", -100000, 200000);
		summaryVideoAdsInterval = new ResourcesData.Resource_Int(5, "summaryVideoAdsInterval","summary_video_ads_interval", -100000, 200000);
		intersitialsOrder = new ResourcesData.Resource_String("sa", "interstitialsOrder","interstitials_order");
		videoAdsOrder = new ResourcesData.Resource_String("avs", "videoAdsOrder","video_ads_order");

	}
}
