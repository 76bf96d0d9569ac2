using System;
using UnityEngine;

/// <summary>
/// Where a banner theme puts its label, and the label size.
/// </summary>
[Serializable]
public class BannerTransformSettings
{
	public float VerticalPosition;
	public Vector2 Dimensions;
}
