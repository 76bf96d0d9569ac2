/*
 * Marks itself when touched; it keeps no state of its own.
 */
using UnityEngine;

[AddComponentMenu("Menu/Basics/Previous Element")]
public class MenuPrevElement : MenuButton
{
	public override void OnTouch()
	{
		Mark();
	}
}
