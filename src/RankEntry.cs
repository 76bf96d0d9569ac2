using UnityEngine;

/// <summary>
/// One row of the Facebook leaderboard.
/// </summary>
public class RankEntry
{
	public string Id;
	public string Name;
	public int Score;
	public Texture picture;
}
