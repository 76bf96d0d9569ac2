/*
 * Serializable data holder for camera shake, pause and field-of-view animation settings, with
 * defaults that Unity's inspector can edit; it has no behaviour of its own.
 */
using System;
using UnityEngine;

[Serializable]
public class CameraEffect
{
	public SmoothFollow.EShakeType Type;
	public float ShakeSpeed = 240f;
	public float ShakeDistance = 0.15f;
	public float ShakeDecrease = 0.9f;
	public float ShakeNumber = 9f;
	public EShake ShakeType;
	public float ShakeDelay;
	public float PauseDuration = 0.2f;
	public AnimationCurve PauseCurve;
	public bool FovAnimation;
	public float FovTarget = 45f;
	public AnimationCurve FovCurve;

	public string Title = string.Empty;

	public enum EShake
	{
		AxisX,
		AxisY,
		AxisZ,
		Fov
	}
}
