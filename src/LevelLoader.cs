/*
 * Keeps one loader object alive across scene loads and adds the scene named by _levelToLoad on top
 * of the current one. When the engine reports that loading has finished, the added scene's
 * SceneRoot object is moved under this loader, IsLevelLoaded is set and SceneLoadedEvent is
 * raised.
 */
using UnityEngine;
using System;
using System.Collections;


public class LevelLoader : MonoBehaviour 
{
	public bool Debug_LoadAdditive;
	public bool Debug_OpenTavern;
	public bool Debug_HideTavern;
	
	public GameObject LoadedLevelRoot;
	
	public bool IsLevelLoaded = false;
	
	public Action SceneLoadedEvent; 
	
	//---Private---
	public string _levelToLoad = string.Empty;
	
	public static bool IsActive = false;
	
	//-----------------------------------------------------------------------
	void Awake()
	{
		// The static flag outlives scene loads, so a loader that arrives with a later scene
		// destroys itself at once and the first one stays.
		if (IsActive == true)
		{
			DestroyImmediate(gameObject);
		} else {
			DontDestroyOnLoad(gameObject);
			IsActive = true;
		}
	}
	
	//-----------------------------------------------------------------------
	void Update()
	{
		if (Debug_LoadAdditive == true)
		{
			LoadAdditive();
			// Clearing the inspector flag after the call makes one tick of the toggle start one
			// load instead of one per frame.
			Debug_LoadAdditive = false;
		}
	}
	public void LoadAdditive()
	{
		Application.LoadLevelAdditive(_levelToLoad);
		StartCoroutine("LevelLoaded");
	}
	
	private IEnumerator LevelLoaded()
	{
		// Polls once per frame until no level is loading, so the find below can see the added
		// scene's objects.
		while (Application.isLoadingLevel)
		{
			yield return 0;
		}
		
		// The added scene must contain an object named SceneRoot. As a child of this persistent
		// object it is carried through later loads.
		LoadedLevelRoot = GameObject.Find("SceneRoot"); 
		LoadedLevelRoot.transform.parent = transform;
		IsLevelLoaded = true;
		
		if (SceneLoadedEvent != null)
		{
			SceneLoadedEvent();	
		}
	}
	
	//-----------------------------------------------------------------------
	//THIS IS A SOLUTION FOR SCENE MANAGING INSIDE SINGLE SCENE(EX.MENU)
	private IEnumerator LoadLevel()
	{
		if (string.IsNullOrEmpty(_levelToLoad))
		{
			yield break;
		}

		Debug.Log("ManagerGame: Level[" + _levelToLoad + "] loading level");
		
		GameObject go = GameObject.Find("ContentRoot");
		
		if (go != null)
		{
			DestroyImmediate(go);
			Resources.UnloadUnusedAssets();
		}
			
		AsyncOperation async = Application.LoadLevelAdditiveAsync(_levelToLoad); 
		
		yield return async;
		
		go = new GameObject("ContentRoot");
		
		// The loaded scene needs a top-level object named exactly like the level. Gathering it
		// under a new ContentRoot lets the next call remove it with one destroy.
		GameObject.Find(_levelToLoad).transform.parent = go.transform; 
		
		Debug.Log("ManagerGame: Level[" + _levelToLoad + "] loading complete");
	}
	
	// end of CAss
}
