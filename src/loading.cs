/*
 * Remembers a scene name from StartLoading. Once this object becomes visible to a camera, it waits
 * one second of frame time and then loads that scene.
 */
using UnityEngine;

public class loading : MonoBehaviour 
{
	public static string sceneName = string.Empty;
	
	private bool loadingBegin = false;
	
	private float timeDelay = 1f;
	
	//------------------------------------------------
	public static void StartLoading(string scene)
	{
		sceneName = scene;
	}
	
	//------------------------------------------------
	public void OnBecameVisible() 
	{
		// Names shorter than two characters, including the empty default, never start loading.
		if (sceneName.Length <=1) return;
		loadingBegin = true;

	}
	
	public void Update()
	{
		if (!loadingBegin) return;
		
		timeDelay -= Time.deltaTime;
		if (timeDelay <= 0)
		{
			
			Application.LoadLevel(sceneName);
		}

	}
}
