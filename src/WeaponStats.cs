using System;

/// <summary>
/// Stats of one weapon tier; CharacterManager keeps a table of them.
/// </summary>
[Serializable]
public class WeaponStats
{
	public int Damage;
	public int ScoreMulitplier;
	public float CritChance;
	public int Speed;
	public int MaxAmmo;
	public int ReloadTime;
}
