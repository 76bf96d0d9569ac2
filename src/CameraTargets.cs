/*
 * Serializable group of transform references, one for each named camera placement, set in the
 * inspector; it only holds data.
 */
using UnityEngine;

[System.Serializable]
public class CameraTargets
{
	public Transform StandardCamera;
	public Transform SideCamera;
	public Transform ShoulderCamera;
	public Transform UfoCamera;
	public Transform LowerCamera;
	public Transform MenuMaleCamera;
	public Transform MenuFemaleCamera;
	public Transform MenuHeroMaleCamera;
	public Transform MenuHeroFemaleCamera;
	public Transform HeightStandardCamera;
	public Transform MenuBannerCamera;
}
