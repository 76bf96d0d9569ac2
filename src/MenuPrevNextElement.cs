/*
 * A menu button that, when touched, calls the inherited Mark and then, one second later, runs
 * ChangeNextElement by name, so that string must match the method.
 */
using UnityEngine;

[AddComponentMenu("Menu/Basics/PreNext Element")]
public class MenuPrevNextElement : MenuButton 
{
	public MenuElement nextElement;
	
	//----------------------------------------------
	public override void OnTouch()
	{
		Mark();
		Invoke("ChangeNextElement", 1.0f);
	}
	
	//----------------------------------------------
	void ChangeNextElement()
	{
		
	}
	//----------------------------------------------
	// end of class
}
