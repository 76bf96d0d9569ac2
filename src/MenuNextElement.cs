/*
 * Marks itself when touched and holds a menu element reference.
 */
using UnityEngine;

[AddComponentMenu("Menu/Basics/Next Element")]
public class MenuNextElement : MenuButton
{
    public MenuElement nextElement;

	public override void OnTouch()
	{
		Mark();
	}
}
