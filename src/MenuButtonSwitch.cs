using UnityEngine;

[AddComponentMenu("Menu/Basics/Switch Button")]
public class MenuButtonSwitch : MenuButton
{
	void Start () 
	{
		// This Start hides MenuButton's, so it does the same: the active mesh starts hidden.
		if(activeMesh != null)
			activeMesh.renderer.enabled = false;
		
		Init();
	}
	
	public override void OnTouch()
	{		
		// Flips the marked state on each touch.
		if(!Marked)
			Mark();
		else
			Unmark();
	}
	
}
