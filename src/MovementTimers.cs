/*
 * Holds one serializable roll duration that defaults to 0.3 seconds.
 */
using System;
using UnityEngine;

[Serializable]
public class MovementTimers
{
	public float RollTime = 0.3f;
}
