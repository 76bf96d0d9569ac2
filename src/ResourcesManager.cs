/*
 * Downloads a JSON document once at startup and copies its "defaults" entries into the settings
 * registered by ResourcesData, then sets ready and raises OnResourcesUpdated. Only the first
 * ResourcesManager survives; later copies destroy themselves before creating any settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MiniJSON;
using UnityEngine;

using System.Collections;


public class ResourcesManager : ResourcesData
{
	public bool showDebug;
	public string url = "http://remote-config.example/getdataviking";
	private static bool objectCreated = false;
	public static Action OnResourcesUpdated = ()=>{};

	public static bool ready = false;

	void Awake()
	{
		if (!objectCreated) {
			instance = this;
			objectCreated = true;
			DontDestroyOnLoad (gameObject);	
			InitializeStuff ();
		} else {
			DestroyImmediate(gameObject);		
		}
	}
	void Start () {
		StartCoroutine(GetData());
	}
	
	IEnumerator GetData() 
	{
		var www = new WWW(url);
		yield return www;
		// On a failed request ready stays false and OnResourcesUpdated is not raised, so the
		// stored or default values remain in use.
		if (www.error != null){
			if(showDebug) Debug.Log("Remote Data Manager ERROR: "+www.error);
		}else{
			object rawResult = Json.Deserialize(www.text);
			Dictionary<string, object> result =rawResult as Dictionary<string, object>;
			
			if (result != null && result.ContainsKey ("defaults")) {
				var defaults = DeserializeDefaults((List<object>)result["defaults"]);
				
				Resource_Bool.ReadAll(defaults);
				Resource_Int.ReadAll(defaults);
				Resource_String.ReadAll(defaults);
				Resource_Float.ReadAll(defaults);
			}			
			// Reached even when the response is not a JSON object or has no "defaults" entry.
			ready = true;
			if (OnResourcesUpdated!=null)OnResourcesUpdated();
		}
	}
	
	Dictionary<string, string> DeserializeDefaults(List<object> rawData){
		Dictionary<string, string> preferences = new Dictionary<string, string>();
		// Pairs fields by position: field j supplies the name and field j+1 the value. For
		// example, {"k":"summary_video_ads_interval","v":"7"} yields "7" for that name. An odd
		// field count throws ArgumentOutOfRangeException, and a repeated name throws
		// ArgumentException.
		foreach( Dictionary<string, object> data in  rawData)
		{
			for(int j = 0; j < data.Count; j+=2)
			{
				preferences.Add(data.ElementAt(j).Value.ToString(),data.ElementAt(j+1).Value.ToString());
			}
		}
		return preferences;
	}
	
	List<Dictionary<string, string>> Deserialize(List<object> inputData){
		var output = new List<Dictionary<string, string>>();
		foreach( Dictionary<string, object> data in  inputData)
		{
			Dictionary<string, string> importedData = new Dictionary<string, string>();
			for( var i =0; i<  data.Count; i++)
			{
				importedData.Add(data.ElementAt(i).Key, data.ElementAt(i).Value.ToString());
			}
			output.Add(importedData);
		}
		if(showDebug) {
			foreach( Dictionary<string, string> data in  output)
			{
				foreach( KeyValuePair<string, string> keyValue in  data)
				{
					Debug.Log(keyValue.Key+" : "+keyValue.Value);
				}
			}
		}
		
		return output;
	}
}
