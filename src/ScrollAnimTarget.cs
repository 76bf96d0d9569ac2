/*
 * Holds the current clip name that scroll buttons read and advance.
 */
using UnityEngine;

public class ScrollAnimTarget : MonoBehaviour 
{
	public string currentAnimationName;
}
