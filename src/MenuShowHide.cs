/*
 * Shows and hides a menu panel by playing one named clip forward or backward. For panels other
 * than the main one, it locks every MenuButton under InfoBoard's Buttons child while the panel is
 * shown. After each switch it runs the registered show or hide callbacks. The coroutine overloads
 * wait until the clip stops and then call a completion action.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
/*=========================================================*
 *			
 *			MENU SHOW/HIDE
 *
 *=========================================================*/
[AddComponentMenu("Menu/Show and Hide & m s")]
public class MenuShowHide : MonoBehaviour 
{
	public string animationName;
	[HideInInspector]
	public Animation animationOwner;
	[HideInInspector]
	public bool Shown = false;
	
	public bool mainPanel = false;
	
	private AnimationState animationState;
	private float animationTime;
	
	/// <summary>
	/// Keyed by string, so adding under an existing key fails and callers must replace entries
	/// explicitly. Callbacks run in dictionary enumeration order, which should not be relied on.
	/// </summary>
	public Dictionary<string, Action> onShowAtions = new Dictionary<string, Action>();
	public Dictionary<string, Action> onHideAtions = new Dictionary<string, Action>();
	
	//---------------------------------
	void Start()
	{
		// Falls back to the Animation on this object. Without one, the indexer below fails.
		if (animationOwner == null && gameObject.animation != null)
		{
			animationOwner = gameObject.animation;
		}
		
		animationState = animationOwner[animationName];
		// With no state for the name, animationState stays null and animationTime stays 0.
		if (animationState == null)
		{
			return;
		}
		
		animationTime = animationState.length;
	}
	
	//---------------------------------
	public void Show()
	{
		if (animationOwner.GetClip(animationName) != null)
		{
			// Speed 1 from time 0 plays the clip forward from its start.
			animationState.speed = 1;
			animationState.time = 0;
			animationOwner.Play(animationName);
		}
		
		if (!mainPanel)
		{
			MenuButton[] buttons = SingletonBehaviour<InfoBoard>.Instance.transform.FindChild("Buttons").GetComponentsInChildren<MenuButton>();
			foreach (MenuButton button in buttons)
			{
				button.Locked = true;
			}
		}
		Shown = true;
		DoOnShowActions();
	}
	
	//---------------------------------
	private void DoOnShowActions()
	{
		foreach (var item in onShowAtions)
		{
			item.Value();
		}
	}
	
	//---------------------------------
	private void DoOnHideActions()
	{
		foreach(var item in onHideAtions)
		{
			item.Value();
		}
	}
	
	//---------------------------------
	public void Hide()
	{
		if (animationOwner.GetClip(animationName) != null)
		{
			// Speed -1 from the clip's end plays it backward, undoing the show animation.
			animationState.speed = -1;
			animationState.time = animationTime;
			animationOwner.Play(animationName);
		}
		
		if (!mainPanel)
		{
			MenuButton[] buttons = SingletonBehaviour<InfoBoard>.Instance.transform.FindChild("Buttons").GetComponentsInChildren<MenuButton>();
			foreach (MenuButton button in buttons)
			{
				button.Locked = false;
			}
		}
		Shown = false;
		DoOnHideActions();
	}
	//---------------------------------
	public IEnumerator HideCoroutine(Action OnComplete)
	{
		Hide();
		// If the clip is not playing, OnComplete runs at once, before the first yield.
		while(animationOwner.IsPlaying(animationName))
		{
			yield return null;
		}
		OnComplete();
	}
	
	//---------------------------------
	public IEnumerator ShowCoroutine(Action OnComplete)
	{
		Show();
		while(animationOwner.IsPlaying(animationName))
		{
			yield return null;
		}
		OnComplete();
	}
	//---------------------------------
	public void Hide(Action OnComplete)
	{
		StartCoroutine(HideCoroutine(OnComplete));
		
	}
	
	//---------------------------------
	public void Show(Action OnComplete)
	{
		StartCoroutine(ShowCoroutine(OnComplete));
		Debug.Log("Show");
	}
	//---------------------------------
	
	// end of class
}
