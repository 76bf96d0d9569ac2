/*
 * Button that calls UserData.Reset when touched and then marks itself.
 */
using UnityEngine;

public class reset : MenuButton
{
	public MenuElement returnElement;
	
	override public void OnTouch() 
	{
		UserData.Reset();
		Mark();
	}
	
}
