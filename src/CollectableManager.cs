using UnityEngine;

/// <summary>
/// Holds the kinds of power-up a collectable group or pickup can give.
/// </summary>
public class CollectableManager
{
	public enum PowerUpType
	{
		BonusLevel,
		Life,
		CollectAll,
		DoublePoints,
		Tower,
		Magnet,
		Immortality
	}
}
