/*
 * Serializable entry pairing a panel type and name with its GameObject.
 */
using System;
using UnityEngine;

[Serializable]
public class MenuPanel
{
	public EPanelType Type;
	public string Name;
	public GameObject Panel;
}
