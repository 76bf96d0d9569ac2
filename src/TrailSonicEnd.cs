using UnityEngine;

/// <summary>
/// The trail shown when a sonic stretch ends.
/// </summary>
public class TrailSonicEnd : SingletonBehaviour<TrailSonicEnd>
{
	public void On()
	{
		foreach (ParticleSystem trail in GetComponentsInChildren<ParticleSystem>(true))
		{
			trail.gameObject.SetActive(true);
			trail.Play();
		}
	}
}
