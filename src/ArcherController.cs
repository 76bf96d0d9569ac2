using UnityEngine;

/// <summary>
/// The exploding skeleton: its attack is an explosion where it stands.
/// </summary>
public class ArcherController : MonoBehaviour
{
	public void Explode()
	{
		GameObject explosion = ParticleManager.Spawn("RocketExplosion", transform.position, Quaternion.identity);
		if (explosion != null)
			explosion.particleSystem.Play();
		Audio.Instance.RocketExplosionAduio.Play();
	}
}
