/*
 * Keeps a link to a preceding menu element and to the MenuShowHide component, which
 * RequireComponent makes sure exists on the same object.
 */
using UnityEngine;

[RequireComponent(typeof(MenuShowHide))]
[AddComponentMenu("Menu/Element & m e")]
public class MenuElement : MonoBehaviour
{
	public MenuElement previous { get; set; }
	public MenuShowHide menuShowHide { get; set; }
	
	void Start ()
	{
		previous = null;
		menuShowHide = gameObject.GetComponent<MenuShowHide>();
	}
}
