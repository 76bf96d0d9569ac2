/*
 * Collision handler for one ragdoll limb that reports to its owning StairDismount. A hard hit on a
 * part of a different enemy, while the owner is already hit, drops coins, plays a crush effect and
 * marks the owner exploded. Any hit faster than 4 on another object adds to the owner's score.
 */
using UnityEngine;

public class RagdollPartScript : MonoBehaviour
{
	/// <summary>
	/// Must be assigned, because every collision reads it without a null check.
	/// </summary>
	public StairDismount mainScript = null;

	private float _impactEndTime = 0;

	// Use this for initialization
	void Start ()
	{
	}

	void OnCollisionEnter (Collision collision)
	{
		if (!mainScript.Explode && mainScript.CanEmit && transform.root != collision.transform.root) {
			if (collision.transform.root.tag == "Enemy") {
				if (collision.relativeVelocity.magnitude > 5) {
					RagdollPartScript ragdollScript = collision.gameObject.GetComponent<RagdollPartScript> ();
					if (mainScript.IsHit) {
						if (ragdollScript != null) {
							// Clears the struck enemy's CanEmit, so its own parts fail the first
							// check of this method and do not crush back.
							ragdollScript.mainScript.CanEmit = false;
						}
						mainScript.DropCoins (transform.position);
						GameObject particle = ParticleManager.Spawn ("SkeletonsCrush", transform.position, Quaternion.identity);
						particle.particleSystem.Play ();
						mainScript.Explode = true;
					}
				}
			}
		}
		if (transform.root != collision.transform.root) {
			if (collision.relativeVelocity.magnitude > 4) {
				// Score grows by 100 for each rounded unit of impact speed; for example, 6.7
				// rounds to 7 and adds 700.
				int calcNumber = 100 * Mathf.RoundToInt (collision.relativeVelocity.magnitude);
				mainScript.score += calcNumber;
			}
		}
	}
}
