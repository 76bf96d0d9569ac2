/*
 * Receives collision callbacks for a ragdoll but takes no action on them.
 */
using UnityEngine;

public class RagdollScript : MonoBehaviour
{

	void OnCollisionEnter (Collision other)
	{

	}
}
