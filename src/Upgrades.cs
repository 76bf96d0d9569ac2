using System;

/// <summary>
/// Character upgrades set in the inspector; it holds nothing yet.
/// </summary>
[Serializable]
public class Upgrades
{
}
