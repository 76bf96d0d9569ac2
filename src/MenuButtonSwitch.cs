using UnityEngine;

[AddComponentMenu("Menu/Basics/Switch Button")]
public class MenuButtonSwitch : MenuButton
{
	void Start () 
	{
	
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
